namespace QUADETOR.UI.App.controls
{
    partial class Activate
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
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
            this.txtActivationCode = new System.Windows.Forms.TextBox();
            this.lblAccessCode = new System.Windows.Forms.Label();
            this.lblMessage = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // txtActivationCode
            // 
            this.txtActivationCode.Location = new System.Drawing.Point(3, 77);
            this.txtActivationCode.Name = "txtActivationCode";
            this.txtActivationCode.Size = new System.Drawing.Size(170, 30);
            this.txtActivationCode.TabIndex = 1;
            // 
            // lblAccessCode
            // 
            this.lblAccessCode.Location = new System.Drawing.Point(3, 54);
            this.lblAccessCode.Name = "lblAccessCode";
            this.lblAccessCode.Size = new System.Drawing.Size(170, 20);
            this.lblAccessCode.Text = "Activation Code";
            // 
            // lblMessage
            // 
            this.lblMessage.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblMessage.Location = new System.Drawing.Point(0, 0);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(176, 54);
            this.lblMessage.Text = "<message>";
            // 
            // Activate
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(131F, 131F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.txtActivationCode);
            this.Controls.Add(this.lblAccessCode);
            this.Controls.Add(this.lblMessage);
            this.Name = "Activate";
            this.Size = new System.Drawing.Size(176, 180);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TextBox txtActivationCode;
        private System.Windows.Forms.Label lblAccessCode;
        private System.Windows.Forms.Label lblMessage;
    }
}
