/*
 * Defines the enumerations the proxy data types use for event kinds, engine records, rule sets,
 * time zones, fuel, data bus and inspection codes. Every enum here has a member at 0 (Null, None
 * or ANYTYPE), so a field left unassigned reads as that member, as LogEvent's ruleset field and
 * VehicleInspection's inspection type do.
 */
namespace QUADETOR.Shared.ProxyData
{
    // Must keep in sync with EobrLibraryMobile.ReverseGeocode.ReverseGeocodeEvents
    public enum EventTypeEnum
    {
          /// <summary>
          /// Values skip from 3 to 12, from 18 to 22 and then to 93, so each member carries an
          /// explicit number and a new member needs its own unused value rather than the next in
          /// sequence.
          /// </summary>
          ANYTYPE = 0,
          VEHICLESTOPPED = 1,
          IGNITIONOFF = 2,
          IGNITIONON = 3,
          RPMOVERTHRESHOLD = 12,
          RPMUNDERTHRESHOLD = 13,
          SPEEDOVERTHRESHOLD = 14,
          SPEEDUNDERTHRESHOLD = 15,
          HARDBRAKE=16,
          DRIVESTART = 17,
          DRIVEEND = 18,
          MOVE = 22,
          MAPPOSITION=93
    }

    // Keep in sync with EobrDataModel.DomainTypes.EngineRecordType
    public enum EngineRecordTypeEnum
    {
        Null = 0,
        Standard = 1,
        EngineRunningChange = 2,
        VehicleMovementChange = 3,
        HardBrakeEvent=4,
        HardBrakeSurrounding=5,
        ThresholdExceeded=6
    }

    public enum DrivingNotificationTypeEnum
    {
        Null = 0,
        NoAlert = 1,
        OneHour = 2,
        TwoHour = 3
    }

    public enum CanadaDeferralTypeEnum
    {
        None = 0,
        DayOne = 1,
        DayTwo = 2
    }

    public enum DriverTypeEnum
    {
        /// <summary>
        /// No explicit values: Null is 0, PassengerCarrying 1 and PropertyCarrying 2 by position,
        /// so inserting a member before the end shifts the numbers after it.
        /// </summary>
        Null, 
        PassengerCarrying,
        PropertyCarrying
    }

    public enum FuelClassificationEnum
    {
        /// <summary>
        /// Only Null is numbered; Receipted through Reefer take 1 to 5 in declaration order, so
        /// reordering them changes their values.
        /// </summary>
        Null = 0,
        Receipted,
        NonReceipted,
        TaxPaidBulk,
        TaxNotPaidBulk,
        Reefer
    }

    public enum DatabusTypeEnum
    {
        Null = 0,
        J1850VPW_GMC = 1,
        J1850PWM_Ford = 2,
        ISO_9141_2 = 3,
        KWP2000 = 4,
        CANbus250Kbps_11bit = 5,
        Canbus250Kbps_29bit = 6,
        CANbus500Kbps_11bit = 7,
        CANbus500Kbps_29bit = 8,
        J1708 = 9,
        J1939 = 10,
        DualmodeJ1708andJ1939 = 11
    }

    public enum RuleSetTypeEnum
    {
        /// <summary>
        /// Members are not in numeric order (USOilField at 30 follows the Florida values 41 and 42)
        /// and the values are sparse, so each number belongs to its member, not its position.
        /// </summary>
        Null = 0,
        Texas = 22,
        US60Hour = 26,
        US70Hour = 28,
        Florida_7Day = 41,
        Florida_8Day = 42,
        USOilField = 30,
        Canadian_Cycle1 = 39,
        Canadian_Cycle2 = 40
    }

    public enum TimeZoneEnum
    {
        Null = 0,
        AtlanticStandardTime = 1,
        EasternStandardTime = 2,
        CentralStandardTime = 3,
        MountainStandardTime = 4,
        PacificStandardTime = 5,
        AlaskaStandardTime = 6,
    }

    public enum EobrCommunicationModeEnum
    {
        Null = 0,
        USB = 1,
        BT = 2,
        /// <summary>
        /// USB_BT's value 3 equals USB (1) combined bitwise with BT (2); the enum has no Flags
        /// attribute, so it is a member of its own.
        /// </summary>
        USB_BT = 3,
    }

    public enum DataProfileEnum
    {
        Null = 0,
        /// <summary>
        /// Values are 1, 10, 20 and 100, not consecutive, so a new member needs an explicit number.
        /// </summary>
        MinimumHOS = 1,
        MinimumHOSWithFuelTax = 10,
        HOSWithAvailableHours = 20,
        Full = 100
    }

    public enum FuelUnitEnum
    {
        Null = 0,
        Gallons = 1,
        Liters = 2,
    }

    public enum FailureCategory
    {
        Null = 0,
        ClockSynchronization,
        EobrDevice
    }
 
    public enum InspectionTypeEnum
    {
        /// <summary>
        /// By position Null is 0, PreTrip 1, PostTrip 2 and Missing 3.
        /// </summary>
        Null,
        PreTrip,
        PostTrip,
        Missing
    }

    public enum InspectionDefectEnum
    {
        /// <summary>
        /// Only Null is numbered; AirCompressor is 1 and each later member is one more, ending with
        /// WindshieldWipers at 55, so adding a member anywhere but the end renumbers everything
        /// after it.
        /// </summary>
        Null = 0,
        AirCompressor,
        AirLines,
        Battery,
        Body,
        BrakeAccessories,
        BrakeConnections,
        Brakes,
        BrakesParking,
        BrakesService,
        Clutch,
        CouplingDevices,
        CouplingKingPin,
        DefrosterHeater,
        Doors,
        DriveLine,
        Engine,
        Exhaust,
        FifthWheel,
        FrameAndAssembly,
        FrontAxle,
        FuelTank,
        Hitch,
        Horn,
        LandingGear,
        LightsAll,
        LightsHead,
        LightsTail,
        LightsStop,
        LightsDash,
        LightsTurnIndicators,
        Mirrors,
        Muffler,
        OilPressure,
        Other,
        Radiator,
        RearEnd,
        Reflectors,
        Roof,
        SafetyFireExtinguisher,
        SafetyReflectiveTriangles,
        SafetyFlags,
        SafetyFlaresFusees,
        SafetySpareBulbFuses,
        SafetySpareSealBeam,
        SuspensionSystem,
        Starter,
        Steering,
        Tachograph,
        Tarpaulin,
        Tires,
        TireChains,
        Transmission,
        WheelsAndRims,
        Windows,
        WindshieldWipers
    }
}
