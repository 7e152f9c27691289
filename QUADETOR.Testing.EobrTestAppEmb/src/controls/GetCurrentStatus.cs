/*
 * A screen with one action that reads the recorder's current data into a new StatusRecord,
 * optionally asking for the reference time to be reset. The record is shown in the embedded
 * ViewStatusRecord and appended as a line to a text log in the application folder. A failed read
 * clears the view and writes nothing. A failed log write is reported through HandleException while
 * the record stays on screen. ReadStatusRecordLog reads LogFilePath and LOG_FILENAME, so both
 * screens use the same file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using QUADETOR.EOBR;
using QUADETOR.Testing.EobrTestAppEmb.Share;

namespace QUADETOR.Testing.EobrTestAppEmb.controls
{
    /// <summary>
    /// Reads the recorder's current data, shows it and appends it to the status-record log that
    /// ReadStatusRecordLog shows.
    /// </summary>
    public class GetCurrentStatus : BaseUserControl
    {
        /// <summary>
        /// Used by ReadStatusRecordLog to find and label the log; the .txt ending also puts the
        /// file in ShowFile's list.
        /// </summary>
        public const string LOG_FILENAME = "StatusRecordLog.txt";

        private Container components = null;
        private CheckBox chkResetReference;
        private Label label1;
        private ViewStatusRecord ucStatusRecord;

        public GetCurrentStatus()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Full path of the status-record log in the application folder.
        /// </summary>
        public static string LogFilePath
        {
            get { return Path.Combine(Globals.ApplicationLocation, LOG_FILENAME); }
        }

        /// <summary>
        /// Unticks the reset box whenever LoadControls runs, so a reset has to be chosen again each
        /// time.
        /// </summary>
        public override void LoadControls()
        {
            base.LoadControls();

            chkResetReference.Checked = false;
        }

        protected override List<ActionItem> ActionItems
        {
            get
            {
                List<ActionItem> actionItems = new List<ActionItem>();

                ActionItem miGetStatus = new ActionItem();
                miGetStatus.Text = "Get Status";
                miGetStatus.Handler = new EventHandler(btnGetStatus_Click);
                actionItems.Add(miGetStatus);

                return actionItems;
            }
        }

        private void btnGetStatus_Click(object sender, EventArgs e)
        {
            StatusRecord sr = null;
            // Starts at -1 so an exception keeps rv nonzero; the view is then cleared and nothing
            // is logged.
            int rv = -1;
            try
            {
                using (CursorManager.ShowWaitCursor())
                {
                    sr = new StatusRecord();
                    // The checkbox state is passed on each call; sr is the object shown and logged
                    // afterwards.
                    rv = Globals.EobrDevice.GetCurrentData(sr, chkResetReference.Checked);
                }
                HandleReturnCode(rv);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }

            // Only 0 counts as success; HandleReturnCode has already been given any other value.
            if (rv == 0)
            {
                ucStatusRecord.ShowStatusRecord(sr);
                // The write has its own try so a file error is reported without undoing the record
                // shown above.
                try
                {
                    WriteToLog(sr);
                }
                catch (Exception ex)
                {
                    HandleException(ex);
                }
            }
            else
            {
                ucStatusRecord.ShowStatusRecord(null);
            }
        }

        /// <summary>
        /// Appends the record as one tab-separated line; a new log starts with the column titles.
        /// </summary>
        private void WriteToLog(StatusRecord sr)
        {
            // Checked before the writer opens the file, because opening in append mode creates it;
            // a check made afterwards would never see a new log, and the header would be missing.
            bool isNewLog = !File.Exists(LogFilePath);
            // The second argument, true, appends to an existing file instead of overwriting it.
            using (StreamWriter writer = new StreamWriter(LogFilePath, true))
            {
                if (isNewLog)
                {
                    writer.WriteLine(StatusRecord.StringHeader());
                }
                writer.WriteLine(sr.ToString());
            }
        }

        #region Designer Code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.chkResetReference = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.ucStatusRecord = new QUADETOR.Testing.EobrTestAppEmb.controls.ViewStatusRecord();
            this.SuspendLayout();
            //chkResetReference
            this.chkResetReference.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.chkResetReference.Location = new System.Drawing.Point(4, 6);
            this.chkResetReference.Name = "chkResetReference";
            this.chkResetReference.Size = new System.Drawing.Size(200, 20);
            this.chkResetReference.TabIndex = 1;
            this.chkResetReference.Text = "Reset reference time";
            //label1
            this.label1.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.label1.Location = new System.Drawing.Point(4, 32);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(132, 16);
            this.label1.Text = "Current Data:";
            //ucStatusRecord
            this.ucStatusRecord.Location = new System.Drawing.Point(4, 51);
            this.ucStatusRecord.Name = "ucStatusRecord";
            this.ucStatusRecord.Size = new System.Drawing.Size(240, 188);
            this.ucStatusRecord.TabIndex = 2;
            //GetCurrentStatus
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.ucStatusRecord);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.chkResetReference);
            this.Name = "GetCurrentStatus";
            this.Size = new System.Drawing.Size(252, 250);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
