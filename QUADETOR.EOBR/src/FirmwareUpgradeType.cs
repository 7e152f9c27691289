namespace QUADETOR.EOBR 
{
    /// <summary>
    /// The types of firmware upgrades available.
    /// </summary>
    public enum FirmwareUpgradeType
    {
        /// <summary>
        /// With no explicit values, BOOTLOADER is 0 and APP is 1.
        /// </summary>
        BOOTLOADER,
        APP,
        /// <summary>
        /// Download only: the device applies the image itself and comes back on the bus.
        /// </summary>
        DownloadOnly,
    }
}
