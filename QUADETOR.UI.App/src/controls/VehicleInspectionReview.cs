/*
 * Lets a driver view the latest vehicle inspection for a tractor or a trailer, certify it and
 * submit it, and then go back to the ucRodsEntry control. LoadControls fills the unit combo from
 * the controller's devices, and shows the connected tractor's inspection at once when it finds
 * one. The Change Tractor and Switch To Trailer actions set which entry panel is visible, and
 * Validate and btnDownload_Click read that visibility to decide the unit type. Each download asks
 * the controller to download and then review, and ShowInspection draws whatever
 * MyController.CurrentVehicleInspection holds. Submit records certification on the controller
 * before sending, and only a successful submit leaves the screen.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using QUADETOR.Shared.ProxyData;
using QUADETOR.UI.App.Share;

namespace QUADETOR.UI.App.controls
{
    /// <summary>
    /// The class keeps no unit state in fields of its own: panel visibility marks the active unit
    /// type, and the inspection under review lives on the controller.
    /// </summary>
    public class VehicleInspectionReview : BaseUserControl
    {
        private System.ComponentModel.IContainer components;
        private Label lblTitle;
        /// <summary>
        /// pnlTractorNbr and pnlTrailerNbr sit at the same location, so whichever one is visible
        /// acts as the screen's tractor or trailer mode.
        /// </summary>
        private Panel pnlTractorNbr;
        /// <summary>
        /// Its items are EobrConfiguration objects shown by TractorNumber, and the DropDownList
        /// style forbids free text. Its Enabled flag also serves as the marker that the connected
        /// tractor was found.
        /// </summary>
        private ComboBox cboUnitNbr;
        private Label lblUnitType;
        private Panel pnlTrailerNbr;
        /// <summary>
        /// Validate checks only that this box is not empty, so its text reaches the controller
        /// exactly as typed.
        /// </summary>
        private TextBox txtTrailerNumber;
        private Label label1;
        private Label lblDate;
        private Label label2;
        private Panel pnlSatisfactory;
        private Panel pnlDefects;
        private Label lblCorrectionsMade;
        private Label label3;
        private Label lblCertifyDate;
        private Label label8;
        private Label lblCertifyName;
        private Label label6;
        private Label lblSatisfactoryCondition;
        private Panel pnlNoCorrectionRequired;
        private Panel pnlDefectList;
        private Label label4;
        private Label lblNoCorrectionNeeded;
        /// <summary>
        /// Only ShowInspection makes this panel visible, and only when an inspection exists. Every
        /// unit change hides it, and btnSubmit_Click needs it visible.
        /// </summary>
        private Panel pnlInspection;
        /// <summary>
        /// This is a read-only multiline TextBox rather than a Label, so a long comma-separated
        /// defect line wraps inside the fixed area.
        /// </summary>
        private TextBox lblDefectList;

        public VehicleInspectionReview()
        {
            this.InitializeComponent();
        }

        #region State

        /// <summary>
        /// Casts base.Controller and relies on InitController having set it. A controller of any
        /// other type makes the cast throw InvalidCastException.
        /// </summary>
        protected Controller.VehicleInspectionController MyController
        {
            get { return (Controller.VehicleInspectionController)base.Controller; }
        }

        #endregion State

        #region Override Methods

        /// <summary>
        /// The base setup runs first, and then Controller is set to the VehicleInspectionController
        /// that every MyController call depends on.
        /// </summary>
        protected override void InitController()
        {
            base.InitController();
            Controller = new Controller.VehicleInspectionController();
        }

        /// <summary>
        /// Resets the screen to tractor entry with no inspection shown and rebuilds the combo from
        /// all configured devices. With no devices the combo stays empty, and Validate then blocks
        /// Download.
        /// </summary>
        protected override void LoadControls()
        {
            base.LoadControls();
            pnlTractorNbr.Visible = true;
            pnlTrailerNbr.Visible = false;
            pnlInspection.Visible = false;
            // Clearing first stops a repeated load from adding the same devices twice, and
            // re-enabling removes any lock left from an earlier visit.
            cboUnitNbr.Items.Clear();
            cboUnitNbr.Enabled = true;
            
            List<EobrConfiguration> devices = MyController.AllEobrDevices();
            if(devices.Count > 0)
            {
                // The tractor number is read once, before the loop. Each device is compared to it
                // with ordinal string equality, so a difference in case or spacing counts as no
                // match.
                string tractorNbr = MyController.CurrentConnectedTractorNumber();                     
                foreach(EobrConfiguration conf in devices)
                {
                    cboUnitNbr.Items.Add(conf);
                    // When several devices match, each match moves the selection, so the last one
                    // wins.
                    if(conf.TractorNumber == tractorNbr)
                    {
                        // Select the entry just added, which is the last item. Locking the combo
                        // marks that the connected tractor was found; the check below relies on
                        // this flag.
                        cboUnitNbr.SelectedIndex = cboUnitNbr.Items.Count - 1;
                        cboUnitNbr.Enabled = false;
                    }
                }
                // default to the first.
                if(cboUnitNbr.SelectedIndex < 0)
                {
                    cboUnitNbr.SelectedIndex = 0;
                }

                // A disabled combo means the connected tractor matched one of the devices, so its
                // inspection is fetched and shown at once; when the default first entry was chosen
                // instead, the driver must press Download.
                if(!cboUnitNbr.Enabled)
                {
                    // Uses the same download-then-review order as the tractor branch of
                    // btnDownload_Click, and ShowInspection then reads the controller's current
                    // inspection.
                    EobrConfiguration conf = (EobrConfiguration)cboUnitNbr.SelectedItem;
                    MyController.DownloadRecentInspectionFor(conf);
                    MyController.ReviewRecentTractorInspectionFor(conf);
                    this.ShowInspection();
                }
            }

            // Fonts are replaced only on the first load. LoadControls runs again each time the
            // control is shown, and repeating this would allocate new Font objects every visit.
            if (!HasAlreadyBeenLoaded)
            {
                Font baseFont = this.lblTitle.Font;
                lblTitle.Font = new Font(baseFont.Name, baseFont.Size, FontStyle.Bold);
                lblUnitType.Font = new Font(baseFont.Name, baseFont.Size, FontStyle.Bold);
                label1.Font = new Font(baseFont.Name, baseFont.Size, FontStyle.Bold);
                label2.Font = new Font(baseFont.Name, baseFont.Size, FontStyle.Bold);
                label3.Font = new Font(baseFont.Name, baseFont.Size, FontStyle.Bold);
                label4.Font = new Font(baseFont.Name, baseFont.Size, FontStyle.Bold);
                label6.Font = new Font(baseFont.Name, baseFont.Size, FontStyle.Bold);
                label8.Font = new Font(baseFont.Name, baseFont.Size, FontStyle.Bold);
                lblNoCorrectionNeeded.Font = new Font(baseFont.Name, baseFont.Size, FontStyle.Bold);
                lblSatisfactoryCondition.Font = new Font(baseFont.Name, baseFont.Size, FontStyle.Bold);

                cboUnitNbr.Font = new Font(baseFont.Name, baseFont.Size, FontStyle.Regular);
                lblCertifyDate.Font = new Font(baseFont.Name, baseFont.Size, FontStyle.Regular);
                lblCertifyName.Font = new Font(baseFont.Name, baseFont.Size, FontStyle.Regular);
                lblCorrectionsMade.Font = new Font(baseFont.Name, baseFont.Size, FontStyle.Regular);
                lblDate.Font = new Font(baseFont.Name, baseFont.Size, FontStyle.Regular);
                lblDefectList.Font = new Font(baseFont.Name, baseFont.Size, FontStyle.Regular);
            }


            // A locked combo is disabled and cannot take focus, so in that case this call has no
            // effect.
            this.cboUnitNbr.Focus();

        }

        /// <summary>
        /// Items styled Actions change the unit or fetch data; items styled Control finish or leave
        /// the screen.
        /// </summary>
        protected override List<ActionItem> ActionItems
        {
            get
            {
                // A new list is built on every read, so each caller gets fresh ActionItem objects
                // bound to this instance's handlers, in the order they are added.
                List<ActionItem> items = new List<ActionItem>();
                ActionItem item;

                item = new ActionItem();
                item.Text = "Change Tractor";
                item.Handler = new EventHandler(this.btnChangeTractor_Click);
                item.ActionItemStyle = ActionItem.ActionItemStyleEnum.Actions;
                items.Add(item);

                item = new ActionItem();
                item.Text = "Switch To Trailer";
                item.Handler = new EventHandler(this.btnSwitchTrailer_Click);
                item.ActionItemStyle = ActionItem.ActionItemStyleEnum.Actions;
                items.Add(item);

                item = new ActionItem();
                item.Text = "Download";
                item.Handler = new EventHandler(this.btnDownload_Click);
                item.ActionItemStyle = ActionItem.ActionItemStyleEnum.Actions;
                items.Add(item);

                item = new ActionItem();
                item.Text = "Certify and Submit";
                item.Handler = new EventHandler(this.btnSubmit_Click);
                item.ActionItemStyle = ActionItem.ActionItemStyleEnum.Control;
                items.Add(item);

                item = new ActionItem();
                item.Text = "Close";
                item.Handler = new EventHandler(this.btnClose_Click);
                item.ActionItemStyle = ActionItem.ActionItemStyleEnum.Control;
                items.Add(item);

                return items;
            }
        }

        #endregion Override Methods

        #region Action Handlers

        /// <summary>
        /// Both Submit and Close go back to the "ucRodsEntry" control, reusing the existing
        /// instance when FindControl finds one.
        /// </summary>
        private void Return()
        {
            string userControlName = "ucRodsEntry";
            BaseUserControl rodsEntry = FindControl(userControlName);
            if (rodsEntry == null)
            {
                rodsEntry = new RodsEntry();
            }
            ShowNextControlOnForm(rodsEntry, userControlName);
        }

        /// <summary>
        /// Validates the visible entry panel, then downloads and reviews the latest inspection for
        /// that unit under a wait cursor, and shows the result.
        /// </summary>
        private void btnDownload_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.Validate())
                {
                    bool result;
                    // The cursor is obtained before the inner try, so the finally disposes only a
                    // cursor that exists. The null check covers a null return.
                    CursorManager cursor = CursorManager.ShowWaitCursor();
                    try
                    {
                        result = false;
                        // The visible entry panel decides the unit type: the tractor panel means a
                        // tractor download, otherwise the trailer number text is used. The two
                        // panels are switched together, so only one is visible at a time.
                        if (pnlTractorNbr.Visible)
                        {
                            EobrConfiguration conf = (EobrConfiguration)this.cboUnitNbr.SelectedItem;
                            result = MyController.DownloadRecentInspectionFor(conf);
                            MyController.ReviewRecentTractorInspectionFor(conf);
                        }
                        else
                        {
                            // The text is not trimmed, so any leading or trailing spaces are sent
                            // to the controller.
                            string equipmentNbr = this.txtTrailerNumber.Text;
                            result = MyController.DownloadRecentTrailerInspectionFor(equipmentNbr);
                            MyController.ReviewRecentTrailerInspectionFor(equipmentNbr);
                        }
                        // A false result covers both a failed download and an empty result. The
                        // review call has already run, so ShowInspection still displays whatever
                        // inspection the controller holds, or "No inspection found" if it holds
                        // none.
                        if (!result)
                        {
                            this.ShowError("Download failed, or no inspections found for download.");
                        }
                        this.ShowInspection();
                    }
                    finally
                    {
                        if (cursor != null)
                        {
                            cursor.Dispose();
                        }
                    }

                }
            }
            catch (System.ApplicationException ex)
            {
                // Both catch clauses hand the exception to HandleException. The
                // ApplicationException clause must stay first, because C# rejects a catch that an
                // earlier, broader clause makes unreachable.
                this.HandleException(ex);
            }
            catch (Exception ex)
            {
                this.HandleException(ex);
            }

        }

        /// <summary>
        /// Certifies and submits the inspection on screen, then returns to the entry control only
        /// if the submit succeeds.
        /// </summary>
        private void btnSubmit_Click(object sender, EventArgs e)
        {

            try
            {
                // Submit needs an inspection on screen. The entry panels hide pnlInspection
                // whenever the unit changes, so a stale inspection cannot be certified for a newly
                // chosen unit.
                if (pnlInspection.Visible && this.Validate())
                {
                    bool result;
                    CursorManager cursor = CursorManager.ShowWaitCursor();
                    try
                    {
                        // Certification is recorded on the controller before Submit, so the
                        // submitted inspection includes it. Only a successful submit leaves this
                        // screen.
                        UpdateInspection();
                        result = MyController.Submit();
                        if(result)
                        {
                            // Return runs inside the try, so an exception while switching controls
                            // still reaches HandleException and the cursor is still disposed.
                            this.Return();
                        }
                        else
                        {
                            this.ShowError("Error occured during Submit");
                        }
                    }
                    finally
                    {
                        if (cursor != null)
                        {
                            cursor.Dispose();
                        }
                    }

                }
            }
            catch (System.ApplicationException ex)
            {
                this.HandleException(ex);
            }
            catch (Exception ex)
            {
                this.HandleException(ex);
            }
        }

        /// <summary>
        /// Hides the trailer panel and the inspection, so a tractor inspection can only be
        /// submitted after a new download. If the combo is already enabled, because no device
        /// matched at load or after an earlier press, a press disables it and fixes the current
        /// selection.
        /// </summary>
        private void btnChangeTractor_Click(object sender, EventArgs e)
        {
            pnlTractorNbr.Visible = true;
            pnlTrailerNbr.Visible = false;
            pnlInspection.Visible = false;
            // This toggles rather than enables. The first press unlocks a combo that was locked to
            // the connected tractor, and a second press locks it again.
            cboUnitNbr.Enabled = !cboUnitNbr.Enabled;
            cboUnitNbr.Focus();
        }

        /// <summary>
        /// Switching to trailer mode leaves the combo's selection and lock state as they are, so a
        /// later Change Tractor toggles from where it was left.
        /// </summary>
        private void btnSwitchTrailer_Click(object sender, EventArgs e)
        {
            pnlTrailerNbr.Visible = true;
            pnlTractorNbr.Visible = false;
            pnlInspection.Visible = false;
            txtTrailerNumber.Focus();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            try
            {
                // The wait cursor stays up while Return switches controls, and the using block
                // disposes it even if Return throws.
                using (CursorManager cursor = CursorManager.ShowWaitCursor())
                {
                    this.Return();
                }
            }
            catch (System.ApplicationException ex)
            {
                this.HandleException(ex);
            }
            catch (Exception ex)
            {
                this.HandleException(ex);
            }
        }

        #endregion Action Handlers

        #region Private

        /// <summary>
        /// Fills the inspection panel from the controller's current inspection. A satisfactory
        /// inspection shows only the satisfactory panel; otherwise it shows correction status,
        /// certifier and either the defect list or the no-correction message.
        /// </summary>
        private void ShowInspection()
        {
            // No parameter is taken; this shows whatever the controller's last download and review
            // left as the current inspection.
            VehicleInspection inspection = MyController.CurrentVehicleInspection;
            if (inspection == null)
            {
                pnlInspection.Visible = false;
                this.ShowMessage("No inspection found");
                return;
            }
            pnlInspection.Visible = true;
            // ToShortDateString uses the current culture's short date pattern and drops the time
            // of day.
            lblDate.Text = inspection.InspectionTimestamp.ToShortDateString();
            if (inspection.IsConditionSatisfactory)
            {
                pnlSatisfactory.Visible = true;
                pnlDefects.Visible = false;
            }
            else
            {
                pnlSatisfactory.Visible = false;
                pnlDefects.Visible = true;
                if (inspection.AreDefectsCorrected)
                {
                    lblCorrectionsMade.Text = "Yes";
                }
                else
                {
                    lblCorrectionsMade.Text = "No";
                }
                // The label shows the name unchanged, and a null name leaves it blank.
                lblCertifyName.Text = inspection.CertifiedByName;
                // A certified date equal to DateTime.MinValue is treated as "not certified" and
                // shows a blank date rather than 1/1/0001.
                if (inspection.CertifiedByDate == DateTime.MinValue)
                {
                    lblCertifyDate.Text = null;
                }
                else
                {
                    lblCertifyDate.Text = inspection.CertifiedByDate.ToShortDateString();
                }
                // When defects need no correction, a fixed message replaces the defect list. Both
                // panels sit at the same place inside pnlDefects, so exactly one of them is made
                // visible.
                if (inspection.AreCorrectionsNotNeeded)
                {
                    pnlNoCorrectionRequired.Visible = true;
                    pnlDefectList.Visible = false;
                }
                else
                {
                    pnlNoCorrectionRequired.Visible = false;
                    pnlDefectList.Visible = true;
                    // The defect text comes from MyController.DefectList() and not from the
                    // inspection object read above.
                    ShowDefectList();
                }
            }
        }

        /// <summary>
        /// Checks only the entry panel that is visible and reports each missing value through
        /// ShowError. It returns false if any check fails.
        /// </summary>
        private bool Validate()
        {
            // Each visible panel is checked on its own, and the result is true only if every
            // applicable check passes. If neither panel is visible, it returns true.
            bool result = true;
            if (pnlTractorNbr.Visible)
            {
                if (this.cboUnitNbr.SelectedIndex < 0)
                {
                    this.ShowError("Tractor number is required.");
                    result = false;
                }
            }
            if (pnlTrailerNbr.Visible)
            {
                // Text made only of spaces has a TextLength above zero and passes this check.
                if (this.txtTrailerNumber.TextLength <= 0)
                {
                    this.ShowError("Trailer number is required.");
                    result = false;
                }

            }

            return result;
        }

        /// <summary>
        /// Joins the defects into one comma-separated line, each shown through
        /// CamelCaseDisplayItem's Name. For example, two defects give "A, B" with no trailing
        /// separator. A null or empty list clears the text box.
        /// </summary>
        private void ShowDefectList()
        {
            List<InspectionDefectEnum> defects = MyController.DefectList();
            if (null != defects && defects.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                foreach (InspectionDefectEnum e in defects)
                {
                    CamelCaseDisplayItem<InspectionDefectEnum> item = new CamelCaseDisplayItem<InspectionDefectEnum>(e);
                    // Testing the builder's length rather than a loop index places the separator
                    // before every item except the first.
                    if (sb.Length > 0)
                    {
                        sb.Append(", ");
                    }
                    sb.Append(item.Name);
                }
                lblDefectList.Text = sb.ToString(); 
            }
            else
            {
                lblDefectList.Text = null;
            }
        }

        private void UpdateInspection()
        {
            // The controller does all the certifying. btnSubmit_Click calls this just before
            // MyController.Submit so the submission includes it.
            MyController.CertifyAsCorrected();
        }

        #endregion Private

        #region Windows Designer

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is disposed only on the disposing path, meaning an explicit Dispose and
            // not finalization, and only when it exists. The base Dispose runs in both cases.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblTitle = new System.Windows.Forms.Label();
            this.pnlTractorNbr = new System.Windows.Forms.Panel();
            this.cboUnitNbr = new System.Windows.Forms.ComboBox();
            this.lblUnitType = new System.Windows.Forms.Label();
            this.pnlTrailerNbr = new System.Windows.Forms.Panel();
            this.txtTrailerNumber = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.pnlInspection = new System.Windows.Forms.Panel();
            this.pnlDefects = new System.Windows.Forms.Panel();
            this.pnlDefectList = new System.Windows.Forms.Panel();
            this.lblDefectList = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.pnlNoCorrectionRequired = new System.Windows.Forms.Panel();
            this.lblNoCorrectionNeeded = new System.Windows.Forms.Label();
            this.lblCorrectionsMade = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.lblCertifyDate = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.lblCertifyName = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.pnlSatisfactory = new System.Windows.Forms.Panel();
            this.lblSatisfactoryCondition = new System.Windows.Forms.Label();
            this.lblDate = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.pnlTractorNbr.SuspendLayout();
            this.pnlTrailerNbr.SuspendLayout();
            this.pnlInspection.SuspendLayout();
            this.pnlDefects.SuspendLayout();
            this.pnlDefectList.SuspendLayout();
            this.pnlNoCorrectionRequired.SuspendLayout();
            this.pnlSatisfactory.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.Location = new System.Drawing.Point(28, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(209, 20);
            this.lblTitle.Text = "Vehicle Inspection Review";
            // 
            // pnlTractorNbr
            // 
            this.pnlTractorNbr.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlTractorNbr.BackColor = System.Drawing.SystemColors.Control;
            this.pnlTractorNbr.Controls.Add(this.cboUnitNbr);
            this.pnlTractorNbr.Controls.Add(this.lblUnitType);
            this.pnlTractorNbr.Location = new System.Drawing.Point(0, 22);
            this.pnlTractorNbr.Name = "pnlTractorNbr";
            this.pnlTractorNbr.Size = new System.Drawing.Size(237, 34);
            // 
            // cboUnitNbr
            // 
            this.cboUnitNbr.DisplayMember = "TractorNumber";
            this.cboUnitNbr.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboUnitNbr.Location = new System.Drawing.Point(104, 1);
            this.cboUnitNbr.Name = "cboUnitNbr";
            this.cboUnitNbr.Size = new System.Drawing.Size(124, 30);
            this.cboUnitNbr.TabIndex = 2;
            // 
            // lblUnitType
            // 
            this.lblUnitType.Location = new System.Drawing.Point(8, 6);
            this.lblUnitType.Name = "lblUnitType";
            this.lblUnitType.Size = new System.Drawing.Size(101, 20);
            this.lblUnitType.Text = "Tractor Nbr:";
            // 
            // pnlTrailerNbr
            // 
            this.pnlTrailerNbr.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlTrailerNbr.BackColor = System.Drawing.SystemColors.Control;
            this.pnlTrailerNbr.Controls.Add(this.txtTrailerNumber);
            this.pnlTrailerNbr.Controls.Add(this.label1);
            this.pnlTrailerNbr.Location = new System.Drawing.Point(0, 22);
            this.pnlTrailerNbr.Name = "pnlTrailerNbr";
            this.pnlTrailerNbr.Size = new System.Drawing.Size(237, 34);
            // 
            // txtTrailerNumber
            // 
            this.txtTrailerNumber.Location = new System.Drawing.Point(104, 1);
            this.txtTrailerNumber.Name = "txtTrailerNumber";
            this.txtTrailerNumber.Size = new System.Drawing.Size(124, 30);
            this.txtTrailerNumber.TabIndex = 2;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(8, 6);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(90, 20);
            this.label1.Text = "Trailer Nbr:";
            // 
            // pnlInspection
            // 
            this.pnlInspection.Anchor = (System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right));
            this.pnlInspection.BackColor = System.Drawing.SystemColors.Control;
            this.pnlInspection.Controls.Add(this.pnlDefects);
            this.pnlInspection.Controls.Add(this.pnlSatisfactory);
            this.pnlInspection.Controls.Add(this.lblDate);
            this.pnlInspection.Controls.Add(this.label2);
            this.pnlInspection.Location = new System.Drawing.Point(0, 54);
            this.pnlInspection.Name = "pnlInspection";
            this.pnlInspection.Size = new System.Drawing.Size(237, 197);
            // 
            // pnlDefects
            // 
            this.pnlDefects.Anchor = (System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right));
            this.pnlDefects.BackColor = System.Drawing.SystemColors.Control;
            this.pnlDefects.Controls.Add(this.pnlDefectList);
            this.pnlDefects.Controls.Add(this.pnlNoCorrectionRequired);
            this.pnlDefects.Controls.Add(this.lblCorrectionsMade);
            this.pnlDefects.Controls.Add(this.label3);
            this.pnlDefects.Controls.Add(this.lblCertifyDate);
            this.pnlDefects.Controls.Add(this.label8);
            this.pnlDefects.Controls.Add(this.lblCertifyName);
            this.pnlDefects.Controls.Add(this.label6);
            this.pnlDefects.Location = new System.Drawing.Point(0, 24);
            this.pnlDefects.Name = "pnlDefects";
            this.pnlDefects.Size = new System.Drawing.Size(237, 173);
            // 
            // pnlDefectList
            // 
            this.pnlDefectList.Anchor = (System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right));
            this.pnlDefectList.BackColor = System.Drawing.SystemColors.Control;
            this.pnlDefectList.Controls.Add(this.lblDefectList);
            this.pnlDefectList.Controls.Add(this.label4);
            this.pnlDefectList.Location = new System.Drawing.Point(0, 57);
            this.pnlDefectList.Name = "pnlDefectList";
            this.pnlDefectList.Size = new System.Drawing.Size(237, 113);
            // 
            // lblDefectList
            // 
            this.lblDefectList.Anchor = (System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right));
            this.lblDefectList.Location = new System.Drawing.Point(66, 1);
            this.lblDefectList.Multiline = true;
            this.lblDefectList.Name = "lblDefectList";
            this.lblDefectList.ReadOnly = true;
            this.lblDefectList.Size = new System.Drawing.Size(168, 109);
            this.lblDefectList.TabIndex = 2;
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(8, 2);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(66, 23);
            this.label4.Text = "Defects:";
            // 
            // pnlNoCorrectionRequired
            // 
            this.pnlNoCorrectionRequired.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlNoCorrectionRequired.BackColor = System.Drawing.SystemColors.Control;
            this.pnlNoCorrectionRequired.Controls.Add(this.lblNoCorrectionNeeded);
            this.pnlNoCorrectionRequired.Location = new System.Drawing.Point(0, 56);
            this.pnlNoCorrectionRequired.Name = "pnlNoCorrectionRequired";
            this.pnlNoCorrectionRequired.Size = new System.Drawing.Size(237, 23);
            // 
            // lblNoCorrectionNeeded
            // 
            this.lblNoCorrectionNeeded.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblNoCorrectionNeeded.Location = new System.Drawing.Point(8, 1);
            this.lblNoCorrectionNeeded.Name = "lblNoCorrectionNeeded";
            this.lblNoCorrectionNeeded.Size = new System.Drawing.Size(220, 20);
            this.lblNoCorrectionNeeded.Text = "Defects need not be corrected";
            // 
            // lblCorrectionsMade
            // 
            this.lblCorrectionsMade.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblCorrectionsMade.Location = new System.Drawing.Point(151, 0);
            this.lblCorrectionsMade.Name = "lblCorrectionsMade";
            this.lblCorrectionsMade.Size = new System.Drawing.Size(83, 20);
            this.lblCorrectionsMade.Text = "<yes/no>";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(8, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(137, 20);
            this.label3.Text = "Corrections Made:";
            // 
            // lblCertifyDate
            // 
            this.lblCertifyDate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblCertifyDate.Location = new System.Drawing.Point(123, 38);
            this.lblCertifyDate.Name = "lblCertifyDate";
            this.lblCertifyDate.Size = new System.Drawing.Size(111, 20);
            this.lblCertifyDate.Text = "<corrected dt>";
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(8, 38);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(101, 20);
            this.label8.Text = "Certified On:";
            // 
            // lblCertifyName
            // 
            this.lblCertifyName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblCertifyName.Location = new System.Drawing.Point(123, 18);
            this.lblCertifyName.Name = "lblCertifyName";
            this.lblCertifyName.Size = new System.Drawing.Size(111, 20);
            this.lblCertifyName.Text = "<corrected>";
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(8, 18);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(101, 20);
            this.label6.Text = "Certified By:";
            // 
            // pnlSatisfactory
            // 
            this.pnlSatisfactory.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlSatisfactory.BackColor = System.Drawing.SystemColors.Control;
            this.pnlSatisfactory.Controls.Add(this.lblSatisfactoryCondition);
            this.pnlSatisfactory.Location = new System.Drawing.Point(0, 26);
            this.pnlSatisfactory.Name = "pnlSatisfactory";
            this.pnlSatisfactory.Size = new System.Drawing.Size(237, 58);
            // 
            // lblSatisfactoryCondition
            // 
            this.lblSatisfactoryCondition.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblSatisfactoryCondition.Location = new System.Drawing.Point(8, 2);
            this.lblSatisfactoryCondition.Name = "lblSatisfactoryCondition";
            this.lblSatisfactoryCondition.Size = new System.Drawing.Size(226, 47);
            this.lblSatisfactoryCondition.Text = "Satisfactory Condition - No Defects ";
            // 
            // lblDate
            // 
            this.lblDate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblDate.Location = new System.Drawing.Point(66, 2);
            this.lblDate.Name = "lblDate";
            this.lblDate.Size = new System.Drawing.Size(162, 20);
            this.lblDate.Text = "<date>";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(8, 2);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(52, 20);
            this.label2.Text = "Date:";
            // 
            // VehicleInspectionReview
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(131F, 131F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.pnlTrailerNbr);
            this.Controls.Add(this.pnlTractorNbr);
            this.Controls.Add(this.pnlInspection);
            this.Controls.Add(this.lblTitle);
            this.Name = "VehicleInspectionReview";
            this.Size = new System.Drawing.Size(237, 251);
            this.pnlTractorNbr.ResumeLayout(false);
            this.pnlTrailerNbr.ResumeLayout(false);
            this.pnlInspection.ResumeLayout(false);
            this.pnlDefects.ResumeLayout(false);
            this.pnlDefectList.ResumeLayout(false);
            this.pnlNoCorrectionRequired.ResumeLayout(false);
            this.pnlSatisfactory.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion         

        #endregion Windows Designer
    }
}
