/*
 * Reads and writes company settings in the local SQL Server Compact Company table, mapping each
 * row to a CompanyConfigSettings through the PersistBase hooks. Fetch loads the row flagged
 * IsActivated. Saves run the shared insert or update commands with parameters filled by
 * AddSaveParms, and both commands set IsActivated to 1. FetchPrimaryKey finds a row's key by
 * company name. The daily log start time is stored as an hhmm integer, and AddMigrationSaveParms
 * copies rows from an older schema, filling columns that schema lacks.
 */
using System;
using System.Data;
using System.Data.SqlServerCe;

using QUADETOR.Shared.ProxyData;
using QUADETOR.UI.Controller.Share;
using QUADETOR.UI.Controller.Utility;
using QUADETOR.UI.Controller.Configuration;

namespace QUADETOR.UI.Controller.DataAccess.DB
{
    /// <summary>
    /// persistence method for DmoCompanyName and DmoUsername
    /// </summary>
    class CompanyPersist : PersistBase<CompanyConfigSettings>
    {

        #region - SQL commands -

        private const string SQL_SELECT_COMMAND = "select * from Company where Key=@key";
        /// <summary>
        /// Selects every row flagged as activated. The update and insert both set this flag to 1,
        /// so DeactivateAll has to run first if only the newly saved company should stay active.
        /// </summary>
        private const string SQL_SELECTACTIVED_COMMAND = "select * from Company where IsActivated=1";
        private const string SQL_SELECT_PRIMARYKEY_COMMAND = "select [Key] from Company where CompanyName=@companyName";
        private const string SQL_UPDATE_COMMAND = "update Company set ActivationCode=@activationCode, " +
            " CompanyName=@companyName, " +
            " Username=@userName, " +
            " Password=@password, " +
            " DailyLogStartTime=@dailyLogStartTime, " +
            " LogPurgeDayCount=@logPurgeDayCount, " +
            " EobrDiscoveryPasskey=@eobrDiscoveryPasskey, " +
            " EobrCommunicationMode=@eobrCommunicationMode, " +
            " EobrSleepModeMinutes=@eobrSleepModeMinutes, " +
            " EobrCollectionRateSeconds=@eobrCollectionRateSeconds, " +
            " AllowDriversCompleteDVIR=@allowDriversCompleteDVIR, " +
            " GeneratePreTripDVIRWithDefectAlert=@generatePreTripDVIRWithDefectAlert, " +
            " IsActivated = 1 " +
            " where [Key]=@key";
        /// <summary>
        /// Has no where clause, so it clears the activation flag on every company row.
        /// </summary>
        private const string SQL_DEACTIVATEALL_COMMAND = "update Company set IsActivated=0 ";

        /// <summary>
        /// IsActivated is hard-coded to 1 in the values list. Every other value comes from a
        /// parameter that AddSaveParms or AddMigrationSaveParms adds.
        /// </summary>
        private const string SQL_INSERT_COMMAND = "insert into Company(" +
            "  ActivationCode, " +
            "  CompanyName, " +
            "  Username, " +
            "  Password, " +
            "  DailyLogStartTime, " +
            "  LogPurgeDayCount, " +
            "  IsActivated, " +
            "  EobrDiscoveryPasskey, " +
            "  EobrCommunicationMode, " +
            "  EobrSleepModeMinutes, " +
            "  EobrCollectionRateSeconds, " +
            "  AllowDriversCompleteDVIR, " +
            "  GeneratePreTripDVIRWithDefectAlert, " +
            "  ActivationDate " +   
            "   " +
            ") values(" +
            "  @activationCode, " +
            "  @companyName, " +
            "  @userName, " +
            "  @password, " +
            "  @dailyLogStartTime, " +
            "  @logPurgeDayCount, " +
            "  1, " +
            "  @eobrDiscoveryPasskey, " +
            "  @eobrCommunicationMode, " +
            "  @eobrSleepModeMinutes, " +
            "  @eobrCollectionRateSeconds, " +
            "  @allowDriversCompleteDVIR, " +
            "  @GeneratePreTripDVIRWithDefectAlert, " +
            "  @activationDate " +
            "  " +
            ") ";


        #endregion

        #region - ctor and static methods -

        
        /// <summary>
        /// ctor
        /// </summary>
        public CompanyPersist()
        {
        }


        /// <summary>
        /// fetch settings for the activated company
        /// </summary>
        public CompanyConfigSettings Fetch()
        {
            // Stays null if ExecuteFetch is never reached, for example when HandleException
            // returns after an error instead of rethrowing.
            CompanyConfigSettings returnObject = null;
            SqlCeCommand command = null;
            try
            {
                // Binds no parameters because the activated-row query has none.
                command = CreateCommand();
                command.CommandText = SQL_SELECTACTIVED_COMMAND;
                returnObject = ExecuteFetch(command);
            }
            catch (SqlCeException sqlEx)
            {
                HandleException(sqlEx, command);
            }
            catch (Exception ex)
            {
                HandleException(ex, command);
            }
            finally
            {
                // Runs on every path, so the command is closed even after an exception.
                CloseCommand(command);
            }

            return returnObject;
        }

