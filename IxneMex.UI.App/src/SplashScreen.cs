using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using QUADETOR.UI.Controller.Configuration;

namespace IxneMex.UI.App
{
	/// <summary>
	/// Splash form shown on the UI thread while MainApp discovers the recorder. It is shown
	/// modeless before the message loop starts and closed by MainApp.
	/// </summary>
	public class SplashScreen : Form
	{
		private static SplashScreen _current;
		private Label lblAppName;
		private Label lblProgress;

		public SplashScreen()
		{
			InitializeComponent();
		}

		public static SplashScreen Current
		{
			get { return _current; }
		}

		public static void ShowSplashScreen()
		{
			_current = new SplashScreen();
			_current.Show();
			// Paints the splash now, since the message loop has not started yet.
			Application.DoEvents();
		}

		/// <summary>
		/// Does nothing when no splash is showing.
		/// </summary>
		public static void ShutdownSplashScreen()
		{
			SplashScreen splash = _current;
			if (splash != null)
			{
				_current = null;
				splash.Close();
				splash.Dispose();
			}
		}

		private void InitializeComponent()
		{
			this.lblAppName = new System.Windows.Forms.Label();
			this.lblProgress = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// lblAppName
			// 
			this.lblAppName.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
			this.lblAppName.Location = new System.Drawing.Point(10, 15);
			this.lblAppName.Name = "lblAppName";
			this.lblAppName.Size = new System.Drawing.Size(180, 25);
			this.lblAppName.Text = Globals.ApplicationDisplayName;
			// 
			// lblProgress
			// 
			this.lblProgress.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.lblProgress.Location = new System.Drawing.Point(10, 50);
			this.lblProgress.Name = "lblProgress";
			this.lblProgress.Size = new System.Drawing.Size(180, 30);
			this.lblProgress.Text = Assembly.GetExecutingAssembly().GetName().Version.ToString() + "  Searching for EOBR...";
			// 
			// SplashScreen
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(200, 92);
			this.ControlBox = false;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.TopMost = true;
			this.Controls.Add(this.lblAppName);
			this.Controls.Add(this.lblProgress);
			this.Name = "SplashScreen";
			this.ResumeLayout(false);
		}
	}
}
