/*
 * Runs application startup from the login form. LoadControls enables a timer, and its first tick
 * runs PerformSystemStartup. When a splash screen is showing, the startup controller reports
 * progress to it, then the form shows a new login control, closes the splash and enables login
 * with the device name, device count and database status the controller returned. Without a splash
 * screen, the form reuses or creates the "ucLogin" control under a wait cursor. Exceptions are
 * logged and shown to the user.
 */
using System;
using System.Windows.Forms;
using QUADETOR.UI.Controller;
using QUADETOR.UI.Controller.Utility;
using QUADETOR.UI.Controller.Configuration;

namespace QUADETOR.UI.App
{
    public partial class Login : QUADETOR.UI.App.Share.BaseForm
    {
        /// <summary>
        /// Starts false from the constructor and becomes true on the first Activated event; nothing
        /// here resets it.
        /// </summary>
        public bool IsActivated
        {
            get;
            set;
        }

        public Login()
        {
            InitializeComponent();

            this.ControlBox = false;
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;

            this.Text = "";

            this.IsActivated = false;            
        }

        #region Method - LoadControls

        protected override void LoadControls()
        {
            base.LoadControls();

            // Startup is deferred to the timer's first tick instead of running inside
            // LoadControls.
            startupTimer.Enabled = true;
        }

        #endregion

        #region Method - ShowControl

        public override void ShowControl(QUADETOR.UI.App.Share.BaseUserControl userControl, string name)
        {            
            // The form's menu items are emptied before every control switch.
            this.Menu.MenuItems.Clear();

            base.ShowControl(userControl, name);
        }

        #endregion

        #region Form Events

        private void Login_Activated(object sender, EventArgs e)
        {
            // The form stays visible on the first activation: hiding a modal dialog ends its
            // ShowDialog with Cancel under Mono. Startup then shows the login control in it.
            if (!this.IsActivated)
            {
                this.IsActivated = true;
            }
        }

        private void startupTimer_Tick(object sender, EventArgs e)
        {
            // Disabling the timer first makes startup run once; otherwise the 10 ms timer would
            // keep firing and repeat it.
            startupTimer.Enabled = false;
            PerformSystemStartup();
        }

        #endregion

        #region Method - PerformSystemStartup

        private void PerformSystemStartup()
        {
            string eobrDeviceName = null;
            int numEobrDevicesDetected = 0;
            bool isDatabaseOk = true;

            try
            {
                if (SplashScreen.Current != null)
                {
                    string controlName;

                    SystemStartupController controller = new SystemStartupController();

                    // The out values replace the defaults declared above and are passed unchanged
                    // to EnableLogin.
                    controller.PerformSystemStartup(SplashScreen.Current.SplashScreen_OnSystemStartupProgress, out isDatabaseOk, out eobrDeviceName, out numEobrDevicesDetected);

                    // Setup the form
                    this.Text = Globals.ApplicationDisplayName;
                    this.Visible = true;

                    // Create the login control
                    controlName = "ucLogin";
                    QUADETOR.UI.App.controls.Login control = new controls.Login();
                    this.ShowControl(control, controlName);

                    // Close the splash screen
                    SplashScreen.ShutdownSplashScreen();

                    // The splash is already closed by this point. The finally block calls
                    // ShutdownSplashScreen again, which also covers startup throwing before this
                    // line.
                    control.EnableLogin(eobrDeviceName, numEobrDevicesDetected, isDatabaseOk);
                }
                else
                {
                    string controlName;

                    using (QUADETOR.UI.App.Share.CursorManager waiter = QUADETOR.UI.App.Share.CursorManager.ShowWaitCursor())
                    {
                        // Setup the form
                        this.Text = Globals.ApplicationDisplayName;
                        this.Visible = true;

                        // Create the login control
                        controlName = "ucLogin";
                        // An existing "ucLogin" control is reused, so a new one is created only
                        // when FindControl returns null.
                        QUADETOR.UI.App.Share.BaseUserControl control = this.FindControl(controlName);

                        if (control == null)
                        {
                            control = new controls.Login();
                        }

                        this.ShowControl(control, controlName);

                    }
                }
            }
            catch (Exception ex)
            {
                // After the error is shown, the finally block still closes any splash screen.
                ErrorLog.RecordException(ex);
                UserMessageBox.ShowError(ex.Message, Globals.ApplicationDisplayName);
            }
            finally
            {
                // Ensure the splash screen is shutdown
                SplashScreen.ShutdownSplashScreen();
            }
        }

        #endregion
    }
}
