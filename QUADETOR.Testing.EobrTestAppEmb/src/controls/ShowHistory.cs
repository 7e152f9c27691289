/*
 * Reads status records from the EOBR device through Globals.EobrDevice and shows them in the grid
 * bound to statusRecordBindingSource, then writes whatever the grid holds to a tab-separated text
 * file. LoadControls fills in the default count, record ID, interval and UTC start time that the
 * handlers parse. Each handler is reached through the ActionItems list. Each handler clears the
 * binding source, then fills it by stepping a fixed count of timestamps or record IDs, or by
 * following motion changes until the device returns a nonzero code. Save To Log reads back the
 * same binding source, so it writes out the results of the last query.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QUADETOR.Testing.EobrTestAppEmb.Share;
using System.IO;
using QUADETOR.EOBR;

namespace QUADETOR.Testing.EobrTestAppEmb.controls
{
    public partial class ShowHistory : BaseUserControl
    {
        
        #region Constructor
        public ShowHistory()
        {
            InitializeComponent();
        }

        #endregion

        #region Overridden methods

        /// <summary>
        /// Fills the inputs with defaults: the start time is the current UTC time, with 100
        /// records, record ID 0 and a 1 second interval. With record ID 0, Dump By RecordId fetches
        /// nothing until a positive ID is entered. Widths for the ten styled grid columns are set
        /// here in pixels.
        /// </summary>
        public override void LoadControls()
        {
            base.LoadControls();
            dteTimestamp.Value = DateTime.UtcNow;
            txtNumRecords.Text = "100";
            txtRecordId.Text = "0";
            txtInterval.Text = "1";
            dataGridTextBoxColumn1.Width = 50;
            dataGridTextBoxColumn2.Width = 40;
            dataGridTextBoxColumn3.Width = 150;
            dataGridTextBoxColumn4.Width = 40;
            dataGridTextBoxColumn5.Width = 40;
            dataGridTextBoxColumn6.Width = 40;
            dataGridTextBoxColumn7.Width = 40;
            dataGridTextBoxColumn8.Width = 150;
            dataGridTextBoxColumn9.Width = 40;
            dataGridTextBoxColumn10.Width = 40;
            txtNumRecords.Focus();

            
        }

        /// <summary>
        /// A new list is built on each read. The order here sets the order in which the actions are
        /// offered, and each entry pairs its text with one of the click handlers below.
        /// </summary>
        protected override List<ActionItem> ActionItems
        {
            get
            {
                List<ActionItem> items = new List<ActionItem>();
                ActionItem item = new ActionItem();
                item.Text = "Dump By Timestamp";
                item.Handler = new EventHandler(btnDumpByTimestamp_Click);
                items.Add(item);
                item = new ActionItem();
                item.Text = "Dump By RecordId";
                item.Handler = new EventHandler(btnDumpByRecordId_Click);
                items.Add(item);
                item = new ActionItem();
                item.Text = "Build By RecordId";
                item.Handler = new EventHandler(btnBuildByRecordId_Click);
                items.Add(item);
                item = new ActionItem();
                item.Text = "Build By Timestamp";
                item.Handler = new EventHandler(btnBuildByTimestamp_Click);
                items.Add(item);
                item = new ActionItem();
                item.Text = "Save To Log";
                item.Handler = new EventHandler(btnSaveToLog_Click);
                items.Add(item);
                item = new ActionItem();
                item.Text = "Find Driving";
                item.Handler = new EventHandler(btnFindDriving_Click);
                items.Add(item);
                return items;
            }
        }
                
        #endregion

        /// <summary>
        /// Fetches numRecords records at fixed steps of interval seconds from the picked time. For
        /// example, start 10:00:00 with count 3 and interval 1 queries 10:00:00, 10:00:01 and
        /// 10:00:02. A non-numeric count or interval makes Convert.ToInt32 throw, which reaches
        /// HandleException before the grid is cleared.
        /// </summary>
        private void btnDumpByTimestamp_Click(object sender, EventArgs e)
        {            
            try
            {
                DateTime timestamp = dteTimestamp.Value;
                int numRecords = Convert.ToInt32(txtNumRecords.Text);
                int interval = Convert.ToInt32(txtInterval.Text);
                statusRecordBindingSource.Clear();
                StatusRecord record;
                int retval = -1;
                int errCode = 0;
                using (CursorManager.ShowWaitCursor())
                {

                    // A count of zero or less leaves the grid empty and makes no device calls. A
                    // negative interval walks backwards in time.
                    while (numRecords > 0)
                    {
                        record = new StatusRecord();
                        retval = Globals.EobrDevice.GetHistoricalData(timestamp, record);
                        // Failed reads do not stop the loop, and their records are still added.
                        // Only the last nonzero code is kept, and it is reported once after the
                        // wait cursor is gone.
                        if (retval != 0)
                            errCode = retval;
                        statusRecordBindingSource.Add(record);
                        timestamp = timestamp.AddSeconds(interval);
                        --numRecords;
                    }
                }
                if (errCode != 0)
                    HandleReturnCode(errCode);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Starts from the record at the picked time, then follows the chain of vehicle motion
        /// changes. Each search starts from the timestamp of the record just found. This handler
        /// runs without the wait cursor.
        /// </summary>
        private void btnBuildByTimestamp_Click(object sender, EventArgs e)
        {
            try
            {
                DateTime timestamp = dteTimestamp.Value;
                statusRecordBindingSource.Clear();
                StatusRecord record;
                int retval = -1;
                record = new StatusRecord();
                retval = Globals.EobrDevice.GetHistoricalData(timestamp, record);
                // Called even when retval is 0, so the result of the first read is always passed
                // to HandleReturnCode.
                HandleReturnCode(retval);
                statusRecordBindingSource.Add(record);
                // The loop ends only when a device call returns nonzero, and the record from that
                // call is still added as the last row. If the first read fails, the grid shows
                // just that one record.
                while (retval == 0)
                {
                    record = new StatusRecord();
                    retval = Globals.EobrDevice.GetNextVehicleMotionChange(timestamp, record);
                    if (retval != 0)
                        HandleReturnCode(retval);
                    statusRecordBindingSource.Add(record);
                    timestamp = record.TimeStampUtc;
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Same fixed-count dump as the timestamp version, but it steps the record ID by one from
        /// the entered value. For example, ID 5 with count 3 reads records 5, 6 and 7.
        /// </summary>
        private void btnDumpByRecordId_Click(object sender, EventArgs e)
        {
            try
            {
                int recordId = Convert.ToInt32(txtRecordId.Text);
                int numRecords = Convert.ToInt32(txtNumRecords.Text);
                statusRecordBindingSource.Clear();
                StatusRecord record;
                int retval = -1;
                int errCode = 0;
                using (CursorManager.ShowWaitCursor())
                {
                    // recordId must be positive, so the default 0 or a negative entry yields an
                    // empty grid with no device calls.
                    while (numRecords > 0 && recordId > 0)
                    {
                        record = new StatusRecord();
                        // The cast selects the record ID overload of GetHistoricalData instead of
                        // the timestamp one.
                        UInt32 temp = (UInt32)recordId;
                        retval = Globals.EobrDevice.GetHistoricalData(temp, record);
                        if (retval != 0)
                            errCode = retval;
                        statusRecordBindingSource.Add(record);
                        ++recordId;
                        --numRecords;
                    }
                }
                if (errCode != 0)
                    HandleReturnCode(errCode);
            }           
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Motion-change walk keyed by record ID. Each next search starts from the RecordID of the
        /// record just returned. Like the timestamp version, it stops on the first nonzero code.
        /// </summary>
        private void btnBuildByRecordId_Click(object sender, EventArgs e)
        {
            try
            {
                // Convert.ToUInt32 throws on a negative or non-numeric entry, which goes to
                // HandleException before the grid is cleared.
                UInt32 recordId = Convert.ToUInt32(txtRecordId.Text);
                statusRecordBindingSource.Clear();
                StatusRecord record;
                int retval = -1;                
                record = new StatusRecord();
                retval = Globals.EobrDevice.GetHistoricalData(recordId, record);
                HandleReturnCode(retval);
                statusRecordBindingSource.Add(record);
                while (retval == 0)
                {
                    record = new StatusRecord();
                    retval = Globals.EobrDevice.GetNextVehicleMotionChange(recordId, record);
                    if (retval != 0)
                        HandleReturnCode(retval);
                    statusRecordBindingSource.Add(record);
                    recordId = record.RecordID;
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Writes the rows in the binding source to dump.txt and replaces any earlier file, because
        /// append is false. The header line and each data row end with a tab after the last field.
        /// </summary>
        private void SaveToLogFile()
        {            
            using (StreamWriter outFile = new StreamWriter("dump.txt", false))
            {
                outFile.Write("Record");
                outFile.Write("\t");
                outFile.Write("TimeStamp");
                outFile.Write("\t");
                outFile.Write("Status (hex)");
                outFile.Write("\t");
                outFile.Write("Engine");
                outFile.Write("\t");
                outFile.Write("Speed");
                outFile.Write("\t");
                outFile.Write("Odometer");
                outFile.Write("\t");
                outFile.Write("Trip");
                outFile.Write("\t");
                outFile.Write("GpsTimeStamp");
                outFile.Write("\t");
                outFile.Write("Latitude");
                outFile.Write("\t");
                outFile.Write("NorthSouth");
                outFile.Write("\t");
                outFile.Write("Longitude");
                outFile.Write("\t");
                outFile.Write("EastWest");
                outFile.Write("\t");                
                outFile.WriteLine();
                foreach (StatusRecord rec in statusRecordBindingSource.List)
                {
                    // An empty record gets only a marker text instead of fields, so its line has
                    // fewer columns than the header.
                    if (rec.IsEmpty())
                        outFile.Write("Blank record ----- ");                    
                    else
                    {
                        outFile.Write(rec.RecordID);
                        outFile.Write("\t");
                        outFile.Write(rec.TimeStampUtc);
                        outFile.Write("\t");
                        outFile.Write(rec.OverallStatus.ToString("x"));
                        outFile.Write("\t");
                        outFile.Write(rec.IsEngineRunning);
                        outFile.Write("\t");
                        outFile.Write(rec.SpeedometerReading);
                        outFile.Write("\t");
                        outFile.Write(rec.OdometerReading);
                        outFile.Write("\t");
                        outFile.Write(rec.Tachometer);
                        outFile.Write("\t");
                        outFile.Write(rec.GpsTimeStampUtc);
                        outFile.Write("\t");
                        outFile.Write(rec.GpsLatitude);
                        outFile.Write("\t");
                        outFile.Write(rec.NorthSouthInd);
                        outFile.Write("\t");
                        outFile.Write(rec.GpsLongitude);
                        outFile.Write("\t");
                        outFile.Write(rec.EastWestInd);
                        outFile.Write("\t");                        
                    }
                    outFile.WriteLine();                    
                }

            }
        }

        private void btnSaveToLog_Click(object sender, EventArgs e)
        {
            using (CursorManager.ShowWaitCursor())
            {
                SaveToLogFile();
            }
        }

        /// <summary>
        /// Searches forward one minute at a time, for at most 8 hours, for the first record that
        /// shows driving. It then reads numRecords records at interval seconds, starting at that
        /// minute. For example, start 06:00 with driving first seen at 06:03 probes 06:00 through
        /// 06:03, then reads 06:03:00, 06:03:01 and so on.
        /// </summary>
        private void btnFindDriving_Click(object sender, EventArgs e)
        {
            try
            {
                DateTime orignalTime = dteTimestamp.Value;
                DateTime timestamp = dteTimestamp.Value;
                DateTime endTime=timestamp.AddHours(8);   
                
                int numRecords = Convert.ToInt32(txtNumRecords.Text);
                int interval = Convert.ToInt32(txtInterval.Text);
                statusRecordBindingSource.Clear();
                StatusRecord record;
                int retval = -1;
                int errCode = 0;
                using (CursorManager.ShowWaitCursor())
                {
                    //begin search until finding a record with speed>0 or eng is on.
                    bool isFoundDriving = false;
                    // Both ends are inclusive, so a search that finds nothing makes 481 probes,
                    // minute 0 through minute 480.
                    while (isFoundDriving==false&& timestamp.CompareTo(endTime) <= 0)
                    {
                        record = new StatusRecord();
                        retval = Globals.EobrDevice.GetHistoricalData(timestamp, record);
                       
                        // A record counts only if the read succeeded and the record is not empty.
                        // Read failures during the search are skipped and never reach errCode.
                        if (retval == 0 && !record.IsEmpty())
                        {    
                            if (record.SpeedometerReading > 0.0M || record.IsEngineRunning)
                                isFoundDriving = true;                            
                        }
                        // The timestamp stays unchanged once driving is found, so the loop below
                        // starts by reading that same driving record again.
                        if (isFoundDriving==false)
                            timestamp =timestamp.AddMinutes(1);
                    }
                    if (isFoundDriving)
                    {
                        while (numRecords > 0)
                        {
                            record = new StatusRecord();
                            retval = Globals.EobrDevice.GetHistoricalData(timestamp, record);
                            // As in the plain dump, failed reads still add their record, and only
                            // the last code is reported after the loop.
                            if (retval != 0)
                                errCode = retval;
                            statusRecordBindingSource.Add(record);
                            timestamp = timestamp.AddSeconds(interval);
                            --numRecords;
                        }
                    }
                    else
                        this.ShowMessage("No driving found between " + orignalTime +" and " +endTime + " UTC");
                }
                if (errCode != 0)
                    HandleReturnCode(errCode);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }


    }
    
}
