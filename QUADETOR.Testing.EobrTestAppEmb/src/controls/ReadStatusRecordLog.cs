/*
 * Loads the whole status-record log into a read-only text box, both when the screen loads and from
 * its Read Log action, and shows how many records the log holds. The path comes from
 * GetCurrentStatus, so the file read is the one that screen appends to. A missing log is not
 * treated as an error; the label names the expected path instead.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using QUADETOR.Testing.EobrTestAppEmb.Share;

namespace QUADETOR.Testing.EobrTestAppEmb.controls
{
    /// <summary>
    /// Shows the status-record log written by GetCurrentStatus, one record per line.
    /// </summary>
    public class ReadStatusRecordLog : BaseUserControl
    {
        private Container components = null;
        private Label lblRecordCount;
        private TextBox txtLog;

        public ReadStatusRecordLog()
        {
            InitializeComponent();
        }

        public override void LoadControls()
        {
            base.LoadControls();

            ReadLog();
        }

        protected override List<ActionItem> ActionItems
        {
            get
            {
                List<ActionItem> actionItems = new List<ActionItem>();

                ActionItem miRead = new ActionItem();
                miRead.Text = "Read Log";
                miRead.Handler = new EventHandler(btnReadLog_Click);
                actionItems.Add(miRead);

                return actionItems;
            }
        }

        private void btnReadLog_Click(object sender, EventArgs e)
        {
            ReadLog();
        }

        private void ReadLog()
        {
            string path = GetCurrentStatus.LogFilePath;
            // Emptied first so a missing or unreadable file never leaves the earlier text shown.
            txtLog.Text = string.Empty;
            if (!File.Exists(path))
            {
                lblRecordCount.Text = "No log: " + path;
                return;
            }

            try
            {
                // For example, a header plus five records gives six lines and "5 records in
                // StatusRecordLog.txt". An empty file gives 0 rather than -1 because of Math.Max.
                string[] lines = File.ReadAllLines(path);
                // ReadAllLines drops the line endings; joining with "\r\n" puts each log line back
                // on its own row in the multiline box.
                txtLog.Text = string.Join("\r\n", lines);
                // The first line holds the column titles.
                lblRecordCount.Text = string.Format("{0} records in {1}", Math.Max(lines.Length - 1, 0), GetCurrentStatus.LOG_FILENAME);
            }
            catch (Exception ex)
            {
                // On a read failure the box stays empty and the label keeps whatever text it had
                // before.
                HandleException(ex);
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
            this.lblRecordCount = new System.Windows.Forms.Label();
            this.txtLog = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            //lblRecordCount
            this.lblRecordCount.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.lblRecordCount.Location = new System.Drawing.Point(4, 6);
            this.lblRecordCount.Name = "lblRecordCount";
            this.lblRecordCount.Size = new System.Drawing.Size(236, 16);
            //txtLog
            this.txtLog.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtLog.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.txtLog.Location = new System.Drawing.Point(4, 25);
            this.txtLog.Multiline = true;
            this.txtLog.Name = "txtLog";
            this.txtLog.ReadOnly = true;
            this.txtLog.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtLog.Size = new System.Drawing.Size(236, 215);
            this.txtLog.TabIndex = 1;
            this.txtLog.WordWrap = false;
            //ReadStatusRecordLog
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.txtLog);
            this.Controls.Add(this.lblRecordCount);
            this.Name = "ReadStatusRecordLog";
            this.Size = new System.Drawing.Size(244, 244);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
