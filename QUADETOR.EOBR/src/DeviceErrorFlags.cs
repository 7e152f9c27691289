namespace QUADETOR.EOBR
{
	/// <summary>
	/// The flags defining the error(s) associated with the device.
	/// </summary>
	public enum DeviceErrorFlags
	{
		/******************************
		 * Self test on power-up
		 */
		None = 0x0,
		RTC =  0x1,
		ExternalFlash = 0x2,
		JBus = 0x4,
		GPS = 0x8,
		/// <summary>
		/// The bits 0x10, 0x40 and 0x100 have no name here. They still count in
		/// AnyDeviceFailuresDetected and IsSignificantDeviceFailureDetected.
		/// </summary>
		InternalFlash = 0x20,
		InternalEOBR = 0x80,

		Speedometer = 0x200,
		Odometer = 0x400,

		/*******************************
		 * Status report
		 */
		MemFullEOBR = 0x800,
		RTCBattery = 0x1000,
		Bluetooth = 0x2000,
		USB = 0x4000,

		/******************************
		 * JBus Diagnostic
		 */
		JbusDiagMemFull = 0x8000,
		JbusDiagBadBlock = 0x10000,

		/*****************************
		 * Temperature error report
		 */
		 TemperatureWarning = 0x20000,
		 TemperatureShutdown = 0x40000


	}
}
