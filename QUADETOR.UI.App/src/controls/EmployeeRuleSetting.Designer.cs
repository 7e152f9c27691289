using System;

namespace QUADETOR.UI.App.controls {
    
    public class EmployeeRuleSetting : QUADETOR.UI.App.Share.BaseUserControl {
        
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Label lblTitle;

        private System.Windows.Forms.Panel pnlControls;

        private System.Windows.Forms.Label lblDrivingStopTime;

        private System.Windows.Forms.Label lblDrivingStartDistance;

        private System.Windows.Forms.Label label9;

        private System.Windows.Forms.Label label10;

        private System.Windows.Forms.Label label6;

        private System.Windows.Forms.Label label2;

        private System.Windows.Forms.CheckBox chkIsShortHaulException;

        private System.Windows.Forms.CheckBox chk34HourReset;

        private System.Windows.Forms.Label lblDriverType;

        private System.Windows.Forms.Label lblRuleset;

        private System.Windows.Forms.Label lblHomeTerminalTimeZone;

        private System.Windows.Forms.Label label5;

        private System.Windows.Forms.Label label4;

        private System.Windows.Forms.Label label3;

        private System.Windows.Forms.Label label1;

        private System.Windows.Forms.Label lblMessage;

        public EmployeeRuleSetting() {
            InitializeComponent();
        }

        protected QUADETOR.UI.Controller.EmployeeRuleController MyController {
            get {
                return ((QUADETOR.UI.Controller.EmployeeRuleController)(this.Controller));
            }
        }
        
        protected override void InitController() {
            base.InitController();
            this.Controller = new QUADETOR.UI.Controller.EmployeeRuleController();
        }

