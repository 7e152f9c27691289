using System;

using QUADETOR.UI.Controller.DataAccess;
using QUADETOR.UI.Controller.Share;
using QUADETOR.UI.Controller.EOBR;

namespace QUADETOR.UI.Controller
{
    /// <summary>
    /// Encapsulates technician tasks that the EOBR can perform.
    /// </summary>
    public class DashboardController : ControllerBase
    {
        /// <summary>
        /// Request the EOBR to set the debug flag byte.
        /// </summary>
        /// <param name="code">Debug/Diagnostics flag byte</param>
        /// <returns>ErrorCode</returns>
        public int SendCode(uint code)
        {
            // -1 is returned when the recorder call throws, after HandleException has handled the
            // exception.
            int returnCode = -1;
            try
            {
                returnCode = EobrReader.Current.Technician_SetDebugFlag(code);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            return returnCode;
        }

        /// <summary>
        /// A result of -1 means an exception was caught here; otherwise the recorder's return code
        /// is passed back unchanged.
        /// </summary>
        public int GetCurrentData(QUADETOR.EOBR.StatusRecord record)
        {
            int returnCode = -1;
            try
            {
                returnCode = EobrReader.Current.Technician_GetCurrentData(record, false, true);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            return returnCode;
        }
    }
}
