namespace QUADETOR.Testing.EobrTestAppEmb.controls
{
    partial class Dashboard
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
 
        #region Component Designer generated code
 
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
 
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblCurrentSpeed = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.lblEngine = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.lblOdometer = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.lblTrip = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.cboDeviceError = new System.Windows.Forms.ComboBox();
            this.timerCheckEngine = new System.Windows.Forms.Timer();
            this.txtDesiredSpeed = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblCurrentSpeed
            // 
            this.lblCurrentSpeed.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.lblCurrentSpeed.Location = new System.Drawing.Point(85, 37);
            this.lblCurrentSpeed.Name = "lblCurrentSpeed";
            this.lblCurrentSpeed.Size = new System.Drawing.Size(55, 13);
            this.lblCurrentSpeed.Text = "<speed>";
            // 
            // label3
            // 
            this.label3.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.label3.Location = new System.Drawing.Point(3, 62);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(80, 13);
            this.label3.Text = "Desired Speed:";
            // 
            // lblEngine
            // 
            this.lblEngine.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.lblEngine.Location = new System.Drawing.Point(85, 12);
            this.lblEngine.Name = "lblEngine";
            this.lblEngine.Size = new System.Drawing.Size(55, 13);
            this.lblEngine.Text = "<on/off>";
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.label2.Location = new System.Drawing.Point(3, 37);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(78, 13);
            this.label2.Text = "Current Speed:";
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.label1.Location = new System.Drawing.Point(3, 12);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(43, 13);
            this.label1.Text = "Engine:";
            // 
            // lblOdometer
            // 
            this.lblOdometer.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.lblOdometer.Location = new System.Drawing.Point(86, 121);
            this.lblOdometer.Name = "lblOdometer";
            this.lblOdometer.Size = new System.Drawing.Size(63, 13);
            this.lblOdometer.Text = "<odometer>";
            // 
            // label5
            // 
            this.label5.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.label5.Location = new System.Drawing.Point(4, 121);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(56, 13);
            this.label5.Text = "Odometer:";
            // 
            // lblTrip
            // 
            this.lblTrip.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.lblTrip.Location = new System.Drawing.Point(85, 99);
            this.lblTrip.Name = "lblTrip";
            this.lblTrip.Size = new System.Drawing.Size(48, 13);
            this.lblTrip.Text = "<tach>";
            // 
            // label4
            // 
            this.label4.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.label4.Location = new System.Drawing.Point(3, 99);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(76, 13);
            this.label4.Text = "Tachometer:";
            // 
            // cboDeviceError
            // 
            this.cboDeviceError.DisplayMember = "Key";
            // A list, as on the Compact Framework, so the selected error stays selected.
            this.cboDeviceError.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboDeviceError.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.cboDeviceError.Location = new System.Drawing.Point(3, 186);
            this.cboDeviceError.Name = "cboDeviceError";
            this.cboDeviceError.Size = new System.Drawing.Size(127, 20);
            this.cboDeviceError.TabIndex = 37;
            this.cboDeviceError.ValueMember = "Value";
            // 
            // timerCheckEngine
            // 
            this.timerCheckEngine.Tick += new System.EventHandler(this.timerCheckEngine_Tick);
            // 
            // txtDesiredSpeed
            // 
            this.txtDesiredSpeed.Location = new System.Drawing.Point(90, 62);
            this.txtDesiredSpeed.Name = "txtDesiredSpeed";
            this.txtDesiredSpeed.Size = new System.Drawing.Size(58, 22);
            this.txtDesiredSpeed.TabIndex = 47;
            // 
            // label6
            // 
            this.label6.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.label6.Location = new System.Drawing.Point(3, 161);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(78, 13);
            this.label6.Text = "Device Error:";
            // 
            // Dashboard
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.label6);
            this.Controls.Add(this.txtDesiredSpeed);
            this.Controls.Add(this.cboDeviceError);
            this.Controls.Add(this.lblOdometer);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.lblTrip);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.lblCurrentSpeed);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.lblEngine);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Name = "Dashboard";
            this.Size = new System.Drawing.Size(226, 263);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label lblCurrentSpeed;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label lblEngine;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lblOdometer;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label lblTrip;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ComboBox cboDeviceError;
        private System.Windows.Forms.Timer timerCheckEngine;
        private System.Windows.Forms.TextBox txtDesiredSpeed;
        private System.Windows.Forms.Label label6;
    }
}
