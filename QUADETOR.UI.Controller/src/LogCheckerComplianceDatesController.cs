/*
 * Keeps the local compliance-date table in step with the web service and answers whether a given
 * compliance date is in force. The download step reads the latest stored date, passes it to
 * LogCheckerWebService, and saves every row the service returns. The check step reads the row for
 * one enum value from the local table. All table access goes through a new
 * LogCheckerComplianceDatesFacade for each call.
 */
using System;
using System.Collections.Generic;
using QUADETOR.Services.AuthenticationLibrary;
using QUADETOR.Shared.ProxyData;
using QUADETOR.UI.Controller.Configuration;
using QUADETOR.UI.Controller.DataAccess.DB;
using QUADETOR.UI.Controller.Share;
using QUADETOR.UI.Controller.Utility;

namespace QUADETOR.UI.Controller
{
	public class LogCheckerComplianceDatesController : ControllerBase
	{
        /// <summary>
        /// Network and timeout failures are logged, reported and rethrown as ApplicationException
        /// carrying a user-facing message; a CFFaultException or any other error goes to
        /// HandleException instead.
        /// </summary>
        public void DownloadLogCheckerComplianceDates()
        {
            try
            {
                // DateTime.MinValue stands in when no row is stored and is sent to the service as
                // is.
                DateTime complianceDate = DateTime.MinValue;
                LogCheckerComplianceDates currentComplianceDate = LoadLogCheckerComplianceDates();
                if (currentComplianceDate != null)
                {
                    complianceDate = currentComplianceDate.ComplianceDate;
                }

                LogCheckerComplianceDates[] complianceDates = LogCheckerWebService.DownloadLogCheckerComplianceDates(complianceDate);
                // A null array from the service makes the List constructor throw
                // ArgumentNullException, which is caught by the general catch.
                List<LogCheckerComplianceDates> list = new List<LogCheckerComplianceDates>(complianceDates);
                SaveLogCheckerComplianceDates(list);
            }
            catch (CFFaultException e)
            {
                HandleException(e);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                ErrorLog.RecordMessage("LocationCodeController.DownloadLocationCodes: CommunicationException error occurred -- " +
                    e.Message);
                NetworkUtilities.ReportNetworkError(e);
                throw new ApplicationException("Service is unavailable.\nTry again later.");
            }
            catch (TimeoutException e)
            {
                ErrorLog.RecordMessage("LocationCodeController.DownloadLocationCodes: TimeoutException error occurred -- " +
                    e.Message);
                NetworkUtilities.ReportNetworkError(e);
                throw new ApplicationException("Service is unavailable.\nTry again later.");
            }
            catch (Exception e)
            {
                HandleException(e);
            }

        }

        /// <summary>
        /// True only when a row exists, its date is set, and that date is not later than today's
        /// midnight. A date of today at 00:00 compares equal and gives true, tomorrow gives false,
        /// and today at 08:00 compares later than DateTime.Today and also gives false.
        /// </summary>
        public bool IsLogCheckerComplianceDateActive(LogCheckerComplianceDatesTypeEnum complianceDatesType)
        {
            bool returnValue = false;
            LogCheckerComplianceDates complianceDate = GetLogCheckerComplianceDatesByEnum((int) complianceDatesType);

            // A missing row and an unset MinValue date are both treated as not active.
            if ((complianceDate == null) || (complianceDate.ComplianceDate == DateTime.MinValue))
            {
                returnValue = false;
            }
            else if (complianceDate.ComplianceDate.CompareTo(DateTime.Today) <= 0)
            {
                returnValue = true;
            }

            return returnValue;
        }

        private LogCheckerComplianceDates LoadLogCheckerComplianceDates()
        {
            DataAccess.LogCheckerComplianceDatesFacade complianceDateDao = new DataAccess.LogCheckerComplianceDatesFacade();
            LogCheckerComplianceDates complianceDate = complianceDateDao.FetchMostRecentComplianceDate();
            return complianceDate;
        }
        
        private void SaveLogCheckerComplianceDates(List<LogCheckerComplianceDates> complianceDate)
        {
            DataAccess.LogCheckerComplianceDatesFacade complianceDateDao = new DataAccess.LogCheckerComplianceDatesFacade();
            complianceDateDao.Save(complianceDate);
        }

        private LogCheckerComplianceDates GetLogCheckerComplianceDatesByEnum(int complianceDatesType)
        {
            DataAccess.LogCheckerComplianceDatesFacade complianceDateDao = new DataAccess.LogCheckerComplianceDatesFacade();
            LogCheckerComplianceDates complianceDate = complianceDateDao.FetchLogCheckerComplianceDatesByEnum(complianceDatesType);
            return complianceDate;
        }
	}
}
