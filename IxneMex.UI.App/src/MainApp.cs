/*
 * Main window of a Windows Forms administration app, built around a menu that swaps user controls
 * in and out of the form. On its first activation the form hides itself and runs PerformLogin,
 * which starts auto-discovery, shows the Home control, closes the splash screen and restores the
 * title. ShowControl shows the main menu only when the Home control is displayed, and hides it for
 * every other control. Most menu handlers look up a control by label, create it only if
 * FindControl returns null, and pass it to ShowControl. Later activations resume through
 * SystemStartupController, and closing shuts the controller down.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Threading;
using IxneMex.UI.App.Share;
using IxneMex.UI.App.controls;
using QUADETOR.UI.Controller;
using Alert=System.Windows.Forms.MessageBox;
using System.IO;
using QUADETOR.UI.Controller.Utility;
using QUADETOR.UI.Controller.Configuration;

using System.Data.SqlServerCe;

namespace IxneMex.UI.App
{
	/// <summary>
	/// Summary description for MainApp.
	/// </summary>
	public class MainApp : BaseForm
	{
        /// <summary>
        /// Tracks wheter this form has been previously activated, so we don't trigger
        /// initilization with each activation.
        /// </summary>
		private bool _isActivated = false;
		#region Control Declarations

		private System.ComponentModel.IContainer components;

		private MainMenu mnuMain;
		private MenuItem mnuMenu;
		private MenuItem mnuDiscoverDevices;
		private MenuItem mnuExit;
		private MenuItem mnuSupport;
		private MenuItem mnuConfig;
		private MenuItem mnuActivateQUADETOR;
		private MenuItem mnuUpgradeFirmware;
		private MenuItem mnuSetConfig;
        private MenuItem mnuReadEobr;
		private MenuItem mnuReadEobrErrorLogs;
		private MenuItem mnuCompactDB;

		#endregion
		

		public MainApp()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Title and menu stay blank until PerformLogin restores the title and ShowControl
			// installs the menu for the Home control.
			this.Text = "";
            this.Menu = null;            
            
            // Disable maximize and minimize since the smart device will only support 
            // viewing from full screen
			this.ControlBox = false;
            this.MinimizeBox = false;
            this.MaximizeBox = false;
		}

		protected override void LoadControls()
		{
			base.LoadControls();
		}


		public override void ShowControl(BaseUserControl userControl, string name)
		{
			// The Home control brings back the main menu, and the Configuration submenu is enabled
			// only when the admin controller reports a non-empty identifier; the using block
			// disposes that controller once the check is done.
			if (userControl is controls.Home)
			{
				using(AdminController adminController = new AdminController())
				{
					ShowMenu();
					// If eobr is not activated then do not show remaining menus
					string identifier = adminController.GetEobrIdentifier();
					if (identifier == null || identifier == "")
					{
						this.mnuConfig.Enabled = false;
					}
					else
					{
						this.mnuConfig.Enabled = true;
					}
				}
				ShowMenu();
			}
			else
			{
				// Every non-Home control gets an empty menu bar, so the user leaves it only
				// through that control's own navigation.
				HideMenu();
			}

			base.ShowControl (userControl, name);
		}

		public void ShowMenu()
		{
			this.Menu = this.mnuMain;
			// Keeps only the first top-level item ("Menu"). If a second item is present it is
			// removed, one item per call.
			if (this.Menu.MenuItems.Count > 1)
				this.Menu.MenuItems.RemoveAt(1);

			this.ControlBox = true;
		}

		public void HideMenu()
		{
			// A new, empty MainMenu is assigned on each call rather than null, so the menu bar
			// stays present but has no items.
			this.Menu = new MainMenu ();
			this.ControlBox = false;
		}

		private void PerformLogin()
		{
			// The name is set only when the thread has none, because a thread's Name can be
			// assigned once and a second assignment throws.
			if (Thread.CurrentThread.Name == null)
			{
				Thread.CurrentThread.Name = "Main UI";
			}
            
            // Perform initial discovery
            AdminController.PerformAutoDiscovery();

			String userControlLabel = "ucHome";
			BaseUserControl userControl = FindControl(userControlLabel);
			if (userControl == null)
			{
				userControl = new controls.Home();
			}
			ShowControl(userControl, userControlLabel);
			
			//Finally, allow the splash screen to shutdown
			SplashScreen.ShutdownSplashScreen();

			//Restore window title now
			this.Text = "QUADETOR Administration";
			this.Visible = true;
		}
		
		/// <summary>
		/// Runs the controller shutdown under a wait cursor and returns the flag that
		/// MainApp_Closing uses to decide whether to cancel the close.
		/// </summary>
		private bool PerformLogout()
		{
			bool loggedOut = true;
			using(CursorManager.ShowWaitCursor())
			{
				AdminController.Shutdown();
			}

			return loggedOut;
		}	
		#region Event Handlers

		private void MainApp_Activated(object sender, System.EventArgs e)
		{
			if (!_isActivated)
			{
				_isActivated = true;
				this.Visible = false;
				this.PerformLogin();
			}
            else
            {
			    SystemStartupController systemController = new SystemStartupController();
			    systemController.ResumeOnActivate();
			}
		}

		private void MainApp_Deactivate(object sender, System.EventArgs e)
		{
			SystemStartupController systemController = new SystemStartupController();
			systemController.SuspendOnDeactivate();
		}

		private void MainApp_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			bool loggedOut = this.PerformLogout();
			
			if (!loggedOut)
			{
				BaseUserControl control = FindCurrrentControl();
				ShowControl (control, control.Name);
			}
			
			e.Cancel = !loggedOut;
		}

		private void mnuExit_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Reuses the control already registered under "ucSelectDevice" and creates a new
		/// SelectDevice only when none is found.
		/// </summary>
		private void mnuDiscoverDevices_Click(object sender, System.EventArgs e)
		{
			using(CursorManager.ShowWaitCursor())
			{
				String userControlLabel = "ucSelectDevice";
				BaseUserControl userControl = FindControl(userControlLabel);
				if (userControl == null)
				{
					userControl = new SelectDevice();
				}
				ShowControl(userControl, userControlLabel);
			}
		}

		private void mnuUpgradeFirmware_Click(object sender, System.EventArgs e)
		{
			using(CursorManager.ShowWaitCursor())
			{
				String userControlLabel = "ucUpgradeFirmware";
				BaseUserControl userControl = FindControl(userControlLabel);
				if (userControl == null)
				{
					userControl = new UpgradeFirmware();
				}
				ShowControl(userControl, userControlLabel);
			}
		}

		private void mnuActivateQUADETOR_Click(object sender, System.EventArgs e)
		{
			using(CursorManager.ShowWaitCursor())
			{
				// Forces reactivation by renaming the database file to KMBcopy.sdf in the same
				// data directory. If that backup already exists, nothing is moved and an error is
				// shown. If the data directory is missing, the app is reported as already needing
				// activation. If the directory exists but the database file does not, nothing
				// happens and no message appears.
				string dataFileDirectory = Globals.DataFileDirectory();

				if (Directory.Exists(dataFileDirectory))
				{
					string databaseFilePath = Path.Combine(dataFileDirectory, Globals.DatabaseFilePath);
					if (File.Exists(databaseFilePath))
					{
						string backupDatabaseFilePath = Path.Combine(dataFileDirectory, "KMBcopy.sdf");
						if (!File.Exists(backupDatabaseFilePath))
						{
							// Resets the database file's attributes to Normal before the move.
							FileEx.SetAttributes(databaseFilePath, FileAttributes.Normal);
							File.Move(databaseFilePath, backupDatabaseFilePath);
							MessageBox.Show("Successfully caused GarvizaMobile to require activation.", "IxneMex", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
						}
						else
						{
							MessageBox.Show("Error: GarvizaMobile activation backup already exists, and needs to be purged manually.", "QUADETOR Admin", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
						}
					}
				}
				else
				{
					MessageBox.Show("GarvizaMobile already needs activation.", "QUADETOR Admin", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
				}
			}
		}

        private void mnuSetConfig_Click(object sender, EventArgs e)
        {
            using (CursorManager.ShowWaitCursor())
            {
                String userControlLabel = "ucSetConfig";
                BaseUserControl userControl = FindControl(userControlLabel);
                if (userControl == null)
                {
                    userControl = new SetConfig();
                }
                ShowControl(userControl, userControlLabel);
            }
        }

		private void mnuReadEobr_Click(object sender, EventArgs e)
		{
			using(CursorManager.ShowWaitCursor())
			{
				String userControlLabel = "ucReadData";
				BaseUserControl userControl = FindControl(userControlLabel);
				if (userControl == null)
				{
					userControl = new ReadData();
				}
				ShowControl(userControl, userControlLabel);
			}
		}

		private void mnuReadEobrErrorLogs_Click(object sender, EventArgs e)
		{
			using(CursorManager.ShowWaitCursor())
			{
				String userControlLabel = "ucReadEobrErrorLog";
				BaseUserControl userControl = FindControl(userControlLabel);
				if (userControl == null)
				{
					userControl = new ReadEobrErrorLogs();
				}
				ShowControl(userControl, userControlLabel);
			}
		}

		private void mnuCompactDB_Click(object sender, EventArgs e)
		{
			using (CursorManager.ShowWaitCursor())
			{
				try
				{
					// Uses Globals.DatabaseFilePath as it stands, whereas the reactivation handler
					// combines it with the data directory. The same Data Source is passed to the
					// engine and to Compact.
					string databaseFilePath = Globals.DatabaseFilePath;
					SqlCeEngine en = new SqlCeEngine("Data Source=" + databaseFilePath);  
					en.Compact("Data Source=" + databaseFilePath);  

					MessageBox.Show("Database compact successful.",
									"Compact DB", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
				}
				catch (Exception ex)
				{
					MessageBox.Show("Database compact failed: " + ex.Message,
									"Compact DB", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
				}
			}
		}


		#endregion

		#region Suppport Methods




		/// <summary>
		/// Standard designer disposal: the components container is released only on explicit
		/// disposal, then the base form cleans up.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion
		/// <summary>
		/// Builds the menu tree: Menu contains Perform Discovery; Support, with Reactivate, Read
		/// Data, Read Error Logs and Compact DB; Configuration, with Set Config and Upgrade
		/// Firmware; and Exit. It also wires each click handler plus the form's Activated and
		/// Closing events.
		/// </summary>
		private void InitializeComponent()
		{
			this.mnuMain = new System.Windows.Forms.MainMenu();
			this.mnuMenu = new System.Windows.Forms.MenuItem();
			this.mnuDiscoverDevices = new System.Windows.Forms.MenuItem();
			this.mnuSupport = new System.Windows.Forms.MenuItem();
			this.mnuActivateQUADETOR = new System.Windows.Forms.MenuItem();
			this.mnuReadEobr = new System.Windows.Forms.MenuItem();
			this.mnuReadEobrErrorLogs = new System.Windows.Forms.MenuItem();
			this.mnuConfig = new System.Windows.Forms.MenuItem();
			this.mnuSetConfig = new System.Windows.Forms.MenuItem();
			this.mnuUpgradeFirmware = new System.Windows.Forms.MenuItem();
			this.mnuExit = new System.Windows.Forms.MenuItem();
			this.mnuCompactDB = new System.Windows.Forms.MenuItem();
			this.SuspendLayout();
			// 
			// mnuMain
			// 
			this.mnuMain.MenuItems.Add(this.mnuMenu);
			// 
			// mnuMenu
			// 
			this.mnuMenu.MenuItems.Add(this.mnuDiscoverDevices);
			this.mnuMenu.MenuItems.Add(this.mnuSupport);
			this.mnuMenu.MenuItems.Add(this.mnuConfig);
			this.mnuMenu.MenuItems.Add(this.mnuExit);
			this.mnuMenu.Text = "Menu";
			// 
			// mnuDiscoverDevices
			// 
			this.mnuDiscoverDevices.Text = "Perform Discovery";
			this.mnuDiscoverDevices.Click += new System.EventHandler(this.mnuDiscoverDevices_Click);
			// 
			// mnuSupport
			// 
			this.mnuSupport.MenuItems.Add(this.mnuActivateQUADETOR);
			this.mnuSupport.MenuItems.Add(this.mnuReadEobr);
			this.mnuSupport.MenuItems.Add(this.mnuReadEobrErrorLogs);
			this.mnuSupport.MenuItems.Add(this.mnuCompactDB);
			this.mnuSupport.Text = "Support";
			// 
			// mnuActivateQUADETOR
			// 
			this.mnuActivateQUADETOR.Text = "Reactivate GarvizaMobile";
			this.mnuActivateQUADETOR.Click += new System.EventHandler(this.mnuActivateQUADETOR_Click);
			// 
			// mnuReadEobr
			// 
			this.mnuReadEobr.Text = "Read EOBR Data";
			this.mnuReadEobr.Click += new System.EventHandler(this.mnuReadEobr_Click);
			// 
			// mnuReadEobrErrorLogs
			// 
			this.mnuReadEobrErrorLogs.Text = "Read EOBR Error Logs";
			this.mnuReadEobrErrorLogs.Click += new System.EventHandler(this.mnuReadEobrErrorLogs_Click);
			// 
			// mnuConfig
			// 
			this.mnuConfig.MenuItems.Add(this.mnuSetConfig);
			this.mnuConfig.MenuItems.Add(this.mnuUpgradeFirmware);
			this.mnuConfig.Text = "Configuration";
			// 
			// mnuSetConfig
			// 
			this.mnuSetConfig.Text = "Set Config";
			this.mnuSetConfig.Click += new System.EventHandler(this.mnuSetConfig_Click);
			// 
			// mnuUpgradeFirmware
			// 
			this.mnuUpgradeFirmware.Text = "Upgrade Firmware";
			this.mnuUpgradeFirmware.Click += new System.EventHandler(this.mnuUpgradeFirmware_Click);
			// 
			// mnuExit
			// 
			this.mnuExit.Text = "Exit";
			this.mnuExit.Click += new System.EventHandler(this.mnuExit_Click);
			// 
			// mnuCompactDB
			// 
			this.mnuCompactDB.Text = "Compact DB";
			this.mnuCompactDB.Click += new System.EventHandler(this.mnuCompactDB_Click);
			// 
			// MainApp
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(176, 180);
			this.Menu = this.mnuMain;
			this.Name = "MainApp";
			this.Text = "Form1";
			this.Activated += new System.EventHandler(this.MainApp_Activated);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.MainApp_Closing);
			this.ResumeLayout(false);
		}
	}
}
