using System;
using System.ComponentModel;
using System.Windows.Forms;
using QUADETOR.Testing.EobrTestAppEmb.Share;
using QUADETOR.Testing.EobrTestAppEmb.controls;

namespace QUADETOR.Testing.EobrTestAppEmb
{
    /// <summary>
    /// Main window of the test app: a menu whose items each bring up one screen, built as a
    /// BaseUserControl, inside this form.
    /// </summary>
    public class MainApp : BaseForm
    {
        /// <summary>
        /// Disposed in Dispose only when non-null.
        /// </summary>
        private IContainer components;
        private MainMenu mainMenu1;
        private MenuItem menuItem1;
        private MenuItem mnuStart;
        private MenuItem mnuClock;
        private MenuItem mnuStatus;
        private MenuItem mnuHistoryByTimestamp;
        private MenuItem mnuHistoryByRecordId;
        private MenuItem mnuTechnician;
        private MenuItem mnuDashboard;
        private MenuItem mnuShowHistory;
        private MenuItem mnuExit;
        private MenuItem mnuUpgradeFirmware;
        private MenuItem mnuEobrData;
        private MenuItem mnuDumpRecords;
        private MenuItem mnuShowFile;
        private MenuItem mnuReadStatusRecordLog;
        private MenuItem mnuGetCurrentDiagnostics;

        /// <summary>
        /// InitializeComponent also hooks the Load and Closing handlers, so MainApp_Load and
        /// MainApp_Closing run only because of this call.
        /// </summary>
        public MainApp()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Set up the device type and show the startup screen
        /// </summary>
        private void MainApp_Load(object sender, EventArgs e)
        {
            // The device assembly and type names are assigned before any screen is created or
            // shown here, so every control built afterwards sees them already set.
            MinimizeBox = false;
            Globals.DeviceAssemblyName = "NORMETOR.EOBR";
            Globals.DeviceTypeName = "NORMETOR.EOBR.EobrDevice";
            // FindControl returns the instance already registered under the key or null, and only
            // then is a new Startup built; the cast gives both operands of ?? the BaseUserControl
            // type.
            var ctrl = FindControl("Startup")
                       ?? (BaseUserControl)new controls.Startup();
            // The key passed here matches the one passed to FindControl, so a later menu click
            // looks up the instance under the same name.
            ShowControl(ctrl, "Startup");
        }

