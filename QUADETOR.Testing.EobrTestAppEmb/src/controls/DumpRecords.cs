/*
 * Reads device status records by block, page, half-page and entry, shows them in the grid through
 * the binding source, and can write a tab-separated log file. LoadControls fills in default
 * addressing values. ActionItems offers two actions, and both handlers parse the text boxes before
 * calling Dump. Dump works through every addressed entry, one device call per entry. It ends the
 * current block early when a record's reserved byte is 0xbf. The grid's binding source and the
 * optional log writer are the state shared across one run.
 */
using System;
using System.Windows.Forms;
using System.IO;
using QUADETOR.EOBR;
using QUADETOR.Testing.EobrTestAppEmb.Share;

namespace QUADETOR.Testing.EobrTestAppEmb.controls
{
    /// <summary>
    /// Implementation of the dump records options.
    /// </summary>
    public partial class DumpRecords : BaseUserControl
    {
        public DumpRecords()
        {
            InitializeComponent();
        }

        public override void LoadControls()
        {
            // The base setup runs first; the defaults below then overwrite the text boxes and
            // check boxes. Together they dump a single page, page 0 of block 0.
            base.LoadControls();
            
            // Set Defaults //
            txtBlockNbr.Text = "0";
            txtPageNbr.Text = "0";
            txtNumBlocks.Text = "1";
            txtNumPages.Text = "1";
            chkDisplay.Checked = true;
            chkSaveLog.Checked = false;
            // The default log name is "dmp-" followed by today's month, day and two-digit year;
            // Dump appends ".txt".
            txtLogName.Text = "dmp-" + DateTime.Today.ToString("MMddyy");

            // The widths total 630 pixels, more than the grid's 264-pixel design width, so the
            // grid scrolls horizontally.
            dataGridTextBoxColumn1.Width = 50;  //Record Id
            dataGridTextBoxColumn2.Width = 40;  //Status (hex)
            dataGridTextBoxColumn3.Width = 150; //Timestamp
            dataGridTextBoxColumn4.Width = 40;  //Engine
            dataGridTextBoxColumn5.Width = 40;  //Speed
            dataGridTextBoxColumn6.Width = 40;  //Odometer
            dataGridTextBoxColumn7.Width = 40;  //Tachometer
            dataGridTextBoxColumn8.Width = 150; //GPS Timestamp
            dataGridTextBoxColumn9.Width = 40;  //GPS Latitude
            dataGridTextBoxColumn10.Width = 40; //GPS Longitude
            
            txtNumPages.Focus();
        }

        /// <summary>
        /// A fresh list is built on each get. Each item's Handler points at one of the two click
        /// methods below.
        /// </summary>
        protected override System.Collections.Generic.List<ActionItem> ActionItems
        {
            get
            {
                var myList = new System.Collections.Generic.List<ActionItem>();

                ActionItem item = new ActionItem();
                item.Text = "Dump Pages";
                item.Handler = btnDumpPages_Click;
                myList.Add( item );

                item = new ActionItem();
                item.Text = "Dump Full Block";
                item.Handler = btnDumpFullBlock_Click;
                myList.Add(item);

                return myList;
            }
        }

        /// <summary>
        /// A page holds two halves of ENTRIES_PER_HALF_PAGE entries, so 20 entries per page. A full
        /// block is 64 × 20 = 1280 device reads.
        /// </summary>
        private const byte PAGES_PER_BLOCK = 64;
        private const uint ENTRIES_PER_HALF_PAGE = 10;

        #region Dump Pages Button Handler

        /// <summary>
        /// Convert.ToInt32 throws on empty, non-numeric or out-of-range text. Any such failure
        /// lands in the catch and shows one message, even when the bad field is a page field.
        /// </summary>
        private void btnDumpPages_Click( object sender, EventArgs e )
        {
            int startBlockNumber;
            int numOfBlocks;
            int startPageNumber;
            int numOfPages;

            // The object from ShowWaitCursor is disposed when this block ends, whether parsing
            // succeeds or throws.
            using (CursorManager.ShowWaitCursor())
            {
                try
                {
                    startBlockNumber = Convert.ToInt32(txtBlockNbr.Text);
                    numOfBlocks = Convert.ToInt32(txtNumBlocks.Text);
                    startPageNumber = Convert.ToInt32(txtPageNbr.Text);
                    numOfPages = Convert.ToInt32(txtNumPages.Text);

                    Dump(startBlockNumber, numOfBlocks, startPageNumber, numOfPages);
                }
                catch
                {
                    MessageBox.Show("Invalid Number in the number of blocks or block number");
                }
            }
        }

        #endregion

        #region Dump Full Block Button Handler

