/*
 * Shows the current log event's duty status and location and lets the user change its start time,
 * which LogEntryController verifies and applies on OK. InitController creates the controller, and
 * LoadControls reads the event's values from it through GetCurrentEventValues. ActionItems binds
 * OK and Cancel, and both handlers finish by showing the "ucRodsEntry" control, reusing one
 * FindControl returns or creating a new RodsEntry.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using QUADETOR.Shared.ProxyData;
using QUADETOR.UI.Controller;
using QUADETOR.UI.Controller.Share;
using QUADETOR.UI.App.Share;

namespace QUADETOR.UI.App.controls
{
    public class RodsEditTime : BaseUserControl
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label lblLocation;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.DateTimePicker dteStartTime;

        public RodsEditTime()
        {
            InitializeComponent();
        }

        private LogEntryController MyController
        {
            get { return (LogEntryController)this.Controller; }
        }

        protected override void InitController()
        {
            base.InitController();

            // Set after base.InitController so that MyController's cast to LogEntryController
            // succeeds.
            this.Controller = new LogEntryController();
        }

        protected override void LoadControls()
        {            
         base.LoadControls();
            
            try
            {
                DateTime logDate, eventStartTime;
                DutyStatusEnum status;
                Location location;

                RuleSetTypeEnum ruleset;

                //Get the current values from Controller 
                MyController.GetCurrentEventValues(out logDate, out eventStartTime, out status, out location, out ruleset);

                // Maps the four listed statuses to text. There is no default case, so any other
                // value leaves lblStatus with its existing text, "<status>" on a first load.
                switch (status)
                {
                    case DutyStatusEnum.OffDuty:
                        this.lblStatus.Text = "Off Duty";
                        break;

                    case DutyStatusEnum.Sleeper:
                        this.lblStatus.Text = "Sleeper";
                        break;

                    case DutyStatusEnum.Driving:
                        this.lblStatus.Text = "Driving";
                        break;

                    case DutyStatusEnum.OnDuty:
                        this.lblStatus.Text = "On Duty";
                        break;
                }

                // The label is anchored left and right and is two lines tall, which gives the
                // ToLocationString text room to wrap.
                this.lblLocation.Text = location.ToLocationString();


                //Fill in the fields
                this.dteStartTime.Value = eventStartTime;
                
                // The picker starts at the current event's start time. Only hours, minutes and AM/PM
                // can be changed, so that start time's date is kept.
                this.dteStartTime.ShowUpDown = true;

                // Gives the picker keyboard focus so the time can be edited at once.
                this.dteStartTime.Focus();

            }
            catch (ApplicationException appException)
            {
                // A failure anywhere above, including in GetCurrentEventValues, stops filling the
                // fields but still reaches the font setup below.
                HandleException(appException);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }

            // Runs only while HasAlreadyBeenLoaded is false. f is captured before lblTitle.Font is
            // replaced, so every label takes the title's original name and size: captions bold,
            // status and location regular.
            if (!base.HasAlreadyBeenLoaded)
            {
                Font f = this.lblTitle.Font;
                this.lblTitle.Font = new Font(f.Name, f.Size, FontStyle.Bold);
                this.label2.Font = new Font(f.Name, f.Size, FontStyle.Bold);
                this.label3.Font = new Font(f.Name, f.Size, FontStyle.Bold);
                this.label5.Font = new Font(f.Name, f.Size, FontStyle.Bold);
                this.lblStatus.Font = new Font(f.Name, f.Size, FontStyle.Regular);
                this.lblLocation.Font = new Font(f.Name, f.Size, FontStyle.Regular);
            }
        }

        /// <summary>
        /// A new list is built on each read, with OK before Cancel.
        /// </summary>
        protected override List<ActionItem> ActionItems
        {
            get
            {
                List<ActionItem> actions = new List<ActionItem>();
                
                ActionItem action = new ActionItem();
                action.Text = "OK";
                action.Handler = new EventHandler(this.btnOK_Click);
                actions.Add(action);
                
                ActionItem actionCancel = new ActionItem();
                actionCancel.Text = "Cancel";
                actionCancel.Handler = new EventHandler(this.btnCancel_Click);
                actions.Add(actionCancel);

                return actions;
            }
        }
        
        void btnOK_Click(object sender, EventArgs e)
        {
            string err = null;
  
            try
            {
                using (CursorManager cursor = CursorManager.ShowWaitCursor())
                {
                    
                    DateTime startTime = this.dteStartTime.Value;

                    // The whole DateTime, date included, is verified and then passed to
                    // UpdateCurrentEventTimestamp. Any non-empty result skips both the update and
                    // the navigation.
                    err = MyController.VerifyTimestampForUpdate(startTime);
                    
                    if (string.IsNullOrEmpty(err))
                    {
                        MyController.UpdateCurrentEventTimestamp(startTime);

                        // Lookup and display use the same name, so an existing RodsEntry is reused
                        // when FindControl finds one.
                        String nextControlClassName =  "ucRodsEntry";
                        BaseUserControl nextControl = this.FindControl(nextControlClassName);
                        if (null == nextControl)  nextControl = new RodsEntry();
                        this.ShowNextControlOnForm(nextControl, nextControlClassName);
                    }
                }
            }
            catch (ApplicationException appException)
            {
                HandleException(appException);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            
            // Runs after the using block ends. If an exception came before verification, err is
            // still null and only HandleException reports.
            if (err != null && err.Length > 0 )
            {
                ShowMessage(err);
            }
        }

        /// <summary>
        /// Leaves the event unchanged and returns to the "ucRodsEntry" control the way a successful
        /// OK does.
        /// </summary>
        void btnCancel_Click(object sender, EventArgs e)
        {
           
                try
                {
                    using (CursorManager cursor = CursorManager.ShowWaitCursor())
                    {
                      
                        String nextControlClassName =  "ucRodsEntry";
                        BaseUserControl nextControl = this.FindControl(nextControlClassName);
                        if (null == nextControl)  nextControl = new RodsEntry();
                        this.ShowNextControlOnForm(nextControl, nextControlClassName);

                    }
                }
                catch (ApplicationException appException)
                {
                    HandleException(appException);
                }
                catch (Exception ex)
                {
                    HandleException(ex);
                }        
        }
	
		#region Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The container is disposed only when disposing is true and it exists; base.Dispose
            // runs in both cases.
            if (disposing)
                if (components != null)
                    components.Dispose();
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Lays out a 206 by 153 control, scaled by DPI, with captions at x=3 and values at x=86.
        /// The "hh:mm tt" picker shows a 12-hour hour, minutes and AM/PM, and it is tab index 0.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblTitle = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.lblLocation = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.lblStatus = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.dteStartTime = new System.Windows.Forms.DateTimePicker();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.Location = new System.Drawing.Point(54, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(119, 20);
            this.lblTitle.Text = "Edit Time";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(3, 104);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(77, 20);
            this.label2.Text = "Location";
            // 
            // lblLocation
            // 
            this.lblLocation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblLocation.Location = new System.Drawing.Point(86, 104);
            this.lblLocation.Name = "lblLocation";
            this.lblLocation.Size = new System.Drawing.Size(120, 36);
            this.lblLocation.Text = "<location>";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(3, 49);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(73, 20);
            this.label3.Text = "Time";
            // 
            // lblStatus
            // 
            this.lblStatus.Location = new System.Drawing.Point(86, 29);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(120, 20);
            this.lblStatus.Text = "<status>";
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(3, 29);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(73, 20);
            this.label5.Text = "Status";
            // 
            // dteStartTime
            // 
            this.dteStartTime.CustomFormat = "hh:mm tt";
            this.dteStartTime.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dteStartTime.Location = new System.Drawing.Point(3, 72);
            this.dteStartTime.Name = "dteStartTime";
            this.dteStartTime.Size = new System.Drawing.Size(125, 29);
            this.dteStartTime.TabIndex = 0;
            // 
            // RodsEditTime
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(131F, 131F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.dteStartTime);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.lblLocation);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.lblTitle);
            this.Name = "RodsEditTime";
            this.Size = new System.Drawing.Size(206, 153);
            this.ResumeLayout(false);

        }
        #endregion

		#endregion

	}
}
