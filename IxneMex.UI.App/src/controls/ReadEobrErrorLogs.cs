/*
 * A Windows Forms user control that lists the device error log, querying slots 0 to 9 one by one
 * through AdminController.GetEobrErrorLog and listing only the slots that report an entry.
 * InitController installs the AdminController that MyController casts back. LoadControls fills the
 * list on load, Read refills it and Close returns to the home control. Handlers wrap their work in
 * a wait cursor and route exceptions to HandleException.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using QUADETOR.UI.Controller;

using IxneMex.UI.App.Share;



namespace IxneMex.UI.App.controls
{
    public class ReadEobrErrorLogs : BaseUserControl
    {
        private System.ComponentModel.IContainer components = null;
        private Label label1;
        private ListView lstData;
        private Label label4;

        public ReadEobrErrorLogs()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The cast needs InitController to have run first; any other Controller type throws
        /// InvalidCastException.
        /// </summary>
        private AdminController MyController
        {
            get { return (AdminController)Controller; }
        }

        protected override void InitController()
        {
            base.InitController();

            // Set after base.InitController so this instance is the one left in place.
            Controller = new AdminController();
        }

        protected override void LoadControls()
        {
            base.LoadControls();

            ReadEOBRData();
        }

        /// <summary>
        /// Only Read and Close are offered here.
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
                action.Text = "Close";
                action.Handler = btnClose_Click;
                actionItems.Add(action);

                return actionItems;
            }
        }


        /// <summary>
        /// Reuses the home control registered as "ucHome" when FindControl returns one, and creates
        /// a new Home otherwise.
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
        /// The list is cleared before any query, so an exception in a later slot leaves the earlier
        /// lines and hides the rest.
        /// </summary>
        private void ReadEOBRData()
        {
            try
            {
                lstData.Items.Clear();

                for (int errIndex = 0; errIndex < 10; errIndex++)
                {
                    int errorCode = -1;
                    DateTime timestamp = DateTime.MinValue;

                    bool available = MyController.GetEobrErrorLog(errIndex, out errorCode, out timestamp);
                    // Slots that report no entry are skipped, so the list can have gaps; with only
                    // slots 0 and 3 filled, the lines start with "0:" and "3:".
                    if (available)
                    {
                        // Each line is the slot index, the timestamp in a 12-hour format with
                        // AM/PM and a two-digit year, and then the error code in decimal.
                        string line = string.Format("{0}: {1} {2}",
                            errIndex,
                            timestamp.ToString("MM/dd/yy hh:mm:ss tt"),
                            errorCode);

                        lstData.Items.Add(new ListViewItem(line));
                    }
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
        /// ReadEOBRData handles its own errors, and the using block restores the cursor even on
        /// failure.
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

        /// <summary>
        /// Reads status with the reset flag set and discards the record, then reloads the error log
        /// list.
        /// </summary>
        private void btnReset_Click(object sender, EventArgs e)
        {
            try
            {
                using (CursorManager.ShowWaitCursor())
                {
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
        /// The components container is disposed only when disposing is true, and then the base
        /// dispose runs.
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
        /// The layout has a title, an underlined caption and a header-less list view in List mode,
        /// with one log line per item.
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
            this.label1.Text = "Read Eobr Error Logs";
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
            this.label4.Text = "Error Log Data:";
            // 
            // ReadEobrErrorLogs
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.lstData);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label1);
            this.Name = "ReadEobrErrorLogs";
            this.Size = new System.Drawing.Size(221, 353);
            this.VisibleColumns = 30;
            this.VisibleRows = 10;
            this.ResumeLayout(false);
        }
    }
}
