/*
 * Shows the current and new ruleset for a border crossing and lets the user pick a time; on OK,
 * the LogEntryController verifies that time and performs the change. InitController creates the
 * controller that MyController casts back. LoadControls fills the two ruleset labels and seeds the
 * time picker from that controller. ActionItems binds OK and Cancel, and both handlers end by
 * showing the "ucRodsEntry" control, reusing an instance FindControl returns or creating a new
 * RodsEntry.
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
    public class RodsBorder : BaseUserControl
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label lblCurrent;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.DateTimePicker dteStartTime;
        private System.Windows.Forms.Label lblNewRule;
        private System.Windows.Forms.Label label2;

        public RodsBorder()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Explicit cast of the controller set in InitController; a controller of any other type
        /// would throw InvalidCastException here.
        /// </summary>
        private LogEntryController MyController
        {
            get { return (LogEntryController )this.Controller; }
        }

        protected override void InitController()
        {
            base.InitController();

            // Assigned after base.InitController, so this LogEntryController is the one every
            // MyController call gets.
            this.Controller = new LogEntryController();
        }

        protected override void LoadControls()
        {            
            base.LoadControls();
            
            try
            {

                RuleSetTypeEnum currentRuleset, newRuleset;
                currentRuleset = newRuleset = default(RuleSetTypeEnum);

                // One controller call yields both rulesets, and each is then mapped to label text
                // by its own switch.
                MyController.GetBorderCrossingRuleset(out currentRuleset, out newRuleset);

                // Only the four listed rulesets get text; any other value falls to default and
                // leaves lblCurrent with its existing text, "<current>" on a first load.
                switch (currentRuleset)
                {
                    case RuleSetTypeEnum.US60Hour:
                        this.lblCurrent.Text = "US 7 day/60 Hour";
                        break;
                    
                    case RuleSetTypeEnum.US70Hour:
                        this.lblCurrent.Text = "US 8 day/70 Hour";
                        break;
                    case RuleSetTypeEnum.Canadian_Cycle1:
                        this.lblCurrent.Text = "CD Cycle 1";
                        break;
                    case RuleSetTypeEnum.Canadian_Cycle2:
                        this.lblCurrent.Text = "CD Cycle 2";
                        break;
                    default:
                        break;
                }

				
                // Same mapping for the new ruleset; an unlisted value leaves lblNewRule showing
                // "<new>" on a first load.
                switch (newRuleset)
                {
                    case RuleSetTypeEnum.US60Hour:
                        this.lblNewRule.Text = "US 7 day/60 Hour";
                        break;
                    
                    case RuleSetTypeEnum.US70Hour:
                        this.lblNewRule.Text = "US 8 day/70 Hour";
                        break;
					
                    case RuleSetTypeEnum.Canadian_Cycle1:
                        this.lblNewRule.Text = "CD Cycle 1";
                        break;
					
                    case RuleSetTypeEnum.Canadian_Cycle2:
                        this.lblNewRule.Text = "CD Cycle 2";
                        break;
					
                    default:
                        break;
                }
				
                //Fill in the fields
                this.dteStartTime.Value = MyController.CurrentClockHomeTerminalTime;
                
                // With the "hh:mm tt" custom format, spin buttons replace the drop-down calendar,
                // so only hour, minute and AM/PM are edited and the seeded date stays.
                this.dteStartTime.ShowUpDown = true;

                this.dteStartTime.Focus();

            }
            catch (ApplicationException appException)
            {
                // ApplicationException is caught ahead of Exception, and both go to
                // HandleException; the font setup below still runs after a failure.
                HandleException(appException);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }

            // Runs only while HasAlreadyBeenLoaded is false. f is read before lblTitle.Font is
            // replaced, so every label takes the title's original name and size: captions bold,
            // ruleset values regular.
            if (!base.HasAlreadyBeenLoaded)
            {
                Font f = this.lblTitle.Font;
                this.lblTitle.Font = new Font(f.Name, f.Size, FontStyle.Bold);
                this.label2.Font = new Font(f.Name, f.Size, FontStyle.Bold);
                this.label3.Font = new Font(f.Name, f.Size, FontStyle.Bold);
                this.label5.Font = new Font(f.Name, f.Size, FontStyle.Bold);
                this.lblCurrent.Font = new Font(f.Name, f.Size, FontStyle.Regular);
                this.lblNewRule.Font = new Font(f.Name, f.Size, FontStyle.Regular);
            }
        }

        /// <summary>
        /// Built fresh on each read, with OK first and Cancel second, each bound to a handler in
        /// this class.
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

                    // Verification gets the full picker DateTime. A non-empty result skips the
                    // change and navigation, so this screen stays open and the message is shown
                    // below.
                    err = MyController.VerifyTimestampForNewEvent(startTime);
                    
                    if (string.IsNullOrEmpty(err))
                    {
                        // Only the time of day is passed: a picker value of 2:30 PM becomes a
                        // TimeSpan of 14:30:00 and its date is dropped.
                        MyController.PerformBorderCrossingChange(startTime.TimeOfDay);

                        String nextControlClassName =  "ucRodsEntry";
                        // The same name is used to look up and to show the control, so an existing
                        // RodsEntry is reused when FindControl finds one.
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
            
            // Checked after the using block has disposed the wait-cursor object. err stays null if
            // an exception came before verification, so then only HandleException reports.
            if (err != null && err.Length > 0 )
            {
                ShowMessage(err);
            }
        }

            /// <summary>
            /// Skips the controller entirely, with no verification and no ruleset change, and
            /// returns to "ucRodsEntry" the same way a successful OK does.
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
        /// Lays out a 206 by 153 control with captions at x=3 and values at x=86. The picker's
        /// "hh:mm tt" format shows a 12-hour hour, minutes and AM/PM, and the picker is tab index
        /// 0.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblTitle = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.lblCurrent = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.dteStartTime = new System.Windows.Forms.DateTimePicker();
            this.lblNewRule = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.Location = new System.Drawing.Point(54, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(119, 20);
            this.lblTitle.Text = "Border Crossing";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(3, 69);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(73, 20);
            this.label3.Text = "Time";
            // 
            // lblCurrent
            // 
            this.lblCurrent.Location = new System.Drawing.Point(86, 29);
            this.lblCurrent.Name = "lblCurrent";
            this.lblCurrent.Size = new System.Drawing.Size(120, 20);
            this.lblCurrent.Text = "<current>";
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(3, 29);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(73, 20);
            this.label5.Text = "Current";
            // 
            // dteStartTime
            // 
            this.dteStartTime.CustomFormat = "hh:mm tt";
            this.dteStartTime.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dteStartTime.Location = new System.Drawing.Point(3, 92);
            this.dteStartTime.Name = "dteStartTime";
            this.dteStartTime.Size = new System.Drawing.Size(125, 29);
            this.dteStartTime.TabIndex = 0;
            // 
            // lblNewRule
            // 
            this.lblNewRule.Location = new System.Drawing.Point(86, 49);
            this.lblNewRule.Name = "lblNewRule";
            this.lblNewRule.Size = new System.Drawing.Size(120, 20);
            this.lblNewRule.Text = "<new>";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(3, 49);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(73, 20);
            this.label2.Text = "New Rule";
            // 
            // RodsBorder
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.lblNewRule);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.dteStartTime);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.lblCurrent);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.lblTitle);
            this.Name = "RodsBorder";
            this.Size = new System.Drawing.Size(206, 153);
            this.ResumeLayout(false);

        }
        #endregion

		#endregion

	}
}
