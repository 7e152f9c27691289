using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QUADETOR.EOBR;
using QUADETOR.Testing.EobrTestAppEmb.Share;

namespace QUADETOR.Testing.EobrTestAppEmb.controls
{
    partial class HistoryByTimestamp
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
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
            this.dteTimestamp = new System.Windows.Forms.DateTimePicker();
            this.ucStatusRecord = new QUADETOR.Testing.EobrTestAppEmb.controls.ViewStatusRecord();
            this.label6 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // dteTimestamp
            // 
            this.dteTimestamp.CalendarFont = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.dteTimestamp.CustomFormat = "MM/dd/yyyy hh:mm:ss tt";
            this.dteTimestamp.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.dteTimestamp.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dteTimestamp.Location = new System.Drawing.Point(4, 28);
            this.dteTimestamp.Name = "dteTimestamp";
            this.dteTimestamp.Size = new System.Drawing.Size(155, 20);
            this.dteTimestamp.TabIndex = 32;
            // 
            // ucStatusRecord
            // 
            this.ucStatusRecord.Location = new System.Drawing.Point(4, 90);
            this.ucStatusRecord.Name = "ucStatusRecord";
            this.ucStatusRecord.Size = new System.Drawing.Size(240, 188);
            this.ucStatusRecord.TabIndex = 35;
            // 
            // label6
            // 
            this.label6.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.label6.Location = new System.Drawing.Point(4, 9);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(132, 16);
            this.label6.Text = "Reference Timestamp:";
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.label2.Location = new System.Drawing.Point(4, 71);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(132, 16);
            this.label2.Text = "History Data:";
            // 
            // HistoryByTimestamp
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.ucStatusRecord);
            this.Controls.Add(this.dteTimestamp);
            this.Name = "HistoryByTimestamp";
            this.Size = new System.Drawing.Size(252, 291);
            this.ResumeLayout(false);

        }

        #endregion

        private DateTimePicker dteTimestamp;
        private ViewStatusRecord ucStatusRecord;
        private Label label6;
        private Label label2;
    }
}
