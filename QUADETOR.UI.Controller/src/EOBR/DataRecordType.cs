namespace QUADETOR.UI.Controller.EOBR
{
    /// <summary>
    /// Clear flags for EobrReader.Technician_ClearAllRecordData; the bits may be combined.
    /// </summary>
    internal static class DataRecordType
    {
        public const uint HistoricSummaryLog2 = 0x01;
        public const uint ErrorLog = 0x04;
        public const uint FuelAndDistanceSummaryRecord = 0x08;
    }
}
