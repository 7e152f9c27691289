using System;
using System.Windows.Forms;
using QUADETOR.UI.Controller.Configuration;

namespace IxneMex.UI.App
{
	/// <summary>
	/// Entry point: names the application, shows the splash that MainApp shuts down once the
	/// home screen is up, and runs MainApp.
	/// </summary>
	static class Startup
	{
		[MTAThread]
		static void Main()
		{
			Globals.ApplicationDisplayName = Globals.IXNEMEX_DISPLAY_NAME;
			SplashScreen.ShowSplashScreen();
			Application.Run(new MainApp());
		}
	}
}
