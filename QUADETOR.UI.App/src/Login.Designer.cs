namespace QUADETOR.UI.App
{
    partial class Login
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.Timer startupTimer;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.startupTimer = new System.Windows.Forms.Timer();
            this.SuspendLayout();
            // 
            // startupTimer
            // 
            this.startupTimer.Interval = 10;
            this.startupTimer.Tick += new System.EventHandler(this.startupTimer_Tick);
            // 
            // Login
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(176, 180);
            this.ControlBox = false;
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Name = "Login";
            this.Activated += new System.EventHandler(this.Login_Activated);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
