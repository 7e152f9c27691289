/*
 * Shows username and password entry and, when a user is already signed in, a team-driver panel
 * whose start time is fixed to the controller's home terminal time. The OK action checks for an
 * application update first, authenticates through LoginController only when none is pending, and
 * then opens the password change, EOBR configuration or trip info control. Cancel asks the
 * controller whether the application may shut down and closes the containing form with a matching
 * DialogResult. EnableLogin reports device and database status and closes the form through the
 * same Cancel path when the database is not usable.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QUADETOR.UI.App.Share;
using QUADETOR.UI.Controller.Share;
using QUADETOR.UI.Controller;
using Microsoft.WindowsMobile.Status;

namespace QUADETOR.UI.App.controls
{
    public partial class Login : BaseUserControl
    {
        public Login()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Casts the base Controller to LoginController, so every use here depends on
        /// InitController having stored one; a null Controller yields null.
        /// </summary>
        protected LoginController MyController
        {
            get
            {
                return (LoginController)this.Controller;
            }
        }

        #region protected methods

        /// <summary>
        /// The base runs first, then Controller is replaced with the LoginController that
        /// MyController casts to.
        /// </summary>
        protected override void InitController()
        {
            base.InitController();
            this.Controller = new LoginController();
        }

        /// <summary>
        /// Runs each time the control is loaded: fields are reset on every call, while the bold
        /// fonts at the end are applied only on the first load.
        /// </summary>
        protected override void LoadControls()
        {
            base.LoadControls();

            try
            {
                // Clears the password on every load so a password typed earlier is never carried
                // into a new attempt.
                txtPassword.Text = null;

                // When the EmployeeLog has been finished process (i.e. CurrentUser == null), 
                // then treat the next login as a Team Driver logging in.
                if (MyController.CurrentUser == null)
                {
                    // No signed-in user means a normal login: the stored username is prefilled and
                    // the team-driver panel stays hidden.
                    txtUsername.Text = UI.Controller.Configuration.Globals.UserPreference.Username;
                    pnlTeamDriver.Visible = false;
                }
                else
                {
                    // A signed-in user means a second driver is logging in, so the panel is placed
                    // back at its designer position and shown.
                    pnlTeamDriver.Location = new System.Drawing.Point(0, 115);
                    pnlTeamDriver.Visible = true;

                    // Store the dteStartTime
                    DateTime homeTerminalTime = MyController.CurrentClockHomeTerminalTime; // time after clock off, but before repeat clock on.
                    // MaxDate is set before Value and the two are equal, so Value stays inside the
                    // allowed range and no later start can be chosen.
                    dteStartTime.MaxDate = homeTerminalTime;
                    dteStartTime.Value = homeTerminalTime; // init

                    // With the picker disabled the start time can be seen but not changed, so
                    // btnOK_Click always sends the home terminal time.
                    dteStartTime.ShowUpDown = true;
                    dteStartTime.Enabled = false;

                    // Clears the username so the second driver enters their own instead of the
                    // signed-in user's.
                    txtUsername.Text = null;
                }

                // set initial focus to first field
                txtUsername.Focus();                       

                // When the username is already populated, 
                // move focus to the password.
                if (txtUsername.TextLength > 0)
                {
                    // Focus lands on the password only in the prefilled case, which occurs when no
                    // user is signed in.
                    txtPassword.Focus();
                }
            }
            catch (ApplicationException ex)
            {
                // Load failures go to HandleException and execution continues, so the font setup
                // below still runs.
                HandleException(ex);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }

            //
            // Modify settings that should only be done once
            //
            if (!HasAlreadyBeenLoaded)
            {
                // set font
                System.Drawing.Font myFont = lblUsername.Font;
                // All three labels take lblUsername's font name and size with bold style, and this
                // happens only once per instance.
                lblUsername.Font = new System.Drawing.Font(myFont.Name, myFont.Size, System.Drawing.FontStyle.Bold);
                lblPassword.Font = new System.Drawing.Font(myFont.Name, myFont.Size, System.Drawing.FontStyle.Bold);
                label1.Font = new System.Drawing.Font(myFont.Name, myFont.Size, System.Drawing.FontStyle.Bold);
            }
        }

        /// <summary>
        /// Builds a new list on each read, with OK first and Cancel second, wired to the two
        /// handlers below.
        /// </summary>
        protected override List<ActionItem> ActionItems
        {
            get
            {
                List<ActionItem> menuItems = new List<ActionItem>();

                ActionItem item = new ActionItem();
                item.Text = "OK";
                item.Handler = new EventHandler(btnOK_Click);
                menuItems.Add(item);

                item = new ActionItem();
                item.Text = "Cancel";
                item.Handler = new EventHandler(btnCancel_Click);
                menuItems.Add(item);

                return menuItems;
            }
        }

        #endregion protected methods

        #region public methods

        /// <summary> displays information about the EOBR device. </summary>
        /// <param name="eobrDeviceName"></param>
        /// <param name="numEobrDevicesDetected"></param>
        /// <param name="isDatabaseOk"></param>
        public void EnableLogin(string eobrDeviceName, int numEobrDevicesDetected, bool isDatabaseOk)
        {
            // A database failure shows a message and then runs Cancel, which closes the containing
            // form.
            if (isDatabaseOk)
            {
                // radio can be on w/o an active network connection       
                if ((UI.Controller.Configuration.Globals.HardwarePlatform != HardwarePlatformId.PocketPC) &&     
                    SystemState.PhoneRadioOff && (SystemState.ConnectionsDesktopCount == 0) && !SystemState.WiFiStateConnected)
                {
                    const string radioStatus = "The phone's radio is currently off.  The phone's radio needs to be turned on to properly submit data.";
                    ShowModalMessage(radioStatus);
                }

                // check eobr status
                if (String.IsNullOrEmpty(eobrDeviceName))
                {
                    // A null or empty device name shows an error but leaves the login screen
                    // usable.
                    UserMessageBox.ShowError("EOBR Device is either not connected, or not functioning properly.", UI.Controller.Configuration.Globals.ApplicationDisplayName);
                }
                else if (numEobrDevicesDetected > 1)
                {
                    // With 3 devices and a connected device named D the prompt reads "3 EOBR
                    // devices discovered. Connected to 'D'."; declining opens DeviceDiscovery,
                    // accepting keeps D.
                    string msg = String.Format("{0} EOBR devices discovered.\nConnected to '{1}'.\n\nOK to use it?", numEobrDevicesDetected, eobrDeviceName);
                    if (!ShowConfirmationMessage(msg))
                    {
                        BaseUserControl ucDeviceDiscovery = new DeviceDiscovery();
                        ShowNextControlOnForm(ucDeviceDiscovery, "ucDeviceDiscovery");
                    }
                }
            }
            else
            {
                ShowMessage("Unable to successfully complete database update.\nReactivation may be required.\n\nAlleLor will be shutdown.");
                Cancel();
            }
        }

        #endregion

        #region private methods

        private bool IsTeamDriverLogin()
        {
            // Team-driver mode is inferred from the panel visibility set in LoadControls, so the
            // two must change together.
            return pnlTeamDriver.Visible;
        }

        private void Cancel()
        {
            using (CursorManager.ShowWaitCursor())
            {
                try
                {
                    // The controller decides the DialogResult: Cancel when shutdown is allowed and
                    // OK otherwise; the form is closed in both cases.
                    if (MyController.IsOKToShutdownApp())
                    {
                        ContainingForm.DialogResult = DialogResult.Cancel;
                    }
                    else
                    {
                        ContainingForm.DialogResult = DialogResult.OK;
                    }

                    ContainingForm.Close();
                }
                catch (ApplicationException ex)
                {
                    HandleException(ex);
                }
                catch (Exception ex)
                {
                    HandleException(ex);
                }
            }
        }

        #endregion private methods

        #region event handlers

        /// <summary> raised when the OK button is clicked on the form. </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // The update check runs before any login attempt; when an update is found, isValid
            // stays false and login is skipped entirely.
            try
            {
                bool isValid = false;
                bool isAppUpdateAvailable = false;

                // The wait cursor covers only the update check and the login call and is released
                // before any prompt or navigation.
                using (CursorManager.ShowWaitCursor())
                {
                    //
                    //  check for an application update (first!)
                    //
                    AppUpdateController appUpdateController = new AppUpdateController();
                    isAppUpdateAvailable = appUpdateController.IsAppUpdateAvailable(true);

                    //
                    // perform login onnly when no app updates available
                    //
                    if (!isAppUpdateAvailable)
                    {
                        string userName = txtUsername.Text;
                        string password = txtPassword.Text;

                        isValid = MyController.PerformLogin(userName, password);
                    }
                }

                if (isAppUpdateAvailable)
                {
                    //
                    //  install an app update (login is disabled until completed)
                    //
                    const string msg = "There is a software update available, and must be installed.\n\nOK to continue?";
                    // Declining the required update runs Cancel, so login cannot proceed without
                    // installing it.
                    if (ShowConfirmationMessage(msg))
                    {
                        BaseUserControl ucUpdater = new Updater();
                        ShowNextControlOnForm(ucUpdater, "ucUpdater");
                    }
                    else
                    {
                        Cancel();
                    }
                }
                else if (isValid)
                {                    
                    // For a team driver, the start time is registered only after the credentials
                    // have been accepted.
                    if (IsTeamDriverLogin())
                    {
                        DateTime startTime = dteStartTime.Value;
                        MyController.LoginNewTeamDriver(startTime);
                    }

                    // check if user needs to change password
                    if (MyController.IsUserRequiredToChangePassword())
                    {
                        BaseUserControl ucChangePassword = new ChangePassword();
                        ShowNextControlOnForm(ucChangePassword, "ucChangePassword");
                    }
                    else
                    {

                        // verify that there is enough free space
                        if (!MyController.VerifyAvailableFreeSpace())
                        {
                            const string msg = "Available storage space is low.\n\nPlease clean up and delete unnecessary files.";
                            // The low-storage warning does not stop navigation to the next
                            // control.
                            ShowMessage(msg);
                        }

                        //
                        // For main driver ONLY:
                        //      On login, prompt the user to calibrate the EOBR if needed.
                        //
                        if (!IsTeamDriverLogin() && MyController.IsEobrConfigurationNeeded())
                        {
                            BaseUserControl ucEobrConfig = new EobrConfig();
                            ShowNextControlOnForm(ucEobrConfig, "ucEobrConfig");
                        }
                        else
                        {
                            // advance to trip info screen
                            BaseUserControl ucTripInfo = new TripInfo();
                            ShowNextControlOnForm(ucTripInfo, "ucTripInfo");
                        }
                    }
                }
                else
                {
                    // After a failed login the username is kept and the password is cleared and
                    // focused for another try.
                    ShowMessage("User is not authenticated.\n\nPlease try again.");
                    txtPassword.Text = null;
                    txtPassword.Focus();
                }
            }
            catch (ApplicationException ex)
            {
                HandleException(ex);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            } 
        }

        /// <summary> raised when the Cancel button is clicked on the form. </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Uses the same Cancel path as a database failure in EnableLogin.
            Cancel();
        }

        #endregion event handlers
    }
}
