#pragma warning disable 1591

namespace QUADETOR.Testing.EobrTestAppEmb.controls
{
    partial class DumpRecords
    {
        private System.ComponentModel.IContainer components = null;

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
            this.components = new System.ComponentModel.Container();
            this.txtBlockNbr = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.statusRecordBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.grdRecords = new System.Windows.Forms.DataGrid();
            this.dataGridTableStyle1 = new System.Windows.Forms.DataGridTableStyle();
            this.dataGridTextBoxColumn1 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumn2 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumn3 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumn4 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumn5 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumn6 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumn7 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumn8 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumn9 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumn10 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.recIdCol = new System.Windows.Forms.DataGridTextBoxColumn();
            this.txtNumPages = new System.Windows.Forms.TextBox();
            this.txtPageNbr = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.txtNumRecords = new System.Windows.Forms.TextBox();
            this.txtNumRecord = new System.Windows.Forms.TextBox();
            this.chkSaveLog = new System.Windows.Forms.CheckBox();
            this.txtNumBlocks = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.chkDisplay = new System.Windows.Forms.CheckBox();
            this.txtLogName = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // txtBlockNbr
            // 
            this.txtBlockNbr.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.txtBlockNbr.Location = new System.Drawing.Point(63, 1);
            this.txtBlockNbr.Name = "txtBlockNbr";
            this.txtBlockNbr.Size = new System.Drawing.Size(65, 19);
            this.txtBlockNbr.TabIndex = 45;
            // 
            // label3
            // 
            this.label3.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.label3.Location = new System.Drawing.Point(4, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(59, 20);
            this.label3.Text = "Block Nbr";
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.label1.Location = new System.Drawing.Point(130, 24);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(41, 20);
            this.label1.Text = "Pages";
            // 
            // statusRecordBindingSource
            // 
            this.statusRecordBindingSource.DataSource = typeof(QUADETOR.EOBR.StatusRecord);
            // 
            // grdRecords
            // 
            this.grdRecords.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grdRecords.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(128)))), ((int)(((byte)(128)))));
            this.grdRecords.DataSource = this.statusRecordBindingSource;
            this.grdRecords.Location = new System.Drawing.Point(4, 104);
            this.grdRecords.Name = "grdRecords";
            this.grdRecords.RowHeadersVisible = false;
            this.grdRecords.Size = new System.Drawing.Size(264, 181);
            this.grdRecords.TabIndex = 53;
            this.grdRecords.TableStyles.Add(this.dataGridTableStyle1);
            // 
            // dataGridTableStyle1
            // 
            this.dataGridTableStyle1.GridColumnStyles.Add(this.dataGridTextBoxColumn1);
            this.dataGridTableStyle1.GridColumnStyles.Add(this.dataGridTextBoxColumn2);
            this.dataGridTableStyle1.GridColumnStyles.Add(this.dataGridTextBoxColumn3);
            this.dataGridTableStyle1.GridColumnStyles.Add(this.dataGridTextBoxColumn4);
            this.dataGridTableStyle1.GridColumnStyles.Add(this.dataGridTextBoxColumn5);
            this.dataGridTableStyle1.GridColumnStyles.Add(this.dataGridTextBoxColumn6);
            this.dataGridTableStyle1.GridColumnStyles.Add(this.dataGridTextBoxColumn7);
            this.dataGridTableStyle1.GridColumnStyles.Add(this.dataGridTextBoxColumn8);
            this.dataGridTableStyle1.GridColumnStyles.Add(this.dataGridTextBoxColumn9);
            this.dataGridTableStyle1.GridColumnStyles.Add(this.dataGridTextBoxColumn10);
            this.dataGridTableStyle1.MappingName = "StatusRecord";
            // 
            // dataGridTextBoxColumn1
            // 
            this.dataGridTextBoxColumn1.Format = "";
            this.dataGridTextBoxColumn1.HeaderText = "Record Id";
            this.dataGridTextBoxColumn1.MappingName = "RecordID";
            // 
            // dataGridTextBoxColumn2
            // 
            this.dataGridTextBoxColumn2.Format = "x";
            this.dataGridTextBoxColumn2.HeaderText = "Status (hex)";
            this.dataGridTextBoxColumn2.MappingName = "OverallStatus";
            // 
            // dataGridTextBoxColumn3
            // 
            this.dataGridTextBoxColumn3.Format = "MM/dd/yyyy hh:mm:ss tt";
            this.dataGridTextBoxColumn3.HeaderText = "Timestamp";
            this.dataGridTextBoxColumn3.MappingName = "TimeStampUtc";
            // 
            // dataGridTextBoxColumn4
            // 
            this.dataGridTextBoxColumn4.Format = "";
            this.dataGridTextBoxColumn4.HeaderText = "Engine";
            this.dataGridTextBoxColumn4.MappingName = "IsEngineOn";
            // 
            // dataGridTextBoxColumn5
            // 
            this.dataGridTextBoxColumn5.Format = "";
            this.dataGridTextBoxColumn5.HeaderText = "Speed";
            this.dataGridTextBoxColumn5.MappingName = "SpeedometerReadingMPH";
            // 
            // dataGridTextBoxColumn6
            // 
            this.dataGridTextBoxColumn6.Format = "";
            this.dataGridTextBoxColumn6.HeaderText = "Odometer";
            this.dataGridTextBoxColumn6.MappingName = "OdometerReadingMI";
            // 
            // dataGridTextBoxColumn7
            // 
            this.dataGridTextBoxColumn7.Format = "";
            this.dataGridTextBoxColumn7.HeaderText = "Tachometer";
            this.dataGridTextBoxColumn7.MappingName = "Tachometer";
            // 
            // dataGridTextBoxColumn8
            // 
            this.dataGridTextBoxColumn8.Format = "";
            this.dataGridTextBoxColumn8.HeaderText = "GPS Timestamp";
            this.dataGridTextBoxColumn8.MappingName = "GpsTimeStampUtc";
            // 
            // dataGridTextBoxColumn9
            // 
            this.dataGridTextBoxColumn9.Format = "";
            this.dataGridTextBoxColumn9.HeaderText = "GPS Latitude";
            this.dataGridTextBoxColumn9.MappingName = "GpsLatitude";
            // 
            // dataGridTextBoxColumn10
            // 
            this.dataGridTextBoxColumn10.Format = "";
            this.dataGridTextBoxColumn10.HeaderText = "GPS Longitude";
            this.dataGridTextBoxColumn10.MappingName = "GpsLongitude";
            // 
            // recIdCol
            // 
            this.recIdCol.Format = "";
            this.recIdCol.HeaderText = "Record Id";
            this.recIdCol.MappingName = "RecordId";
            // 
            // txtNumPages
            // 
            this.txtNumPages.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.txtNumPages.Location = new System.Drawing.Point(171, 24);
            this.txtNumPages.Name = "txtNumPages";
            this.txtNumPages.Size = new System.Drawing.Size(64, 19);
            this.txtNumPages.TabIndex = 58;
            // 
            // txtPageNbr
            // 
            this.txtPageNbr.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.txtPageNbr.Location = new System.Drawing.Point(63, 24);
            this.txtPageNbr.Name = "txtPageNbr";
            this.txtPageNbr.Size = new System.Drawing.Size(64, 19);
            this.txtPageNbr.TabIndex = 62;
            // 
            // label4
            // 
            this.label4.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.label4.Location = new System.Drawing.Point(4, 23);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(59, 20);
            this.label4.Text = "Page Nbr";
            // 
            // txtNumRecords
            // 
            this.txtNumRecords.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.txtNumRecords.Location = new System.Drawing.Point(69, 49);
            this.txtNumRecords.Name = "txtNumRecords";
            this.txtNumRecords.Size = new System.Drawing.Size(64, 19);
            this.txtNumRecords.TabIndex = 58;
            // 
            // txtNumRecord
            // 
            this.txtNumRecord.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.txtNumRecord.Location = new System.Drawing.Point(69, 49);
            this.txtNumRecord.Name = "txtNumRecord";
            this.txtNumRecord.Size = new System.Drawing.Size(64, 19);
            this.txtNumRecord.TabIndex = 58;
            // 
            // chkSaveLog
            // 
            this.chkSaveLog.Location = new System.Drawing.Point(4, 49);
            this.chkSaveLog.Name = "chkSaveLog";
            this.chkSaveLog.Size = new System.Drawing.Size(82, 22);
            this.chkSaveLog.TabIndex = 65;
            this.chkSaveLog.Text = "Save Log";
            // 
            // txtNumBlocks
            // 
            this.txtNumBlocks.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.txtNumBlocks.Location = new System.Drawing.Point(171, 1);
            this.txtNumBlocks.Name = "txtNumBlocks";
            this.txtNumBlocks.Size = new System.Drawing.Size(64, 19);
            this.txtNumBlocks.TabIndex = 70;
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.label2.Location = new System.Drawing.Point(130, 1);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(41, 20);
            this.label2.Text = "Blocks";
            // 
            // chkDisplay
            // 
            this.chkDisplay.Location = new System.Drawing.Point(4, 76);
            this.chkDisplay.Name = "chkDisplay";
            this.chkDisplay.Size = new System.Drawing.Size(82, 22);
            this.chkDisplay.TabIndex = 75;
            this.chkDisplay.Text = "Display";
            // 
            // txtLogName
            // 
            this.txtLogName.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.txtLogName.Location = new System.Drawing.Point(92, 52);
            this.txtLogName.Name = "txtLogName";
            this.txtLogName.Size = new System.Drawing.Size(143, 19);
            this.txtLogName.TabIndex = 76;
            // 
            // DumpRecords
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.txtLogName);
            this.Controls.Add(this.chkDisplay);
            this.Controls.Add(this.txtNumBlocks);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.chkSaveLog);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.txtPageNbr);
            this.Controls.Add(this.txtNumPages);
            this.Controls.Add(this.grdRecords);
            this.Controls.Add(this.txtBlockNbr);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label1);
            this.Name = "DumpRecords";
            this.Size = new System.Drawing.Size(278, 288);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.TextBox txtBlockNbr;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.DataGrid grdRecords;
        private System.Windows.Forms.BindingSource statusRecordBindingSource;
        private System.Windows.Forms.DataGridTableStyle dataGridTableStyle1;
        private System.Windows.Forms.DataGridTextBoxColumn recIdCol;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn2;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn3;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn4;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn5;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn6;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn7;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn8;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn9;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn10;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn1;
        private System.Windows.Forms.TextBox txtNumPages;
        private System.Windows.Forms.TextBox txtPageNbr;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox txtNumRecords;
        private System.Windows.Forms.TextBox txtNumRecord;
        private System.Windows.Forms.CheckBox chkSaveLog;
        private System.Windows.Forms.TextBox txtNumBlocks;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckBox chkDisplay;
        private System.Windows.Forms.TextBox txtLogName;
    }
}

#pragma warning restore 1591
