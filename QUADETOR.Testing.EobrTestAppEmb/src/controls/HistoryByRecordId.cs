/*
 * Lets a user query the shared EOBR device's stored history by numeric record id. A timestamp
 * picker and a record-id text box hold the inputs. The menu actions in ActionItems load the
 * device's reference time into the picker, turn the picker's time into a record id, and fetch
 * either the record at that id or the next motion change from it into the status view. Each
 * handler calls the device under a wait cursor, hands the return code to HandleReturnCode, sends
 * exceptions to HandleException, and treats 0 as success.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QUADETOR.EOBR;
using QUADETOR.Testing.EobrTestAppEmb.Share;

namespace QUADETOR.Testing.EobrTestAppEmb.controls
{
    public partial class HistoryByRecordId : BaseUserControl
    {
        public HistoryByRecordId()
        {
            InitializeComponent();
        }


        #region Methods

        /// <summary>
        /// Resets the inputs for a fresh view: the picker goes to the current UTC time, and passing
        /// null clears the status display.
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
        /// Each read builds a new list of four actions, in this order, pairing menu text with a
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
                ai1.Text = "Record Id For Timestamp";
                ai1.Handler = new EventHandler(btnRecordIdForTimestamp_Click);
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
        /// Fills the text box with the device's record id for the picker's time, so it can feed the
        /// two record-id queries.
        /// </summary>
        private void btnRecordIdForTimestamp_Click(object sender, EventArgs e)
        {
            // Starting at -1 means that if the device call throws, the check below sees a failure
            // and writes "ERR".
            int rv = -1;
            DateTime ts = dteTimestamp.Value;
            uint rid = 0;

            try
            {
                using (CursorManager.ShowWaitCursor())
                {
                    rv = Globals.EobrDevice.GetRecordIDGivenTimestamp(ts, out rid);
                }

                HandleReturnCode(rv);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }

            if( rv == 0)
                txtRecordId.Text = rid.ToString ();
        else
                txtRecordId.Text = "ERR";

        }

        /// <summary>
        /// On success shows the record at the typed id and advances the text box by one, so
        /// repeated clicks step through records: typing 41 shows record 41 and leaves 42.
        /// </summary>
        private void btnGetHistoricalData_Click(object sender, EventArgs e)
        {
            StatusRecord sr = null;
            int rid = 0;
            int rv = -1;

            try
            {
                // Non-numeric text throws here before the device is called, so rv stays -1 and the
                // view is cleared.
                rid = Convert.ToInt32 (txtRecordId.Text);

                using (CursorManager.ShowWaitCursor())
                {
                    sr = new StatusRecord();
                    rv = Globals.EobrDevice.GetHistoricalData((uint)rid, sr);
                    // The incremented id reaches the text box only when rv is 0, so a failed read
                    // leaves the typed id in place.
                    rid++;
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
                txtRecordId.Text = rid.ToString ();
            }
            else
            {
                ucStatusRecord.ShowStatusRecord(null);
            }
        }


        /// <summary>
        /// On success the text box moves to the typed id plus one, not to the id of the returned
        /// record.
        /// </summary>
        private void btnGetNextMotionChange_Click(object sender, EventArgs e)
        {
            StatusRecord sr = null;
            int rid = 0;
            int rv = -1;

            try
            {
                rid = Convert.ToInt32(txtRecordId.Text);

                using (CursorManager.ShowWaitCursor())
                {
                    sr = new StatusRecord();
                    rv = Globals.EobrDevice.GetNextVehicleMotionChange((uint)rid, sr);
                    rid++;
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
                txtRecordId.Text = rid.ToString();
            }
            else
            {
                ucStatusRecord.ShowStatusRecord(null);
            }

        }



        /// <summary>
        /// The picker is set only when the call returns 0, so a failure keeps its previous value.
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
