/*
 * Shows a borderless, topmost Yes/No box that runs a caller's callback only when Yes is clicked.
 * ShowMessage packs the arguments into a UserConfirmationBoxLauncher, whose Display builds the
 * form and shows it modeless, so the call returns before the user answers. On load, the form
 * centres itself on the primary screen, fills in the message, loads an icon bitmap from embedded
 * resources and beeps. Clicking No, clicking Yes or losing activation all close the box, and the
 * callback receives callbackState as passed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.IO;
using System.Windows.Forms;
using QUADETOR.UI.App.Share;
using System.Threading;

namespace QUADETOR.UI.App
{
    public class UserConfirmationBox : Form
    {
        private IContainer components;
        private Panel pnlBackground;
        private LinkLabel lnkNo;
        private Label lblMessage;
        private PictureBox picImage;
        private LinkLabel lnkYes;

        private MessageBoxIcon _icon = MessageBoxIcon.Asterisk;
        private string _message;
        private string _caption;
        private UserConfirmationCallback _callback;
        private object _callbackState;

        public UserConfirmationBox(string message, string caption, MessageBoxIcon icon, UserConfirmationCallback callback, object callbackState)
        {
            _message = message;
            _caption = caption;
            _icon = icon;
            _callback = callback;
            _callbackState = callbackState;
            // InitializeComponent does not set these window properties, so it cannot undo them.
            LoadControls();
            InitializeComponent();

            Font f = lblMessage.Font;
            // The label's font is rebuilt with the same name and size but Regular style, so the
            // message is always drawn without bold or italic.
            lblMessage.Font = new System.Drawing.Font(f.Name, f.Size, FontStyle.Regular);
        }

        /// <summary>
        /// Shows the box modeless on the caller's (UI) thread, so this returns at once and the
        /// callback runs on the UI thread when Yes is clicked.
        /// </summary>
        public static void ShowMessage(string message, string caption, UserConfirmationCallback callback, object callbackState)
        {
            UserConfirmationBoxLauncher mb = new UserConfirmationBoxLauncher(message, caption, MessageBoxIcon.Asterisk, callback, callbackState);
            mb.Display();
        }

        private void LoadControls()
        {
            TopMost = true;
            ControlBox = false;
            Text = _caption;
            FormBorderStyle = FormBorderStyle.None;
        }

        #region Private Methods
        /// <summary>
        /// It has the EventHandler signature so it can be queued through BeginInvoke.
        /// </summary>
        private void KillMe(object o, EventArgs e)
        {
            Close();
        }

        private void CenterOnScreen()
        {
            Point p = new Point();
            // For a 480x640 screen and a 240x170 form, the location works out to (120, 235).
            p.X = (Screen.PrimaryScreen.Bounds.Width - this.Width) / 2;
            p.Y = (Screen.PrimaryScreen.Bounds.Height - this.Height) / 2;
            this.Location = p;
        }
        #endregion

        #region Events
        private void UserMessageBox_Load(object sender, EventArgs e)
        {
            CenterOnScreen();
            lblMessage.Text = _message;
            Assembly asm = Assembly.GetExecutingAssembly();
            Stream stream = null;
            // Information and Warning share enum values with Asterisk and Exclamation, so they get
            // those bitmaps. Other icons, such as Hand or None, fall back to the asterisk image.
            switch (_icon)
            {
                case MessageBoxIcon.Exclamation:
                    stream = asm.GetManifestResourceStream("QUADETOR.UI.App.MsgBoxExclamation.bmp");
                    break;
                case MessageBoxIcon.Question:
                    stream = asm.GetManifestResourceStream("QUADETOR.UI.App.MsgBoxQuestion.bmp");
                    break;
                case MessageBoxIcon.Asterisk:
                    stream = asm.GetManifestResourceStream("QUADETOR.UI.App.MsgBoxAsterick.bmp");
                    break;
                default:
                    stream = asm.GetManifestResourceStream("QUADETOR.UI.App.MsgBoxAsterick.bmp");
                    break;
            }
            // If the resource name does not match an embedded resource, stream is null and the
            // Bitmap constructor throws.
            Bitmap image = new Bitmap(stream);
            picImage.Image = image;
            picImage.SizeMode = PictureBoxSizeMode.StretchImage;
            // No starts with focus. The two LostFocus handlers then pass focus back and forth, so
            // it stays on one of the links.
            lnkNo.Focus();

            System.Media.SystemSounds.Beep.Play();
        }

        private void lnkNo_Click(object sender, EventArgs e)
        {
            // Closed once the click is done: Mono's LinkLabel repaints itself after Click, which
            // fails on a form already closed.
            BeginInvoke(new EventHandler(KillMe));
        }

        private void lnkNo_LostFocus(object sender, EventArgs e)
        {
            lnkYes.Focus();
        }

        private void lnkYes_Click(object sender, EventArgs e)
        {
            // The callback runs synchronously inside the click, and the wait cursor stays until it
            // returns. The close is queued only afterwards.
            if (_callback != null)
            {
                using (CursorManager.ShowWaitCursor())
                {
                    _callback(_callbackState);
                }
            }
            BeginInvoke(new EventHandler(KillMe));
        }

        private void lnkYes_LostFocus(object sender, EventArgs e)
        {
            lnkNo.Focus();
        }

        private void UserMessageBox_Deactivate(object sender, EventArgs e)
        {
            // Clicking anywhere else closes the box without calling the callback, the same result
            // as No.
            KillMe(null, null);
        }


        #endregion

        #region Windows IDE
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlBackground = new System.Windows.Forms.Panel();
            this.lnkYes = new System.Windows.Forms.LinkLabel();
            this.picImage = new System.Windows.Forms.PictureBox();
            this.lnkNo = new System.Windows.Forms.LinkLabel();
            this.lblMessage = new System.Windows.Forms.Label();
            this.pnlBackground.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlBackground
            // 
            this.pnlBackground.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.pnlBackground.BackColor = System.Drawing.Color.White;
            this.pnlBackground.Controls.Add(this.lnkYes);
            this.pnlBackground.Controls.Add(this.picImage);
            this.pnlBackground.Controls.Add(this.lnkNo);
            this.pnlBackground.Controls.Add(this.lblMessage);
            this.pnlBackground.Location = new System.Drawing.Point(2, 2);
            this.pnlBackground.Name = "pnlBackground";
            this.pnlBackground.Size = new System.Drawing.Size(236, 165);
            // 
            // lnkYes
            // 
            this.lnkYes.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lnkYes.Location = new System.Drawing.Point(131, 116);
            this.lnkYes.Name = "lnkYes";
            this.lnkYes.Size = new System.Drawing.Size(98, 21);
            this.lnkYes.TabIndex = 4;
            this.lnkYes.Text = "       Yes         ";
            this.lnkYes.Click += new System.EventHandler(this.lnkYes_Click);
            this.lnkYes.LostFocus += new System.EventHandler(this.lnkYes_LostFocus);
            // 
            // picImage
            // 
            this.picImage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.picImage.Location = new System.Drawing.Point(12, 126);
            this.picImage.Name = "picImage";
            this.picImage.Size = new System.Drawing.Size(32, 32);
            // 
            // lnkNo
            // 
            this.lnkNo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lnkNo.Location = new System.Drawing.Point(131, 137);
            this.lnkNo.Name = "lnkNo";
            this.lnkNo.Size = new System.Drawing.Size(98, 21);
            this.lnkNo.TabIndex = 2;
            this.lnkNo.Text = "       No          ";
            this.lnkNo.Click += new System.EventHandler(this.lnkNo_Click);
            this.lnkNo.LostFocus += new System.EventHandler(this.lnkNo_LostFocus);
            // 
            // lblMessage
            // 
            this.lblMessage.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblMessage.Location = new System.Drawing.Point(3, 5);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(226, 120);
            this.lblMessage.Text = "<message>";
            // 
            // UserConfirmationBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(131F, 131F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.SystemColors.WindowFrame;
            this.ClientSize = new System.Drawing.Size(240, 170);
            this.Controls.Add(this.pnlBackground);
            this.Name = "UserConfirmationBox";
            this.Deactivate += new System.EventHandler(this.UserMessageBox_Deactivate);
            this.Load += new System.EventHandler(this.UserMessageBox_Load);
            this.pnlBackground.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
        #endregion
    }

    /// <summary>
    /// Carries the box arguments to Display, where the form is created and shown.
    /// </summary>
    internal class UserConfirmationBoxLauncher
    {
        /// <summary>
        /// These are copies of the ShowMessage arguments, held until Display builds the form.
        /// </summary>
        private MessageBoxIcon _icon = MessageBoxIcon.Asterisk;
        private string _message;
        private string _caption;
        private UserConfirmationCallback _callback;
        private object _callbackState;

        internal UserConfirmationBoxLauncher(string message, string caption, MessageBoxIcon icon, UserConfirmationCallback callback, object callbackState)
        {
            _message = message;
            _caption = caption;
            _icon = icon;
            _callback = callback;
            _callbackState = callbackState;
        }

        public void Display()
        {
            // Each call creates a separate form, so calling Display twice shows two boxes.
            UserConfirmationBox mb = new UserConfirmationBox(_message, _caption, _icon, _callback, _callbackState);
            // Shown modeless on the calling (UI) thread; a second UI thread is unstable under Mono.
            mb.Show();
        }
    }
}
