/*
 * Hosts the main window and drives the session. The first Activated event hides the form and runs
 * PerformStartup. That shows the Activation dialog only when no company settings exist, then the
 * Login dialog, and on OK from both shows the duty log screen and marks a user as logged in. Every
 * screen change goes through ShowControl, which attaches the full menu bar mnuMain for a RodsEntry
 * control and a fresh empty MainMenu for any other, then lets the base class show it. Each menu
 * handler fetches a control by a fixed string key, creates it on a miss and passes it to
 * ShowControl. Exit and the team Logout item ask PerformShutdown, which shows the Logout dialog
 * while a user is logged in, before closing; after startup, Activated and Deactivate resume or
 * suspend work through a new SystemStartupController.
 */
namespace QUADETOR.UI.App
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Threading;
    using System.Windows.Forms;

    using QUADETOR.Shared.ProxyData;
    using QUADETOR.UI.App.controls;
    using QUADETOR.UI.App.Share;
    using QUADETOR.UI.Controller;
    using QUADETOR.UI.Controller.Configuration;
    using QUADETOR.UI.Controller.Utility;

    /// <summary>
    /// This is the main window. It hosts one cached user control at a time and swaps the menu bar
    /// to match it.
    /// </summary>
    public class MainApp : BaseForm
    {
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// The full menu bar built by InitializeComponent. ShowControl reattaches this same
        /// instance whenever the duty log screen is shown, so any change made to it stays for later
        /// screens.
        /// </summary>
        private MainMenu mnuMain;
        /// <summary>
        /// The single top-level item of mnuMain. It is built with seven submenus, and LoadControls
        /// removes the inspection submenu, leaving six.
        /// </summary>
        private MenuItem mnuMenu;
        private MenuItem mnuRecords;
        private MenuItem mnuDownload;
        private MenuItem mnuSubmit;
        private MenuItem mnuReports;
        private MenuItem mnuRptDutyStatus;
        private MenuItem mnuRptDailyHours;
        /// <summary>
        /// Holds Start and End. RoadsideInspectionMode disables it together with mnuRecords and
        /// mnuTeamDriverShare.
        /// </summary>
        private MenuItem mnuTeamDrivers;
        private MenuItem mnuFile;
        private MenuItem mnuTripInfo;
        private MainMenu mnuEmpty;
        private MenuItem mnuChangePassword;
        private MenuItem mnuRptFailure;
        private MenuItem mnuRptLocationCodes;
        private MenuItem mnuEmployeeRules;
        private MenuItem mnuRoadsideInspection;
        private MenuItem mnuUnassignedDrivingPeriods;
        private MenuItem mnuEditLogLocations;
        private MenuItem mnuCheckForUpdates;
        private MenuItem mnuTeamDriverStart;
        private MenuItem mnuTeamDriverEnd;
        private MenuItem mnuTeamDriverLogin;
        private MenuItem mnuTeamDriverSwitch;
        private MenuItem mnuExit;
        /// <summary>
        /// A separate submenu beside mnuTeamDrivers under mnuMenu, holding Login, Switch and
        /// Logout. Disabling mnuTeamDrivers does not reach it, so it needs its own Enabled change.
        /// </summary>
        private MenuItem mnuTeamDriverShare;
        private MenuItem mnuTeamDriverLogout;
        private MenuItem mnuPerformEobrDiscovery;

        private MenuItem mnuDashboard;
        private MenuItem mnuTroubleshooting;
        private MenuItem mnuViewAppSettings;
        private MenuItem mnuViewEOBRConfig;
        private MenuItem mnuViewEOBRData;

        private MenuItem mnuSetEobrConfig;
        private MenuItem mnuUploadDiagnosticInfo;
        private MenuItem mnuOdometerCalibration;
        private MenuItem mnuEditFuelPurchase;
        private MenuItem mnuRptAvailHours;
        /// <summary>
        /// Vehicle Inspection submenu with four items. LoadControls detaches it from mnuMenu, yet
        /// ShowControl still sets its Enabled flag from the company settings.
        /// </summary>
        private MenuItem mnuDvir;
        private MenuItem mnuCreatePreTripInspection;
        private MenuItem mnuCreatePostTripInspection;
        private MenuItem mnuCreateTrailerInspection;
        private MenuItem mnuReviewInspections;

        // State Flags
        private bool IsActivated { get; set; }
        /// <summary>
        /// Set false in the constructor and true only in PerformStartup after the duty log screen
        /// appears. No code in this class sets it back to false. PerformShutdown reads it to decide
        /// whether the logout dialog is needed.
        /// </summary>
        private bool IsAnyUserLoggedIn { get; set; }
 
        public MainApp()
        {
            // InitializeComponent builds the whole menu tree, wires the Click handlers and the
            // Activated, Deactivate and Closing events, and sets Menu to mnuMain. The assignments
            // below override the title and menu it left.
            InitializeComponent();

            // The form starts with no title and no menu. Both are set only after a successful
            // login, in PerformStartup and ShowControl.
            this.Text = "";
            this.Menu = null;

            // The title bar controls are turned off so the app cannot be closed or minimised from
            // them. Exit and Logout are the ways to close it.
            this.ControlBox = false;
            this.MinimizeBox = false;
            this.MaximizeBox = false;

            // Both flags start false. The first Activated event treats the form as not yet
            // started.
            this.IsAnyUserLoggedIn = false;
            this.IsActivated = false;
        }

        /// <summary>
        /// The inspection and dashboard items are built by InitializeComponent and then taken out
        /// of their menus here. They stay unreachable from the menu even though their handlers
        /// remain wired.
        /// </summary>
        protected override void LoadControls()
        {
            base.LoadControls();

            // Worked count: mnuMenu drops from seven children to six here, and mnuFile from five
            // to four on the next line.
            this.mnuMenu.MenuItems.Remove(this.mnuDvir);
            this.mnuFile.MenuItems.Remove(this.mnuDashboard);
        }


        /// <summary>
        /// Every screen change goes through this method so the menu bar matches the screen before
        /// the base class swaps the control in.
        /// </summary>
        public override void ShowControl(BaseUserControl userControl, string name)
        {
            // This is a type test, so the menu choice depends on the control's class, not on the
            // key passed in name.
            if (userControl is RodsEntry)
            {
                // Menu now refers to mnuMain itself, so the RemoveAt below would change mnuMain
                // for every later call. As built, mnuMain has one top-level item, mnuMenu, so the
                // count is 1 and the removal is skipped.
                this.Menu = this.mnuMain;
                // The duty log screen gets the full menu bar. When it holds more than one
                // top-level item, the first is dropped. With exactly one item, nothing is removed.
                if (this.Menu.MenuItems.Count > 1)
                {
                    this.Menu.MenuItems.RemoveAt(0);
                }

                this.ControlBox = false;
                // The inspection menu follows the company setting each time the duty log screen is
                // shown.
                this.mnuDvir.Enabled = Globals.CompanyConfigSettings.AllowDriversCompleteDVIR;
            }
            else
            {
                // Every other screen gets an empty menu bar, so it can be left only through its
                // own controls.
                this.Menu = new MainMenu();
                // A fresh empty MainMenu is made on each call for any screen that is not the duty
                // log screen.
                this.ControlBox = false;
            }

            // The base call comes last so the control appears with its menu bar already in place.
            base.ShowControl(userControl, name);
        }
		
        /// <summary>
        /// Startup runs activation, if needed, then login, then the duty log screen. Any failure or
        /// cancel closes the form.
        /// </summary>
        private void PerformStartup()
        {
            // Logs the executing assembly's version string at the start of each startup run.
            ErrorLog.RecordMessage(string.Format("AlleLor MainApp Startup version '{0}'", System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString()));

            // The thread name is assigned only when it is still null, because a thread's name can
            // be set only once.
            if (Thread.CurrentThread.Name == null)
            {
				Thread.CurrentThread.Name = "Main UI";
            }

            // Cancel is the default, but each branch of the activation check below overwrites it
            // before it is read.
            DialogResult dialogResult = DialogResult.Cancel;

            // Exceptions from either dialog or from building the duty log screen land in the catch
            // block below.
            try
            {
                // A null company configuration means the device has not been activated yet. The
                // activation dialog must succeed before the login dialog is offered.
                if (Globals.CompanyConfigSettings == null)
                {
                    // ShowDialog does not dispose a modal form, so the using block releases the
                    // activation dialog once it returns.
                    using (Activation activation = new Activation())
                    {
                        dialogResult = activation.ShowDialog();
                    }

                    // Only OK from activation goes on. Cancel leaves dialogResult as Cancel, which
                    // skips login and reaches Close below.
                    if (dialogResult == DialogResult.OK)
                    {
                        // The splash screen appears only after a fresh activation. It is not shown
                        // on a device that was already activated.
                        SplashScreen.ShowSplashScreen();
                    }
                }
                else
                {
                    // On an activated device this skips straight to the login dialog.
                    dialogResult = DialogResult.OK;
                }
                
                if (dialogResult == DialogResult.OK)
                {
                    // The login dialog is disposed after it closes. Its result replaces the
                    // activation result, so only the login's OK lets the duty log screen open.
                    using (Login login = new Login())
                    {
                        dialogResult = login.ShowDialog();
                    }
                }

                // The chain reaches this point only if activation, when needed, and login both
                // returned OK. A cancel at any step falls through and closes the form.
                if (dialogResult == DialogResult.OK)
                {
                    // The wait cursor lasts for the whole screen set-up and ends when the using
                    // block is left.
                    using (CursorManager manager = CursorManager.ShowWaitCursor())
                    {
                        this.Text = Globals.ApplicationDisplayName;
                        this.Visible = true;
                        string key = "ucRodsEntry";
                        // Screens are cached by key. An existing instance is reused with its
                        // state, and a new one is created only on first use.
                        BaseUserControl control = this.FindControl(key);
                        if (control == null)
                        {
                            control = new RodsEntry();
                        }
                        // A RodsEntry control takes the mnuMain branch of ShowControl, so the full
                        // menu appears here.
                        this.ShowControl(control, key);
                    }



                    // This is set only after the duty log screen is shown. From then on,
                    // PerformShutdown asks for a logout before it allows the app to close.
                    this.IsAnyUserLoggedIn = true;
                }
                else
                {
                    // Reached when activation or login returns anything other than OK.
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                // The splash screen is shut down and pending messages are pumped so it is gone
                // before the error box appears.
                SplashScreen.ShutdownSplashScreen();
                Application.DoEvents();

                // Only the message text is shown to the user; the exception object itself goes to
                // the error log.
                QUADETOR.UI.Controller.Utility.ErrorLog.RecordException(ex);
                System.Windows.Forms.MessageBox.Show(ex.Message);

                // Any startup failure is logged, shown, and ends the app. No retry is attempted.
                this.Close();                    
            }
        }

        /// <summary>
        /// Returns true when the app may close.
        /// </summary>
        private bool PerformShutdown()
        {
            // Stays false unless a branch below allows the close.
            bool shutdown = false;

            // The logout dialog is shown only when a user is logged in. If it is cancelled, the
            // method returns false and the app keeps running. With no user logged in, shutdown is
            // allowed at once.
            if (this.IsAnyUserLoggedIn)
            {
				DialogResult dialogResult = DialogResult.Cancel;
				using (Logout logout = new Logout())
				{
					// The logout dialog is disposed once it returns, and only OK counts as a
					// confirmed logout.
					dialogResult = logout.ShowDialog();
				}

				if (dialogResult == DialogResult.OK)
				{
					shutdown = true;
				}
			}
			else
			{
				shutdown = true;
			}
            // The shutdown message is logged on every call, including when the logout is
            // cancelled.
            ErrorLog.RecordMessage("AlleLor MainApp Shutdown");
			// mnuExit_Click and mnuTeamDriverLogout_Click act on this result. The method itself
			// never closes the form.
			return shutdown;
		}

        /// <summary>
        /// While roadside inspection mode is on, the records and both team driver menus are
        /// disabled and the roadside item is checked. Turning the mode off restores all four.
        /// </summary>
        public void RoadsideInspectionMode(bool enabled)
        {
            if (enabled)
            {
                this.mnuRoadsideInspection.Checked = true;
                this.mnuRecords.Enabled = false;
                this.mnuTeamDrivers.Enabled = false;
                this.mnuTeamDriverShare.Enabled = false;
            }
            else
            {
                this.mnuRoadsideInspection.Checked = false;
                this.mnuRecords.Enabled = true;
                this.mnuTeamDrivers.Enabled = true;
                this.mnuTeamDriverShare.Enabled = true;
            }

        }
        #region  Event Handlers

        private void MainApp_Activated(object sender, EventArgs e)
        {			
			// The first Activated event runs startup; every later one resumes work that was
			// suspended on Deactivate.
			if (this.IsActivated == false)
			{
				// This flag is set before PerformStartup because the activation and login dialogs
				// take focus and hand it back, which raises Activated again. If the flag were set
				// later, those nested events would start a second startup.
				this.IsActivated = true;
				// The form stays hidden while the activation and login dialogs are up. It becomes
				// visible only once a login succeeds.
				this.Visible = false;

                // PerformStartup shows the activation and login dialogs modally. This call returns
                // only after startup ends, either with the duty log screen shown or with Close
                // called.
                PerformStartup();
			}
			else
			{
				// Each reactivation resumes background work through a new SystemStartupController.
				SystemStartupController handler = new SystemStartupController();
				// No controller instance is kept between events. A new one is made for each resume
				// and each suspend.
				handler.ResumeOnActivate();
			}
        }

        private void MainApp_Deactivate(object sender, EventArgs e)
        {
            // Losing focus suspends that work. It is resumed on the next Activated event.
            SystemStartupController handler = new SystemStartupController();
            handler.SuspendOnDeactivate();
        }

        /// <summary>
        /// The handler leaves e.Cancel unchanged, so a Close call from Exit, Logout or a failed
        /// startup is not stopped here. The logout check runs before Close, in the menu handlers.
        /// </summary>
        private void MainApp_Closing(System.Object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

		/// <summary>
		/// Each screen handler below follows the same steps. It looks up the control under a fixed
		/// key and creates it only when FindControl returns null. It then passes the control with
		/// the same key to ShowControl, which gives every screen except the duty log screen an
		/// empty menu bar.
		/// </summary>
		private void mnuTripInfo_Click(System.Object sender, System.EventArgs e)
		{
          using (CursorManager manager = CursorManager.ShowWaitCursor())
            {
                string key = "ucTripInfo";
                BaseUserControl control = this.FindControl(key);
                if (control == null)
                {
                    control = new TripInfo();
                }
                
                this.ShowControl(control, key);
            }			
		}
		
		/// <summary>
		/// Download Records under Records opens the DownloadLogs screen, kept under the key
		/// ucDownloadLogs.
		/// </summary>
		private void mnuDownloadRecords_Click(System.Object sender, System.EventArgs e)
		{
            using (CursorManager manager = CursorManager.ShowWaitCursor())
            {
                string key = "ucDownloadLogs";
                BaseUserControl control = this.FindControl(key);
                if (control == null)
                {
                    control = new DownloadLogs();
                }

                this.ShowControl(control, key);
            }           
		}
		
		/// <summary>
		/// Certify and Submit opens SubmitLogs. Its key ucSubmitRecords differs from the class
		/// name, and a later lookup must use the same key to find the cached instance.
		/// </summary>
		private void mnuSubmitRecords_Click(System.Object sender, System.EventArgs e)
		{
            using (CursorManager manager = CursorManager.ShowWaitCursor())
            {
                string key = "ucSubmitRecords";
                BaseUserControl control = this.FindControl(key);
                if (control == null)
                {
                    control = new SubmitLogs();
                }

                this.ShowControl(control, key);
            }           
        }
		
		/// <summary>
		/// Duty Status report. Once created, later clicks reuse this instance along with whatever
		/// state it holds.
		/// </summary>
		private void mnuRptDutyStatus_Click(System.Object sender, System.EventArgs e)
		{
            using (CursorManager manager = CursorManager.ShowWaitCursor())
            {
                string key = "ucRptDutyStatus";
                BaseUserControl control = this.FindControl(key);
                if (control == null)
                {
                    control = new RptDutyStatus();
                }

                this.ShowControl(control, key);
            }           
        }
		
		/// <summary>
		/// Daily Hours report, kept under the key ucRptDailyHours.
		/// </summary>
		private void mnuRptDailyHours_Click(System.Object sender, System.EventArgs e)
		{
            using (CursorManager manager = CursorManager.ShowWaitCursor())
            {
                string key = "ucRptDailyHours";
                BaseUserControl control = this.FindControl(key);
                if (control == null)
                {
                    control = new RptDailyHours();
                }

                this.ShowControl(control, key);
            }           
		}
		
		/// <summary>
		/// The Failure Report item shows RptDutyFailures under the key ucRptFailures.
		/// </summary>
		private void mnuRptFailure_Click(System.Object sender, System.EventArgs e)
		{
            using (CursorManager manager = CursorManager.ShowWaitCursor())
            {
                string key = "ucRptFailures";
                BaseUserControl control = this.FindControl(key);
                if (control == null)
                {
                    control = new RptDutyFailures();
                }

                this.ShowControl(control, key);
            }           
		}
		
		/// <summary>
		/// Location Codes report, kept under the key ucRptLocationCodes.
		/// </summary>
		private void mnuRptLocationCodes_Click(System.Object sender, System.EventArgs e)
		{
            using (CursorManager manager = CursorManager.ShowWaitCursor())
            {
                string key = "ucRptLocationCodes";
                BaseUserControl control = this.FindControl(key);
                if (control == null)
                {
                    control = new RptLocationCodes();
                }

                this.ShowControl(control, key);
            }           
		}

        /// <summary>
        /// Available Hours shows RptAvailHours under the key ucRptDutyHours. The key is the only
        /// link FindControl uses to find it again.
        /// </summary>
        private void mnuRptAvailHours_Click(System.Object sender, System.EventArgs e)
        {
            using (CursorManager manager = CursorManager.ShowWaitCursor())
            {
                string key = "ucRptDutyHours";
                BaseUserControl control = this.FindControl(key);
                if (control == null)
                {
                    control = new RptAvailHours();
                }

                this.ShowControl(control, key);
            }

        }

        private void mnuExit_Click(System.Object sender, System.EventArgs e)
        {
            // PerformShutdown may show the logout dialog. It returns true only on OK, or at once
            // when no user is logged in.
            bool shutdown = this.PerformShutdown();
	
            // When the user cancels, the current screen is shown again. This runs the menu set-up
            // in ShowControl once more.
            if (!shutdown)
            {
                // FindCurrrentControl supplies the control on screen, and its Name is passed as
                // the key for the redisplay.
                BaseUserControl control = this.FindCurrrentControl();
                this.ShowControl(control, control.Name);
            }
            else
            {
                this.Close();
            }
        }
		
		/// <summary>
		/// Employee Rules under Records, kept under the key ucEmployeeRuleSetting.
		/// </summary>
		private void mnuEmployeeRules_Click(System.Object sender, System.EventArgs e)
		{
            using (CursorManager manager = CursorManager.ShowWaitCursor())
            {
                string key = "ucEmployeeRuleSetting";
                BaseUserControl control = this.FindControl(key);
                if (control == null)
                {
                    control = new EmployeeRuleSetting();
                }

                this.ShowControl(control, key);
            }           
		}
		
		/// <summary>
		/// Change Password under File. Like every screen other than the duty log screen, it gets
		/// the empty menu bar.
		/// </summary>
		private void mnuChangePassword_Click(System.Object sender, System.EventArgs e)
		{
            using (CursorManager manager = CursorManager.ShowWaitCursor())
            {
                string key = "ucChangePassword";
                BaseUserControl control = this.FindControl(key);
                if (control == null)
                {
                    control = new ChangePassword();
                }

                this.ShowControl(control, key);
            }           
        }

		/// <summary>
		/// Road-side Inspection only shows the RoadsideInsepction screen. This handler does not
		/// call RoadsideInspectionMode or change the roadside item's check mark itself.
		/// </summary>
		private void mnuRoadsideInspection_Click(System.Object sender, System.EventArgs e)
		{
            using (CursorManager manager = CursorManager.ShowWaitCursor())
            {
                string key = "ucRoadsideInspection";
                BaseUserControl control = this.FindControl(key);
                if (control == null)
                {
                    control = new RoadsideInsepction();
                }

                this.ShowControl(control, key);
            }           
        }

		/// <summary>
		/// Unassigned Driving Periods under Records, kept under the key ucUnassignedDrivingPeriods.
		/// </summary>
		private void mnuUnassignedDrivingPeriods_Click(System.Object sender, System.EventArgs e)
		{
            using (CursorManager manager = CursorManager.ShowWaitCursor())
            {
                string key = "ucUnassignedDrivingPeriods";
                BaseUserControl control = this.FindControl(key);
                if (control == null)
                {
                    control = new UnassignedDrivingPeriods();
                }

                this.ShowControl(control, key);
            }           
		}
		
		/// <summary>
		/// Edit Log Locations under Records, kept under the key ucEditLogLocations.
		/// </summary>
		private void mnuEditLogLocations_Click(System.Object sender, System.EventArgs e)
		{
            using (CursorManager manager = CursorManager.ShowWaitCursor())
            {
                string key = "ucEditLogLocations";
                BaseUserControl control = this.FindControl(key);
                if (control == null)
                {
                    control = new EditLogLocations();
                }

                this.ShowControl(control, key);
            }           
		}
		
		/// <summary>
		/// Check For Updates under File opens the Updater screen under the key ucUpdater.
		/// </summary>
		private void mnuCheckForUpdates_Click(System.Object sender, System.EventArgs e)
		{
            using (CursorManager manager = CursorManager.ShowWaitCursor())
            {
                string key = "ucUpdater";
                BaseUserControl control = this.FindControl(key);
                if (control == null)
                {
                    control = new Updater();
                }

                this.ShowControl(control, key);
            }           
		}
		
		/// <summary>
		/// Team Drivers Start shows TeamDrvAdd under the key ucTeamDrvAdd.
		/// </summary>
		private void mnuTeamDriverStart_Click(System.Object sender, System.EventArgs e)
		{
            using (CursorManager manager = CursorManager.ShowWaitCursor())
            {
                string key = "ucTeamDrvAdd";
                BaseUserControl control = this.FindControl(key);
                if (control == null)
                {
                    control = new TeamDrvAdd();
                }

                this.ShowControl(control, key);
            }            
		}

        /// <summary>
        /// Team Drivers End shows TeamDrvEnd under the key ucTeamDrvEnd.
        /// </summary>
        private void mnuTeamDriverEnd_Click(System.Object sender, System.EventArgs e)
		{
            using (CursorManager manager = CursorManager.ShowWaitCursor())
            {
                string key = "ucTeamDrvEnd";
                BaseUserControl control = this.FindControl(key);
                if (control == null)
                {
                    control = new TeamDrvEnd();
                }

                this.ShowControl(control, key);
            }           
		}
		
		/// <summary>
		/// Unlike the other handlers, this one shows no wait cursor. It opens a new Login dialog
		/// modally before returning to the duty log screen.
		/// </summary>
		private void mnuTeamDriverLogin_Click(System.Object sender, System.EventArgs e)
		{
            using (Login login = new Login())
            {
                // The login dialog result is not checked here. The duty log screen is shown
                // whatever the dialog returned.
                login.ShowDialog();
            }
            {
                // The braces after the using block only scope these locals, and the block runs
                // once the login dialog has been disposed. A RodsEntry control brings back the
                // full menu through ShowControl.
                string key = "ucRodsEntry";
                BaseUserControl control = this.FindControl(key);
                if (control == null)
                {
                    control = new controls.RodsEntry();
                }

                this.ShowControl(control, key);
            }
		}

		/// <summary>
		/// Switch under Team Drivers Share shows SwitchUser under the key ucSwitchUser.
		/// </summary>
		private void mnuTeamDriverSwitch_Click(System.Object sender, System.EventArgs e)
		{
			using (CursorManager manager = CursorManager.ShowWaitCursor())
			{
				string key = "ucSwitchUser";
				BaseUserControl control = this.FindControl(key);
				if (control == null)
				{
					control = new SwitchUser();
				}

				this.ShowControl(control, key);
			}
		}

		private void mnuTeamDriverLogout_Click(System.Object sender, System.EventArgs e)
		{
			bool shutdown = this.PerformShutdown();

            // This works the same as Exit: a confirmed logout closes the whole form, and a cancel
            // redisplays the current screen.
            if (!shutdown)
            {
                BaseUserControl control = this.FindCurrrentControl();
                this.ShowControl(control, control.Name);
            }
            else
            {
                this.Close();
            }
		}
		
		/// <summary>
		/// EOBR Discovery under Diagnostics shows DeviceDiscovery under the key ucDeviceDiscovery.
		/// </summary>
		private void mnuPerformEobrDiscovery_Click(System.Object sender, System.EventArgs e)
		{
			using (CursorManager manager = CursorManager.ShowWaitCursor())
			{
				string key = "ucDeviceDiscovery";
				BaseUserControl control = this.FindControl(key);
				if (control == null)
				{
					control = new DeviceDiscovery();
				}

				this.ShowControl(control, key);
			}
		}

		private void mnuDashboard_Click(System.Object sender, System.EventArgs e)
        {
             using (CursorManager manager = CursorManager.ShowWaitCursor())
            {
                string key = "ucDashboard";
                BaseUserControl control = this.FindControl(key);
                if (control == null)
                {
                    control = new Dashboard();
                }

                this.ShowControl(control, key);
            }           
		}

		/// <summary>
		/// App Settings under Diagnostics opens RptTroubleApplication, kept under the key
		/// ucRptTroubleApplication.
		/// </summary>
		private void mnuViewAppSettings_Click(System.Object sender, System.EventArgs e)
		{
			using (CursorManager manager = CursorManager.ShowWaitCursor())
			{
				string key = "ucRptTroubleApplication";
				BaseUserControl control = this.FindControl(key);
				if (control == null)
				{
					control = new RptTroubleApplication();
				}

				this.ShowControl(control, key);
			}
		}

		/// <summary>
		/// EOBR Config under Diagnostics opens RptTroubleEOBRDevice, kept under the key
		/// ucRptTroubleEOBRDevice.
		/// </summary>
		private void mnuViewEOBRConfig_Click(System.Object sender, System.EventArgs e)
		{
			using (CursorManager manager = CursorManager.ShowWaitCursor())
			{
				string key = "ucRptTroubleEOBRDevice";
				BaseUserControl control = this.FindControl(key);
				if (control == null)
				{
					control = new RptTroubleEOBRDevice();
				}

				this.ShowControl(control, key);
			}
		}

		/// <summary>
		/// EOBR Data shows RptTroubleEOBRRecord under the key ucRptTroubleEOBRData, which differs
		/// from the class name.
		/// </summary>
		private void mnuViewEOBRData_Click(System.Object sender, System.EventArgs e)
		{
			using (CursorManager manager = CursorManager.ShowWaitCursor())
			{
				string key = "ucRptTroubleEOBRData";
				BaseUserControl control = this.FindControl(key);
				if (control == null)
				{
					control = new RptTroubleEOBRRecord();
				}

				this.ShowControl(control, key);
			}
		}

		/// <summary>
		/// Set EOBR Config opens EobrConfig under the key ucEobrConfig.
		/// </summary>
		private void mnuSetEobrConfig_Click(System.Object sender, System.EventArgs e)
		{
			using (CursorManager manager = CursorManager.ShowWaitCursor())
			{
				string key = "ucEobrConfig";
				BaseUserControl control = this.FindControl(key);
				if (control == null)
				{
					control = new EobrConfig();
				}

				this.ShowControl(control, key);
			}
		}

		/// <summary>
		/// Upload Diagnostic Info opens UploadDiagnostics under the key ucUploadDiagnostics.
		/// </summary>
		private void mnuUploadDiagnosticInfo_Click(System.Object sender, System.EventArgs e)
		{
			using (CursorManager manager = CursorManager.ShowWaitCursor())
			{
				string key = "ucUploadDiagnostics";
				BaseUserControl control = this.FindControl(key);
				if (control == null)
				{
					control = new UploadDiagnostics();
				}

				this.ShowControl(control, key);
			}
		}

		/// <summary>
		/// Odometer Calibration opens OdometerCalibration under the key ucOdometerCalibration.
		/// </summary>
		private void mnuOdometerCalibration_Click(System.Object sender, System.EventArgs e)
		{
			using (CursorManager manager = CursorManager.ShowWaitCursor())
			{
				string key = "ucOdometerCalibration";
				BaseUserControl control = this.FindControl(key);
				if (control == null)
				{
					control = new OdometerCalibration();
				}

				this.ShowControl(control, key);
			}
		}
		/// <summary>
		/// Edit Fuel Purchases under Records opens EditFuelPurchaseList under the key
		/// ucEditFuelPurchaseList.
		/// </summary>
		private void mnuEditFuelPurchase_Click(System.Object sender, System.EventArgs e)
		{
			using (CursorManager manager = CursorManager.ShowWaitCursor())
			{
				string key = "ucEditFuelPurchaseList";
				BaseUserControl control = this.FindControl(key);
				if (control == null)
				{
					control = new EditFuelPurchaseList();
				}

				this.ShowControl(control, key);
			}
		}
		#endregion

        #region Vehicle Inspection

		/// <summary>
		/// The three create handlers share the key ucVehicleInspectionCreate, so they reuse one
		/// VehicleInspectionCreate instance. Initialize runs on every click, before ShowControl, so
		/// the shared instance takes the arguments of the chosen item: PreTrip with true here,
		/// PostTrip with true for New Inspection, PostTrip with false for New Trailer Inspection.
		/// </summary>
		private void mnuCreatePreTripInspection_Click(System.Object sender, System.EventArgs e)
		{
			using (CursorManager manager = CursorManager.ShowWaitCursor())
			{
                string key = "ucVehicleInspectionCreate";
				// The cast after this lookup throws InvalidCastException if a control of another
				// class is ever stored under this key.
				BaseUserControl control = this.FindControl(key);
				if (control == null)
				{
                    control = new VehicleInspectionCreate();
				}
                ((VehicleInspectionCreate)control).Initialize(InspectionTypeEnum.PreTrip, true);
                this.ShowControl(control, key);
			}
		}

        /// <summary>
        /// The menu item labelled New Inspection calls this handler.
        /// </summary>
        private void mnuCreatePostTripInspection_Click(System.Object sender, System.EventArgs e)
        {
            using (CursorManager manager = CursorManager.ShowWaitCursor())
            {
                string key = "ucVehicleInspectionCreate";
                BaseUserControl control = this.FindControl(key);
                if (control == null)
                {
                    control = new VehicleInspectionCreate();
                }
                ((VehicleInspectionCreate)control).Initialize(InspectionTypeEnum.PostTrip, true);
                this.ShowControl(control, key);
            }
        }

        /// <summary>
        /// New Trailer Inspection passes the same PostTrip type as New Inspection and differs only
        /// in the false second argument.
        /// </summary>
        private void mnuCreateTrailerInspection_Click(System.Object sender, System.EventArgs e)
        {
            using (CursorManager manager = CursorManager.ShowWaitCursor())
            {
                string key = "ucVehicleInspectionCreate";
                BaseUserControl control = this.FindControl(key);
                if (control == null)
                {
                    control = new VehicleInspectionCreate();
                }
                ((VehicleInspectionCreate)control).Initialize(InspectionTypeEnum.PostTrip, false);
                this.ShowControl(control, key);
            }
        }

        /// <summary>
        /// Review uses its own key, ucVehicleInspectionReview, separate from the shared create
        /// screen.
        /// </summary>
        private void mnuReviewInspections_Click(System.Object sender, System.EventArgs e)
        {
            using (CursorManager manager = CursorManager.ShowWaitCursor())
            {
                string key = "ucVehicleInspectionReview";
                BaseUserControl control = this.FindControl(key);
                if (control == null)
                {
                    control = new VehicleInspectionReview();
                }

                this.ShowControl(control, key);
            }

        }
        #endregion

        #region Component Designer

        /// <summary>
        /// Disposes the designer component container along with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The container is disposed only when disposing is true, that is from an explicit
            // Dispose call and not from a finalizer.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds mnuMain with one top-level item, mnuMenu, holding seven submenus, and wires each
        /// leaf item's Click to its handler. It also sets Menu to mnuMain and hooks Activated,
        /// Deactivate and Closing. The constructor must run it before changing those properties.
        /// </summary>
        private void InitializeComponent()
        {
            this.mnuMain = new System.Windows.Forms.MainMenu();
            this.mnuMenu = new System.Windows.Forms.MenuItem();
            this.mnuRecords = new System.Windows.Forms.MenuItem();
            this.mnuTripInfo = new System.Windows.Forms.MenuItem();
            this.mnuEmployeeRules = new System.Windows.Forms.MenuItem();
            this.mnuDownload = new System.Windows.Forms.MenuItem();
            this.mnuSubmit = new System.Windows.Forms.MenuItem();
            this.mnuUnassignedDrivingPeriods = new System.Windows.Forms.MenuItem();
            this.mnuEditLogLocations = new System.Windows.Forms.MenuItem();
            this.mnuEditFuelPurchase = new System.Windows.Forms.MenuItem();
            this.mnuReports = new System.Windows.Forms.MenuItem();
            this.mnuRptDutyStatus = new System.Windows.Forms.MenuItem();
            this.mnuRptAvailHours = new System.Windows.Forms.MenuItem();
            this.mnuRptDailyHours = new System.Windows.Forms.MenuItem();
            this.mnuRptFailure = new System.Windows.Forms.MenuItem();
            this.mnuRptLocationCodes = new System.Windows.Forms.MenuItem();
            this.mnuTeamDrivers = new System.Windows.Forms.MenuItem();
            this.mnuTeamDriverStart = new System.Windows.Forms.MenuItem();
            this.mnuTeamDriverEnd = new System.Windows.Forms.MenuItem();
            this.mnuTeamDriverShare = new System.Windows.Forms.MenuItem();
            this.mnuTeamDriverLogin = new System.Windows.Forms.MenuItem();
            this.mnuTeamDriverSwitch = new System.Windows.Forms.MenuItem();
            this.mnuTeamDriverLogout = new System.Windows.Forms.MenuItem();
            this.mnuDvir = new System.Windows.Forms.MenuItem();
            this.mnuCreatePostTripInspection = new System.Windows.Forms.MenuItem();
            this.mnuCreatePreTripInspection = new System.Windows.Forms.MenuItem();
            this.mnuCreateTrailerInspection = new System.Windows.Forms.MenuItem();
            this.mnuReviewInspections = new System.Windows.Forms.MenuItem();
            this.mnuTroubleshooting = new System.Windows.Forms.MenuItem();
            this.mnuViewAppSettings = new System.Windows.Forms.MenuItem();
            this.mnuViewEOBRConfig = new System.Windows.Forms.MenuItem();
            this.mnuViewEOBRData = new System.Windows.Forms.MenuItem();
            this.mnuPerformEobrDiscovery = new System.Windows.Forms.MenuItem();
            this.mnuSetEobrConfig = new System.Windows.Forms.MenuItem();
            this.mnuUploadDiagnosticInfo = new System.Windows.Forms.MenuItem();
            this.mnuOdometerCalibration = new System.Windows.Forms.MenuItem();
            this.mnuFile = new System.Windows.Forms.MenuItem();
            this.mnuChangePassword = new System.Windows.Forms.MenuItem();
            this.mnuRoadsideInspection = new System.Windows.Forms.MenuItem();
            this.mnuCheckForUpdates = new System.Windows.Forms.MenuItem();
            this.mnuExit = new System.Windows.Forms.MenuItem();
            this.mnuDashboard = new System.Windows.Forms.MenuItem();
            this.mnuEmpty = new System.Windows.Forms.MainMenu();
            this.SuspendLayout();

            this.mnuMain.MenuItems.Add(this.mnuMenu);
            this.mnuMenu.MenuItems.Add(this.mnuRecords);
            this.mnuMenu.MenuItems.Add(this.mnuReports);
            this.mnuMenu.MenuItems.Add(this.mnuTeamDrivers);
            this.mnuMenu.MenuItems.Add(this.mnuTeamDriverShare);
            this.mnuMenu.MenuItems.Add(this.mnuDvir);
            this.mnuMenu.MenuItems.Add(this.mnuTroubleshooting);
            this.mnuMenu.MenuItems.Add(this.mnuFile);
            this.mnuMenu.Text = "Menu";
            this.mnuRecords.MenuItems.Add(this.mnuTripInfo);
            this.mnuRecords.MenuItems.Add(this.mnuEmployeeRules);
            this.mnuRecords.MenuItems.Add(this.mnuDownload);
            this.mnuRecords.MenuItems.Add(this.mnuSubmit);
            this.mnuRecords.MenuItems.Add(this.mnuUnassignedDrivingPeriods);
            this.mnuRecords.MenuItems.Add(this.mnuEditLogLocations);
            this.mnuRecords.MenuItems.Add(this.mnuEditFuelPurchase);
            this.mnuRecords.Text = "Records";
            this.mnuTripInfo.Text = "Trip Information";
            this.mnuTripInfo.Click += new System.EventHandler(this.mnuTripInfo_Click);
            this.mnuEmployeeRules.Text = "Employee Rules";
            this.mnuEmployeeRules.Click += new System.EventHandler(this.mnuEmployeeRules_Click);
            this.mnuDownload.Text = "Download Records";
            this.mnuDownload.Click += new System.EventHandler(this.mnuDownloadRecords_Click);
            this.mnuSubmit.Text = "Certify and Submit";
            this.mnuSubmit.Click += new System.EventHandler(this.mnuSubmitRecords_Click);
            this.mnuUnassignedDrivingPeriods.Text = "Unassigned Driving Periods";
            this.mnuUnassignedDrivingPeriods.Click += new System.EventHandler(this.mnuUnassignedDrivingPeriods_Click);
            this.mnuEditLogLocations.Text = "Edit Log Locations";
            this.mnuEditLogLocations.Click += new System.EventHandler(this.mnuEditLogLocations_Click);
            this.mnuEditFuelPurchase.Text = "Edit Fuel Purchases";
            this.mnuEditFuelPurchase.Click += new System.EventHandler(this.mnuEditFuelPurchase_Click);
            this.mnuReports.MenuItems.Add(this.mnuRptDutyStatus);
            this.mnuReports.MenuItems.Add(this.mnuRptAvailHours);
            this.mnuReports.MenuItems.Add(this.mnuRptDailyHours);
            this.mnuReports.MenuItems.Add(this.mnuRptFailure);
            this.mnuReports.MenuItems.Add(this.mnuRptLocationCodes);
            this.mnuReports.Text = "Reports";
            this.mnuRptDutyStatus.Text = "Duty Status";
            this.mnuRptDutyStatus.Click += new System.EventHandler(this.mnuRptDutyStatus_Click);
            this.mnuRptAvailHours.Text = "Available Hours";
            this.mnuRptAvailHours.Click += new System.EventHandler(this.mnuRptAvailHours_Click);
            this.mnuRptDailyHours.Text = "Daily Hours";
            this.mnuRptDailyHours.Click += new System.EventHandler(this.mnuRptDailyHours_Click);
            this.mnuRptFailure.Text = "Failure Report";
            this.mnuRptFailure.Click += new System.EventHandler(this.mnuRptFailure_Click);
            this.mnuRptLocationCodes.Text = "Location Codes";
            this.mnuRptLocationCodes.Click += new System.EventHandler(this.mnuRptLocationCodes_Click);
            this.mnuTeamDrivers.MenuItems.Add(this.mnuTeamDriverStart);
            this.mnuTeamDrivers.MenuItems.Add(this.mnuTeamDriverEnd);
            this.mnuTeamDrivers.Text = "Team Drivers";
            this.mnuTeamDriverStart.Text = "Start";
            this.mnuTeamDriverStart.Click += new System.EventHandler(this.mnuTeamDriverStart_Click);
            this.mnuTeamDriverEnd.Text = "End";
            this.mnuTeamDriverEnd.Click += new System.EventHandler(this.mnuTeamDriverEnd_Click);
            this.mnuTeamDriverShare.MenuItems.Add(this.mnuTeamDriverLogin);
            this.mnuTeamDriverShare.MenuItems.Add(this.mnuTeamDriverSwitch);
            this.mnuTeamDriverShare.MenuItems.Add(this.mnuTeamDriverLogout);
            this.mnuTeamDriverShare.Text = "Team Drivers Share";
            this.mnuTeamDriverLogin.Text = "Login";
            this.mnuTeamDriverLogin.Click += new System.EventHandler(this.mnuTeamDriverLogin_Click);
            this.mnuTeamDriverSwitch.Text = "Switch";
            this.mnuTeamDriverSwitch.Click += new System.EventHandler(this.mnuTeamDriverSwitch_Click);
            this.mnuTeamDriverLogout.Text = "Logout";
            this.mnuTeamDriverLogout.Click += new System.EventHandler(this.mnuTeamDriverLogout_Click);
            this.mnuDvir.MenuItems.Add(this.mnuCreatePostTripInspection);
            this.mnuDvir.MenuItems.Add(this.mnuCreatePreTripInspection);
            this.mnuDvir.MenuItems.Add(this.mnuCreateTrailerInspection);
            this.mnuDvir.MenuItems.Add(this.mnuReviewInspections);
            this.mnuDvir.Text = "Vehicle Inspection";
            this.mnuCreatePostTripInspection.Text = "New Inspection";
            this.mnuCreatePostTripInspection.Click += new System.EventHandler(this.mnuCreatePostTripInspection_Click);
            this.mnuCreatePreTripInspection.Text = "New Pre-Trip Inspection";
            this.mnuCreatePreTripInspection.Click += new System.EventHandler(this.mnuCreatePreTripInspection_Click);
            this.mnuCreateTrailerInspection.Text = "New Trailer Inspection";
            this.mnuCreateTrailerInspection.Click += new System.EventHandler(this.mnuCreateTrailerInspection_Click);
            this.mnuReviewInspections.Text = "Review";
            this.mnuReviewInspections.Click += new System.EventHandler(this.mnuReviewInspections_Click);
            this.mnuTroubleshooting.MenuItems.Add(this.mnuViewAppSettings);
            this.mnuTroubleshooting.MenuItems.Add(this.mnuViewEOBRConfig);
            this.mnuTroubleshooting.MenuItems.Add(this.mnuViewEOBRData);
            this.mnuTroubleshooting.MenuItems.Add(this.mnuPerformEobrDiscovery);
            this.mnuTroubleshooting.MenuItems.Add(this.mnuSetEobrConfig);
            this.mnuTroubleshooting.MenuItems.Add(this.mnuUploadDiagnosticInfo);
            this.mnuTroubleshooting.MenuItems.Add(this.mnuOdometerCalibration);
            this.mnuTroubleshooting.Text = "Diagnostics";
            this.mnuViewAppSettings.Text = "App Settings";
            this.mnuViewAppSettings.Click += new System.EventHandler(this.mnuViewAppSettings_Click);
            this.mnuViewEOBRConfig.Text = "EOBR Config";
            this.mnuViewEOBRConfig.Click += new System.EventHandler(this.mnuViewEOBRConfig_Click);
            this.mnuViewEOBRData.Text = "EOBR Data";
            this.mnuViewEOBRData.Click += new System.EventHandler(this.mnuViewEOBRData_Click);
            this.mnuPerformEobrDiscovery.Text = "EOBR Discovery";
            this.mnuPerformEobrDiscovery.Click += new System.EventHandler(this.mnuPerformEobrDiscovery_Click);
            this.mnuSetEobrConfig.Text = "Set EOBR Config";
            this.mnuSetEobrConfig.Click += new System.EventHandler(this.mnuSetEobrConfig_Click);
            this.mnuUploadDiagnosticInfo.Text = "Upload Diagnostic Info";
            this.mnuUploadDiagnosticInfo.Click += new System.EventHandler(this.mnuUploadDiagnosticInfo_Click);
            this.mnuOdometerCalibration.Text = "Odometer Calibration";
            this.mnuOdometerCalibration.Click += new System.EventHandler(this.mnuOdometerCalibration_Click);
            this.mnuFile.MenuItems.Add(this.mnuChangePassword);
            this.mnuFile.MenuItems.Add(this.mnuRoadsideInspection);
            this.mnuFile.MenuItems.Add(this.mnuCheckForUpdates);
            this.mnuFile.MenuItems.Add(this.mnuExit);
            this.mnuFile.MenuItems.Add(this.mnuDashboard);
            this.mnuFile.Text = "File";
            this.mnuChangePassword.Text = "Change Password";
            this.mnuChangePassword.Click += new System.EventHandler(this.mnuChangePassword_Click);
            this.mnuRoadsideInspection.Text = "Road-side Inspection";
            this.mnuRoadsideInspection.Click += new System.EventHandler(this.mnuRoadsideInspection_Click);
            this.mnuCheckForUpdates.Text = "Check For Updates";
            this.mnuCheckForUpdates.Click += new System.EventHandler(this.mnuCheckForUpdates_Click);
            this.mnuExit.Text = "Exit";
            this.mnuExit.Click += new System.EventHandler(this.mnuExit_Click);
            this.mnuDashboard.Text = "Dashboard";
            this.mnuDashboard.Click += new System.EventHandler(this.mnuDashboard_Click);
            this.AutoScaleDimensions = new System.Drawing.SizeF(131F, 131F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(240, 266);
            this.Menu = this.mnuMain;
            this.Name = "MainApp";
            this.Activated += new System.EventHandler(this.MainApp_Activated);
            this.Deactivate += new System.EventHandler(this.MainApp_Deactivate);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.MainApp_Closing);

            this.ResumeLayout(false);
        }
        #endregion

    }

}
