/*
 * Shows the first-run activation screen, with a welcome message and an activation code box, and
 * offers Activate and Cancel to the host's menu through ActionItems. InitController installs a
 * LoginController, which MyController exposes. Activate checks that a code was entered, confirms a
 * network connection, and asks the controller to download the company configuration with that
 * code. Success closes the containing form with DialogResult.OK, while Cancel closes it with
 * DialogResult.Cancel. Failures surface through ShowError or HandleException and leave the form
 * open.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using QUADETOR.UI.Controller;
using QUADETOR.UI.App.Share;

namespace QUADETOR.UI.App.controls
{
    public partial class Activate : QUADETOR.UI.App.Share.BaseUserControl
    {
        #region Constructors

        public Activate()
        {
            InitializeComponent();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Casts the base Controller to LoginController, so it relies on InitController having
        /// assigned one; the cast throws if Controller holds another type.
        /// </summary>
        protected QUADETOR.UI.Controller.LoginController MyController
        {
            get
            {
                return (QUADETOR.UI.Controller.LoginController)Controller;
            }
        }

        #endregion

        #region Methods

        protected override void InitController()
        {
            base.InitController();
            // Assigned after the base call, so this LoginController is the one left in Controller.
            Controller = new QUADETOR.UI.Controller.LoginController();
        }

        protected override void LoadControls()
        {
            base.LoadControls();
            try
            {
                #region Initialize

                StringBuilder sb = new StringBuilder();
                // The message spans two lines, split by the "\n": the welcome with the display
                // name, then the activation notice.
                sb.Append(string.Format("Welcome to {0}.\n", QUADETOR.UI.Controller.Configuration.Globals.ApplicationDisplayName));
                sb.Append("First time use requires activation.");

                lblMessage.Text = sb.ToString();
                txtActivationCode.Focus();

                #endregion
            }
            catch (ApplicationException ex)
            {
                HandleException(ex);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }

            // Bold fonts are created only on the first load, so they are not rebuilt when this
            // control is shown again; both labels take the name and size of lblMessage's current
            // font.
            if (!HasAlreadyBeenLoaded)
            {
                #region Set Fonts

                System.Drawing.Font meFont = lblMessage.Font;

                lblMessage.Font = new System.Drawing.Font(meFont.Name, meFont.Size, System.Drawing.FontStyle.Bold);
                lblAccessCode.Font = new System.Drawing.Font(meFont.Name, meFont.Size, System.Drawing.FontStyle.Bold);

                #endregion
            }
        }

        #region MenuStrip Support

        /// <summary>
        /// A new list is built on every read, holding two items in order, Activate then Cancel,
        /// each wired to its click handler.
        /// </summary>
        protected override List<ActionItem> ActionItems
        {
            get
            {
                List<ActionItem> list = new List<ActionItem>();

                ActionItem actionOK = new ActionItem();
                actionOK.Text = "Activate";
                actionOK.Handler = new EventHandler(btnActivate_Click);
                list.Add(actionOK);

                ActionItem actionCancel = new ActionItem();
                actionCancel.Text = "Cancel";
                actionCancel.Handler = new EventHandler(btnCancel_Click);
                list.Add(actionCancel);

                return list;
            }
        }

        #endregion

        #region UI Events

        private void btnActivate_Click(object sender, EventArgs e)
        {
            // An empty box is rejected before any wait cursor or network work.
            if (txtActivationCode.TextLength == 0)
            {
                ShowError("Activation code is required.");
                return;
            }

            try
            {
                // The wait cursor covers the network check and the download, and ends when the
                // using block exits, including when an exception leaves it.
                using (CursorManager cursor = CursorManager.ShowWaitCursor())
                {
                    if (this.MyController.VerifyNetworkConnection())
                    {
                        string activationCode = txtActivationCode.Text;
                        bool isSuccessful = MyController.DownloadCompanyConfig(activationCode);

                        if (isSuccessful)
                        {
                            // DialogResult is set before Close so that whoever showed the form can
                            // read OK as the activation result.
                            ContainingForm.DialogResult = DialogResult.OK;
                            ContainingForm.Close();                    
                        }
                        else
                        {
                            ShowError("Activation was not successful, please try again later.");
                        }      	            
                   }
                    else
                    {
                        ShowError("Network connection is not available, please try again later.");
                    }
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

        /// <summary>
        /// Closes the containing form with DialogResult.Cancel; any exception from closing goes to
        /// HandleException.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            using (CursorManager cursor = CursorManager.ShowWaitCursor())
            {
                try
                {
                    ContainingForm.DialogResult = DialogResult.Cancel;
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

        #endregion

        #endregion
    }
}
