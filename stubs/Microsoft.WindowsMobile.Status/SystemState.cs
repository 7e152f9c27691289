// STAND-IN for Windows Mobile's Microsoft.WindowsMobile.Status.SystemState: only the three
// members the driver's log app reads (QUADETOR.UI.App controls/Login.cs). A desktop has no phone radio;
// it counts as connected, so the app's "radio is off" warning never shows. Not project code.
namespace Microsoft.WindowsMobile.Status
{
    public class SystemState
    {
        public static bool PhoneRadioOff
        {
            get { return false; }
        }

        public static int ConnectionsDesktopCount
        {
            get { return 1; }
        }

        public static bool WiFiStateConnected
        {
            get { return true; }
        }
    }
}
