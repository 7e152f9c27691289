/*
 * Shows a borderless, topmost message form with an icon picture, the message text and an OK link.
 * The static ShowMessage and ShowError hand the text and caption to UserMessageBoxLauncher, which
 * builds this form and shows it modeless. On Load the form centres itself, fills the label, picks
 * an icon bitmap from the assembly's resources and beeps. The form closes through KillMe, either
 * when the OK link is clicked or when the form loses activation.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;
using QUADETOR.UI.Controller.Utility;

namespace QUADETOR.UI.App
{
    public class UserMessageBox : Form
    {
        #region Fields

        private string _message;

        private string _caption;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel pnlBackground;
        private System.Windows.Forms.LinkLabel lnkClose;
        private System.Windows.Forms.Label lblMessage;
        private System.Windows.Forms.PictureBox picImage;
        /// <summary>
        /// Information unless the constructor is given another icon; UserMessageBox_Load uses it to
        /// pick the bitmap.
        /// </summary>
        private System.Windows.Forms.MessageBoxIcon _icon = MessageBoxIcon.Information;

        #endregion Fields

        #region Constructors

        public UserMessageBox(string message,
            string caption, MessageBoxIcon icon)
        {
            this._message = message;
            this._caption = caption;
            this._icon = icon;

            // LoadControls runs before InitializeComponent, so the caption is set as the form's
            // Text even though the borderless form shows no title bar.
            this.LoadControls();
            this.InitializeComponent();

            Font f = lblMessage.Font;
            lblMessage.Font = new Font(f.Name, f.Size, FontStyle.Regular);
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Returns at once; the box is shown modeless on the caller's (UI) thread, so the caller
        /// gets no result and is not blocked.
        /// </summary>
        public static void ShowMessage(string message, string caption)
        {
            UserMessageBoxLauncher boxer = new UserMessageBoxLauncher(message, caption, MessageBoxIcon.Information);
            boxer.Display();
        }

        public static void ShowError(string message, string caption)
        {
            // Exclamation has the same enum value as Warning, so Load shows the exclamation bitmap
            // for errors.
            UserMessageBoxLauncher boxer = new UserMessageBoxLauncher(message, caption, MessageBoxIcon.Exclamation);
            boxer.Display();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void LoadControls()
        {
            this.TopMost = true;
            this.ControlBox = false;
            this.Text = this._caption;
            this.FormBorderStyle = FormBorderStyle.None;
        }

        public void KillMe(object o, EventArgs e)
        {
            this.Close();
        }

        private void InitializeComponent()
        {
            this.pnlBackground = new System.Windows.Forms.Panel();
            this.picImage = new System.Windows.Forms.PictureBox();
            this.lnkClose = new System.Windows.Forms.LinkLabel();
            this.lblMessage = new System.Windows.Forms.Label();
            this.pnlBackground.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlBackground
            // 
            this.pnlBackground.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.pnlBackground.BackColor = Color.White;
            this.pnlBackground.Controls.Add(this.picImage);
            this.pnlBackground.Controls.Add(this.lnkClose);
            this.pnlBackground.Controls.Add(this.lblMessage);
            this.pnlBackground.Location = new System.Drawing.Point(2, 2);
            this.pnlBackground.Name = "pnlBackground";
            this.pnlBackground.Size = new System.Drawing.Size(236, 146);
            // 
            // picImage
            // 
            this.picImage.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.picImage.Location = new System.Drawing.Point(12, 106);
            this.picImage.Name = "picImage";
            this.picImage.Size = new System.Drawing.Size(32, 32);
            // 
            // lnkClose
            // 
            this.lnkClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.lnkClose.Location = new System.Drawing.Point(133, 117);
            this.lnkClose.Name = "lnkClose";
            this.lnkClose.Size = new System.Drawing.Size(98, 21);
            this.lnkClose.TabIndex = 2;
            this.lnkClose.Text = "       OK          ";
            this.lnkClose.Click += new EventHandler(lnkClose_Click);
            this.lnkClose.LostFocus += new EventHandler(lnkClose_LostFocus);
            // 
            // lblMessage
            // 
            this.lblMessage.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lblMessage.Location = new System.Drawing.Point(3, 5);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(226, 98);
            this.lblMessage.Text = "<message>";
            // 
            // UserMessageBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(131F, 131F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = SystemColors.WindowFrame;
            this.ClientSize = new System.Drawing.Size(240, 150);
            this.Controls.Add(this.pnlBackground);
            this.Name = "UserMessageBox";
            this.Deactivate += new EventHandler(UserMessageBox_Deactivate);
            this.Load += new EventHandler(UserMessageBox_Load);
            this.pnlBackground.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private void UserMessageBox_Load(object sender, EventArgs e)
        {
            this.CenterOnScreen();

            this.lblMessage.Text = this._message;

            System.Reflection.Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
            System.IO.Stream imgStream = null;
            switch (this._icon)
            {
                case MessageBoxIcon.Warning:
                    imgStream = asm.GetManifestResourceStream("QUADETOR.UI.App.MsgBoxExclamation.bmp");
                    break;
                case MessageBoxIcon.Question:
                    imgStream = asm.GetManifestResourceStream("QUADETOR.UI.App.MsgBoxQuestion.bmp");
                    break;
                case MessageBoxIcon.Information:
                    imgStream = asm.GetManifestResourceStream("QUADETOR.UI.App.MsgBoxAsterick.bmp");
                    break;
                // Error, Hand, Stop and None fall through to here and show the asterisk bitmap,
                // the same as Information.
                default:
                    imgStream = asm.GetManifestResourceStream("QUADETOR.UI.App.MsgBoxAsterick.bmp");
                    break;
            }

            Bitmap bm = new Bitmap(imgStream);
            this.picImage.Image = bm;
            
            this.picImage.SizeMode = PictureBoxSizeMode.StretchImage;

            System.Media.SystemSounds.Beep.Play();
        }

        private void lnkClose_Click(object sender, EventArgs e)
        {
            // Closed once the click is done: Mono's LinkLabel repaints itself after Click, which
            // fails on a form already closed.
            this.BeginInvoke(new EventHandler(this.KillMe));
        }

        private void lnkClose_LostFocus(object sender, EventArgs e)
        {
            // Focus is pulled back to the OK link whenever the link loses it, so keyboard input
            // stays on that link.
            lnkClose.Focus();
        }

        private void CenterOnScreen()
        {
            System.Drawing.Point p = new Point();
            Rectangle screenSize = Screen.PrimaryScreen.Bounds;
 
            // Example: an 800 by 600 screen and this 240 by 150 form give a location of 280, 225.
            p.X = (screenSize.Width - this.Width) / 2;
            p.Y = (Screen.PrimaryScreen.Bounds.Height - this.Height) / 2;
            this.Location = p;
        }

        private void UserMessageBox_Deactivate(object sender, EventArgs e)
        {
            // Activating any other window closes the box, so clicking elsewhere dismisses it just
            // as the OK link does.
            this.KillMe(null, null);
        }

        #endregion Methods
    }
}
