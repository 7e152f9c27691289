using System;

using System.Net;

using QUADETOR.UI.Controller.Configuration;

namespace QUADETOR.UI.Controller.Utility
{
    internal class NetworkUtilities
    {
        private const string UNASSIGNED_ADDRESS = "127.0.0.1";
        private static DateTime NETWORK_ERROR_TIMESTAMP = DateTime.MinValue;
        private static TimeSpan CONNECTION_RECOVERY_TIME = new TimeSpan(0, 5, 0);

        public static bool VerifyNetworkConnection()
        {
            bool connected = false;

            // The web service test runs first; the local address is checked only when that
            // succeeds.
            connected = TestConnectionToDMO();
            if (connected)
            {   // Connected to DMO, so check network connection
                connected = IsConnected();
            }

            return connected;
        }

        public static bool IsConnected()
        {
            bool isConnected = false;
            
            try
            {
                string host = Dns.GetHostName();
                IPHostEntry ipe = Dns.GetHostEntry(host);
                // Only the first host address is checked; the loopback address means no network
                // address is assigned. Any exception, including an empty address list, gives
                // false.
                string address = ipe.AddressList[0].ToString();

                isConnected = (address != UNASSIGNED_ADDRESS);
            }
            catch
            {
                // Give back false value
            }

            return isConnected;
        }

        public static void ReportNetworkError(Exception excp)
        {
            NETWORK_ERROR_TIMESTAMP = DateTime.Now;

            string.Format("NetworkUtilities.ReportNetworkError at '{0}' for {1}", NETWORK_ERROR_TIMESTAMP, excp.Message);
        }

        // See if we can actually talk to the customers EOBR web site.
        public static bool TestConnectionToDMO()
        {
            bool canTalkToServer = false;
            WebRequest webRequest = null;
            WebResponse webResponse = null;

            try
            {
                webRequest = WebRequest.Create(Globals.AppSettings.QuadetorWebServiceUrl);
                // The timeout is in milliseconds, here 30 seconds.
                webRequest.Timeout = 30 * 1000;
                webResponse = webRequest.GetResponse();

                // A reply with zero or unknown (-1) content length counts as not connected.
                canTalkToServer = (webResponse != null && webResponse.ContentLength > 0);
            }
            catch (Exception excp)
            {
                canTalkToServer = false;
                ReportNetworkError(excp);
            }
            finally
            {
                // The response is closed even when the length check fails, so the connection is
                // released.
                if (webResponse != null)
                {
                    webResponse.Close();
                }
            }

            if (canTalkToServer)
            {   // Connect to the customer website.  Reset network error timestamp
                NETWORK_ERROR_TIMESTAMP = DateTime.MinValue;
            }
            else
            {
                ErrorLog.RecordMessage("NetworkUtilities.TestConnectionToDMO failed to connect");
            }

            return canTalkToServer;
        }

        // See if a network error has occured and if we should post server data
        // or not.
        private static bool HasRecentErrorOccurred()
        {
            bool recentError = false;

            // For five minutes after a recorded error, the network counts as still failing without
            // a new test; after that a fresh test decides, and success clears the error time.
            if (NETWORK_ERROR_TIMESTAMP != DateTime.MinValue)
            {
                TimeSpan timeSpan = DateTime.Now.Subtract(NETWORK_ERROR_TIMESTAMP);
                if (timeSpan.CompareTo(CONNECTION_RECOVERY_TIME) < 0)
                {   // Give the network time to recover after an error
                    recentError = true;
                }
                else
                {   // Check to see if the network is up and running.
                    bool connected = TestConnectionToDMO();
                    recentError = !connected;
                }
            }

            return recentError;
        }
    }
}
