namespace NORMETOR.EOBR
{
    /// <summary>
    /// The mapped return code of TechnicianIF_GetErrorLog: an empty error-log slot answers
    /// S_NO_DATA (4), which is NoMoreRecords.
    /// </summary>
    public enum ErrorLogStatus
    {
        Success = 0x00,
        NoMoreRecords = 0x04
    }
}