        /// <summary>
        /// This reads only the block fields; the page fields are ignored. It always starts at page
        /// 0 and reads 64 pages per block. For example, 2 blocks means 2560 reads, and the 10 ms
        /// pause after each read alone adds about 25.6 seconds.
        /// </summary>
        private void btnDumpFullBlock_Click( object sender, EventArgs e )
        {
            int startBlockNumber;
            int numOfBlocks;
            int startPageNumber;
            int numOfPagesPerBlock;

            using (CursorManager.ShowWaitCursor())
            {
                try
                {
                    startBlockNumber = Convert.ToInt32(txtBlockNbr.Text);
                    numOfBlocks = Convert.ToInt32(txtNumBlocks.Text);

                    startPageNumber = 0;
                    numOfPagesPerBlock = PAGES_PER_BLOCK;

                    Dump(startBlockNumber, numOfBlocks, startPageNumber, numOfPagesPerBlock);
                }
                catch
                {
                    MessageBox.Show("Invalid Number in the number of blocks or block number");
                }
            }
        }

        #endregion

        #region Dump

        /// <summary>
        /// The ranges are half-open. For example, start block 3 with 2 blocks reads blocks 3 and 4.
        /// For each of those it reads pages startPageNumber through startPageNumber + numOfPages -
        /// 1.
        /// </summary>
        private void Dump( int startBlockNumber, int numOfBlocks, int startPageNumber, int numOfPages )
        {
            // The loop counters start at -1 so the exception message can show which loop levels
            // had not been reached yet.
            int eobrRetVal = -1;
            bool bEomDetected = false;
            bool bIgnoreFlag = false;
            int blockNbr = -1;
            int pageNbr = -1;
            int entry_byte = -1;
            int entry_halfpage = -1;
            StreamWriter eobrBinTextWriter = null;
            string dumpLine;

            try
            {
                #region Initial
                if( chkSaveLog.Checked )
                {
                    // The file goes in the application folder. A StreamWriter opened on a path
                    // replaces any existing file of that name.
                    string logPath = Path.Combine(Globals.ApplicationLocation, txtLogName.Text + ".txt");
                    eobrBinTextWriter = new StreamWriter(logPath);
                    dumpLine = String.Format("Blk:Pg:En\tRecID\tTimeStampUTC\t\tIgnoreFlag\tStatus\t\tEngOn\tSpeed\tOdom\t\tTach\tGPSTimestamp\t\tGPSLat\t\tGPSLong\t\tPosFix\tDiag_dwAddress\tDiag_bReserved");
                    eobrBinTextWriter.WriteLine(dumpLine);
                }
                // Clearing the rows first means the grid shows only the records from this run.
                statusRecordBindingSource.Clear();
                #endregion

                #region Read through each block
                for (blockNbr = startBlockNumber; blockNbr < startBlockNumber + numOfBlocks; blockNbr++)
                {
                    #region Read through each page in the block
                    for (pageNbr = startPageNumber; pageNbr < startPageNumber + numOfPages; pageNbr++)
                    {
                        #region Read through [upper/lower] half of the page
                        for (entry_halfpage = 0; entry_halfpage < 2; entry_halfpage++)
                        {
                            #region Read in each record

                            for (entry_byte = 0; entry_byte < ENTRIES_PER_HALF_PAGE; entry_byte++)
                            {
                                var rec = new StatusRecord();
                                // The same rec is read after this call, so its fields reflect
                                // whatever the device call left in it.
                                eobrRetVal = Globals.EobrDevice.TechnicianIF_GetRecordGivenBlockPageEntry((UInt32)blockNbr, (Byte)pageNbr, (Byte)entry_halfpage, (Byte)entry_byte, rec);
                                // Records are added before the return code is checked. With
                                // Display on, entries that returned no data or an error still
                                // appear as rows.
                                if (chkDisplay.Checked)
                                {
                                    statusRecordBindingSource.Add(rec);
                                }
                                // This pause runs after every read, adding at least 200 ms per
                                // page.
                                System.Threading.Thread.Sleep(10);
                                // Interpret msg //
                                if (eobrRetVal == (int)EobrReturnCode.S_NO_DATA)
                                {
                                    if (eobrBinTextWriter != null)
                                    {
                                        // The third field is the entry number within the page,
                                        // from 0 to 19. For example, half 1, entry 3 gives 10·1 +
                                        // 3 = 13, logged as 003:05:13 for block 3, page 5.
                                        eobrBinTextWriter.WriteLine("{0:000}:{1:00}:{2:00}\tNo Data Retrieved", blockNbr, pageNbr, entry_byte + ENTRIES_PER_HALF_PAGE * entry_halfpage);
                                    }
                                }
                                else if (eobrRetVal == (int)EobrReturnCode.S_NO_HISTORICAL_DATA)
                                {
                                    if (eobrBinTextWriter != null)
                                    {
                                        eobrBinTextWriter.WriteLine("{0:000}:{1:00}:{2:00}\tNo Historical Data", blockNbr, pageNbr, entry_byte + ENTRIES_PER_HALF_PAGE * entry_halfpage);
                                    }
                                }
                                else if (eobrRetVal == 0)
                                {
                                    // Setting bEomDetected and breaking here ends the entry loop.
                                    // The checks after the half-page loop and the page loop then
                                    // end the rest of the block. The block loop does not test the
                                    // flag, so the next block still runs. Only a later good record
                                    // clears the flag, so a half-page of the next block without
                                    // one also ends that block.
                                    if (rec.DiagnosticData_bReserved == 0xbf)
                                    {
                                        // Bad block format detected //
                                        bEomDetected = true;

                                        // Both paths break. The writer only decides whether a
                                        // marker line is logged first.
                                        if (eobrBinTextWriter == null)
                                        {
                                            break;
                                        }

                                        eobrBinTextWriter.WriteLine("{0:000}:{1:00}:{2:00}\t---------------------------------------------------- Bad Block ---------------------------------------------------------------------------------", blockNbr, pageNbr, entry_byte + ENTRIES_PER_HALF_PAGE * entry_halfpage);
                                        break;
                                    }
                                    else
                                    {
                                        // Good Block Format //
                                        bEomDetected = false;

                                        // The ignore flag is only reported in the log line; the
                                        // record is still shown and logged.
                                        if (rec.DiagnosticData_bReserved == 0x7f)
                                        {
                                            bIgnoreFlag = true;
                                        }
                                        else
                                        {
                                            bIgnoreFlag = false;
                                        }

                                        // Indicators other than N/S or E/W are replaced with '-'
                                        // before the line is formatted.
                                        if (rec.NorthSouthInd != 'N' && rec.NorthSouthInd != 'S')
                                        {
                                            rec.NorthSouthInd = '-';
                                        }
                                        if (rec.EastWestInd != 'E' && rec.EastWestInd != 'W')
                                        {
                                            rec.EastWestInd = '-';
                                        }
                                        // Speeds above 0 and up to 0.1 are logged as 0.1; for
                                        // example, 0.04 becomes 0.1. The status is printed as
                                        // eight hex digits and the reserved byte as two.
                                        dumpLine = String.Format("{0:000}:{1:00}:{2:00}\t{3}\t{4}\t{5}\t\t0x{6:X8}\t{7}\t{8:#00.0}\t{9:#000000.0}\t{10:#0000.0}\t{11}\t{12:#00.00000} {13}\t{14:#00.00000} {15}\t{16}\t0x{17:X8}\t0x{18:X2}",
                                            blockNbr, pageNbr, entry_byte + ENTRIES_PER_HALF_PAGE * entry_halfpage,
                                            rec.RecordID, rec.TimeStampUtc, bIgnoreFlag, rec.OverallStatus, rec.IsEngineRunning, rec.SpeedometerReading > 0.0m && rec.SpeedometerReading <= 0.1m ? 0.1m : rec.SpeedometerReading, rec.OdometerReading, rec.Tachometer,
                                            rec.GpsTimeStampUtc, rec.GpsLatitude, rec.NorthSouthInd, rec.GpsLongitude, rec.EastWestInd, rec.PosFixIndicator,
                                            rec.DiagnosticData_dwAddress, rec.DiagnosticData_bReserved);
                                        if (eobrBinTextWriter != null)
                                        {
                                            eobrBinTextWriter.WriteLine(dumpLine);
                                        }
                                    }
                                }
                                else if( eobrRetVal == (int)EobrReturnCode.S_GENERAL_ERROR )
                                {
                                    if( eobrBinTextWriter != null )
                                    {
                                        eobrBinTextWriter.WriteLine("Returned Error code 255");
                                    }
                                }
                            }

                            #endregion

                            // This passes the stop on from the entry loop to the page loop.
                            if (bEomDetected)
                            {
                                break;
                            }
                        }

                        #endregion

                        if (bEomDetected)
                        {
                            break;
                        }
                    }

                    #endregion
                }
                #endregion
            }
            catch (Exception e)
            {
                // The counters show where the exception happened; a -1 means that loop was never
                // entered.
                MessageBox.Show(String.Format("Exception occurred at block:{0} page:{1} ul:{2} entry:{3}\n\n{4}",
                    blockNbr, pageNbr, entry_halfpage, entry_byte, e.Message));
            }
            finally
            {
                // This runs even after an exception, so lines already written reach the file
                // before it is closed.
                if (eobrBinTextWriter != null)
                {
                    eobrBinTextWriter.Flush();
                    eobrBinTextWriter.Close();
                }
            }
        }
        #endregion
    }
}
