using System;
using System.Windows.Forms;
using System.Reflection;
using System.Threading;
using QUADETOR.UI.Controller;
using System.Drawing;

namespace QUADETOR.UI.App
{
    /// <summary>
    /// Splash form shown modeless on the main UI thread (a second UI thread is unstable under
    /// Mono). It counts timer ticks to know how long it has been shown and takes progress text
    /// from startup events.
    /// </summary>
    public class SplashScreen : Form
    {
        #region Fields
        /// <summary>
        /// Static so that startup code can reach the live splash; null before it is shown and
        /// after shutdown.
        /// </summary>
        private static SplashScreen _current;
        private System.Threading.Timer splashTimer;
        private int numUpdates;
        private int timerInterval_ms;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel pnlBackground;
        private System.Windows.Forms.Label lblVersionInfo;
        private System.Windows.Forms.Label lblAppName;
        private System.Windows.Forms.PictureBox picLogo;
        private System.Windows.Forms.Label lblProgress;

        delegate void SplashScreen_OnSystemStartupProgressCallback(object sender, QUADETOR.UI.Controller.SystemStartupProgressEventArgs e);
        #endregion Fields

        #region Properties
        public static SplashScreen Current
        {
            get { return _current; }
            set { _current = value; }
        }
        #endregion Properties

        #region Constructors
        public SplashScreen(int timerInterval)
        {
            this.timerInterval_ms = timerInterval;

            this.LoadControls();

            // Required for Windows Form Designer support
            this.InitializeComponent();
        }
        #endregion Constructors

        #region methods
        public static void ShowSplashScreen()
        {
            DisplaySplashScreen();
        }

        private static void DisplaySplashScreen()
        {
            // Timer period of 1000 ms, so GetUpMilliseconds steps in whole seconds.
            Current = new SplashScreen(1000);
            Current.Show();
            Application.DoEvents();
        }

        /// <summary>
        /// Blocks the caller until the splash has been up at least 2000 ms, polling every 500 ms.
        /// It then closes the form through Invoke and clears Current. Call it on the UI thread.
        /// </summary>
        public static void ShutdownSplashScreen()
        {
            SplashScreen splash = Current;
            if (splash != null)
            {
                int minimumDisplay_ms = 2000;
                // The count only grows once the timer is started in Load, so this waits until the
                // form has loaded.
                while (splash.GetUpMilliseconds() < minimumDisplay_ms)
                {
                    Thread.Sleep(minimumDisplay_ms / 4);
                }
                // Close must run on the splash's (UI) thread; Invoke runs KillMe there and waits
                // for it.
                splash.Invoke(new EventHandler(splash.KillMe));
                splash.Dispose();
                Current = null;
            }
        }

        private void LoadControls()
        {
            this.TopMost = true;
            this.ControlBox = false;
            this.FormBorderStyle = FormBorderStyle.None;
        }

        /// <summary>
        /// Estimated display time, for example 3 ticks × 1000 ms = 3000 ms; ticks that are delayed
        /// or missed make it run low.
        /// </summary>
        public int GetUpMilliseconds()
        {
            return this.numUpdates * timerInterval_ms;
        }

        public void KillMe(object o, EventArgs e)
        {
            // Stops the tick timer before closing so CountTick no longer runs.
            this.splashTimer.Dispose();
            this.Close();
        }

        /// <summary>
        /// Runs on a thread-pool thread, not on the UI thread, and touches no controls.
        /// </summary>
        private void CountTick(object state)
        {
            numUpdates++;
        }

        private void CenterOnScreen()
        {
            System.Drawing.Point p = new Point();
            Rectangle screenSize = Screen.PrimaryScreen.Bounds;
 
            p.X = (screenSize.Width - this.Width) / 2;
            p.Y = (Screen.PrimaryScreen.Bounds.Height - this.Height) / 2;
            this.Location = p;
        }

        private void SplashForm_Load(object sender, EventArgs e)
        {
            this.CenterOnScreen();

            System.Reflection.Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();

            System.IO.Stream logoStream = asm.GetManifestResourceStream("QUADETOR.UI.App.QUADETOR.bmp");
            System.Drawing.Bitmap bm = new Bitmap(logoStream);
            this.picLogo.Image = bm;
            this.picLogo.SizeMode = PictureBoxSizeMode.StretchImage;

            // Shows the executing assembly version, such as 1.2.0.0.
            this.lblVersionInfo.Text = asm.GetName().Version.ToString();

            this.lblProgress.Text = "Loading...";

            TimerCallback tc = new TimerCallback(CountTick);
            // The first tick comes one interval after Load, so the count starts at zero.
            this.splashTimer = new System.Threading.Timer(tc, null, this.timerInterval_ms, this.timerInterval_ms);

            // The smaller fonts are taken from the app-name size minus 2 points.
            Font f = lblAppName.Font;
            lblAppName.Font = new Font(f.Name, f.Size, FontStyle.Bold);
            lblVersionInfo.Font = new Font(f.Name, f.Size -2, FontStyle.Regular);
            lblProgress.Font = new Font(f.Name, f.Size -2, FontStyle.Regular);
        }

