/*
 * A Windows Forms user control that shows one snapshot of the device status record from
 * AdminController as text lines in a list view. InitController installs the AdminController that
 * MyController casts back, and LoadControls fills the list as soon as the control loads. The Read,
 * Reset Historical and Close actions either refill the list, reset the reference time and then
 * refill, or navigate to the home control. Each handler shows a wait cursor while it runs and
 * passes any exception to HandleException.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using QUADETOR.UI.Controller;

using IxneMex.UI.App.Share;


namespace IxneMex.UI.App.controls
{
    public class ReadData : BaseUserControl
    {
        private System.ComponentModel.IContainer components = null;
        private Label label1;
        private ListView lstData;
        private Label label4;

        public ReadData()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The cast only works once InitController has set an AdminController; any other Controller
        /// type throws InvalidCastException here.
        /// </summary>
        private AdminController MyController
        {
            get { return (AdminController)Controller; }
        }

        protected override void InitController()
        {
            base.InitController();

            // Assigning after base.InitController means this AdminController replaces anything the
            // base set.
            Controller = new AdminController();
        }

        protected override void LoadControls()
        {
            base.LoadControls();

            // The control opens with current data already listed, without a press of Read.
            ReadEOBRData();
        }

        /// <summary>
        /// A new list is built on each get, and the three actions are handed to the base in this
        /// order.
        /// </summary>
        protected override List<ActionItem> ActionItems
        {
            get
            {
                List<ActionItem> actionItems = new List<ActionItem>();

                ActionItem action = null;

                action = new ActionItem();
                action.Text = "Read";
                action.Handler = btnRead_Click;
                actionItems.Add(action);

                action = new ActionItem();
                action.Text = "Reset Historical";
                action.Handler = btnReset_Click;
                // Only this action sets a width; the other two keep whatever default ActionItem
                // has.
                action.Width = 100;
                actionItems.Add(action);

                action = new ActionItem();
                action.Text = "Close";
                action.Handler = btnClose_Click;
                actionItems.Add(action);

                return actionItems;
            }
        }


        /// <summary>
        /// FindControl is tried first so an existing home control under the "ucHome" key is reused;
        /// a new Home is created only when none is found, and both are shown under the same key.
        /// </summary>
        private void Return()
        {
            string ucHomeIndex = "ucHome";
            BaseUserControl uc = FindControl(ucHomeIndex);

            if (uc == null)
            {
                uc = new Home();
            }

            ShowNextControlOnForm(uc, ucHomeIndex);
        }

        /// <summary>
        /// Both controller calls run before Clear, so a failed read leaves the previous lines on
        /// screen. A failure during the adds leaves only part of the list.
        /// </summary>
        private void ReadEOBRData()
        {
            try
            {
                // Both flags false: this is a plain read with no reset of the reference timestamp.
                QUADETOR.EOBR.StatusRecord sr = MyController.GetCurrentEOBRData(false, false);
                DateTime reftime = MyController.GetEobrReferenceTimestamp();

                lstData.Items.Clear();
                lstData.Items.Add(new ListViewItem(string.Format("Rec Id: {0}", sr.RecordID)));
                // The x specifier prints lowercase hex, so a status of 26 shows as "0x1a".
                lstData.Items.Add(new ListViewItem(string.Format("Device Status: 0x{0:x}", sr.OverallStatus)));
                // Record times are held in UTC and are converted to local time only for display.
                lstData.Items.Add(new ListViewItem(string.Format("Timestamp: {0}", sr.TimeStampUtc.ToLocalTime())));
                lstData.Items.Add(new ListViewItem(string.Format("Engine on: {0}", sr.IsEngineRunning)));
                lstData.Items.Add(new ListViewItem(string.Format("Speed: {0}", sr.SpeedometerReadingMPH)));
                lstData.Items.Add(new ListViewItem(string.Format("Odometer: {0}", sr.OdometerReadingMI)));
                // The dash value comes from the controller, which derives it from the raw odometer
                // reading of the same record.
                lstData.Items.Add(new ListViewItem(string.Format("Dash Odometer: {0}", MyController.GetEobrDashboardOdometerValue(sr.OdometerReadingMI))));
                lstData.Items.Add(new ListViewItem(string.Format("Tachometer: {0}", sr.Tachometer)));
                lstData.Items.Add(new ListViewItem(string.Format("GPS Time: {0}", sr.GpsTimeStampUtc.ToLocalTime())));               
                
                // A GPS time of DateTime.MinValue counts as no GPS time. In that case fixed "0"
                // lines replace the coordinates and hemisphere letters.
                if (sr.GpsTimeStampUtc != DateTime.MinValue)
                {
                    lstData.Items.Add(new ListViewItem(string.Format("GPS Lat: {0} {1}", sr.GpsLatitude, sr.NorthSouthInd)));
                    lstData.Items.Add(new ListViewItem(string.Format("GPS Long: {0} {1}", sr.GpsLongitude, sr.EastWestInd)));
                }
                else
                {
                    lstData.Items.Add(new ListViewItem("GPS Lat: 0"));
                    lstData.Items.Add(new ListViewItem("GPS Long: 0"));
                }

                // The reference time comes from the separate GetEobrReferenceTimestamp call, not
                // from the status record.
                lstData.Items.Add(new ListViewItem(string.Format("Ref Time: {0}", reftime.ToLocalTime())));   
            }
            catch (ApplicationException ae)
            {
                HandleException(ae);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// ReadEOBRData catches its own errors, so this outer catch mainly covers the wait cursor.
        /// The using block restores the cursor even on failure.
        /// </summary>
        private void btnRead_Click(object sender, EventArgs e)
        {
            try
            {
                using (CursorManager.ShowWaitCursor())
                {
                    ReadEOBRData();
                }
            }
            catch (ApplicationException ae)
            {
                HandleException(ae);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        private void btnReset_Click(object sender, EventArgs e)
        {
            try
            {
                using (CursorManager.ShowWaitCursor())
                {
                    // The reset goes through the status call with updateRefTimestamp true. Its returned
                    // record is discarded, and ReadEOBRData then reads again without reset to show
                    // the state afterwards.
                    MyController.GetCurrentEOBRData(true, false);
                    ReadEOBRData();
                }
            }
            catch (ApplicationException ae)
            {
                HandleException(ae);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// The wait cursor stays up while the home control is found or created and then shown.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            try
            {
                using (CursorManager.ShowWaitCursor())
                {
                    Return();
                }
            }
            catch (ApplicationException ae)
            {
                HandleException(ae);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Standard dispose pattern: the components container is released only when disposing is
        /// true, and base.Dispose always runs last.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The layout has a title, an underlined caption and a list view in List mode without
        /// headers, so each added item shows as one line.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.lstData = new System.Windows.Forms.ListView();
            this.label4 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(169, 20);
            this.label1.Text = "Read Data";
            // 
            // lstData
            // 
            this.lstData.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.lstData.Location = new System.Drawing.Point(4, 39);
            this.lstData.Name = "lstData";
            this.lstData.Size = new System.Drawing.Size(214, 219);
            this.lstData.TabIndex = 20;
            this.lstData.View = System.Windows.Forms.View.List;
            // 
            // label4
            // 
            this.label4.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Underline);
            this.label4.Location = new System.Drawing.Point(0, 20);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(141, 15);
            this.label4.Text = "Current Data:";
            // 
            // ReadData
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.lstData);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label1);
            this.Name = "ReadData";
            this.Size = new System.Drawing.Size(221, 353);
            this.VisibleColumns = 30;
            this.VisibleRows = 10;
            this.ResumeLayout(false);
        }
    }
}