        public void DeactivateAll()
        {
            SqlCeCommand command = null;
            try
            {
                command = CreateCommand();
                command.CommandText = SQL_DEACTIVATEALL_COMMAND;
                // Clears the flag on all rows in one statement. Call this before saving a company
                // that should become the only active one.
                ExecuteUpdate(command);
            }
            catch (SqlCeException sqlEx)
            {
                HandleException(sqlEx, command);
            }
            catch (Exception ex)
            {
                HandleException(ex, command);
            }
            finally
            {
                CloseCommand(command);
            }
        }

        #endregion

        #region - instance overrides -

        protected override CompanyConfigSettings CreateEntityFrom(SqlCeDataReader reader)
        {
            // The base class creates the entity first. Each column is then read with its own
            // fallback: key -1, purge days 10, communication mode 3, sleep minutes -1, collection
            // rate 1.
            CompanyConfigSettings returnObject = base.CreateEntityFrom(reader);

            returnObject.PrimaryKey = ReadValue(reader, "key", -1);
            returnObject.DmoCompanyName = ReadValue(reader, "companyName", (string)null);
            returnObject.DmoUsername = ReadValue(reader, "userName", (string)null);
            returnObject.DmoPasswordEncrypt = ReadValue(reader, "password", (string)null);

            // The value is hhmm packed into an int. A stored -1 means no start time, and
            // DailyLogStartTime is then left as it was.
            int storedTime = ReadValue(reader, "dailyLogStartTime", -1);
            if (storedTime >= 0)
            {
                int storedHour = 0;
                int storedMinute = 0;

                // Values under 100 hold only minutes. For example, 30 gives hour 0 and minute 30,
                // while 745 gives hour 7 and minute 45 (745 - 700).
                if (storedTime >= 100)
                {                    
                    // usually the integer value is actually saved as 4 digits, such as 0745.  So the hour value is 07
                    storedHour = storedTime / 100;
                }
                storedMinute = storedTime - (storedHour * 100);

                returnObject.DailyLogStartTime = new TimeSpan(storedHour, storedMinute, 0);
            }            

            returnObject.LogPurgeDayCount = ReadValue(reader, "logPurgeDayCount", 10);

            returnObject.EobrDiscoveryPasskey = ReadValue(reader, "eobrDiscoveryPasskey", (string) null);
            // The stored integer is cast straight to the enum, and missing values fall back to 3.
            returnObject.EobrCommunicationMode = (EobrCommunicationModeEnum) ReadValue(reader, "eobrCommunicationMode", 3);
            returnObject.EobrSleepModeMinutes = ReadValue(reader, "eobrSleepModeMinutes", -1);
            returnObject.EobrDataCollectionRateSeconds = ReadValue(reader, "eobrCollectionRateSeconds", 1);

            // Rows with 13 or fewer columns do not carry the DVIR flags or the activation code.
            // Those three properties then keep whatever the base entity set.
            if (reader.FieldCount > 13)
            { 
                returnObject.AllowDriversCompleteDVIR = ReadValue(reader, "allowDriversCompleteDVIR", true);
                returnObject.GeneratePreTripDVIRWithDefectAlert = ReadValue(reader, "generatePreTripDVIRWithDefectAlert", true);
                returnObject.ActivationCode = ReadValue(reader, "activationCode", (string)null);
            }

            return returnObject;
        }

        protected override void AddSelectParms(SqlCeCommand command)
        {
            // Binds the current user's employee id as @key.
            AddParm(command, "@key", DbType.String, CurrentUser.Credentials.EmployeeId);
        }

