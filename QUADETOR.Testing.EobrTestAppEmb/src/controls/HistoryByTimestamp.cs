/*
 * Lets a user query the shared EOBR device's stored history by timestamp, with the picker as the
 * only input. The menu actions in ActionItems load the device's reference time into the picker,
 * fetch the historical record at the picker's time, or fetch the next vehicle motion change from
 * it, and show the result in the status view. After a successful fetch the picker moves to the
 * returned record's timestamp, so the next query starts from there. Each handler treats a return
 * code of 0 as success and sends exceptions to HandleException.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QUADETOR.EOBR;
using QUADETOR.Testing.EobrTestAppEmb.Share;

namespace QUADETOR.Testing.EobrTestAppEmb.controls
{
    public partial class HistoryByTimestamp : BaseUserControl
    {
        public HistoryByTimestamp()
        {
            InitializeComponent();
        }


        #region Methods

        /// <summary>
        /// Resets the picker to the current UTC time, and passing null clears the status display.
        /// </summary>
        public override void LoadControls()
        {
            base.LoadControls();

            dteTimestamp.Value = DateTime.UtcNow;

            ucStatusRecord.ShowStatusRecord(null);
        }

        #endregion


        #region Properties

        /// <summary>
        /// Each read builds a new list of three actions, in this order, pairing menu text with a
        /// click handler below.
        /// </summary>
        protected override List<ActionItem> ActionItems
        {
            get
            {
                List<ActionItem> menuItems = new List<ActionItem>();

                ActionItem ai1 = null;

                ai1 = new ActionItem();
                ai1.Text = "Read Reference Time";
                ai1.Handler = new EventHandler(btnReadReferenceTimestamp_Click);
                menuItems.Add(ai1);

                ai1 = new ActionItem();
                ai1.Text = "Get Historical";
                ai1.Handler = new EventHandler(btnGetHistoricalData_Click);
                menuItems.Add(ai1);

                ai1 = new ActionItem();
                ai1.Text = "Next Motion Change";
                ai1.Handler = new EventHandler(btnGetNextMotionChange_Click);
                menuItems.Add(ai1);

                return menuItems;
            }
        }

        #endregion


        #region Events

        /// <summary>
        /// On success shows the record and copies its TimeStampUtc into the picker. Otherwise it
        /// clears the view, which also happens when the call throws, because rv then stays -1.
        /// </summary>
        private void btnGetHistoricalData_Click(object sender, EventArgs e)
        {
            StatusRecord sr = null;
            DateTime timestamp = dteTimestamp.Value;
            int rv = -1;

            try
            {
                using (CursorManager.ShowWaitCursor())
                {
                    sr = new StatusRecord();
                    rv = Globals.EobrDevice.GetHistoricalData(timestamp, sr);
                }

                HandleReturnCode(rv);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }

            if (rv == 0)
            {
                ucStatusRecord.ShowStatusRecord(sr);
                dteTimestamp.Value = sr.TimeStampUtc;
            }
            else
            {
                ucStatusRecord.ShowStatusRecord(null);
            }
        }


        /// <summary>
        /// Runs the same flow as the historical read but asks for the next vehicle motion change
        /// from the picker's time.
        /// </summary>
        private void btnGetNextMotionChange_Click(object sender, EventArgs e)
        {
            StatusRecord sr = null;
            DateTime timestamp = dteTimestamp.Value;
            int rv = -1;

            try
            {
                using (CursorManager.ShowWaitCursor())
                {
                    sr = new StatusRecord();
                    rv = Globals.EobrDevice.GetNextVehicleMotionChange(timestamp, sr);
                }

                HandleReturnCode(rv);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }

            if (rv == 0)
            {
                ucStatusRecord.ShowStatusRecord(sr);
                // The record is shown even when empty, but an empty record leaves the picker's
                // time unchanged rather than overwriting it.
                if (!sr.IsEmpty())
                {
                    dteTimestamp.Value = sr.TimeStampUtc;
                }
            }
            else
            {
                ucStatusRecord.ShowStatusRecord(null);
            }

        }



        /// <summary>
        /// The picker is set only when the call returns 0, so a failure keeps its previous value
        /// while HandleReturnCode still reports the code.
        /// </summary>
        private void btnReadReferenceTimestamp_Click(object sender, EventArgs e)
        {
            DateTime dt = DateTime.MinValue;
            int rv = -1;

            try
            {
                using (CursorManager.ShowWaitCursor())
                {
                    rv = Globals.EobrDevice.ReadReferenceTimestamp(out dt);
                    if (rv == 0)
                    {
                        dteTimestamp.Value = dt;
                    }
                }

                HandleReturnCode(rv);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        #endregion

    }
}
