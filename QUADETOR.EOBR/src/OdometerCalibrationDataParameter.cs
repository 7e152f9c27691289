namespace QUADETOR.EOBR
{
    /// <summary>
    /// The parameters for odometer calibration.
    /// </summary>
    public enum OdometerCalibrationDataParameter
    {
        // the offset parameter
        OFFSET,

        // the multiplier parameter
        MULTIPLIER
    }
}