        protected override void AddSaveParms(SqlCeCommand command, CompanyConfigSettings obj)
        {
            base.AddSaveParms(command, obj);

            AddParm(command, "@companyName", DbType.String, obj.DmoCompanyName);
            AddParm(command, "@activationCode", DbType.String, obj.ActivationCode);
            AddParm(command, "@userName", DbType.String, obj.DmoUsername);
            AddParm(command, "@password", DbType.String, obj.DmoPasswordEncrypt);

            // -1 is written when no start time is set, shown by TimeSpan.MinValue, and
            // CreateEntityFrom reads -1 back as unset.
            int dailyLogStartTime = -1;

            if (obj.DailyLogStartTime != TimeSpan.MinValue)
            {            
                int storedHour = obj.DailyLogStartTime.Hours;                
                int storedMinute = obj.DailyLogStartTime.Minutes;

                // Packs the time as hhmm. For example, 7:45 becomes 7*100+45 = 745. Days in the
                // TimeSpan are dropped.
                dailyLogStartTime = (storedHour * 100) + storedMinute;
            }

            AddParm(command, "@dailyLogStartTime", DbType.Int32, dailyLogStartTime);
            AddParm(command, "@logPurgeDayCount", DbType.Int32, obj.LogPurgeDayCount);
            
            AddParm(command, "@eobrDiscoveryPasskey", DbType.String, obj.EobrDiscoveryPasskey);
            AddParm(command, "@eobrCommunicationMode", DbType.Int32, obj.EobrCommunicationMode);
            AddParm(command, "@eobrSleepModeMinutes", DbType.Int32, obj.EobrSleepModeMinutes);
            AddParm(command, "@eobrCollectionRateSeconds", DbType.Int32, obj.EobrDataCollectionRateSeconds);

            // ActivationDate is always stamped with the local current time. Only the insert
            // command uses it.
            AddParm(command, "@activationDate", DbType.DateTime, DateTime.Now);
            
            AddParm(command, "@allowDriversCompleteDVIR", DbType.Boolean, obj.AllowDriversCompleteDVIR);
            AddParm(command, "@generatePreTripDVIRWithDefectAlert", DbType.Boolean, obj.GeneratePreTripDVIRWithDefectAlert);

        }     

        
        /// <summary>
        /// Used for database migrations
        /// </summary>       
        public void AddMigrationSaveParms(SqlCeCommand command, SqlCeDataReader reader, Version currentVersion
            , Version destinationVersion)
        {

            // Each call copies the named column's value from the old row in the reader into the
            // new command.
            AddParm(command, "companyName", DbType.String, reader);
            AddParm(command, "activationCode", DbType.String, reader);
            AddParm(command, "userName", DbType.String, reader);
            AddParm(command, "password", DbType.String, reader);
            AddParm(command, "dailyLogStartTime", DbType.Int32, reader);
            AddParm(command, "logPurgeDayCount", DbType.Int32, reader);            
            AddParm(command, "eobrDiscoveryPasskey", DbType.String, reader);
            AddParm(command, "eobrCommunicationMode", DbType.Int32, reader);
            AddParm(command, "eobrSleepModeMinutes", DbType.Int32, reader);
            AddParm(command, "eobrCollectionRateSeconds", DbType.Int32, reader);

            
            // Older builds get the current local time as the activation date. For example, build
            // 2988 takes DateTime.Now, and build 2989 copies the stored date.
            if (currentVersion.Build > 2988)
            {
                // pre 2988 didnt have this setting
                AddParm(command, "activationDate", DbType.DateTime, reader);                
            }
            else
            {
                AddParm(command, "@activationDate", DbType.DateTime, DateTime.Now);
            }

            // Builds at or below 4268 get true for both DVIR flags. Later builds copy their stored
            // values.
            if (currentVersion.Build > 4268)
            {
                AddParm(command, "allowDriversCompleteDVIR", DbType.Boolean, reader);
                AddParm(command, "generatePreTripDVIRWithDefectAlert", DbType.Boolean, reader);
            }
            else
            {
                AddParm(command, "allowDriversCompleteDVIR", DbType.Boolean, true);
                AddParm(command, "generatePreTripDVIRWithDefectAlert", DbType.Boolean, true);
            }
        }

        /// <summary>
        /// minimal primary key retrieval required for updates.
        /// </summary>
        /// <param name="companyName"></param>
        /// <returns></returns>
        public int FetchPrimaryKey(string companyName)
        {
            SqlCeCommand command = null;
            // Returned unchanged if GetScalar is not reached or throws before assigning its out
            // value.
            int returnObject = -1;
            try
            {
                command = CreateCommand();
                AddParm(command, "@companyName", DbType.String, companyName);
                // Uses SelectPrimaryKeyCommand, so a subclass can swap the query while keeping the
                // parameter name @companyName.
                GetScalar(command, SelectPrimaryKeyCommand, out returnObject);
            }
            catch (SqlCeException sqlEx)
            {
                HandleException(sqlEx, command);
            }
            catch (Exception ex)
            {
                HandleException(ex, command);
            }
            finally
            {
                CloseCommand(command);
            }

            return returnObject;
        }
        #endregion

        #region The following commands are public for unit tests only (and thus have no proper property names)
        /// <summary>
        /// Exposes the insert SQL so tests can check its text.
        /// </summary>
        public override string PublicInsertCommand
        {
            get { return SQL_INSERT_COMMAND; }
        }

        public string PublicSelectPrimaryKeyCommand
        {
            get { return SQL_SELECT_PRIMARYKEY_COMMAND; }
        }

        /// <summary>
        /// The query PersistBase and FetchPrimaryKey use to find a row's key by company name.
        /// </summary>
        protected override string SelectPrimaryKeyCommand
        {
            get { return SQL_SELECT_PRIMARYKEY_COMMAND; }
        }

        protected override string InsertCommand
        {
            get { return SQL_INSERT_COMMAND; }
        }

        /// <summary>
        /// PersistBase uses this when saving an entity that already has a key.
        /// </summary>
        protected override string UpdateCommand
        {
            get { return SQL_UPDATE_COMMAND; }
        }

        #endregion
    }


}
