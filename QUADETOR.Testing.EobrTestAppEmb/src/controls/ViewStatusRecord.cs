/*
 * A single read-only, scrolling text box that fills the control and shows the text of
 * StatusRecord.GUIToString. GetCurrentStatus embeds it and passes null after a failed read.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using QUADETOR.EOBR;

namespace QUADETOR.Testing.EobrTestAppEmb.controls
{
    /// <summary>
    /// Shows the fields of one status record, one per line; a null record clears it.
    /// </summary>
    public class ViewStatusRecord : UserControl
    {
        private Container components = null;
        private TextBox txtStatusRecord;

        public ViewStatusRecord()
        {
            InitializeComponent();
        }

        public void ShowStatusRecord(StatusRecord sr)
        {
            if (sr == null)
            {
                txtStatusRecord.Text = string.Empty;
            }
            else
            {
                // The line layout comes entirely from GUIToString.
                txtStatusRecord.Text = sr.GUIToString();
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

        /// <summary>
        /// The box is as large as the control and anchored on all four sides, so it grows and
        /// shrinks with it.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtStatusRecord = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // txtStatusRecord
            // 
            this.txtStatusRecord.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtStatusRecord.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.txtStatusRecord.Location = new System.Drawing.Point(0, 0);
            this.txtStatusRecord.Multiline = true;
            this.txtStatusRecord.Name = "txtStatusRecord";
            this.txtStatusRecord.ReadOnly = true;
            this.txtStatusRecord.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtStatusRecord.Size = new System.Drawing.Size(240, 188);
            this.txtStatusRecord.TabIndex = 0;
            this.txtStatusRecord.WordWrap = false;
            // 
            // ViewStatusRecord
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.txtStatusRecord);
            this.Name = "ViewStatusRecord";
            this.Size = new System.Drawing.Size(240, 188);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
