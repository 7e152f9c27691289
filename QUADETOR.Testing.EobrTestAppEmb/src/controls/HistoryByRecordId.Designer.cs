using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QUADETOR.EOBR;
using QUADETOR.Testing.EobrTestAppEmb.Share;


namespace QUADETOR.Testing.EobrTestAppEmb.controls
{
    partial class HistoryByRecordId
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
            this.txtRecordId = new System.Windows.Forms.TextBox();
            this.ucStatusRecord = new QUADETOR.Testing.EobrTestAppEmb.controls.ViewStatusRecord();
            this.label6 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // dteTimestamp
            // 
            this.dteTimestamp.CustomFormat = "MM/dd/yyyy hh:mm:ss tt";
            this.dteTimestamp.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.dteTimestamp.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dteTimestamp.Location = new System.Drawing.Point(3, 29);
            this.dteTimestamp.Name = "dteTimestamp";
            this.dteTimestamp.Size = new System.Drawing.Size(154, 20);
            this.dteTimestamp.TabIndex = 39;
            // 
            // txtRecordId
            // 
            this.txtRecordId.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.txtRecordId.Location = new System.Drawing.Point(3, 86);
            this.txtRecordId.Name = "txtRecordId";
            this.txtRecordId.Size = new System.Drawing.Size(154, 19);
            this.txtRecordId.TabIndex = 37;
            // 
            // ucStatusRecord
            // 
            this.ucStatusRecord.Location = new System.Drawing.Point(3, 145);
            this.ucStatusRecord.Name = "ucStatusRecord";
            this.ucStatusRecord.Size = new System.Drawing.Size(240, 188);
            this.ucStatusRecord.TabIndex = 41;
            // 
            // label6
            // 
            this.label6.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.label6.Location = new System.Drawing.Point(3, 10);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(132, 16);
            this.label6.Text = "Reference Timestamp:";
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.label1.Location = new System.Drawing.Point(3, 65);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(132, 18);
            this.label1.Text = "Record Id:";
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.label2.Location = new System.Drawing.Point(3, 126);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(132, 16);
            this.label2.Text = "History Data:";
            // 
            // HistoryByRecordId
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.ucStatusRecord);
            this.Controls.Add(this.dteTimestamp);
            this.Controls.Add(this.txtRecordId);
            this.Name = "HistoryByRecordId";
            this.Size = new System.Drawing.Size(253, 344);
            this.ResumeLayout(false);

        }

        #endregion

        private DateTimePicker dteTimestamp;
        private TextBox txtRecordId;
        private ViewStatusRecord ucStatusRecord;
        private Label label6;
        private Label label1;
        private Label label2;
    }
}
