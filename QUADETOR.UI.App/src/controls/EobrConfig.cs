/*
 * Lets the user enter a tractor number and pick an engine data bus, then asks the controller to
 * run the EOBR configuration with them. LoadControls fills the text box from the controller and
 * fills the bus list with text/int pairs, with Auto-Detect selected. The OK and Cancel items that
 * ActionItems exposes call the two click handlers. OK turns the chosen pair's int back into a bus
 * type and calls the matching PerformEobrConfiguration overload, and Return navigates away on
 * success or cancel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QUADETOR.UI.App.Share;
using QUADETOR.EOBR;

namespace QUADETOR.UI.App.controls
{
    public class EobrConfig : BaseUserControl
    {
        private IContainer components;
        private Label lblTitle;
        private TextBox txtTractorNumber;
        private Label label2;
        private Label lblMessage;
        private ComboBox cboBusType;
        private Label label3;

        #region Constructors and Destructors
        public EobrConfig()
        {
            InitializeComponent();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Casts the base Controller on each read, so it only works after InitController has stored
        /// an EobrConfigController. Any other controller type makes the cast throw.
        /// </summary>
        protected new QUADETOR.UI.Controller.EobrConfigController MyController
        {
            get { return (QUADETOR.UI.Controller.EobrConfigController)Controller; }
        }
        #endregion

        #region Controller/Loading
        protected override void InitController()
        {
            // The base setup runs first, then Controller is replaced, so the value set here is the
            // one MyController sees.
            base.InitController();

            Controller = new QUADETOR.UI.Controller.EobrConfigController();
        }

        protected override void LoadControls()
        {
            base.LoadControls();
            // Failures while filling the controls go to HandleException and do not stop the font
            // step below.
            try
            {
                string tractorNum = MyController.CurrentTractorNumber();
                txtTractorNumber.Text = tractorNum;

                cboBusType.Items.Clear();
                // Display text is the Key (DisplayMember) and the bus enum as int is the Value
                // (ValueMember); Auto-Detect maps to ActiveBusType.Unknown.
                cboBusType.Items.Add(new KeyValuePair<string, int>("Auto-Detect", (int)QUADETOR.EOBR.ActiveBusType.Unknown));
                cboBusType.Items.Add(new KeyValuePair<string, int>("J-1708", (int)QUADETOR.EOBR.ActiveBusType.J1708));
                cboBusType.Items.Add(new KeyValuePair<string, int>("J-1939", (int)QUADETOR.EOBR.ActiveBusType.J1939));
                // Index 0 is Auto-Detect, so the combo box never starts empty and OK does not fail
                // on a missing selection.
                cboBusType.SelectedIndex = 0;

                txtTractorNumber.Focus();
            }
            catch (ApplicationException aex)
            {
                HandleException(aex);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            // Bolding runs only on the first load, so reloading the control does not create new
            // Font objects each time.
            if (!HasAlreadyBeenLoaded)
            {
                // The font is read before lblTitle is changed, so all three labels get the same
                // name and size.
                Font defaultFont = lblTitle.Font;
                lblTitle.Font = new Font(defaultFont.Name, defaultFont.Size, FontStyle.Bold);
                label2.Font = new Font(defaultFont.Name, defaultFont.Size, FontStyle.Bold);
                label3.Font = new Font(defaultFont.Name, defaultFont.Size, FontStyle.Bold);
            }
        }
        #endregion

        #region Action Items / Menu
        protected override System.Collections.Generic.List<QUADETOR.UI.App.Share.ActionItem> ActionItems
        {
            get
            {
                // A new list is built on every read, and OK is added before Cancel.
                List<ActionItem> actions = new List<ActionItem>();
                ActionItem okAction = new ActionItem();
                okAction.Text = "OK";
                okAction.Handler = new EventHandler(btnOK_Click);
                actions.Add(okAction);

                ActionItem cancelAction = new ActionItem();
                cancelAction.Text = "Cancel";
                cancelAction.Handler = new EventHandler(btnCancel_Click);
                actions.Add(cancelAction);

                return actions;
            }
        }
        #endregion

        #region Event Handlers
        private void Return()
        {
            // Inside MainApp, an existing "ucRodsEntry" control is reused if FindControl returns
            // one, and a new RodsEntry is created only when it returns null. Any other host always
            // gets a new TripInfo.
            if (ContainingForm is MainApp)
            {
                string controlName = "ucRodsEntry";
                BaseUserControl nextControl = FindControl(controlName);
                if (nextControl == null)
                {
                    nextControl = new RodsEntry();
                }
                ShowNextControlOnForm(nextControl, controlName);
            }
            else
            {
                BaseUserControl nextControl = new TripInfo();
                ShowNextControlOnForm(nextControl, "ucTripInfo");
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                using (QUADETOR.UI.App.Share.CursorManager.ShowWaitCursor())
                {
                    bool indicateSuccess = false;

                    // An empty tractor number or no selection leaves indicateSuccess false.
                    // Nothing is shown in lblMessage and the control stays open.
                    if (txtTractorNumber.TextLength > 0 && cboBusType.SelectedItem != null)
                    {
                        string tractorNumber = txtTractorNumber.Text;
                        KeyValuePair<string, int> busItem = (KeyValuePair<string, int>)cboBusType.SelectedItem;
                        bool retVal = false;
                        // The int from the pair is compared against the enum values. Auto-Detect
                        // uses the overload without a bus type. A value with no matching case
                        // leaves retVal false and is reported as an error.
                        switch (busItem.Value)
                        {
                            case (int)QUADETOR.EOBR.ActiveBusType.Unknown:
                                retVal = MyController.PerformEobrConfiguration(tractorNumber);
                                break;
                            case (int)QUADETOR.EOBR.ActiveBusType.J1708:
                                retVal = MyController.PerformEobrConfiguration(tractorNumber, QUADETOR.EOBR.ActiveBusType.J1708);
                                break;
                            case (int)QUADETOR.EOBR.ActiveBusType.J1939:
                                retVal = MyController.PerformEobrConfiguration(tractorNumber, QUADETOR.EOBR.ActiveBusType.J1939);
                                break;
                        }
                        if (!retVal)
                        {
                            lblMessage.Text = "Error occurred during configuration.";
                            // A failure on Auto-Detect adds a second line saying the engine must
                            // be running, because detection depends on it.
                            if (busItem.Value == (int)QUADETOR.EOBR.ActiveBusType.Unknown)
                            {
                                lblMessage.Text += "\nAuto-Detect requires the engine to be running.";
                            }
                        }
                        indicateSuccess = retVal;
                    }

                    // Return is called only when the controller reports success. On failure the
                    // user stays on this control with the message showing.
                    if (indicateSuccess)
                    {
                        Return();
                    }
                }
            }
            catch (ApplicationException aex)
            {
                // Any exception thrown by the controller or during navigation sets the same error
                // text before HandleException runs.
                lblMessage.Text = "Error occurred during configuration.";
                HandleException(aex);
            }
            catch (Exception ex)
            {
                lblMessage.Text = "Error occurred during configuration.";
                HandleException(ex);
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            try
            {
                // Cancel skips the controller and goes straight to Return, using the same
                // navigation rules as a successful OK.
                using (QUADETOR.UI.App.Share.CursorManager.ShowWaitCursor())
                {
                    Return();
                }
            }
            catch (ApplicationException aex)
            {
                HandleException(aex);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }
        #endregion

        #region Disposal
        protected override void Dispose(bool disposing)
        {
            // components is disposed only on an explicit dispose call. The base class dispose
            // always runs after it.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion Disposal

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblTitle = new System.Windows.Forms.Label();
            this.txtTractorNumber = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.lblMessage = new System.Windows.Forms.Label();
            this.cboBusType = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.Location = new System.Drawing.Point(28, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(186, 20);
            this.lblTitle.Text = "EOBR Configuration";
            // 
            // txtTractorNumber
            // 
            this.txtTractorNumber.Location = new System.Drawing.Point(4, 50);
            this.txtTractorNumber.Name = "txtTractorNumber";
            this.txtTractorNumber.Size = new System.Drawing.Size(169, 30);
            this.txtTractorNumber.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(3, 27);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(169, 20);
            this.label2.Text = "Tractor Number";
            // 
            // lblMessage
            // 
            this.lblMessage.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lblMessage.Location = new System.Drawing.Point(3, 139);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(207, 41);
            // 
            // cboBusType
            // 
            this.cboBusType.DisplayMember = "Key";
            this.cboBusType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboBusType.Location = new System.Drawing.Point(4, 106);
            this.cboBusType.Name = "cboBusType";
            this.cboBusType.Size = new System.Drawing.Size(168, 30);
            this.cboBusType.TabIndex = 26;
            this.cboBusType.ValueMember = "Value";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(3, 83);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(169, 20);
            this.label3.Text = "Engine Data Bus";
            // 
            // EobrConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(131F, 131F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.cboBusType);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtTractorNumber);
            this.Controls.Add(this.lblTitle);
            this.Name = "EobrConfig";
            this.Size = new System.Drawing.Size(214, 180);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
