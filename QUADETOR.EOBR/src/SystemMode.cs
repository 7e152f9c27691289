namespace QUADETOR.EOBR
{
	/// <summary>
	/// Defines the mapping of the system mode (i.e USB and/or Bluetooth)
    /// which can be changed only in TechnicianMode.
	/// </summary>
    public enum SystemMode
	{
		/// <summary>
		/// Unknown is 0, so a SystemMode field that was never set reads as Unknown.
		/// </summary>
		Unknown = 0,
		USB = 1,
		Usb_and_Bluetooth = 2,
	}
}