        /// <summary>
        /// Close the device when the form closes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void MainApp_Closing(object sender, CancelEventArgs e)
        {
            // Any failure is reported but the closing is never cancelled, since e.Cancel is not
            // set; the form closes even when shutdown fails, including when Globals.EobrDevice is
            // null and the exception is caught below.
            try
            {
                var rc = Globals.EobrDevice.Shutdown();
                // Any nonzero return code counts as failure; for example, a code of 5 shows "Bad
                // return code from shutdown 5".
                if (rc != 0)
                {
                    MessageBox.Show(string.Format("Bad return code from shutdown {0}", rc), "Error occurred",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error occurred", MessageBoxButtons.OK,
                                MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            }
        }

        /// <summary>
        /// Disposed of objects when the form is disposed
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // components may be null, so it is disposed only when it exists and only on an
            // explicit Dispose (disposing true).
            if (disposing && components != null)
            {
                components.Dispose();
            }
            // Always called so BaseForm releases its own resources.
            base.Dispose(disposing);
        }


        /// <summary>
        /// Show the startup screen
        /// </summary>
        
        private void mnuStart_Click(object sender, EventArgs e)
        {
            var ctrl = FindControl("Startup")
                       ?? (BaseUserControl)new controls.Startup();
            ShowControl(ctrl, "Startup");
        }

        /// <summary>
        /// Maintain clocks
        /// </summary>
        private void mnuClock_Click(object sender, EventArgs e)
        {
            // Each screen handler repeats the same find-or-create pattern, so a screen is built on
            // its first selection and then looked up again by key.
            var ctrl = FindControl("Clock")
                       ?? (BaseUserControl)new ClockMaint();
            ShowControl(ctrl, "Clock");
        }

        /// <summary>
        /// The key "StatusRecord" differs from the class name GetCurrentStatus; FindControl and
        /// ShowControl must keep using the same string.
        /// </summary>
        private void mnuStatus_Click(object sender, EventArgs e)
        {
            var ctrl = FindControl("StatusRecord")
                       ?? (BaseUserControl)new GetCurrentStatus();
            ShowControl(ctrl, "StatusRecord");
        }

        private void mnuHistoryByTimestamp_Click(object sender, EventArgs e)
        {
            var ctrl = FindControl("HistoryByTimestamp")
                       ?? (BaseUserControl)new HistoryByTimestamp();
            ShowControl(ctrl, "HistoryByTimestamp");
        }

        private void mnuHistoryByRecordId_Click(object sender, EventArgs e)
        {
            var ctrl = FindControl("HistoryByRecordId")
                       ?? (BaseUserControl)new HistoryByRecordId();
            ShowControl(ctrl, "HistoryByRecordId");
        }

        private void mnuTechnician_Click(object sender, EventArgs e)
        {
            var ctrl = FindControl("TechnicianInterface")
                       ?? (BaseUserControl)new TechnicianInterface();
            ShowControl(ctrl, "TechnicianInterface");
        }

        private void mnuDashboard_Click(object sender, EventArgs e)
        {
            var ctrl = FindControl("Dashboard")
                       ?? (BaseUserControl)new Dashboard();
            ShowControl(ctrl, "Dashboard");
        }

        private void mnuShowHistory_Click(object sender, EventArgs e)
        {
            var ctrl = FindControl("ShowHistory")
                       ?? (BaseUserControl)new ShowHistory();
            ShowControl(ctrl, "ShowHistory");
        }

        /// <summary>
        /// Close raises Closing, which runs the device shutdown in MainApp_Closing.
        /// </summary>
        private void mnuExit_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void mnuUpgradeFirmware_Click(object sender, EventArgs e)
        {
            var ctrl = FindControl("UpgradeFirmware")
                       ?? (BaseUserControl)new UpgradeFirmware();
            ShowControl(ctrl, "UpgradeFirmware");
        }

        private void mnuDumpRecords_Click(object sender, EventArgs e)
        {
            var ctrl = FindControl("DumpRecords")
                       ?? (BaseUserControl)new DumpRecords();
            ShowControl(ctrl, "DumpRecords");
        }

        private void mnuShowFile_Click(object sender, EventArgs e)
        {
            var ctrl = FindControl("ShowFile")
                       ?? (BaseUserControl)new ShowFile();
            ShowControl(ctrl, "ShowFile");
        }

        private void mnuReadStatusRecordLog_Click(object sender, EventArgs e)
        {
            var ctrl = FindControl("ReadStatusRecordLog")
                       ?? (BaseUserControl)new ReadStatusRecordLog();
            ShowControl(ctrl, "ReadStatusRecordLog");
        }

        private void mnuGetCurrentDiagnostics_Click(object sender, EventArgs e)
        {
            // The key "GetCurrentDiag" must stay the same in both calls for the existing
            // diagnostics screen to be found again.
            var ctrl = FindControl("GetCurrentDiag")
                       ?? (BaseUserControl)new GetCurrentDiag();
            ShowControl(ctrl, "GetCurrentDiag");
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Builds one top-level "Menu" that holds the screen items, an "EOBR Data" submenu of seven
        /// data screens, and Exit; each item's Click is wired to its handler, and the form is sized
        /// 240 by 266 with DPI scaling and auto-scroll.
        /// </summary>
        private void InitializeComponent()
        {
            mainMenu1 = new MainMenu();
            menuItem1 = new MenuItem();
            mnuStart = new MenuItem();
            mnuClock = new MenuItem();
            mnuTechnician = new MenuItem();
            mnuEobrData = new MenuItem();
            mnuStatus = new MenuItem();
            mnuShowHistory = new MenuItem();
            mnuDumpRecords = new MenuItem();
            mnuHistoryByTimestamp = new MenuItem();
            mnuHistoryByRecordId = new MenuItem();
            mnuReadStatusRecordLog = new MenuItem();
            mnuUpgradeFirmware = new MenuItem();
            mnuDashboard = new MenuItem();
            mnuShowFile = new MenuItem();
            mnuExit = new MenuItem();
            mnuGetCurrentDiagnostics = new MenuItem();
            SuspendLayout();
            // 
            // mainMenu1
            // 
            mainMenu1.MenuItems.Add(menuItem1);
            // 
            // menuItem1
            // 
            menuItem1.MenuItems.Add(mnuStart);
            menuItem1.MenuItems.Add(mnuClock);
            menuItem1.MenuItems.Add(mnuTechnician);
            menuItem1.MenuItems.Add(mnuEobrData);
            menuItem1.MenuItems.Add(mnuUpgradeFirmware);
            menuItem1.MenuItems.Add(mnuDashboard);
            menuItem1.MenuItems.Add(mnuShowFile);
            menuItem1.MenuItems.Add(mnuExit);
            menuItem1.Text = "Menu";
            // 
            // mnuStart
            // 
            mnuStart.Text = "Startup";
            mnuStart.Click += mnuStart_Click;
            // 
            // mnuClock
            // 
            mnuClock.Text = "Clock Maint";
            mnuClock.Click += mnuClock_Click;
            // 
            // mnuTechnician
            // 
            mnuTechnician.Text = "Technician Interface";
            mnuTechnician.Click += mnuTechnician_Click;
            // 
            // mnuEobrData
            // 
            mnuEobrData.MenuItems.Add(mnuStatus);
            mnuEobrData.MenuItems.Add(mnuShowHistory);
            mnuEobrData.MenuItems.Add(mnuDumpRecords);
            mnuEobrData.MenuItems.Add(mnuHistoryByTimestamp);
            mnuEobrData.MenuItems.Add(mnuHistoryByRecordId);
            mnuEobrData.MenuItems.Add(mnuReadStatusRecordLog);
            mnuEobrData.MenuItems.Add(mnuGetCurrentDiagnostics);
            mnuEobrData.Text = "EOBR Data";
            // 
            // mnuStatus
            // 
            mnuStatus.Text = "Get Current Status";
            mnuStatus.Click += mnuStatus_Click;
            // 
            // mnuShowHistory
            // 
            mnuShowHistory.Text = "Show History";
            mnuShowHistory.Click += mnuShowHistory_Click;
            // 
            // mnuDumpRecords
            // 
            mnuDumpRecords.Text = "Dump Records";
            mnuDumpRecords.Click += mnuDumpRecords_Click;
            // 
            // mnuHistoryByTimestamp
            // 
            mnuHistoryByTimestamp.Text = "History By Timestamp";
            mnuHistoryByTimestamp.Click += mnuHistoryByTimestamp_Click;
            // 
            // mnuHistoryByRecordId
            // 
            mnuHistoryByRecordId.Text = "History By Record Id";
            mnuHistoryByRecordId.Click += mnuHistoryByRecordId_Click;
            // 
            // mnuReadStatusRecordLog
            // 
            mnuReadStatusRecordLog.Text = "Read StatusRecord log";
            mnuReadStatusRecordLog.Click += mnuReadStatusRecordLog_Click;
            // 
            // mnuUpgradeFirmware
            // 
            mnuUpgradeFirmware.Text = "Upgrade Firmware";
            mnuUpgradeFirmware.Click += mnuUpgradeFirmware_Click;
            // 
            // mnuDashboard
            // 
            mnuDashboard.Text = "Dashboard";
            mnuDashboard.Click += mnuDashboard_Click;
            // 
            // mnuShowFile
            // 
            mnuShowFile.Text = "Show File";
            mnuShowFile.Click += mnuShowFile_Click;
            // 
            // mnuExit
            // 
            mnuExit.Text = "Exit";
            mnuExit.Click += mnuExit_Click;
            // 
            // mnuGetCurrentDiagnostics
            // 
            mnuGetCurrentDiagnostics.Text = "Get Current Diagnostics";
            mnuGetCurrentDiagnostics.Click += mnuGetCurrentDiagnostics_Click;
            // 
            // MainApp
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(131F, 131F);
            AutoScaleMode = AutoScaleMode.Dpi;
            AutoScroll = true;
            ClientSize = new System.Drawing.Size(240, 266);
            Menu = mainMenu1;
            Name = "MainApp";
            Text = "EOBR Test App";
            Load += MainApp_Load;
            Closing += MainApp_Closing;
            ResumeLayout(false);
        }

        #endregion
    }
}
