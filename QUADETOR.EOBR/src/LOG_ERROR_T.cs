namespace QUADETOR.EOBR
{
	/// <summary>
	/// Defines the mapping of the log errors.
	/// </summary>
	public enum LOG_ERROR_T
	{
		NONE,
		RAM_TEST_ERROR,
		EXTERNAL_FLASH_FAULTY,
		J1708_BUS_ERROR,
		J1708_DATA_FRAME_ERROR,
		J1708_CRC_ERROR,
		PROGRAM_CODE_CHECKSUM_ERROR,
		J1939_BUS_ERROR,
		J1939_CRC_ERROR,
		LOW_POWER_ALARM,
		RTC_ERROR,
		MEMORY_POOL_ERROR,
		UART_TX_DELAY_ERROR,
		UART_RX_DELAY_ERROR,
		INTERNAL_FLASH_FAULTY,
		I2C_ERROR,
		POWER_UP,
		SYSTEM_MODE_ERROR,
		OTHER_ERROR,
		EXTERNAL_FLASH_ZERO_BLOCK,
		I2C_BUSY_ERROR,
		EXTERNAL_FLASH_MEMORY_FULL_FAULTY,
		CAN_TX_ERROR,
		RS_485_ERROR,
		HIGH_PRIORITY_LIST_INSERT_ERROR,
		LOW_PRIORITY_LIST_INSERT_ERROR,

		/// <summary>
		/// The values from NONE upward are implicit, so inserting a member in the middle renumbers
		/// every value after it.
		/// </summary>
		INVALID_ERROR_LOG = 255,

		/// <summary>
		/// This works out to 256, one past the 255 of INVALID_ERROR_LOG, so it is too large for the
		/// byte errorType used by TechnicianIF_GetErrorLog.
		/// </summary>
		NUM_ERROR_TYPES = (INVALID_ERROR_LOG + 1) // this is the highest order enum value + 1
	}
}
