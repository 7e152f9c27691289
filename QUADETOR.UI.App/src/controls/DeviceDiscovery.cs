/*
 * A Windows Forms user control for pairing with a device through SystemStartupController: it shows
 * the current partnership, discovers devices, activates one, releases the partnership, and then
 * navigates away. LoadControls reports the stored partner and its connection state, and sets which
 * buttons start enabled. ActionItems supplies the four buttons whose handlers drive discovery,
 * activation, release and leaving the screen. Discovery either activates a lone device directly or
 * fills a combo box for the user to pick from before pressing Activate. Controller calls in the
 * handlers run under a wait cursor, and any exception is passed to HandleException.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using QUADETOR;
using System.Windows.Forms;
using QUADETOR.UI.App.Share;
using QUADETOR.UI.Controller;
using QUADETOR.UI.App;

namespace QUADETOR.UI.App.controls
{
    public class DeviceDiscovery : BaseUserControl
    {
        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components;
        private Label lblMessage;
        private Label lblTitle;
        private ComboBox cboDeviceList;

        #endregion

        public DeviceDiscovery()
        {
            InitializeComponent();
        }

        protected SystemStartupController MyController
        {
            // The cast relies on InitController having stored a SystemStartupController; any other
            // controller type makes every MyController access throw InvalidCastException.
            get { return (SystemStartupController) this.Controller; }
        }

        protected override void InitController()
        {
            base.InitController();
            // Assigned after the base call, so this instance is the one MyController casts.
            this.Controller = new SystemStartupController();
        }
 
        protected override void LoadControls()
        {
            base.LoadControls();
        
            try
            {
                // Both buttons start disabled. Release is re-enabled below only when an existing
                // partner is online, and Activate only after a discovery that finds several
                // devices.
                EnableActionItem("Activate", false);
                EnableActionItem("Release", false);

                string partner = MyController.CurrentEobrIdentifier();
                // A null or empty identifier both count as having no partnership.
                if (String.IsNullOrEmpty(partner))
                {
                    lblMessage.Text = "No partnership established.";
                }
                else
                {
                    string connection = "Disconnected";
                    if (MyController.IsEobrDeviceOnline())
                    {
                        connection = "Online";
                        EnableActionItem("Release", true);
                    }
                    // For example, an online partner named "A1" gives "Current partnership to
                    // 'A1'." followed by "Connection is 'Online'." on the next line.
                    lblMessage.Text = string.Format("Current partnership to '{0}'.\nConnection is '{1}'.", partner, connection);
                }
                // The combo box is hidden on every load, so a list from an earlier discovery stays
                // hidden until Discover runs again.
                cboDeviceList.Visible = false;
            }
            catch (ApplicationException ex)
            {
                this.HandleException(ex);
            }
            catch (Exception ex)
            {
                this.HandleException(ex);
            }

            // Fonts are replaced only on the first load, so returning to this control does not
            // rebuild them.
            if (!HasAlreadyBeenLoaded)
            {
                // Current Font
                Font curFont = lblTitle.Font;

                // All three fonts take their name and size from lblTitle's current font: the two
                // labels become bold and the combo box stays regular.
                lblTitle.Font = new Font(curFont.Name, curFont.Size, FontStyle.Bold);
                lblMessage.Font = new Font(curFont.Name, curFont.Size, FontStyle.Bold);
                cboDeviceList.Font = new Font(curFont.Name, curFont.Size, FontStyle.Regular);
            }
        }

        protected override List<ActionItem> ActionItems
        {
            get 
            {
                // Each read of this property builds a new list and new handler delegates.
                List<ActionItem> items = new List<ActionItem>();

                ActionItem item = new ActionItem();
                // These Text values are the keys EnableActionItem uses ("Activate", "Release"), so
                // renaming a button means updating those calls too.
                item.Text = "Discover";
                item.Width = 70;
                item.Handler = new EventHandler(btnDiscover_Click);
                item.ActionItemStyle = ActionItem.ActionItemStyleEnum.Actions;

                items.Add(item);

                ActionItem item1 = new ActionItem(); 
                item1.Text = "Activate";
                item1.Width = 70;
                item1.Handler = new EventHandler(btnActivate_Click);
                item1.ActionItemStyle = ActionItem.ActionItemStyleEnum.Actions;

                items.Add(item1);

                ActionItem item2 = new ActionItem();
                item2.Text = "Release";
                item2.Width = 70;
                item2.Handler = new EventHandler(btnRelease_Click);
                item2.ActionItemStyle = ActionItem.ActionItemStyleEnum.Actions;

                items.Add(item2);

                ActionItem item3 = new ActionItem();
                item3.Text = "Done";
                item3.Width = 50;
                item3.Handler = new EventHandler(btnClose_Click);
                // Done is the only item with the Control style; the other three use Actions.
                item3.ActionItemStyle = ActionItem.ActionItemStyleEnum.Control;

                items.Add(item3);

                return items;
            }
        }

        private void btnDiscover_Click(object sender, EventArgs e)
        {
            try
            {
                string[] devices = null;
                using (CursorManager cursor = CursorManager.ShowWaitCursor())
                {
                    // The call sits inside the using block, so the wait cursor stays up until
                    // discovery returns, and the cursor is disposed before a catch block runs if
                    // it throws.
                    devices = MyController.PerformFullDeviceDiscovery();

                    cboDeviceList.Visible = false;
                    // A null result and an empty array are both reported as no devices.
                    if (devices == null || devices.Length == 0)
                    {
                        lblMessage.Text = "No devices found.";
                        EnableActionItem("Activate", false);
                    }
                    else if (devices.Length == 1)
                    {
                        // as a convenience, immediately perform an activate
                        string deviceName = devices[0];
                        // Activate opens its own wait cursor inside this one. The combo box stays
                        // hidden, and the Activate button is not enabled on this path.
                        Activate(deviceName);
                    }
                    else
                    {
                        // For example, three devices give "Detected 3 EOBR devices." with the
                        // selection prompt on the next line.
                        lblMessage.Text = string.Format("Detected {0} EOBR devices.\nSelect one to Activate", devices.Length);
                        EnableActionItem("Activate", true);

                        // Will Show ComboBox
                        cboDeviceList.Items.Clear();
                        // The list is cleared first so repeated discoveries do not pile up
                        // duplicate entries.
                        cboDeviceList.Visible = true;
                        foreach (string device in devices)
                        {
                            cboDeviceList.Items.Add(device);
                        }
                        // Index 0 is always valid here because this branch runs only when at least
                        // two devices were found. It gives the Activate button a ready selection.
                        cboDeviceList.SelectedIndex = 0;
                        cboDeviceList.Focus();
                    }
                }
            }
            catch (ApplicationException ex)
            {
                // ApplicationException and every other exception go to the same HandleException
                // call.
                this.HandleException(ex);
            }
            catch (Exception ex)
            {
                this.HandleException(ex);
            }
        }

        private void Activate(string deviceName)
        {
            try
            {
                using (CursorManager cursor = CursorManager.ShowWaitCursor())
                {
                    // A null or empty name does nothing, and the message is left unchanged.
                    if (!String.IsNullOrEmpty(deviceName))
                    {
                        MyController.ActivateEobrDevice(deviceName);
                        // The connection is checked only after activation returns, so the success
                        // text can still report 'Disconnected'.
                        string connection = MyController.IsEobrDeviceOnline() ? "Online" : "Disconnected";
                        lblMessage.Text = string.Format("Successful partnership to '{0}'.\nConnection is '{1}'.", deviceName, connection);
                        
                        // Release is enabled after any activation that does not throw, whatever
                        // the connection state turns out to be.
                        EnableActionItem("Release", true);
                    }
                }
            }
            catch (ApplicationException ex)
            {
                this.HandleException(ex);
            }
            catch (Exception ex)
            {
                this.HandleException(ex);
            }
        }

        private void btnActivate_Click(object sender, EventArgs e)
        {
            // SelectedIndex is -1 when nothing is selected, for example when the list was never
            // filled, and then the click does nothing.
            if (cboDeviceList.SelectedIndex >= 0)
            {
                string deviceName = cboDeviceList.SelectedItem.ToString();
                Activate(deviceName);
            }
        }

        private void btnRelease_Click(object sender, EventArgs e)
        {
            try
            {
                using (CursorManager cursor = CursorManager.ShowWaitCursor())
                {
                    MyController.ShutdownEobrDevice();
                    // Release stays enabled only if the device still reports Online after
                    // shutdown.
                    string connection = MyController.IsEobrDeviceOnline() ? "Online" : "Disconnected";
                    if (connection != "Online")
                    {
                        EnableActionItem("Release", false);
                    }
                    lblMessage.Text = string.Format("Successfully released partnership.\nConnection is '{0}'.", connection);
                    
                }
            }
            catch (ApplicationException ex)
            {
                this.HandleException(ex);
            }
            catch (Exception ex)
            {
                this.HandleException(ex);
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            try
            {
                using (CursorManager cursor = CursorManager.ShowWaitCursor())
                {
                    // The type of the hosting form decides the destination: the login control when
                    // hosted in Login, otherwise the RodsEntry control.
                    if (this.ContainingForm is QUADETOR.UI.App.Login)
                    {
                        string logincontrolname = "ucLogin";

                        // An existing control with this name is reused, and a new one is created
                        // only when the lookup returns null. The same name is then passed to
                        // ShowNextControlOnForm.
                        BaseUserControl ucLogin = this.FindControl(logincontrolname);
                        if (ucLogin == null)
                        {
                            ucLogin = new Login();
                        }
                        ShowNextControlOnForm(ucLogin, logincontrolname);
                    }
                    else
                    {
                        string ucRodsEntryname = "ucRodsEntry";

                        BaseUserControl ucRodsEntry = this.FindControl(ucRodsEntryname);
                        if (ucRodsEntry == null)
                        {
                            ucRodsEntry = new RodsEntry();
                        }
                        ShowNextControlOnForm(ucRodsEntry, ucRodsEntryname);
                    }
                }
            }
            catch (ApplicationException ex)
            {
                this.HandleException(ex);
            }
            catch (Exception ex)
            {
                this.HandleException(ex);
            }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Designer components are disposed only on an explicit Dispose call, not on the
            // finalizer path.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            // The base class is always given its chance to clean up, whichever path ran above.
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblMessage = new System.Windows.Forms.Label();
            this.lblTitle = new System.Windows.Forms.Label();
            this.cboDeviceList = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // lblMessage
            // 
            this.lblMessage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            this.lblMessage.Location = new System.Drawing.Point(0, 34);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(223, 71);
            this.lblMessage.Text = "<message>";
            // 
            // lblTitle
            // 
            this.lblTitle.Location = new System.Drawing.Point(15, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(189, 22);
            this.lblTitle.Text = "Perform EOBR Discovery";
            // 
            // cboDeviceList
            // 
            this.cboDeviceList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboDeviceList.Location = new System.Drawing.Point(3, 108);
            this.cboDeviceList.Name = "cboDeviceList";
            this.cboDeviceList.Size = new System.Drawing.Size(170, 22);
            this.cboDeviceList.TabIndex = 3;
            // 
            // DeviceDiscovery
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(131F, 131F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.cboDeviceList);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.lblMessage);
            this.Name = "DeviceDiscovery";
            this.Size = new System.Drawing.Size(223, 180);
            this.ResumeLayout(false);

        }
        #endregion
    }

}
