/*
 * Lists the numeric status codes the device API can report, from success (0x00) to a general error
 * (0xFF), with gaps between values.
 */
namespace QUADETOR.EOBR
{
	/// <summary>
	/// Return codes of the device API.
	/// </summary>
	public enum EobrReturnCode
	{
		S_SUCCESS               = 0x00,
        S_INVALID_DATE_TIME     = 0x03,
        S_NO_DATA               = 0x04,
        S_FUNC_NOT_IMPLEMENTED  = 0x08,
        S_DEV_INTERNAL_ERROR    = 0x09,
        S_DEV_NOT_CONNECTED     = 0x0A,
		S_NO_HISTORICAL_DATA    = 0x0B,
		S_COMMS_BUSY            = 0x0C,
		S_DATA_OUT_OF_BOUND		= 0x0D,
        S_NO_SERIAL_DRIVER      = 0x32,
        S_GENERAL_ERROR         = 0xFF
	}
}
