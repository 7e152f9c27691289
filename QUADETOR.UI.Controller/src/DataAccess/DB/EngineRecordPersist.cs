/*
 * Maps engine records between EngineRecord objects and the EngineRecord table of a local SQL
 * Server Compact database, building on the generic PersistBase<EngineRecord>. The SQL text is held
 * in constants and handed to the base through the overridden command properties, while
 * CreateEntityFrom, AddSelectParms and AddSaveParms read rows and bind parameters for those
 * statements. Rows move through a submit cycle: insert and update leave IsSubmitted at 0,
 * FetchAllUnsubmitted reads those rows, MarkAsSubmitted sets the flag to 1, and only flagged rows
 * older than a cutoff can be purged. AddMigrationSaveParms binds a row read from an older database
 * for the public insert statement, filling in columns that the older build lacked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlServerCe;

using QUADETOR.UI.Controller.Share;
using QUADETOR.Shared.ProxyData;
using System.Data;

namespace QUADETOR.UI.Controller.DataAccess.DB
{
    /// <summary>
    /// Class to handle persisting and retrieving engine data
    /// from the local database
    /// </summary>
    internal class EngineRecordPersist : PersistBase<EngineRecord>
    {
        private const string SQL_SELECT_COMMAND =
            "select * " +
            "from [EngineRecord] " +
            "where EobrSerialNumber=@eobrSerialNumber ";

        /// <summary>
        /// Key lookup handed to the base through SelectPrimaryKeyCommand; a row is found by serial
        /// number and EobrTimestamp together, so two records from one unit with the same timestamp
        /// cannot be told apart by this lookup.
        /// </summary>
        private const string SQL_SELECT_PRIMARYKEY_COMMAND =
            "select [Key] " +
            "from [EngineRecord] " +
            "where EobrSerialNumber=@eobrSerialNumber " +
            "and EobrTimestamp=@eobrTimestamp ";

        /// <summary>
        /// Takes no parameters, so it returns the unsubmitted rows of every unit, not only the one
        /// given to the constructor; the order by keeps rows of one serial number and driver
        /// together.
        /// </summary>
        private const string SQL_SELECT_UNSUBMITTED_COMMAND =
            "select * " +
            "from [EngineRecord] " +
            "where IsSubmitted=0 " +
            "order by EobrSerialNumber, DriverEmployeeId ";

        /// <summary>
        /// Rewrites every data column of the row with the given key and resets IsSubmitted to 0, so
        /// a record changed after submission is picked up again by FetchAllUnsubmitted.
        /// </summary>
        private const string SQL_UPDATE_COMMAND =
            "update [EngineRecord] set " +
            "DriverEmployeeId=@driverEmployeeId, " +
            " EobrSerialNumber=@eobrSerialNumber, " +
            " EobrTractorNumber=@eobrTractorNumber, " +
            " EobrTimestamp=@eobrTimestamp, " +
            " Speedometer=@speedometer, " +
            " Odometer=@odometer, " +
            " Tachometer=@tachometer, " +
            " GpsTimestamp=@gpsTimestamp, " +
            " GpsLatitude=@gpsLatitude, " +
            " GpsLongitude=@gpsLongitude, " +
            " EobrOverallStatus=@eobrOverallStatus, " +
            " RecordType=@recordType, " +
            " FuelEconomyInstant=@fuelEconomyInstant, " +
            " FuelEconomyAverage=@fuelEconomyAverage, " +
            " CruiseControlSet=@cruiseControlSet, " +
            " FuelUseTotal=@fuelUseTotal, " +
            " BrakePressure=@brakePressure, " +
            " TransmissionSelected=@transmissionSelected, " +
            " TransmissionAttained=@transmissionAttained, " +
            " IsSubmitted=0 " +
            " where [Key]=@key ";

        private const string SQL_UPDATE_SUBMITTED_COMMAND =
            "update [EngineRecord] set " +
            "IsSubmitted=1 " +
            " where [Key]=@key ";

        /// <summary>
        /// Ordinary insert with IsSubmitted fixed at 0, so every new record waits for submission.
        /// </summary>
        private const string SQL_INSERT_COMMAND =
            "insert into [EngineRecord](" +
            "  DriverEmployeeId, " +
            "  EobrSerialNumber, " +
            "  EobrTractorNumber, " +
            "  EobrTimestamp, " +
            "  GpsTimestamp, " +
            "  GpsLatitude, " +
            "  GpsLongitude, " +
            "  Speedometer, " +
            "  Odometer, " +
            "  Tachometer, " +
            "  EobrOverallStatus, " +
            "  RecordType, " +
            "  FuelEconomyInstant, " +
            "  FuelEconomyAverage, " +
            "  CruiseControlSet, " +
            "  FuelUseTotal, " +
            "  BrakePressure, " +
            "  TransmissionSelected, " +
            "  TransmissionAttained, " +
            "  IsSubmitted" +
            ") values(" +
            "  @driverEmployeeId, " +
            "  @eobrSerialNumber, " +
            "  @eobrTractorNumber, " +
            "  @eobrTimestamp, " +
            "  @gpsTimestamp, " +
            "  @gpsLatitude, " +
            "  @gpsLongitude, " +
            "  @speedometer, " +
            "  @odometer, " +
            "  @tachometer, " +
            "  @eobrOverallStatus, " +
            "  @recordType, " +
            "  @fuelEconomyInstant, " +
            "  @fuelEconomyAverage, " +
            "  @cruiseControlSet, " +
            "  @fuelUseTotal, " +
            "  @brakePressure, " +
            "  @transmissionSelected, " +
            "  @transmissionAttained," +
            "  0" +
            ") ";

        private const string SQL_PUBLICINSERT_COMMAND =
            "insert into [EngineRecord](" +
            "  DriverEmployeeId, " +
            "  EobrSerialNumber, " +
            "  EobrTractorNumber, " +
            "  EobrTimestamp, " +
            "  GpsTimestamp, " +
            "  GpsLatitude, " +
            "  GpsLongitude, " +
            "  Speedometer, " +
            "  Odometer, " +
            "  Tachometer, " +
            "  EobrOverallStatus, " +
            "  RecordType, " +
            "  FuelEconomyInstant, " +
            "  FuelEconomyAverage, " +
            "  CruiseControlSet, " +
            "  FuelUseTotal, " +
            "  BrakePressure, " +
            "  TransmissionSelected, " +
            "  TransmissionAttained, " +
            "  IsSubmitted" +
            ") values(" +
            "  @driverEmployeeId, " +
            "  @eobrSerialNumber, " +
            "  @eobrTractorNumber, " +
            "  @eobrTimestamp, " +
            "  @gpsTimestamp, " +
            "  @gpsLatitude, " +
            "  @gpsLongitude, " +
            "  @speedometer, " +
            "  @odometer, " +
            "  @tachometer, " +
            "  @eobrOverallStatus, " +
            "  @recordType, " +
            "  @fuelEconomyInstant, " +
            "  @fuelEconomyAverage, " +
            "  @cruiseControlSet, " +
            "  @fuelUseTotal, " +
            "  @brakePressure, " +
            "  @transmissionSelected, " +
            "  @transmissionAttained," +
            "  @isSubmitted" +
            ") ";

        private const string SQL_PURGE_COMMAND =
            "delete [EngineRecord] " +
            "where EobrTimestamp < @cutoffDate " +
            "AND IsSubmitted=1 ";

        /// <summary>
        /// Ordering by EobrTimestamp descending with top(1) yields at most one row, the newest for
        /// the unit, and no row when the unit has none.
        /// </summary>
        private const string SQL_SELECT_MOSTRECENT_COMMAND =
            "select top(1) * " +
            "from [EngineRecord] " +
            "where EobrSerialNumber=@eobrSerialNumber " +
            "order by EobrTimeStamp desc";

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public EngineRecordPersist() : base(){}

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="eobrSerialNbr">eobr serial number</param>
        public EngineRecordPersist(string eobrSerialNbr) : base()
        {
            // Becomes the @eobrSerialNumber value in AddSelectParms; the parameterless constructor
            // leaves it null.
            this.EobrSerialNumber = eobrSerialNbr;
        }
        #endregion


        #region private properties

        // private properites needed for database operations
        // set by constructor for select commands for public properties.

        private string EobrSerialNumber
        {
            get;
            set;
        }

        private DateTime EobrTimestamp
        {
            get;
            set;
        }

        #endregion


        /// <summary>
        /// Retrieve list of records that have not been submitted
        /// </summary>
        public List<EngineRecord> FetchAllUnsubmitted()
        {
            // Stays null if the fetch throws and HandleException returns instead of rethrowing, so
            // callers can get null rather than an empty list.
            List<EngineRecord> recordList = null;

            SqlCeCommand command = null;
            try
            {
                command = CreateCommand();

                // No select parameters are added because the unsubmitted query has none.
                command.CommandText = SQL_SELECT_UNSUBMITTED_COMMAND;
                recordList = this.ExecuteFetchList(command);
            }
            catch (SqlCeException sqlEx)
            {
                HandleException(sqlEx, command);
            }
            catch (Exception e)
            {
                HandleException(e, command);
            }
            finally
            {
                CloseCommand(command);
            }
            return recordList;
        }

        /// <summary>
        /// Marks each record in turn through the single-record overload, each with its own command;
        /// an empty list does nothing and a null list throws at the foreach.
        /// </summary>
        public void MarkAsSubmitted(List<EngineRecord> EngineRecordList)
        {
            foreach (EngineRecord engineRecord in EngineRecordList)
            {
                this.MarkAsSubmitted(engineRecord);
            }
        }

        /// <summary>
        /// Update the submitted flag for a single engine record.
        /// </summary>
        /// <param name="EngineRecord">EngineRecord to update</param>
        private void MarkAsSubmitted(EngineRecord EngineRecord)
        {
            SqlCeCommand command = null;
            try
            {
                command = CreateCommand();

                // Calls the base version directly rather than this class's override, so none of
                // the engine data columns are bound; the flag update references only @key.
                base.AddSaveParms(command, EngineRecord);

                command.CommandText = SQL_UPDATE_SUBMITTED_COMMAND;
                this.ExecuteUpdate(command);
            }
            catch (SqlCeException sqlEx)
            {
                // Errors for one record are handed to HandleException here, so whether the list
                // overload goes on to the next record depends on whether that method rethrows.
                HandleException(sqlEx, command);
            }
            catch (Exception e)
            {
                HandleException(e, command);
            }
            finally
            {
                CloseCommand(command);
            }
        }


        /// <summary>
        /// create entity using data reader
        /// </summary>
        /// <param name="reader">reader</param>
        /// <returns>entity</returns>
        protected override EngineRecord CreateEntityFrom(SqlCeDataReader reader)
        {
            // Starts from the entity the base builds from the row and then fills each column; the
            // third argument to ReadValue is the fallback for that column, for example -1 for
            // PrimaryKey and DateTime.MinValue for the timestamps.
            EngineRecord engineRecord = base.CreateEntityFrom(reader);

            engineRecord.PrimaryKey = this.ReadValue(reader, "key", -1);
            engineRecord.DriverEmployeeId = this.ReadValue(reader, "driverEmployeeId", (string)null);
            engineRecord.EobrSerialNumber = this.ReadValue(reader, "eobrSerialNumber", (string)null);
            engineRecord.EobrTractorNumber = this.ReadValue(reader, "eobrTractorNumber", (string)null);
            engineRecord.EobrTimestamp = this.ReadValue(reader, "eobrTimestamp", DateTime.MinValue);
            engineRecord.GpsTimestamp = this.ReadValue(reader, "gpsTimestamp", DateTime.MinValue);
            engineRecord.GpsLatitude = this.ReadValue(reader, "gpsLatitude", 0.0m);
            engineRecord.GpsLongitude = this.ReadValue(reader, "gpsLongitude", 0.0m);
            engineRecord.Speedometer = this.ReadValue(reader, "speedometer", 0.0m);
            engineRecord.Odometer = this.ReadValue(reader, "odometer", 0.0m);
            engineRecord.Tachometer = this.ReadValue(reader, "tachometer", 0.0m);
            engineRecord.EobrOverallStatus = this.ReadValue(reader, "eobrOverallStatus", 0);
            // The stored integer is cast straight to EngineRecordTypeEnum, so the fallback 0
            // becomes whichever enum member has the value 0.
            engineRecord.RecordType = (EngineRecordTypeEnum)this.ReadValue(reader, "recordType", 0);
            engineRecord.FuelEconomyAverage = this.ReadValue(reader, "fuelEconomyAverage", 0.0m);
            engineRecord.FuelEconomyInstant = this.ReadValue(reader, "fuelEconomyInstant", 0.0m);
            engineRecord.FuelUseTotal = this.ReadValue(reader, "fuelUseTotal", 0.0m);
            engineRecord.CruiseControlSet = this.ReadValue(reader, "cruiseControlSet", false);
            engineRecord.BrakePressure = this.ReadValue(reader, "brakePressure", 0.0m);
            engineRecord.TransmissionAttained = this.ReadValue(reader, "transmissionAttained", (string)null);
            engineRecord.TransmissionSelected = this.ReadValue(reader, "transmissionSelected", (string)null);
            return engineRecord;
        }


        protected override void AddSelectParms(SqlCeCommand command)
        {
            this.AddParm(command, "@eobrSerialNumber", DbType.String, this.EobrSerialNumber);
            this.AddParm(command, "@eobrTimestamp", DbType.DateTime, this.EobrTimestamp);
        }

        /// <summary>
        /// Adds one parameter per data column on top of the base parameters; the insert and update
        /// statements share these names, so a column added to either statement needs a matching
        /// AddParm here.
        /// </summary>
        protected override void AddSaveParms(SqlCeCommand command, EngineRecord obj)
        {
            base.AddSaveParms(command, obj);
            this.AddParm(command, "@driverEmployeeId", DbType.String, obj.DriverEmployeeId);
            this.AddParm(command, "@eobrSerialNumber", DbType.String, obj.EobrSerialNumber);
            this.AddParm(command, "@eobrTractorNumber", DbType.String, obj.EobrTractorNumber);
            this.AddParm(command, "@eobrTimestamp", DbType.DateTime, obj.EobrTimestamp);
            this.AddParm(command, "@gpsTimestamp", DbType.DateTime, obj.GpsTimestamp);
            this.AddParm(command, "@gpsLatitude", DbType.Decimal, obj.GpsLatitude);
            this.AddParm(command, "@gpsLongitude", DbType.Decimal, obj.GpsLongitude);
            this.AddParm(command, "@speedometer", DbType.Decimal, obj.Speedometer);
            this.AddParm(command, "@odometer", DbType.Decimal, obj.Odometer);
            this.AddParm(command, "@tachometer", DbType.Decimal, obj.Tachometer);
            this.AddParm(command, "@eobrOverallStatus", DbType.Int32, obj.EobrOverallStatus);
            // The enum value is passed with DbType.Int32, matching the int that CreateEntityFrom
            // casts back.
            this.AddParm(command, "@recordType", DbType.Int32, obj.RecordType);
            this.AddParm(command, "@fuelEconomyAverage", DbType.Decimal, obj.FuelEconomyAverage);
            this.AddParm(command, "@fuelEconomyInstant", DbType.Decimal, obj.FuelEconomyInstant);
            this.AddParm(command, "@fuelUseTotal", DbType.Decimal, obj.FuelUseTotal);
            this.AddParm(command, "@cruiseControlSet", DbType.Boolean, obj.CruiseControlSet);
            this.AddParm(command, "@brakePressure", DbType.Decimal, obj.BrakePressure);
            this.AddParm(command, "@transmissionAttained", DbType.String, obj.TransmissionAttained);
            this.AddParm(command, "@transmissionSelected", DbType.String, obj.TransmissionSelected);
        }


        /// <summary>
        /// Fills the public insert parameters for one row read from an older database: most columns
        /// are copied from the reader, and columns the source build did not have get fixed values
        /// chosen by currentVersion.Build.
        /// </summary>
        public void AddMigrationSaveParms(SqlCeCommand command, SqlCeDataReader reader, 
                                            Version currentVersion, Version destinationVersion)
        {
            
            this.AddParm(command, "@driverEmployeeId", DbType.String, reader);
            
            this.AddParm(command, "@eobrSerialNumber", DbType.String, reader);
            this.AddParm(command, "@eobrTractorNumber", DbType.String, reader);
            this.AddParm(command, "@eobrTimestamp", DbType.DateTime, reader);
            this.AddParm(command, "@gpsTimestamp", DbType.DateTime, reader);
            this.AddParm(command, "@gpsLatitude", DbType.Decimal, reader);
            this.AddParm(command, "@gpsLongitude", DbType.Decimal, reader);

            this.AddParm(command, "@speedometer", DbType.Decimal, reader);
            this.AddParm(command, "@odometer", DbType.Decimal, reader);
            this.AddParm(command, "@tachometer", DbType.Decimal, reader);

            this.AddParm(command, "@eobrOverallStatus", DbType.Int32, reader);

            // Copying IsSubmitted from the old row keeps rows that were already marked submitted
            // marked after migration.
            this.AddParm(command, "@isSubmitted", DbType.Boolean, reader);

            // Record type is copied only when the source build is above RELEASE_3100, otherwise
            // EngineRecordTypeEnum.Null is stored; a build above RELEASE_3100 but not above
            // RELEASE_3176 keeps its record type yet takes the filler values in the next branch.
            if (currentVersion.Build > ReleaseVersions.RELEASE_3100)
            {
                this.AddParm(command, "@recordType", DbType.Int32, reader);
            }
            else
            {
                this.AddParm(command, "@recordType", DbType.Int32, (int)EngineRecordTypeEnum.Null);
             }

            // The seven fuel, cruise control, brake and transmission columns are copied only from
            // builds above RELEASE_3176.
            if (currentVersion.Build > ReleaseVersions.RELEASE_3176)
            {
                this.AddParm(command, "@fuelEconomyAverage", DbType.Decimal, reader);
                this.AddParm(command, "@fuelEconomyInstant", DbType.Decimal, reader);
                this.AddParm(command, "@fuelUseTotal", DbType.Decimal, reader);
                this.AddParm(command, "@cruiseControlSet", DbType.Boolean, reader);
                this.AddParm(command, "@brakePressure", DbType.Decimal, reader);
                this.AddParm(command, "@transmissionAttained", DbType.String, reader);
                this.AddParm(command, "@transmissionSelected", DbType.String, reader);
            }
            else
            {
                // add filler values out release 3176
                this.AddParm(command, "@fuelEconomyAverage", DbType.Decimal, Constants.DATA_VALUE_NA);
                // Numeric columns get Constants.DATA_VALUE_NA, cruise control false and the
                // transmission strings empty, so every parameter named in the public insert is
                // bound whichever branch runs.
                this.AddParm(command, "@fuelEconomyInstant", DbType.Decimal, Constants.DATA_VALUE_NA);
                this.AddParm(command, "@fuelUseTotal", DbType.Decimal, Constants.DATA_VALUE_NA);
                this.AddParm(command, "@cruiseControlSet", DbType.Boolean, false);
                this.AddParm(command, "@brakePressure", DbType.Decimal, Constants.DATA_VALUE_NA);
                this.AddParm(command, "@transmissionAttained", DbType.String, string.Empty);
                this.AddParm(command, "@transmissionSelected", DbType.String, string.Empty);
            }
        }

        /// <summary>
        /// Retrieve the most recent engine record for a given tractor.
        /// </summary>
        /// <returns></returns>
        public EngineRecord FetchMostRecentEngineRecord()
        {
            // Stays null when no row matches or when HandleException returns after an error.
            EngineRecord EngineRecord = null;

            SqlCeCommand command = null;
            try
            {
                command = CreateCommand();

                command.CommandText = SQL_SELECT_MOSTRECENT_COMMAND;

                // The serial number comes from the constructor, so this fetch selects a unit only
                // on an instance created with EngineRecordPersist(string).
                this.AddSelectParms(command);

                EngineRecord = this.ExecuteFetch(command);
            }
            catch (SqlCeException sqlEx)
            {
                HandleException(sqlEx, command);
            }
            catch (Exception e)
            {
                HandleException(e, command);
            }
            finally
            {
                CloseCommand(command);
            }
            return EngineRecord;

        }


        #region Required Properties

        /// <summary>
        /// Command texts supplied to PersistBase; InsertCommand and UpdateCommand both set
        /// IsSubmitted to 0, while PublicInsertCommand takes it as a parameter.
        /// </summary>
        public override string PublicInsertCommand
        {
            get { return SQL_PUBLICINSERT_COMMAND; }
        }
        protected override string SelectPrimaryKeyCommand
        {
            get { return SQL_SELECT_PRIMARYKEY_COMMAND; }
        }
        protected override string InsertCommand
        {
            get { return SQL_INSERT_COMMAND; }
        }
        protected override string UpdateCommand
        {
            get { return SQL_UPDATE_COMMAND; }
        }

        protected override string PurgeCommand
        {
            get { return SQL_PURGE_COMMAND; }
        }
        #endregion

    }
}
