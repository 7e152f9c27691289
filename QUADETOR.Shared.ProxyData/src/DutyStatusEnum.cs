namespace QUADETOR.Shared.ProxyData
{
    //
    // Keep in sync with [EobrDataModel.DomainTypes].
    //

    public enum DutyStatusEnum
    {
        /// <summary>
        /// Null = 0 is the enum's default, so an unset field reads as Null.
        /// </summary>
        Null = 0,

        // Code rules are built around Off Duty == 1 and Sleeper == 2
        OffDuty = 1,

        Sleeper = 2,

        Driving = 3,

        OnDuty = 4
    }
}
