using System;
using System.Windows.Forms;

namespace QUADETOR.Testing.EobrTestAppEmb
{
    static class Startup
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [MTAThread]
        static void Main()
        {
            // Application.Run blocks on the UI thread until the MainApp form closes. Main returns
            // only then.
            Application.Run(new MainApp());
        }
    }
}
