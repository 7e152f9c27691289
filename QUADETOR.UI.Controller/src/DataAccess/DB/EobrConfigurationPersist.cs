/*
 * Stores and loads EobrConfiguration rows in the local SQL Server Compact table EobrDevice. It
 * does this by supplying SQL text, parameter binding and row mapping to the shared PersistBase
 * machinery. Reads come back through CreateEntityFrom. Single-row select uses the serial number
 * given at construction, while the list fetches use no parameters. Submission tracking rests on
 * the IsSubmitted column: a normal insert or update writes 0, and MarkAsSubmitted sets it to 1 by
 * key, so FetchAllUnsubmitted returns rows changed since they were last marked.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;

using QUADETOR.Shared.ProxyData;

namespace QUADETOR.UI.Controller.DataAccess.DB
{
    internal class EobrConfigurationPersist : PersistBase<EobrConfiguration>
    {       
        #region Private fields and construction
        private const string SQL_SELECT_COMMAND = @"select * from [EobrDevice] where SerialNumber=@SerialNumber";

        private const string SQL_SELECT_PRIMARYKEY_COMMAND = @"select [Key] from [EobrDevice] where SerialNumber=@SerialNumber";

        /// <summary>
        /// Ordered by serial number so callers get a stable order, unlike the fetch-all query,
        /// which has no order by clause.
        /// </summary>
        private const string SQL_SELECT_UNSUBMITTED_COMMAND = @"select * from [EobrDevice] where IsSubmitted=0 order by SerialNumber";

        private const string SQL_SELECT_FETCHALL_COMMAND = @"select * from [EobrDevice]";
        
        /// <summary>
        /// Resets IsSubmitted to 0 on every update, so an edited row that was already marked shows
        /// up again in FetchAllUnsubmitted.
        /// </summary>
        private const string SQL_UPDATE_COMMAND = @"update [EobrDevice] set SerialNumber=@SerialNumber,  TractorNumber=@TractorNumber,  DatabusType=@DatabusType,  SleepModeMinutes=@SleepModeMinutes,  DataCollectionRate=@DataCollectionRate,  FirmwareVersion=@FirmwareVersion,  DiscoveryPasskey=@DiscoveryPasskey,  OdometerCalibrationDate=@OdometerCalibrationDate,  EobrOdometer=@EobrOdometer,  DashboardOdometer=@DashboardOdometer,  SpeedometerThreshold=@SpeedometerThreshold,  TachometerThreshold=@TachometerThreshold,  HardBrakeThreshold=@HardBrakeThreshold,  IsSubmitted=0  where [Key]=@key";
        
        private const string SQL_UPDATE_SUBMITTED_COMMAND = @"update [EobrDevice] set IsSubmitted=1  where [Key]=@key";

        private const string SQL_INSERT_COMMAND = @"insert into [EobrDevice]( SerialNumber,  TractorNumber,  DatabusType,  SleepModeMinutes,  DataCollectionRate,  FirmwareVersion,  DiscoveryPasskey,  OdometerCalibrationDate,  EobrOdometer,  DashboardOdometer,  SpeedometerThreshold,  TachometerThreshold,  HardBrakeThreshold,  IsSubmitted) values( @SerialNumber,  @TractorNumber,  @DatabusType,  @SleepModeMinutes,  @DataCollectionRate,  @FirmwareVersion,  @DiscoveryPasskey,  @OdometerCalibrationDate,  @EobrOdometer,  @DashboardOdometer,  @SpeedometerThreshold,  @TachometerThreshold,  @HardBrakeThreshold, 0) ";
        
        private const string SQL_PUBLICINSERT_COMMAND = @"insert into [EobrDevice](  SerialNumber,  TractorNumber,  DatabusType,  SleepModeMinutes,  DataCollectionRate,  FirmwareVersion,  DiscoveryPasskey,  OdometerCalibrationDate,  EobrOdometer,  DashboardOdometer,  SpeedometerThreshold,  TachometerThreshold,  HardBrakeThreshold,  IsSubmitted) values( @SerialNumber,  @TractorNumber,  @DatabusType,  @SleepModeMinutes,  @DataCollectionRate,  @FirmwareVersion,  @DiscoveryPasskey,  @OdometerCalibrationDate,  @EobrOdometer,  @DashboardOdometer,  @SpeedometerThreshold,  @TachometerThreshold,  @HardBrakeThreshold,  @isSubmitted) ";
            
        /// <summary>
        /// Leaves EobrSerialNumber null, so the serial-number select would bind a null parameter;
        /// this form suits the list fetches and MarkAsSubmitted.
        /// </summary>
        public EobrConfigurationPersist()
        {  
        }

        public EobrConfigurationPersist(string eobrSerialNbr)
        {
            EobrSerialNumber = eobrSerialNbr;
        }
        #endregion

        #region Public properties
        /// <summary>
        /// Private despite the region name, and set only by the one-argument constructor.
        /// </summary>
        string EobrSerialNumber { get; set; }
        #endregion
        
        #region Public methods and operators

        /// <summary>
        /// Fetches all EOBR configurations that have not been submitted.
        /// </summary>
        /// <returns>Fetched object</returns>
        public List<EobrConfiguration> FetchAllUnsubmitted()
        {
            // Stays null if an exception is caught and HandleException returns normally, so
            // callers must allow for a null result as well as an empty list.
            List<EobrConfiguration> eobrConfigList = null;

            SqlCeCommand command = null;

            try
            {
                command = CreateCommand();

                command.CommandText = SQL_SELECT_UNSUBMITTED_COMMAND;

                eobrConfigList = ExecuteFetchList(command);
            }
            catch (SqlCeException e)
            {
                HandleException(e, command);
            }
            catch (Exception e)
            {
                HandleException(e, command);
            }
            finally
            {
                // Runs on success and failure alike; command may still be null here if
                // CreateCommand threw.
                CloseCommand(command);
            }

            return eobrConfigList;
        }

        /// <summary>
        /// Fetches all EOBR configurations.
        /// </summary>
        /// <returns>List<EobrConfiguration></returns>
        public List<EobrConfiguration> FetchAll()
        {
            // Same null-on-failure behaviour as FetchAllUnsubmitted.
            List<EobrConfiguration> eobrConfigList = null;

            SqlCeCommand command = null;

            try
            {
                command = CreateCommand();

                command.CommandText = SQL_SELECT_FETCHALL_COMMAND;

                eobrConfigList = ExecuteFetchList(command);
            }
            catch (SqlCeException e)
            {
                HandleException(e, command);
            }
            catch (Exception e)
            {
                HandleException(e, command);
            }
            finally
            {
                CloseCommand(command);
            }

            return eobrConfigList;
        }

        /// <summary>
        /// Plural operation to mark all entities as having been delivered
        /// </summary>
        public void MarkAsSubmitted(List<EobrConfiguration> eobrConfigList)
        {
            // Each entry is updated by its own command, so if one update fails, the ones before it
            // stay marked.
            foreach (var eobrConfig in eobrConfigList)
            {
                this.MarkAsSubmitted(eobrConfig);
            }
        }
        
            /// <summary>
        /// Singular operation to mark an entity as having been delivered
        /// </summary>
        public void MarkAsSubmitted(EobrConfiguration eobrConfig)
        {
            SqlCeCommand command = null;
            try
            {
                command = CreateCommand();

                // Calls the base version instead of this class's override on purpose, so the
                // thirteen column parameters are not added; the submitted-update text references
                // only @key.
                base.AddSaveParms(command, eobrConfig);

                command.CommandText = SQL_UPDATE_SUBMITTED_COMMAND;

                ExecuteUpdate(command);

            }
            catch (SqlCeException e)
            {
                HandleException(e, command);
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

        #endregion

        #region Protected and Private helper methods

        /// <summary>
        /// Starts from the base entity and then copies each column. The cast on null picks the
        /// string overload of ReadValue, and the literal types 0, 0.0M and DateTime.MinValue pick
        /// the int, decimal and date overloads.
        /// </summary>
        protected override EobrConfiguration CreateEntityFrom(SqlCeDataReader reader)
        {
            EobrConfiguration eobrConfig = base.CreateEntityFrom(reader);

            // The key column is read with -1 as its fallback value, while the other numeric fields
            // use 0.
            eobrConfig.PrimaryKey = ReadValue(reader, "key", -1);
            eobrConfig.SerialNumber = ReadValue(reader, "SerialNumber", (string)null);
            eobrConfig.TractorNumber = ReadValue(reader, "TractorNumber", (string)null);
            // The column is read as an int and cast to the enum, with 0 as its fallback value.
            eobrConfig.DatabusType =(DatabusTypeEnum)ReadValue(reader, "DatabusType", 0);
            eobrConfig.SleepModeMinutes =ReadValue(reader, "SleepModeMinutes", 0);
            eobrConfig.DataCollectionRate =ReadValue(reader, "DataCollectionRate", 0);
            eobrConfig.DiscoveryPasskey = ReadValue(reader, "DiscoveryPasskey", (string)null);
            eobrConfig.FirmwareVersion = ReadValue(reader, "FirmwareVersion", (string)null);
            eobrConfig.OdometerCalibrationDate = ReadValue(reader, "OdometerCalibrationDate", DateTime.MinValue);
            eobrConfig.EobrOdometer= ReadValue(reader, "EobrOdometer", 0.0M);
            eobrConfig.DashboardOdometer = ReadValue(reader, "DashboardOdometer", 0.0M);
            eobrConfig.SpeedometerThreshold = ReadValue(reader, "SpeedometerThreshold", 0.0M);
            eobrConfig.TachometerThreshold = ReadValue(reader, "TachometerThreshold", 0.0M);
            eobrConfig.HardBrakeThreshold = ReadValue(reader, "HardBrakeThreshold", 0.0M);
            return eobrConfig;
        }

        protected override void AddSelectParms(SqlCeCommand command)
        {
            // Binds the serial number from the constructor for SelectCommand and
            // SelectPrimaryKeyCommand, both of which filter on @SerialNumber.
            AddParm(command, "@SerialNumber", System.Data.DbType.String, EobrSerialNumber);
        }

        protected override void AddSaveParms(SqlCeCommand command, EobrConfiguration obj)
        {
            // The base parameters are added first; the update text's @key is not among the
            // thirteen parameters added here.
            base.AddSaveParms(command, obj);
            AddParm(command, "@SerialNumber", System.Data.DbType.String, obj.SerialNumber);
            AddParm(command, "@TractorNumber", System.Data.DbType.String, obj.TractorNumber);
            // The enum is passed as the value, with the parameter typed Int32, matching the int
            // read back in CreateEntityFrom.
            AddParm(command, "@DatabusType", System.Data.DbType.Int32, obj.DatabusType);
            AddParm(command, "@SleepModeMinutes", System.Data.DbType.Int32, obj.SleepModeMinutes);
            AddParm(command, "@DataCollectionRate", System.Data.DbType.Int32, obj.DataCollectionRate);
            AddParm(command, "@DiscoveryPasskey",  System.Data.DbType.String, obj.DiscoveryPasskey);
            AddParm(command, "@FirmwareVersion", System.Data.DbType.String, obj.FirmwareVersion);            
            AddParm(command, "@OdometerCalibrationDate", System.Data.DbType.DateTime, obj.OdometerCalibrationDate);
            AddParm(command, "@EobrOdometer", System.Data.DbType.Decimal, obj.EobrOdometer);
            AddParm(command, "@DashboardOdometer", System.Data.DbType.Decimal, obj.DashboardOdometer);
            AddParm(command, "@SpeedometerThreshold", System.Data.DbType.Decimal, obj.SpeedometerThreshold);
            AddParm(command, "@TachometerThreshold", System.Data.DbType.Decimal, obj.TachometerThreshold);
            AddParm(command, "@HardBrakeThreshold", System.Data.DbType.Decimal, obj.HardBrakeThreshold);
        }
        public void AddMigrationSaveParms(SqlCeCommand command, SqlCeDataReader reader, Version currentVersion, Version destinationVersion)
        {
                    AddParm(command, "@SerialNumber", System.Data.DbType.String, reader);
                    AddParm(command, "@TractorNumber", System.Data.DbType.String, reader);
                    AddParm(command, "@DatabusType", System.Data.DbType.Int32, reader);
                    AddParm(command, "@SleepModeMinutes", System.Data.DbType.Int32, reader);
                    AddParm(command, "@DataCollectionRate", System.Data.DbType.Int32, reader);
                    AddParm(command, "@DiscoveryPasskey",  System.Data.DbType.String, reader);
                    AddParm(command, "@FirmwareVersion", System.Data.DbType.String, reader);         
                    AddParm(command, "@OdometerCalibrationDate", System.Data.DbType.DateTime, reader);
                    AddParm(command, "@EobrOdometer", System.Data.DbType.Decimal, reader);
                    AddParm(command, "@DashboardOdometer", System.Data.DbType.Decimal, reader);
                    AddParm(command, "@SpeedometerThreshold", System.Data.DbType.Decimal, reader);
                    AddParm(command, "@TachometerThreshold", System.Data.DbType.Decimal, reader);
                    AddParm(command, "@HardBrakeThreshold", System.Data.DbType.Decimal, reader);
                    // Carries the row's existing IsSubmitted value, so a migrated row keeps its
                    // submitted state.
                    AddParm(command, "@isSubmitted", System.Data.DbType.Boolean, reader);
        }
        
        /// <summary>
        /// Public, unlike the other command properties, so code outside this class can run the
        /// insert that takes IsSubmitted from a parameter.
        /// </summary>
        public override string PublicInsertCommand
        {
            get { return SQL_PUBLICINSERT_COMMAND; }
        }        

        protected override string SelectCommand
        {
            get { return SQL_SELECT_COMMAND; }
        }

        /// <summary>
        /// Shares AddSelectParms with SelectCommand, since both filter on the same serial number.
        /// </summary>
        protected override string SelectPrimaryKeyCommand
        {
            get { return SQL_SELECT_PRIMARYKEY_COMMAND; }
        }

        /// <summary>
        /// Inserts with IsSubmitted fixed at 0, so a new row counts as unsubmitted until
        /// MarkAsSubmitted runs.
        /// </summary>
        protected override string InsertCommand
        {
            get { return SQL_INSERT_COMMAND; }
        }

        protected override string UpdateCommand
        {
            get { return SQL_UPDATE_COMMAND; }
        }
        #endregion
    }
}