        protected override void LoadControls() {
            base.LoadControls();
            try {
                QUADETOR.UI.Controller.Share.User currentUser =  this.MyController.CurrentUser;
                switch (currentUser.HomeTerminalTimeZone) {
                    case (QUADETOR.Shared.ProxyData.TimeZoneEnum.AlaskaStandardTime):
                        this.lblHomeTerminalTimeZone.Text = "Alaska";
                        break;
                    case (QUADETOR.Shared.ProxyData.TimeZoneEnum.AtlanticStandardTime):
                        this.lblHomeTerminalTimeZone.Text = "Atlantic";
                        break;
                    case (QUADETOR.Shared.ProxyData.TimeZoneEnum.CentralStandardTime):
                        this.lblHomeTerminalTimeZone.Text = "Central";
                        break;
                    case (QUADETOR.Shared.ProxyData.TimeZoneEnum.EasternStandardTime):
                        this.lblHomeTerminalTimeZone.Text = "Eastern";
                        break;
                    case (QUADETOR.Shared.ProxyData.TimeZoneEnum.MountainStandardTime):
                        this.lblHomeTerminalTimeZone.Text = "Mountain";
                        break;
                    case (QUADETOR.Shared.ProxyData.TimeZoneEnum.PacificStandardTime):
                        this.lblHomeTerminalTimeZone.Text = "Pacific";
                        break;
                    default:
                        this.lblHomeTerminalTimeZone.Text = currentUser.HomeTerminalTimeZone.ToString();
                        break;
                }
                switch (currentUser.RulesetTypeEnum) {
                    case (QUADETOR.Shared.ProxyData.RuleSetTypeEnum.US60Hour):
                        this.lblRuleset.Text = "7 day/60 Hour";
                        break;
                    case (QUADETOR.Shared.ProxyData.RuleSetTypeEnum.US70Hour):
                        this.lblRuleset.Text = "8 day/70 Hour";
                        break;
                    case (QUADETOR.Shared.ProxyData.RuleSetTypeEnum.Canadian_Cycle1):
                        this.lblRuleset.Text = "Cycle 1";
                        break;
                    case (QUADETOR.Shared.ProxyData.RuleSetTypeEnum.Canadian_Cycle2):
                        this.lblRuleset.Text = "Cycle 2";
                        break;
                    case (QUADETOR.Shared.ProxyData.RuleSetTypeEnum.Florida_7Day):
                        this.lblRuleset.Text = "Florida 7 Day";
                        break;
                    case (QUADETOR.Shared.ProxyData.RuleSetTypeEnum.Florida_8Day):
                        this.lblRuleset.Text = "Florida 8 Day";
                        break;
                    case (QUADETOR.Shared.ProxyData.RuleSetTypeEnum.Texas):
                        this.lblRuleset.Text = "Texas";
                        break;
                    default:
                        this.lblRuleset.Text = currentUser.RulesetTypeEnum.ToString();
                        break;
                }
                switch (currentUser.DriverType) {
                    case (QUADETOR.Shared.ProxyData.DriverTypeEnum.PassengerCarrying):
                        this.lblDriverType.Text = "Passenger";
                        break;
                    case (QUADETOR.Shared.ProxyData.DriverTypeEnum.PropertyCarrying):
                        this.lblDriverType.Text = "Property";
                        break;
                    default:
                        this.lblDriverType.Text = currentUser.DriverType.ToString();
                        break;
                }
                chk34HourReset.Checked =  currentUser.Is34HourResetAllowed;
                chkIsShortHaulException.Checked =  currentUser.IsShortHaulException;
                lblDrivingStartDistance.Text = currentUser.DrivingStartDistanceMiles.ToString("#0.0") + " Miles";
                lblDrivingStopTime.Text = currentUser.DrivingStopTimeMinutes + " Minutes";

				lblMessage.Text = null;
                this.EnableActionItem("Download", this.MyController.IsNetworkAvailable);
				
				if (!this.HasAlreadyBeenLoaded) {
					System.Drawing.Font f = lblTitle.Font;
                    lblTitle.Font = new System.Drawing.Font(f.Name, f.Size, System.Drawing.FontStyle.Bold);
                    label10.Font = new System.Drawing.Font(f.Name, f.Size, System.Drawing.FontStyle.Bold);
                    label2.Font = new System.Drawing.Font(f.Name, f.Size, System.Drawing.FontStyle.Bold);
                    label3.Font = new System.Drawing.Font(f.Name, f.Size, System.Drawing.FontStyle.Bold);
               		label4.Font = new System.Drawing.Font(f.Name, f.Size, System.Drawing.FontStyle.Bold);
                    label5.Font = new System.Drawing.Font(f.Name, f.Size, System.Drawing.FontStyle.Bold);
                    label6.Font = new System.Drawing.Font(f.Name, f.Size, System.Drawing.FontStyle.Bold);
                    label9.Font = new System.Drawing.Font(f.Name, f.Size, System.Drawing.FontStyle.Bold);
                    lblMessage.Font = new System.Drawing.Font(f.Name, f.Size, System.Drawing.FontStyle.Bold);

                    lblDrivingStartDistance.Font = new System.Drawing.Font(f.Name, f.Size, System.Drawing.FontStyle.Regular);
					lblDrivingStopTime.Font = new System.Drawing.Font(f.Name, f.Size, System.Drawing.FontStyle.Regular);
					lblHomeTerminalTimeZone.Font = new System.Drawing.Font(f.Name, f.Size, System.Drawing.FontStyle.Regular);
					lblRuleset.Font = new System.Drawing.Font(f.Name, f.Size, System.Drawing.FontStyle.Regular);
					lblDriverType.Font = new System.Drawing.Font(f.Name, f.Size, System.Drawing.FontStyle.Regular);
				}
            }
            catch (System.ApplicationException ex) {
                HandleException(ex);
            }
            catch (System.Exception ex) {
                HandleException(ex);
            }
			
			RegisterForAutoScroll(this.pnlControls);
		}
        
