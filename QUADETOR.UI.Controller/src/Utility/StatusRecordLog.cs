/*
 * Appends status records as fixed-order binary fields to statusRec.log in the data directory, no
 * more often than the configured interval. Record checks the static _lastRecordTimestamp before
 * writing and advances it after each write. It also builds the same bytes in memory.
 * ExampleReadLog walks such a file back field by field, so its read order must match Record's
 * write order.
 */
using System;
using System.IO;

using QUADETOR.EOBR;
using QUADETOR.UI.Controller.Configuration;
using QUADETOR.UI.Controller.Share;

namespace QUADETOR.UI.Controller.Utility
{
    /// <summary>
    /// Writes binary encoded status records to a log file.
    /// </summary>
    class StatusRecordLog
    {
        public static void Record(StatusRecord statusRec, string eobrSerialNumber, User driver, int returnCode)
        {
            // A negative interval turns logging off. Zero logs every record whose timestamp is
            // later than the last logged one.
            if (Globals.AppSettings.StatusRecordLogIntervalMS >= 0)
            {
                // The gap is measured between record timestamps, not wall-clock time. With an
                // interval of 1000 and the last record logged at 12:00:00.000, a record at
                // 12:00:00.800 is skipped and one at 12:00:01.200 is written. A gap of exactly
                // 1000 is also skipped.
                if ((statusRec.TimeStampUtc.Subtract(_lastRecordTimestamp).TotalMilliseconds > Globals.AppSettings.StatusRecordLogIntervalMS))
                {
                    string logFileName = System.IO.Path.Combine(Globals.DataFileDirectory(), "statusRec.log");

                    // FileMode.Append creates the file if it is missing and writes at its end, so
                    // records accumulate across runs.
                    using (FileStream fstream = new FileStream(logFileName, FileMode.Append, System.IO.FileAccess.Write))
                    {
                        using (BinaryWriter binWriter = new BinaryWriter(fstream))
                        {
                            // The field order and widths define the file format: int32, int64
                            // ticks, uint32, int32, a one-byte bool, three doubles, int64 ticks,
                            // double, char, double, char, char. Chars use the writer's default
                            // UTF-8 encoding, so record length can vary.
                            binWriter.Write((int)returnCode);
                            binWriter.Write((long)statusRec.TimeStampUtc.Ticks);
                            binWriter.Write((UInt32)statusRec.RecordID);
                            binWriter.Write((int)statusRec.OverallStatus);
                            binWriter.Write((bool)statusRec.IsEngineOn);
                            binWriter.Write((double)statusRec.SpeedometerReading);
                            binWriter.Write((double)statusRec.OdometerReading);
                            binWriter.Write((double)statusRec.Tachometer);
                            binWriter.Write((long)statusRec.GpsTimeStampUtc.Ticks);
                            binWriter.Write((double)statusRec.GpsLatitude);
                            binWriter.Write((char)statusRec.NorthSouthInd);
                            binWriter.Write((double)statusRec.GpsLongitude);
                            binWriter.Write((char)statusRec.EastWestInd);
                            binWriter.Write((char)statusRec.PosFixIndicator);
                        }
                    }

                    using (MemoryStream memStream = new MemoryStream())
                    {
                        using (BinaryWriter memWriter = new BinaryWriter(memStream))
                        {
                            memWriter.Write((int)returnCode);
                            memWriter.Write((long)statusRec.TimeStampUtc.Ticks);
                            memWriter.Write((UInt32)statusRec.RecordID);
                            memWriter.Write((int)statusRec.OverallStatus);
                            memWriter.Write((bool)statusRec.IsEngineOn);
                            memWriter.Write((double)statusRec.SpeedometerReading);
                            memWriter.Write((double)statusRec.OdometerReading);
                            memWriter.Write((double)statusRec.Tachometer);
                            memWriter.Write((long)statusRec.GpsTimeStampUtc.Ticks);
                            memWriter.Write((double)statusRec.GpsLatitude);
                            memWriter.Write((char)statusRec.NorthSouthInd);
                            memWriter.Write((double)statusRec.GpsLongitude);
                            memWriter.Write((char)statusRec.EastWestInd);
                            memWriter.Write((char)statusRec.PosFixIndicator);
                        }

                            byte[] statusRecBlob = memStream.ToArray();
                            
                            // This is set only after the file write completes. If opening or
                            // writing throws, the timestamp stays unchanged and the next record is
                            // tried again.
                            _lastRecordTimestamp = statusRec.TimeStampUtc;
                    }
                }
            }   
        }

        /// <summary>
        /// Reads records in exactly the order Record writes them. Any change to one layout must be
        /// mirrored in the other.
        /// </summary>
        public static void ExampleReadLog(string logFileName)
        {
            using (FileStream fstream = new FileStream(logFileName, FileMode.Open, System.IO.FileAccess.Read))
            {
                using (BinaryReader binReader = new BinaryReader(fstream))
                {
                    // PeekChar returns -1 at end of stream. A truncated final record makes a later
                    // Read call throw EndOfStreamException.
                    while (binReader.PeekChar() != -1)
                    {
                        int returnCode = binReader.ReadInt32();

                        StatusRecord statusRec = new StatusRecord();
                        long ticks = binReader.ReadInt64();
                        if (ticks > 0)
                        {
                            statusRec.TimeStampUtc = new DateTime(ticks);
                        }
                        statusRec.RecordID = binReader.ReadUInt32();
                        statusRec.OverallStatus = binReader.ReadInt32();
                        statusRec.IsEngineOn = binReader.ReadBoolean();
                        // Doubles are cast back to decimal, and a NaN or infinite value makes the
                        // cast throw OverflowException.
                        statusRec.SpeedometerReading = (decimal)binReader.ReadDouble();
                        statusRec.OdometerReading = (decimal)binReader.ReadDouble();
                        statusRec.Tachometer = (decimal)binReader.ReadDouble();
                        ticks = binReader.ReadInt64();
                        if (ticks > 0)
                        {
                            statusRec.GpsTimeStampUtc = new DateTime(ticks);
                        }
                        statusRec.GpsLatitude = (decimal)binReader.ReadDouble();
                        statusRec.NorthSouthInd = binReader.ReadChar();
                        statusRec.GpsLongitude = (decimal)binReader.ReadDouble();
                        statusRec.EastWestInd = binReader.ReadChar();
                        statusRec.PosFixIndicator = binReader.ReadChar();
                    }
                }
            }
        }

        /// <summary>
        /// Starts at DateTime.MinValue so the first record in the process passes the interval
        /// check.
        /// </summary>
        static DateTime _lastRecordTimestamp = DateTime.MinValue;
    }
}