        /// <summary>
        /// May be raised from any thread; the update is marshalled to the UI thread before the
        /// label changes. The label is repainted at once, since start-up keeps the UI thread busy.
        /// </summary>
        public void SplashScreen_OnSystemStartupProgress(object sender, SystemStartupProgressEventArgs e)
        {
            // InvokeRequired required compares the thread ID of the 
            // calling thread to the thread ID of the creating thread. 
            // If these threads are different, it returns true. 

            if (this.InvokeRequired)
            {
                // We need to pass a delegate to the Invoke method
                // Try to invoke this control to use the correct thread
                try
                {
                    SplashScreen_OnSystemStartupProgressCallback SSR =
                        new SplashScreen_OnSystemStartupProgressCallback(SplashScreen_OnSystemStartupProgress);

                    // If the splash has already been disposed during shutdown, the progress update
                    // is dropped.
                    this.Invoke(SSR, new object[] { sender, e });
                }
                catch (ObjectDisposedException)
                {
                }
            }
            else
            {
                // No Invoke required, we're in the correct thread

                // Now you can update any GUI control as normal.
                this.lblProgress.Text = e.Message;
                this.lblProgress.Refresh();
            }
        }

        private void InitializeComponent()
        {
            this.pnlBackground = new System.Windows.Forms.Panel();
            this.lblProgress = new System.Windows.Forms.Label();
            this.lblVersionInfo = new System.Windows.Forms.Label();
            this.lblAppName = new System.Windows.Forms.Label();
            this.picLogo = new System.Windows.Forms.PictureBox();
            this.pnlBackground.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlBackground
            // 
            this.pnlBackground.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.pnlBackground.BackColor = Color.White;
            this.pnlBackground.Controls.Add(this.lblProgress);
            this.pnlBackground.Controls.Add(this.lblVersionInfo);
            this.pnlBackground.Controls.Add(this.lblAppName);
            this.pnlBackground.Controls.Add(this.picLogo);
            this.pnlBackground.Location = new System.Drawing.Point(3, 3);
            this.pnlBackground.Name = "pnlBackground";
            this.pnlBackground.Size = new System.Drawing.Size(194, 86);
            // 
            // lblProgress
            // 
            this.lblProgress.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.lblProgress.Font = new System.Drawing.Font("Segoe Condensed", 8F, FontStyle.Regular);
            this.lblProgress.Location = new System.Drawing.Point(52, 62);
            this.lblProgress.Name = "lblProgress";
            this.lblProgress.Size = new System.Drawing.Size(170, 30);
            this.lblProgress.Text = "<progress>";
            // 
            // lblVersionInfo
            // 
            this.lblVersionInfo.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.lblVersionInfo.Font = new System.Drawing.Font("Segoe Condensed", 8F, FontStyle.Regular);
            this.lblVersionInfo.Location = new System.Drawing.Point(52, 47);
            this.lblVersionInfo.Name = "lblVersionInfo";
            this.lblVersionInfo.Size = new System.Drawing.Size(170, 30);
            this.lblVersionInfo.Text = "<version>";
            // 
            // lblAppName
            // 
            this.lblAppName.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.lblAppName.Location = new System.Drawing.Point(52, 15);
            this.lblAppName.Name = "lblAppName";
            this.lblAppName.Size = new System.Drawing.Size(170, 30);
            this.lblAppName.Text = "J.J. AlleLor";
            // 
            // picLogo
            // 
            this.picLogo.Location = new System.Drawing.Point(10, 21);
            this.picLogo.Name = "picLogo";
            this.picLogo.Size = new System.Drawing.Size(36, 39);
            // 
            // SplashScreen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(131F, 131F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(200, 92);
            this.Controls.Add(this.pnlBackground);
            this.Name = "SplashScreen";
            this.Load += new EventHandler(SplashForm_Load);
            this.pnlBackground.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion methods

        #region Dispose
        /// <summary>
        /// Also disposes the logo bitmap loaded in Load, which does not belong to the components
        /// container.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Clean up any components being used.
            if (disposing && components != null)
            {
                components.Dispose();
            }

            // Dispose of the image data associated with the pictureBox.
            if (disposing && this.picLogo.Image != null)
                this.picLogo.Image.Dispose();

            base.Dispose(disposing);
        }
        #endregion Dispose
    }
}