        protected override System.Collections.Generic.List<QUADETOR.UI.App.Share.ActionItem> ActionItems {
            get {
                System.Collections.Generic.List<QUADETOR.UI.App.Share.ActionItem> aiList = new System.Collections.Generic.List<QUADETOR.UI.App.Share.ActionItem>();
                
                QUADETOR.UI.App.Share.ActionItem download = new QUADETOR.UI.App.Share.ActionItem();
                download.Text = "Download";
                download.Handler += new System.EventHandler(this.btnDownload_Click);
                download.ActionItemStyle = QUADETOR.UI.App.Share.ActionItem.ActionItemStyleEnum.Actions;
                aiList.Add(download);
                
                QUADETOR.UI.App.Share.ActionItem newTruck = new QUADETOR.UI.App.Share.ActionItem();
                newTruck.Text = "Change Ruleset";
                newTruck.Handler += new System.EventHandler(this.btnChangeRuleset_Click);
                newTruck.ActionItemStyle = QUADETOR.UI.App.Share.ActionItem.ActionItemStyleEnum.Control;
                aiList.Add(newTruck);
                
                QUADETOR.UI.App.Share.ActionItem done = new QUADETOR.UI.App.Share.ActionItem();
                done.Text = "Done";
                done.Handler += new System.EventHandler(this.btnClose_Click);
                done.ActionItemStyle = QUADETOR.UI.App.Share.ActionItem.ActionItemStyleEnum.Control;
                aiList.Add(done);
                
                return aiList;
            }
        }
        
        protected override void HandleException(System.ApplicationException ex) {
            lblMessage.Text = "Error occurred.";
            base.HandleException(ex);
        }

        protected override void HandleException(Exception ex)
        {
            lblMessage.Text = "Error occurred.";
            base.HandleException(ex);
        }

        private void btnClose_Click(object sender, EventArgs e) {
            using (QUADETOR.UI.App.Share.CursorManager cm = QUADETOR.UI.App.Share.CursorManager.ShowWaitCursor()) {
                try {
                    string controlName = "ucRodsEntry";
                    QUADETOR.UI.App.Share.BaseUserControl ctrl = this.FindControl(controlName);
                    if ((ctrl == null)) {
                        ctrl = new RodsEntry();
                    }
                    this.ShowNextControlOnForm(ctrl, controlName);
                }
                catch (System.ApplicationException ex) {
                    HandleException(ex);
                }
                catch (System.Exception ex) {
                    HandleException(ex);
                }
            }
			if (!this.HasAlreadyBeenLoaded) {
				System.Drawing.Font f = lblTitle.Font;
                lblTitle.Font = new System.Drawing.Font(f.Name, f.Size, System.Drawing.FontStyle.Bold);
                lblMessage.Font = new System.Drawing.Font(f.Name, f.Size, System.Drawing.FontStyle.Bold);
                label10.Font = new System.Drawing.Font(f.Name, f.Size, System.Drawing.FontStyle.Bold);
                label2.Font = new System.Drawing.Font(f.Name, f.Size, System.Drawing.FontStyle.Bold);
                label3.Font = new System.Drawing.Font(f.Name, f.Size, System.Drawing.FontStyle.Bold);
           		label4.Font = new System.Drawing.Font(f.Name, f.Size, System.Drawing.FontStyle.Bold);
                label5.Font = new System.Drawing.Font(f.Name, f.Size, System.Drawing.FontStyle.Bold);
                label6.Font = new System.Drawing.Font(f.Name, f.Size, System.Drawing.FontStyle.Bold);
                label9.Font = new System.Drawing.Font(f.Name, f.Size, System.Drawing.FontStyle.Bold);
				
				lblDriverType.Font = new System.Drawing.Font(f.Name, f.Size, System.Drawing.FontStyle.Regular);
				lblDrivingStartDistance.Font = new System.Drawing.Font(f.Name, f.Size, System.Drawing.FontStyle.Regular);
				lblDrivingStopTime.Font = new System.Drawing.Font(f.Name, f.Size, System.Drawing.FontStyle.Regular);
				lblHomeTerminalTimeZone.Font = new System.Drawing.Font(f.Name, f.Size, System.Drawing.FontStyle.Regular);
				lblRuleset.Font = new System.Drawing.Font(f.Name, f.Size, System.Drawing.FontStyle.Regular);
            }
        }
        
