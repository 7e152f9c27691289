/*
 * A screen for recording a vehicle inspection, either of a powered unit picked from a list of EOBR
 * devices or of a trailer typed in by number, with a date, a no-defects box, a defect picker and
 * remarks. The caller uses Initialize to set the unit kind and inspection type, then LoadControls
 * starts an inspection in the controller and fills every control from it. The action items then
 * add or remove defects, toggle editing and switch panels. Submit validates, copies the screen
 * into the controller's current inspection, submits it and moves to the RODS entry control. While
 * no tractor is fixed, a timer checks every five seconds for an EOBR coming online.
 */
namespace QUADETOR.UI.App.controls
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;

	using QUADETOR.Shared.ProxyData;
	using QUADETOR.UI.App.Share;
	using QUADETOR.UI.Controller;

	using System.ComponentModel;
	using System.Windows.Forms;

	/// <summary>
	/// Summary description for VehicleInspectionCreate.
	/// </summary>
	public class VehicleInspectionCreate : BaseUserControl
	{
		// ===========================================================================
		#region Private Data Members

		private bool _isPoweredUnit = true;
		/// <summary>
		/// Initialize sets this and _isPoweredUnit before LoadControls reads them; until then the
		/// type stays Null and the unit counts as powered.
		/// </summary>
		private InspectionTypeEnum _inspectionType = InspectionTypeEnum.Null;

		#endregion
		#region Window Designer generated code

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.Label lblTitle;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.CheckBox chkNoDefects;
		/// <summary>
		/// Shares the area below the date with pnlRemarks and chkNoDefects, so the code shows only
		/// one of them at a time.
		/// </summary>
		private System.Windows.Forms.Panel pnlDefects;
		/// <summary>
		/// Holds CamelCaseDisplayItem&lt;InspectionDefectEnum&gt; entries shown by their Name; the
		/// handlers cast SelectedItem back to that type.
		/// </summary>
		private System.Windows.Forms.ComboBox cboDefect;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Panel pnlRemarks;
		private System.Windows.Forms.TextBox txtRemarks;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.DateTimePicker dteDate;
		private System.Windows.Forms.Panel pnlTractorNbr;
		/// <summary>
		/// Holds the EobrConfiguration objects from BuildTractorNumberList, shown by TractorNumber;
		/// UpdateInspection casts SelectedItem back to EobrConfiguration.
		/// </summary>
		private System.Windows.Forms.ComboBox cboUnitNbr;
		private System.Windows.Forms.Label lblUnitType;
		private System.Windows.Forms.Panel pnlTrailerNbr;
		private System.Windows.Forms.TextBox txtTrailerNbr;
		private System.Windows.Forms.Label label1;
		/// <summary>
		/// Polls for an EOBR coming online every 5000 ms, but only while the tractor combo is still
		/// enabled.
		/// </summary>
		private System.Windows.Forms.Timer timerCheckForEobr;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// The tractor and trailer panels overlap in the row under the title, and the defect panel,
		/// remarks panel and no-defects box overlap below the date; LoadControls and the handlers
		/// pick which one is visible.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblTitle = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.chkNoDefects = new System.Windows.Forms.CheckBox();
			this.pnlDefects = new System.Windows.Forms.Panel();
			this.lblDefectList = new System.Windows.Forms.TextBox();
			this.cboDefect = new System.Windows.Forms.ComboBox();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.pnlRemarks = new System.Windows.Forms.Panel();
			this.label6 = new System.Windows.Forms.Label();
			this.txtRemarks = new System.Windows.Forms.TextBox();
			this.dteDate = new System.Windows.Forms.DateTimePicker();
			this.pnlTractorNbr = new System.Windows.Forms.Panel();
			this.cboUnitNbr = new System.Windows.Forms.ComboBox();
            this.lblUnitType = new System.Windows.Forms.Label();
			this.pnlTrailerNbr = new System.Windows.Forms.Panel();
			this.txtTrailerNbr = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.timerCheckForEobr = new System.Windows.Forms.Timer();
			this.pnlDefects.SuspendLayout();
			this.pnlRemarks.SuspendLayout();
			this.pnlTractorNbr.SuspendLayout();
			this.pnlTrailerNbr.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblTitle
			// 
			this.lblTitle.Location = new System.Drawing.Point(28, 0);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new System.Drawing.Size(166, 20);
			this.lblTitle.Text = "Vehicle Inspection";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(3, 64);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(101, 20);
			this.label3.Text = "Date:";
			// 
			// chkNoDefects
			// 
			this.chkNoDefects.Location = new System.Drawing.Point(3, 94);
			this.chkNoDefects.Name = "chkNoDefects";
			this.chkNoDefects.Size = new System.Drawing.Size(207, 38);
			this.chkNoDefects.TabIndex = 0;
			this.chkNoDefects.Text = "No Defects - Satisfactory";
			this.chkNoDefects.CheckStateChanged += new System.EventHandler(this.chkNoDefects_CheckStateChanged);
			// 
			// pnlDefects
			// 
			this.pnlDefects.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                                                                             | System.Windows.Forms.AnchorStyles.Left)
                                                                             | System.Windows.Forms.AnchorStyles.Right)));
			this.pnlDefects.BackColor = System.Drawing.SystemColors.Control;
			this.pnlDefects.Controls.Add(this.lblDefectList);
			this.pnlDefects.Controls.Add(this.cboDefect);
			this.pnlDefects.Controls.Add(this.label4);
			this.pnlDefects.Controls.Add(this.label5);
			this.pnlDefects.Location = new System.Drawing.Point(0, 94);
			this.pnlDefects.Name = "pnlDefects";
			this.pnlDefects.Size = new System.Drawing.Size(237, 154);
			// 
			// lblDefectList
			// 
			this.lblDefectList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                                                                                | System.Windows.Forms.AnchorStyles.Left)
                                                                                | System.Windows.Forms.AnchorStyles.Right)));
			this.lblDefectList.Location = new System.Drawing.Point(66, 37);
			this.lblDefectList.Multiline = true;
			this.lblDefectList.Name = "lblDefectList";
			this.lblDefectList.ReadOnly = true;
			this.lblDefectList.Size = new System.Drawing.Size(168, 114);
			this.lblDefectList.TabIndex = 4;
            // 
            // cboDefect
            // 
            this.cboDefect.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                                                                           | System.Windows.Forms.AnchorStyles.Right)));
            this.cboDefect.DisplayMember = "Name";
            this.cboDefect.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboDefect.Location = new System.Drawing.Point(66, 3);
            this.cboDefect.Name = "cboDefect";
            this.cboDefect.Size = new System.Drawing.Size(164, 30);
            this.cboDefect.TabIndex = 0;
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(3, 36);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(48, 20);
            this.label4.Text = "Detail";
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(3, 8);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(57, 20);
			this.label5.Text = "Defect";
			// 
			// pnlRemarks
			// 
			this.pnlRemarks.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                                                                             | System.Windows.Forms.AnchorStyles.Left)
                                                                             | System.Windows.Forms.AnchorStyles.Right)));
			this.pnlRemarks.BackColor = System.Drawing.SystemColors.Control;
			this.pnlRemarks.Controls.Add(this.label6);
			this.pnlRemarks.Controls.Add(this.txtRemarks);
			this.pnlRemarks.Location = new System.Drawing.Point(0, 93);
			this.pnlRemarks.Name = "pnlRemarks";
			this.pnlRemarks.Size = new System.Drawing.Size(237, 155);
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(3, 13);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(71, 20);
			this.label6.Text = "Remarks:";
            // 
            // txtRemarks
            // 
            this.txtRemarks.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                                                                             | System.Windows.Forms.AnchorStyles.Left)
                                                                             | System.Windows.Forms.AnchorStyles.Right)));
            this.txtRemarks.Location = new System.Drawing.Point(80, 3);
            this.txtRemarks.Multiline = true;
            this.txtRemarks.Name = "txtRemarks";
            this.txtRemarks.Size = new System.Drawing.Size(154, 149);
            this.txtRemarks.TabIndex = 0;
			// 
			// dteDate
			// 
            this.dteDate.Enabled = false;
            this.dteDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dteDate.Location = new System.Drawing.Point(99, 60);
            this.dteDate.Name = "dteDate";
            this.dteDate.Size = new System.Drawing.Size(124, 29);
            this.dteDate.TabIndex = 1;
			// 
			// pnlTractorNbr
			// 
            this.pnlTractorNbr.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                                                                             | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlTractorNbr.BackColor = System.Drawing.SystemColors.Control;
            this.pnlTractorNbr.Controls.Add(this.cboUnitNbr);
            this.pnlTractorNbr.Controls.Add(this.lblUnitType);
            this.pnlTractorNbr.Location = new System.Drawing.Point(0, 21);
			this.pnlTractorNbr.Name = "pnlTractorNbr";
			this.pnlTractorNbr.Size = new System.Drawing.Size(237, 35);
			// 
            // cboUnitNbr
            // 
            this.cboUnitNbr.DisplayMember = "TractorNumber";
            this.cboUnitNbr.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboUnitNbr.Location = new System.Drawing.Point(99, 2);
            this.cboUnitNbr.Name = "cboUnitNbr";
            this.cboUnitNbr.Size = new System.Drawing.Size(124, 30);
            this.cboUnitNbr.TabIndex = 2;
			// 
			// lblUnitType
			// 
			this.lblUnitType.Location = new System.Drawing.Point(3, 7);
			this.lblUnitType.Name = "lblUnitType";
			this.lblUnitType.Size = new System.Drawing.Size(101, 20);
			this.lblUnitType.Text = "Tractor Nbr:";
			// 
			// pnlTrailerNbr
			// 
			this.pnlTrailerNbr.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                                                                             | System.Windows.Forms.AnchorStyles.Right)));
			this.pnlTrailerNbr.BackColor = System.Drawing.SystemColors.Control;
			this.pnlTrailerNbr.Controls.Add(this.txtTrailerNbr);
			this.pnlTrailerNbr.Controls.Add(this.label1);
			this.pnlTrailerNbr.Location = new System.Drawing.Point(0, 22);
			this.pnlTrailerNbr.Name = "pnlTrailerNbr";
			this.pnlTrailerNbr.Size = new System.Drawing.Size(237, 33);
			// 
			// txtTrailerNbr
			// 
			this.txtTrailerNbr.Location = new System.Drawing.Point(99, 0);
			this.txtTrailerNbr.Name = "txtTrailerNbr";
			this.txtTrailerNbr.Size = new System.Drawing.Size(124, 30);
			this.txtTrailerNbr.TabIndex = 2;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(3, 5);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(101, 20);
			this.label1.Text = "Trailer Nbr:";
			// 
			// timerCheckForEobr
			// 
            this.timerCheckForEobr.Interval = 5000;
            this.timerCheckForEobr.Tick += new System.EventHandler(this.timerCheckForEobr_Tick);
			// 
			// VehicleInspectionCreate
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(131F, 131F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Controls.Add(this.pnlTrailerNbr);
			this.Controls.Add(this.pnlTractorNbr);
			this.Controls.Add(this.dteDate);
			this.Controls.Add(this.chkNoDefects);
			this.Controls.Add(this.pnlDefects);
			this.Controls.Add(this.pnlRemarks);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.lblTitle);
			this.Name = "VehicleInspectionCreate";
			this.Size = new System.Drawing.Size(237, 251);
			this.pnlDefects.ResumeLayout(false);
			this.pnlRemarks.ResumeLayout(false);
			this.pnlTractorNbr.ResumeLayout(false);
			this.pnlTrailerNbr.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		// ===========================================================================
		#region Constructors / Destructors

		public VehicleInspectionCreate()
		{
			// Builds the controls only; no inspection data appears until Initialize is called.
			InitializeComponent();
		}

		/// <summary>
		/// Called each time the screen is reused; the fields must be set before LoadControls runs
		/// because it branches on both.
		/// </summary>
		public void Initialize(InspectionTypeEnum inspectionType, bool isPoweredUnit)
		{
			_inspectionType = inspectionType;
			_isPoweredUnit = isPoweredUnit;
			LoadControls();
		}

		#endregion
		// ===========================================================================
		#region Overrides

		protected VehicleInspectionController MyController
		{
			// The cast relies on InitController having put a VehicleInspectionController in
			// Controller.
			get { return (VehicleInspectionController)Controller; }
		}

		/// <summary>
		/// Override this method to create a controller for your implementation
		/// </summary>
		protected override void InitController()
		{
			base.InitController();
			Controller = new VehicleInspectionController();
		}

		protected override void LoadControls()
		{
			base.LoadControls();

			// The inspection is read back straight after starting it, so its timestamp, EOBR
			// tractor number and satisfactory flag drive the rest of the load.
			MyController.StartInspection(_inspectionType, _isPoweredUnit);
			VehicleInspection currentVehicleInspection = MyController.CurrentVehicleInspection;
			
            // set date
            dteDate.Value = currentVehicleInspection.InspectionTimestamp;
            // The date stays read-only until the Change Date action toggles it.
            dteDate.Enabled = false;

			if (_isPoweredUnit)
			{
				pnlTractorNbr.Visible = true;
				pnlTrailerNbr.Visible = false;
				chkNoDefects.Visible = true;
				pnlDefects.Visible = false;
				pnlRemarks.Visible = false;

				// load tractor nbr list
				BuildTractorNumberList(currentVehicleInspection.EobrTractorNumber);
                // BuildTractorNumberList disables the combo when a device matches the EOBR tractor
                // number, so the timer polls only when no match was found. Example: devices 101
                // and 202 with EOBR tractor 202 selects 202, disables the combo and leaves the
                // timer off.
                timerCheckForEobr.Enabled = cboUnitNbr.Enabled;
			}
			else
			{
				pnlTrailerNbr.Visible = true;
				pnlTractorNbr.Visible = false;
				chkNoDefects.Visible = true;
				pnlRemarks.Visible = false;
				pnlDefects.Visible = false;
			}

			// The handler runs only when the value changes. If the inspection is not satisfactory
			// and the box is already unchecked, no event fires and the defect panel stays hidden.
			// Setting it to true clears the controller's defects through EnableDisableDefectPanel.
			chkNoDefects.Checked = currentVehicleInspection.IsConditionSatisfactory;

			//load defect drop down
			AddDefectsTo(cboDefect);
			// The list is refreshed from the controller after the picker is filled, so defects
			// from a previous load still show.
			ShowDefectList();

			// Fonts are built and assigned on the first load only; later loads keep the ones
			// already set.
			if (!HasAlreadyBeenLoaded)
			{
				Font controlFont = lblTitle.Font;
				// Both fonts copy the title's family and size and differ only in style.
				var boldLabelFont = new Font(controlFont.Name, controlFont.Size, FontStyle.Bold);
				var defaultControlFont = new Font(controlFont.Name, controlFont.Size, FontStyle.Regular);

				lblTitle.Font = boldLabelFont;
				lblUnitType.Font = boldLabelFont;
				label3.Font = boldLabelFont;
				label4.Font = boldLabelFont;
				label5.Font = boldLabelFont;

				dteDate.Font = defaultControlFont;
				chkNoDefects.Font = defaultControlFont;
				cboDefect.Font = defaultControlFont;
				lblDefectList.Font = defaultControlFont;
				cboUnitNbr.Font = defaultControlFont;
			}

			// Trailers start in the number box because there is no list to pick from.
			if (_isPoweredUnit)
			{
				chkNoDefects.Focus();
			}
			else
			{
				txtTrailerNbr.Focus();
			}
		}

		/// <summary>
		/// This is override odd because it builds ActionItems each time its called,
		/// Yes I am lazy...
		/// </summary>
		protected override List<ActionItem> ActionItems
		{
			get
			{
				// A new list is built on every read, so the Change Tractor entry follows
				// _isPoweredUnit at the moment of the read. Submit and Cancel use the Control
				// style and the rest use Actions.
				var actionItems = new List<ActionItem>();

				var addDefect = new ActionItem();
				addDefect.Text = "Add Defect";
				addDefect.Handler = btnAddDefect_Click;
				addDefect.ActionItemStyle = ActionItem.ActionItemStyleEnum.Actions;
				actionItems.Add(addDefect);

				if (_isPoweredUnit)
				{
					var changeTractor = new ActionItem();
					changeTractor.Text = "Change Tractor";
					changeTractor.Handler = btnChangeTractor_Click;
					changeTractor.ActionItemStyle = ActionItem.ActionItemStyleEnum.Actions;
					actionItems.Add(changeTractor);
				}

				var changeDate = new ActionItem();
				changeDate.Text = "Change Date";
				changeDate.Handler = btnChangeDate_Click;
				changeDate.ActionItemStyle = ActionItem.ActionItemStyleEnum.Actions;
				actionItems.Add(changeDate);

				var removeDefect = new ActionItem();
				removeDefect.Text = "Remove Last Defect";
				removeDefect.Handler = btnRemoveLastDefect_Click;
				removeDefect.ActionItemStyle = ActionItem.ActionItemStyleEnum.Actions;
				actionItems.Add(removeDefect);

				var remarks = new ActionItem();
				remarks.Text = "Remarks";
				remarks.Handler = btnRemarks_Click;
				remarks.ActionItemStyle = ActionItem.ActionItemStyleEnum.Actions;
				actionItems.Add(remarks);

				var btnSubmit = new ActionItem();
				btnSubmit.Text = "Submit";
				btnSubmit.Handler = btnSubmit_Click;
				btnSubmit.ActionItemStyle = ActionItem.ActionItemStyleEnum.Control;
				actionItems.Add(btnSubmit);

				var btnCancel = new ActionItem();
				btnCancel.Text = "Cancel";
				btnCancel.Handler = btnCancel_Click;
				btnCancel.ActionItemStyle = ActionItem.ActionItemStyleEnum.Control;
				actionItems.Add(btnCancel);

				return actionItems;
			}
		}

		#endregion
		// ===========================================================================
		#region Private Methods

		private void Return()
		{
		    // Polling stops before leaving, so no tick or confirmation comes up while another
		    // control is shown.
		    timerCheckForEobr.Enabled = false;
            var nextControlName = "ucRodsEntry";
			// An existing RODS entry control found by name is reused; a new one is created only if
			// none is found.
			BaseUserControl rodsEntry = FindControl(nextControlName);
			if (rodsEntry == null)
			{
				rodsEntry = new RodsEntry();
			}
			ShowNextControlOnForm(rodsEntry, nextControlName);
		}

        #endregion
		// ===========================================================================
		#region Control Event Handlers

		private void btnAddDefect_Click(object sender, EventArgs e)
		{
			// With nothing selected no defect is added, but the box is still cleared and the
			// defect panel opened, so this action also works as a way into the defect view.
			if (cboDefect.SelectedItem != null)
			{
				//add defect to inspection
				CamelCaseDisplayItem<InspectionDefectEnum> defectItem = (CamelCaseDisplayItem<InspectionDefectEnum>)cboDefect.SelectedItem;
				MyController.AddDefectToInspection(defectItem.Value);

				//show user defects
				ShowDefectList();
				// Clearing the selection stops UpdateInspection from adding the same defect again
				// on Submit.
				cboDefect.SelectedIndex = -1;
			}
			// Unchecking fires the panel update only if the box was checked, so the explicit call
			// below makes sure the panel opens either way.
			chkNoDefects.Checked = false;
		    EnableDisableDefectPanel();
		}

		private void btnRemoveLastDefect_Click(object sender, EventArgs e)
		{
			MyController.RemoveLastDefect();
			ShowDefectList();
			// The box follows the controller's flag after removal; if that flag becomes true, the
			// check event clears all defects and hides the panel.
			chkNoDefects.Checked = MyController.CurrentVehicleInspection.IsConditionSatisfactory;
		    EnableDisableDefectPanel();
		}

		private void btnChangeTractor_Click(object sender, EventArgs e)
		{
			// Pressing this again locks the combo; enabling it does not restart the EOBR timer.
			cboUnitNbr.Enabled = !cboUnitNbr.Enabled;
			if (cboUnitNbr.Enabled)
			{
				cboUnitNbr.Focus();
			}
		}

		private void btnChangeDate_Click(object sender, EventArgs e)
		{
			// Same toggle as Change Tractor, for the date picker.
			dteDate.Enabled = !dteDate.Enabled;
			if (dteDate.Enabled)
			{
				dteDate.Focus();
			}
		}

		private void btnRemarks_Click(object sender, EventArgs e)
		{
			// Remarks replace the defect view; any later change to the no-defects box hides the
			// remarks again through EnableDisableDefectPanel.
			pnlDefects.Visible = false;
			chkNoDefects.Visible = false;
			pnlRemarks.Visible = true;
			txtRemarks.Focus();
		}

		private void chkNoDefects_CheckStateChanged(object sender, EventArgs e)
		{
            EnableDisableDefectPanel();
		}

		private void timerCheckForEobr_Tick(object sender, EventArgs e)
		{
            // The timer is stopped during the tick so further ticks cannot arrive while the
            // confirmation message is open.
            timerCheckForEobr.Enabled = false;
			var isOnline = MyController.IsEobrOnline();
			if (isOnline)
			{
				var tractorNumber = MyController.CurrentConnectedTractorNumber();
				if (ShowConfirmationMessage(string.Format("EOBR '{0}' came online.\nClick Yes to rebuild the tractor list.", tractorNumber)))
				{
					// Rebuilding selects and locks the connected tractor if it is in the device
					// list.
					BuildTractorNumberList(tractorNumber);
				}
			}

			// Polling continues only while offline; once an EOBR is online it stops, whether or
			// not the user rebuilt the list.
			timerCheckForEobr.Enabled = !isOnline;
		}

        private void btnSubmit_Click(object sender, EventArgs e)
		{
			try
			{
				// Validate shows its own error messages, so a false result simply leaves the user
				// on this screen.
				if (Validate())
				{
					using (CursorManager.ShowWaitCursor())
					{
						// The screen values must be copied into the inspection before Submit,
						// since Submit works on CurrentVehicleInspection.
						UpdateInspection();
						bool response = MyController.Submit();
						if (response)
						{
							Return();
						}
						else
						{
							// On a failed submit the screen stays open with the inspection already
							// updated, so a retry submits the same data again.
							ShowError("Error occured during Submit");
						}
					}
				}
			}
			catch (ApplicationException appExc)
			{
				HandleException(appExc);
			}
			catch (Exception exc)
			{
				HandleException(exc);
			}
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			try
			{
				using (CursorManager.ShowWaitCursor())
				{
					// The wait cursor covers the switch to the RODS entry control and is restored
					// when the using block ends.
					Return();
				}
			}
			catch (ApplicationException appExc)
			{
				HandleException(appExc);
			}
			catch (Exception exc)
			{
				HandleException(exc);
			}
		}

		#endregion
		// ===========================================================================
		#region Private Methods - Helper

		/// <summary>
		/// Run validation and determine if it is okay to save
		/// </summary>
		/// <returns></returns>
		private bool Validate()
		{
			var response = true;
			// The two checks exclude each other through _isPoweredUnit, so at most one error is
			// shown.
			if (_isPoweredUnit && cboUnitNbr.SelectedIndex < 0)
			{
				ShowError("Tractor number is required.");
				response = false;
			}
			// TextLength counts every character, so any non-empty text passes, including
			// whitespace.
			if (!_isPoweredUnit && txtTrailerNbr.TextLength <= 0)
			{
				ShowError("Trailer number is required.");
				response = false;
			}
			return response;
		}

		private void UpdateInspection()
		{
			if (_isPoweredUnit)
			{
				// Validate has already made sure an item is selected, so the cast gets one of the
				// devices added by BuildTractorNumberList.
				var eobrConfiguration = (EobrConfiguration) cboUnitNbr.SelectedItem;
				MyController.AssignEobrDevice(eobrConfiguration);
			}
			else
			{
				MyController.AssignTrailerNumber(txtTrailerNbr.Text);
			}

			// The box state is stored as is, independent of how many defects the controller holds.
			MyController.CurrentVehicleInspection.IsConditionSatisfactory = chkNoDefects.Checked;
			MyController.CurrentVehicleInspection.Notes = txtRemarks.Text;
			MyController.CurrentVehicleInspection.InspectionTimestamp = dteDate.Value;

			//check for any new defects
			if (cboDefect.SelectedItem != null)
			{
				// A defect picked in the combo but never added with Add Defect is still recorded
				// at submit time.
				var defectItem = (CamelCaseDisplayItem<InspectionDefectEnum>) cboDefect.SelectedItem;
				MyController.AddDefectToInspection(defectItem.Value);
				ShowDefectList();
			}
		}


		private void AddDefectsTo(ComboBox cbo)
		{
			// Clearing first keeps entries from doubling when LoadControls runs again.
			cbo.Items.Clear();

			// Entries given an explicit Name replace the default display text, for example
			// "Brakes, Parking" for BrakesParking.
			if (_isPoweredUnit)
			{
				cbo.Items.Add(new CamelCaseDisplayItem<InspectionDefectEnum>(InspectionDefectEnum.AirCompressor));
				cbo.Items.Add(new CamelCaseDisplayItem<InspectionDefectEnum>((InspectionDefectEnum.AirLines)));
				cbo.Items.Add(new CamelCaseDisplayItem<InspectionDefectEnum>(InspectionDefectEnum.Battery));
				cbo.Items.Add(new CamelCaseDisplayItem<InspectionDefectEnum>(InspectionDefectEnum.Body));
				cbo.Items.Add(new CamelCaseDisplayItem<InspectionDefectEnum>(InspectionDefectEnum.BrakeAccessories));
				cbo.Items.Add(new CamelCaseDisplayItem<InspectionDefectEnum>(InspectionDefectEnum.BrakesParking) { Name = "Brakes, Parking" });
				cbo.Items.Add(new CamelCaseDisplayItem<InspectionDefectEnum>(InspectionDefectEnum.BrakesService) { Name = "Brakes, Service" });
				cbo.Items.Add(new CamelCaseDisplayItem<InspectionDefectEnum>(InspectionDefectEnum.Clutch));
				cbo.Items.Add(new CamelCaseDisplayItem<InspectionDefectEnum>(InspectionDefectEnum.CouplingDevices));
				cbo.Items.Add(new CamelCaseDisplayItem<InspectionDefectEnum>(InspectionDefectEnum.DefrosterHeater) { Name = "Defroster/Heater" });
				cbo.Items.Add(new CamelCaseDisplayItem<InspectionDefectEnum>(InspectionDefectEnum.DriveLine));
				cbo.Items.Add(new CamelCaseDisplayItem<InspectionDefectEnum>((InspectionDefectEnum.Engine)));
				cbo.Items.Add(new CamelCaseDisplayItem<InspectionDefectEnum>(InspectionDefectEnum.Exhaust));
				cbo.Items.Add(new CamelCaseDisplayItem<InspectionDefectEnum>(InspectionDefectEnum.FifthWheel));
				cbo.Items.Add(new CamelCaseDisplayItem<InspectionDefectEnum>(InspectionDefectEnum.FrameAndAssembly));
				cbo.Items.Add(new CamelCaseDisplayItem<InspectionDefectEnum>(InspectionDefectEnum.FrontAxle));
				cbo.Items.Add(new CamelCaseDisplayItem<InspectionDefectEnum>(InspectionDefectEnum.FuelTank));
				cbo.Items.Add(new CamelCaseDisplayItem<InspectionDefectEnum>(InspectionDefectEnum.Horn));
				cbo.Items.Add(new CamelCaseDisplayItem<InspectionDefectEnum>(InspectionDefectEnum.LightsHead) { Name = "Lights, Head" });
				cbo.Items.Add(new CamelCaseDisplayItem<InspectionDefectEnum>(InspectionDefectEnum.LightsTail) { Name = "Lights, Tail" });
				cbo.Items.Add(new CamelCaseDisplayItem<InspectionDefectEnum>(InspectionDefectEnum.LightsStop) { Name = "Lights, Stop" });
				cbo.Items.Add(new CamelCaseDisplayItem<InspectionDefectEnum>(InspectionDefectEnum.LightsDash) { Name = "Lights, Dash" });
				cbo.Items.Add(new CamelCaseDisplayItem<InspectionDefectEnum>(InspectionDefectEnum.LightsTurnIndicators) { Name = "Lights, Turn Indicators" });
				cbo.Items.Add(new CamelCaseDisplayItem<InspectionDefectEnum>(InspectionDefectEnum.Mirrors));
				cbo.Items.Add(new CamelCaseDisplayItem<InspectionDefectEnum>(InspectionDefectEnum.Muffler));
				cbo.Items.Add(new CamelCaseDisplayItem<InspectionDefectEnum>(InspectionDefectEnum.OilPressure));
				cbo.Items.Add(new CamelCaseDisplayItem<InspectionDefectEnum>(InspectionDefectEnum.Radiator));
				cbo.Items.Add(new CamelCaseDisplayItem<InspectionDefectEnum>(InspectionDefectEnum.RearEnd));
				cbo.Items.Add(new CamelCaseDisplayItem<InspectionDefectEnum>(InspectionDefectEnum.Reflectors));
				cbo.Items.Add(new CamelCaseDisplayItem<InspectionDefectEnum>((InspectionDefectEnum.SafetyFireExtinguisher)) { Name = "Safety, Fire Extinguisher" });
				cbo.Items.Add(new CamelCaseDisplayItem<InspectionDefectEnum>((InspectionDefectEnum.SafetyFlags)) { Name = "Safety, Flags" });
				cbo.Items.Add(new CamelCaseDisplayItem<InspectionDefectEnum>((InspectionDefectEnum.SafetyFlaresFusees)) { Name = "Safety, Flares/Fusees" });
				cbo.Items.Add(new CamelCaseDisplayItem<InspectionDefectEnum>((InspectionDefectEnum.SafetyReflectiveTriangles)) { Name = "Safety, Reflective Triangles" });
				cbo.Items.Add(new CamelCaseDisplayItem<InspectionDefectEnum>((InspectionDefectEnum.SafetySpareBulbFuses)) { Name = "Safety, Spare Bulbs And Fuses" });
				cbo.Items.Add(new CamelCaseDisplayItem<InspectionDefectEnum>((InspectionDefectEnum.SafetySpareSealBeam)) { Name = "Safety, Spare Seal Beam" });
				cbo.Items.Add(new CamelCaseDisplayItem<InspectionDefectEnum>(InspectionDefectEnum.Steering));
				cbo.Items.Add(new CamelCaseDisplayItem<InspectionDefectEnum>(InspectionDefectEnum.SuspensionSystem));
				cbo.Items.Add(new CamelCaseDisplayItem<InspectionDefectEnum>(InspectionDefectEnum.Tachograph));
				cbo.Items.Add(new CamelCaseDisplayItem<InspectionDefectEnum>(InspectionDefectEnum.Tires));
				cbo.Items.Add(new CamelCaseDisplayItem<InspectionDefectEnum>(InspectionDefectEnum.TireChains));
				cbo.Items.Add(new CamelCaseDisplayItem<InspectionDefectEnum>(InspectionDefectEnum.Transmission));
				cbo.Items.Add(new CamelCaseDisplayItem<InspectionDefectEnum>(InspectionDefectEnum.WheelsAndRims));
				cbo.Items.Add(new CamelCaseDisplayItem<InspectionDefectEnum>(InspectionDefectEnum.Windows));
				cbo.Items.Add(new CamelCaseDisplayItem<InspectionDefectEnum>(InspectionDefectEnum.WindshieldWipers));
				cbo.Items.Add(new CamelCaseDisplayItem<InspectionDefectEnum>(InspectionDefectEnum.Other));
			}
			else	//TrailerVehicle
			{
				// Trailers get their own shorter list, including entries such as CouplingKingPin,
				// LandingGear and Tarpaulin that the powered list does not offer.
				cbo.Items.Add(new CamelCaseDisplayItem<InspectionDefectEnum>(InspectionDefectEnum.BrakeConnections));
				cbo.Items.Add(new CamelCaseDisplayItem<InspectionDefectEnum>(InspectionDefectEnum.Brakes));
				cbo.Items.Add(new CamelCaseDisplayItem<InspectionDefectEnum>(InspectionDefectEnum.CouplingDevices));
				cbo.Items.Add(new CamelCaseDisplayItem<InspectionDefectEnum>(InspectionDefectEnum.CouplingKingPin));
				cbo.Items.Add(new CamelCaseDisplayItem<InspectionDefectEnum>((InspectionDefectEnum.Doors)));
				cbo.Items.Add(new CamelCaseDisplayItem<InspectionDefectEnum>((InspectionDefectEnum.Hitch)));
				cbo.Items.Add(new CamelCaseDisplayItem<InspectionDefectEnum>(InspectionDefectEnum.LandingGear));
				cbo.Items.Add(new CamelCaseDisplayItem<InspectionDefectEnum>((InspectionDefectEnum.LightsAll)) { Name = "Lights - All" });
				cbo.Items.Add(new CamelCaseDisplayItem<InspectionDefectEnum>(InspectionDefectEnum.SafetyFireExtinguisher));
				cbo.Items.Add(new CamelCaseDisplayItem<InspectionDefectEnum>(InspectionDefectEnum.SuspensionSystem));
				cbo.Items.Add(new CamelCaseDisplayItem<InspectionDefectEnum>(InspectionDefectEnum.Tarpaulin));
				cbo.Items.Add(new CamelCaseDisplayItem<InspectionDefectEnum>(InspectionDefectEnum.Tires));
				cbo.Items.Add(new CamelCaseDisplayItem<InspectionDefectEnum>(InspectionDefectEnum.WheelsAndRims));
				cbo.Items.Add(new CamelCaseDisplayItem<InspectionDefectEnum>(InspectionDefectEnum.Other));
			}
		}

		private void ShowDefectList()
		{
			// Each name comes from a new display item without any Name override, so the text here
			// can differ from the combo text set in AddDefectsTo.
			var defectList = MyController.DefectList();
			if (defectList != null && defectList.Count > 0)
			{
				var buf = new System.Text.StringBuilder();
				foreach (var defect in defectList)
				{
					var cd = new CamelCaseDisplayItem<InspectionDefectEnum>(defect);
					// The separator goes only between entries, so three defects give "A, B, C".
					if (buf.Length > 0)
					{
						buf.Append(", ");
					}
					buf.Append(cd.Name);
				}
				lblDefectList.Text = buf.ToString();
			}
			else
			{
				// With no defects, or a null list, the box is emptied.
				lblDefectList.Text = null;
			}
		}

		private void BuildTractorNumberList(string eobrTractorNumber)
		{
			// The list is cleared before every rebuild so the timer's rebuild does not add
			// duplicates.
			cboUnitNbr.Items.Clear();
			var eobrDevices = MyController.AllEobrDevices();
			if (eobrDevices.Count > 0)
			{
				foreach (var tractor in eobrDevices)
				{
					cboUnitNbr.Items.Add(tractor);
					if (tractor.TractorNumber == eobrTractorNumber)
					{
						// If several devices match, the last one stays selected; a match also
						// locks the combo against changes.
						cboUnitNbr.SelectedIndex = cboUnitNbr.Items.Count - 1;
						cboUnitNbr.Enabled = false;
					}
				}
				// With no match the first device is selected and the combo stays enabled. With no
				// devices nothing is selected, and Validate then blocks Submit.
				if (cboUnitNbr.SelectedIndex < 0)
				{
					cboUnitNbr.SelectedIndex = 0;
				}
			}
		}

        private void EnableDisableDefectPanel()
        {
            // Remarks are hidden on every change, so the user returns to the defect view or to the
            // no-defects box.
            pnlRemarks.Visible = false;
            if (chkNoDefects.Checked)
            {
                // Checking the box removes every defect in the controller; unchecking it later
                // does not bring them back.
                MyController.RemoveAllDefects();
                pnlDefects.Visible = false;
                chkNoDefects.Visible = true;
                chkNoDefects.Focus();
            }
            else
            {
                pnlDefects.Visible = true;
                chkNoDefects.Visible = false;
                cboDefect.Focus();
            }
        }
        #endregion

        /// <summary>
        /// A read-only multiline text box that shows the comma-joined defect names built by
        /// ShowDefectList.
        /// </summary>
        private TextBox lblDefectList;
    }
}
