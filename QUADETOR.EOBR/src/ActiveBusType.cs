namespace QUADETOR.EOBR
{
	/// <summary>
	/// The active vehicle bus type.
	/// </summary>
	public enum ActiveBusType
	{
		/// <summary>
		/// StatusRecord keeps the bus type as an int and JbusDiagRecord as a byte, so these numeric
		/// values must stay fixed.
		/// </summary>
		Unknown = 0,
		J1708 = 1,
		J1939 = 2,
	}
}