        private void btnDownload_Click(object sender, EventArgs e) {
            lblMessage.Text = "Contacting...";
            System.Windows.Forms.Application.DoEvents();

            using (QUADETOR.UI.App.Share.CursorManager cm = QUADETOR.UI.App.Share.CursorManager.ShowWaitCursor())
            {
                try
                {
                    this.MyController.DownloadEmployeeRules();
                    this.LoadControls();
                    lblMessage.Text = "Successfully downloaded.";
                }
                catch (System.ApplicationException ex)
                {
                    HandleException(ex);
                }
                catch (System.Exception ex)
                {
                    HandleException(ex);
                }
            }
        }
        
        private void btnChangeRuleset_Click(object sender, EventArgs e) {
            using (QUADETOR.UI.App.Share.CursorManager cm = QUADETOR.UI.App.Share.CursorManager.ShowWaitCursor()) {
                try {
                    string controlName = "ucChangeRuleset";
                    QUADETOR.UI.App.Share.BaseUserControl ctrl = this.FindControl(controlName);
                    if ((ctrl == null)) {
                        ctrl = new ChangeRuleset();
                    }
                    this.ShowNextControlOnForm(ctrl, controlName);
                }
                catch (System.ApplicationException ex) {
                    HandleException(ex);
                }
                catch (System.Exception ex) {
                    HandleException(ex);
                }
            }
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.lblTitle = new System.Windows.Forms.Label();
            this.pnlControls = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.lblDrivingStopTime = new System.Windows.Forms.Label();
            this.lblDrivingStartDistance = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.chkIsShortHaulException = new System.Windows.Forms.CheckBox();
            this.chk34HourReset = new System.Windows.Forms.CheckBox();
            this.lblDriverType = new System.Windows.Forms.Label();
            this.lblRuleset = new System.Windows.Forms.Label();
            this.lblHomeTerminalTimeZone = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.lblMessage = new System.Windows.Forms.Label();
            this.pnlControls.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.Location = new System.Drawing.Point(42, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(194, 22);
            this.lblTitle.Text = "Employee Rules";
            // 
            // pnlControls
            // 
            this.pnlControls.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlControls.AutoScroll = true;
            this.pnlControls.BackColor = System.Drawing.SystemColors.Control;
            this.pnlControls.Controls.Add(this.label1);
            this.pnlControls.Controls.Add(this.lblDrivingStopTime);
            this.pnlControls.Controls.Add(this.lblDrivingStartDistance);
            this.pnlControls.Controls.Add(this.label9);
            this.pnlControls.Controls.Add(this.label10);
            this.pnlControls.Controls.Add(this.label6);
            this.pnlControls.Controls.Add(this.label2);
            this.pnlControls.Controls.Add(this.chkIsShortHaulException);
            this.pnlControls.Controls.Add(this.chk34HourReset);
            this.pnlControls.Controls.Add(this.lblDriverType);
            this.pnlControls.Controls.Add(this.lblRuleset);
            this.pnlControls.Controls.Add(this.lblHomeTerminalTimeZone);
            this.pnlControls.Controls.Add(this.label5);
            this.pnlControls.Controls.Add(this.label4);
            this.pnlControls.Controls.Add(this.label3);
            this.pnlControls.Location = new System.Drawing.Point(3, 55);
            this.pnlControls.Name = "pnlControls";
            this.pnlControls.Size = new System.Drawing.Size(305, 165);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(7, 149);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(119, 10);
            // 
            // lblDrivingStopTime
            // 
            this.lblDrivingStopTime.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblDrivingStopTime.Location = new System.Drawing.Point(139, 83);
            this.lblDrivingStopTime.Name = "lblDrivingStopTime";
            this.lblDrivingStopTime.Size = new System.Drawing.Size(142, 20);
            this.lblDrivingStopTime.Text = "<time>";
            // 
            // lblDrivingStartDistance
            // 
            this.lblDrivingStartDistance.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblDrivingStartDistance.Location = new System.Drawing.Point(139, 63);
            this.lblDrivingStartDistance.Name = "lblDrivingStartDistance";
            this.lblDrivingStartDistance.Size = new System.Drawing.Size(142, 20);
            this.lblDrivingStartDistance.Text = "<miles>";
            // 
            // label9
            // 
            this.label9.Location = new System.Drawing.Point(3, 83);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(130, 20);
            this.label9.Text = "Stop Time:";
            // 
            // label10
            // 
            this.label10.Location = new System.Drawing.Point(3, 63);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(130, 20);
            this.label10.Text = "Driving Distance:";
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(3, 125);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(176, 20);
            this.label6.Text = "Short Haul Exception";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(3, 105);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(176, 20);
            this.label2.Text = "34 Hour Reset Allowed";
            // 
            // chkIsShortHaulException
            // 
            this.chkIsShortHaulException.Enabled = false;
            this.chkIsShortHaulException.Location = new System.Drawing.Point(185, 125);
            this.chkIsShortHaulException.Name = "chkIsShortHaulException";
            this.chkIsShortHaulException.Size = new System.Drawing.Size(27, 20);
            this.chkIsShortHaulException.TabIndex = 38;
            // 
            // chk34HourReset
            // 
            this.chk34HourReset.Enabled = false;
            this.chk34HourReset.Location = new System.Drawing.Point(185, 105);
            this.chk34HourReset.Name = "chk34HourReset";
            this.chk34HourReset.Size = new System.Drawing.Size(26, 20);
            this.chk34HourReset.TabIndex = 37;
            // 
            // lblDriverType
            // 
            this.lblDriverType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblDriverType.Location = new System.Drawing.Point(139, 43);
            this.lblDriverType.Name = "lblDriverType";
            this.lblDriverType.Size = new System.Drawing.Size(142, 20);
            this.lblDriverType.Text = "<driverType>";
            // 
            // lblRuleset
            // 
            this.lblRuleset.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblRuleset.Location = new System.Drawing.Point(139, 23);
            this.lblRuleset.Name = "lblRuleset";
            this.lblRuleset.Size = new System.Drawing.Size(142, 20);
            this.lblRuleset.Text = "<ruleset>";
            // 
            // lblHomeTerminalTimeZone
            // 
            this.lblHomeTerminalTimeZone.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblHomeTerminalTimeZone.Location = new System.Drawing.Point(139, 3);
            this.lblHomeTerminalTimeZone.Name = "lblHomeTerminalTimeZone";
            this.lblHomeTerminalTimeZone.Size = new System.Drawing.Size(142, 20);
            this.lblHomeTerminalTimeZone.Text = "<timezone>";
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(3, 43);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(130, 20);
            this.label5.Text = "Driver Type:";
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(3, 23);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(130, 20);
            this.label4.Text = "Ruleset:";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(3, 3);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(130, 20);
            this.label3.Text = "Time Zone:";
            // 
            // lblMessage
            // 
            this.lblMessage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblMessage.Location = new System.Drawing.Point(5, 26);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(303, 25);
            // 
            // EmployeeRuleSetting
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(131F, 131F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.pnlControls);
            this.Controls.Add(this.lblTitle);
            this.IsAnchoredToActions = true;
            this.Name = "EmployeeRuleSetting";
            this.Size = new System.Drawing.Size(313, 227);
            this.VisibleColumns = 30;
            this.VisibleRows = 12;
            this.pnlControls.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
