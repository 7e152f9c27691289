/*
 * Fills a two-column name and value list with diagnostic values read from Globals. These are the
 * executing assembly's version, platform and folders; the AppSettings service addresses, EOBR
 * settings and intervals; the company configuration when one is loaded; and the stored user
 * preference. The list is rebuilt on every load and both columns are then sized to their contents.
 * Done switches to the ucRodsEntry control.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using QUADETOR.Shared.ProxyData;
using QUADETOR.UI.App.Share;
using QUADETOR.UI.Controller.Configuration;

namespace QUADETOR.UI.App.controls
{
    /// <summary>
    /// Troubleshooting screen that shows, read-only, the application's version and paths, its
    /// settings file, the company configuration and the user preference.
    /// </summary>
    public class RptTroubleApplication : BaseUserControl
    {
        private IContainer components;
        private Label lblTitle;
        private ListView lstSettings;
        private ColumnHeader colName;
        private ColumnHeader colValue;

        public RptTroubleApplication()
        {
            InitializeComponent();
        }

        protected override List<ActionItem> ActionItems
        {
            get
            {
                List<ActionItem> actionItems = new List<ActionItem>();
                ActionItem nextItem = new ActionItem();

                nextItem.Text = "Done";
                nextItem.Handler = new EventHandler(btnClose_Click);
                nextItem.ActionItemStyle = ActionItem.ActionItemStyleEnum.Control;
                actionItems.Add(nextItem);

                return actionItems;
            }
        }

        protected override void LoadControls()
        {
            base.LoadControls();

            // Clearing first keeps a repeated load from adding a second copy of every row.
            lstSettings.Items.Clear();
            // One failure stops the remaining rows; those already added stay.
            try
            {
                AddRow("Version", Assembly.GetExecutingAssembly().GetName().Version.ToString());
                AddRow("Platform", Globals.HardwarePlatform.ToString());
                AddRow("Application Folder", Globals.ApplicationLocation);
                AddRow("Data Folder", Globals.DataFileDirectory());
                AddRow("Database", Globals.DatabaseFilePath);

                AppSettings settings = Globals.AppSettings;
                AddRow("Web Service", settings.QuadetorWebServiceUrl);
                AddRow("Activation Service", settings.QuadetorActivationUrl);
                // A missing EOBR device shows an empty value instead of ending the remaining rows.
                AddRow("EOBR Driver", (settings.EobrDevice != null) ? settings.EobrDevice.TypeName : null);
                // The intervals are shown as raw numbers, and their units appear only in the row
                // names.
                AddRow("EOBR Interval (ms)", settings.EobrIntervalMS.ToString());
                AddRow("EOBR Hibernate (ms)", settings.EobrHibernateIntervalMS.ToString());
                AddRow("Route Interval (min)", settings.RoutePositionIntervalMinutes.ToString());
                AddRow("Hours Update (min)", settings.HoursAvailableUpdateMinutes.ToString());

                CompanyConfigSettings company = Globals.CompanyConfigSettings;
                // All company rows are left out when no company configuration is loaded.
                if (company != null)
                {
                    AddRow("Company", company.DmoCompanyName);
                    AddRow("Daily Log Start", company.DailyLogStartTime.ToString());
                    AddRow("Log Purge Days", company.LogPurgeDayCount.ToString());
                    AddRow("EOBR Data Rate (s)", company.EobrDataCollectionRateSeconds.ToString());
                    AddRow("EOBR Sleep (min)", company.EobrSleepModeMinutes.ToString());
                    AddRow("EOBR Comm Mode", company.EobrCommunicationMode.ToString());
                    AddRow("Drivers Complete DVIR", company.AllowDriversCompleteDVIR.ToString());
                }

                UserPreference preference = Globals.UserPreference;
                AddRow("Last Username", preference.Username);
                AddRow("On-Duty Offset", preference.OnDutyOffset.ToString());
                AddRow("Off-Duty Offset", preference.OffDutyOffset.ToString());
            }
            catch (ApplicationException ex)
            {
                HandleException(ex);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }

            // This runs after the try, so even a partial list gets sized. A ColumnHeader width of
            // -1 sizes each column to its longest item.
            colName.Width = -1;
            colValue.Width = -1;

            // The fonts are replaced only on the first load, and the list gets a regular font in
            // the title's face and size.
            if (!HasAlreadyBeenLoaded)
            {
                Font f = lblTitle.Font;
                lblTitle.Font = new Font(f.Name, f.Size, FontStyle.Bold);
                lstSettings.Font = new Font(f.Name, f.Size, FontStyle.Regular);
            }
            // Focus moves to the list so it takes keyboard input at once.
            lstSettings.Focus();
        }

        private void AddRow(string name, string value)
        {
            // A null value becomes an empty string so every row fills both columns;
            // AddRow("Database", null) adds a row with a blank Value.
            lstSettings.Items.Add(new ListViewItem(new string[] { name, value ?? string.Empty }));
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            try
            {
                string sControlName = "ucRodsEntry";
                BaseUserControl foundControl;

                // The wait cursor covers both the lookup and the screen switch.
                using (CursorManager cm = CursorManager.ShowWaitCursor())
                {
                    // An existing ucRodsEntry control is reused, and a new RodsEntry is built only
                    // when FindControl returns null.
                    foundControl = FindControl(sControlName);

                    if (foundControl == null)
                    {
                        foundControl = new RodsEntry();
                    }

                    ShowNextControlOnForm(foundControl, sControlName);
                }
            }
            catch (ApplicationException applicationException)
            {
                HandleException(applicationException);
            }
            catch (Exception generalException)
            {
                HandleException(generalException);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// View.Details makes the two column headers and their subitems visible, and FullRowSelect
        /// highlights the whole row.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblTitle = new Label();
            this.lstSettings = new ListView();
            this.colName = new ColumnHeader();
            this.colValue = new ColumnHeader();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.Location = new Point(3, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new Size(205, 20);
            this.lblTitle.Text = "Application Settings";
            // 
            // lstSettings
            // 
            this.lstSettings.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.lstSettings.Columns.Add(this.colName);
            this.lstSettings.Columns.Add(this.colValue);
            this.lstSettings.FullRowSelect = true;
            this.lstSettings.Location = new Point(0, 23);
            this.lstSettings.Name = "lstSettings";
            this.lstSettings.Size = new Size(211, 150);
            this.lstSettings.TabIndex = 1;
            this.lstSettings.View = View.Details;
            // 
            // colName
            // 
            this.colName.Text = "Setting";
            this.colName.Width = 100;
            // 
            // colValue
            // 
            this.colValue.Text = "Value";
            this.colValue.Width = 100;
            // 
            // RptTroubleApplication
            // 
            this.AutoScaleDimensions = new SizeF(131F, 131F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.Add(this.lstSettings);
            this.Controls.Add(this.lblTitle);
            this.Name = "RptTroubleApplication";
            this.Size = new Size(211, 176);
            this.ResumeLayout(false);
        }
    }
}
