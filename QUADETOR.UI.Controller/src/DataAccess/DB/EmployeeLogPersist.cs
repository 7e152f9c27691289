/*
 * Stores and reads EmployeeLog rows in a SQL Server Compact database for one signed-in user. It
 * builds on PersistBase by supplying the SQL text, the parameter binding and the mapping from
 * reader rows to EmployeeLog objects. Most public fetch methods follow one path: create a command,
 * bind @userKey through AddSelectParms plus any extra parameters, execute, then load each log's
 * events, team drivers and two categories of failure reports through other persist classes. Saves
 * bind every column from the log object except the source status, which comes from an instance
 * field, so one instance writes the same status until UpdateLogStatus changes it.
 * AddMigrationSaveParms copies one row from another database into an update command and fills
 * columns with fixed defaults when the source build number is at or below set thresholds.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlServerCe;
using QUADETOR.UI.Controller.Share;

namespace QUADETOR.UI.Controller.DataAccess.DB
{
	/// <summary>
	/// Persist class for EmployeeLog rows, scoped to the user passed to the constructor through the
	/// base class's CurrentUser. Most queries filter by that user's credential primary key, and
	/// saves write the status held in _logSourceStatusEnum rather than a status taken from the log
	/// object.
	/// </summary>
	internal class EmployeeLogPersist : PersistBase<QUADETOR.Shared.ProxyData.EmployeeLog>
	{
		#region constant 

		// SELECT COMMANDS
		private const string SQL_SELECT_COMMAND = "select EmployeeLog.*, [User].EmployeeId from EmployeeLog " +
							  "LEFT JOIN [User] ON EmployeeLog.UserKey = [User].[Key] where UserKey=@userKey";
        /// <summary>
        /// Unlike the other selects, this one has no UserKey filter, so it returns every user's
        /// logs with status 1, oldest LogDate first; the LEFT JOIN keeps logs whose user row is
        /// missing, with a null EmployeeId.
        /// </summary>
        private const string SQL_SELECT_LOCALLOGS_COMMAND = "select EmployeeLog.*, [User].EmployeeId from EmployeeLog " +
                              "LEFT JOIN [User] ON EmployeeLog.UserKey = [User].[Key] " +
							  "where LogSourceStatusEnum=1 order by EmployeeLog.LogDate";
		private const string SQL_SELECT_LOCALLOGS_BYUSER_COMMAND = "select EmployeeLog.*, [User].EmployeeId from EmployeeLog " +
                              "LEFT JOIN [User] ON EmployeeLog.UserKey = [User].[Key] " +
							  "where UserKey=@userKey AND LogSourceStatusEnum=1 order by EmployeeLog.LogDate";
        /// <summary>
        /// Counterpart of the local query for status 3, again limited to the current user and
        /// ordered by LogDate.
        /// </summary>
        private const string SQL_SELECT_SERVERLOGS_BYUSER_COMMAND = "select EmployeeLog.*, [User].EmployeeId from EmployeeLog " +
                              "LEFT JOIN [User] ON EmployeeLog.UserKey = [User].[Key] " +
                              "where UserKey=@userKey AND LogSourceStatusEnum=3 order by EmployeeLog.LogDate";
		/// <summary>
		/// Looks up the current user's logs for one exact LogDate and one status value; callers
		/// read a single entity from the result through ExecuteFetch.
		/// </summary>
		private const string SQL_SELECT_BYDATESTATUS_COMMAND = "select EmployeeLog.*, [User].EmployeeId from EmployeeLog " +
                              "LEFT JOIN [User] ON EmployeeLog.UserKey = [User].[Key] " +
							  "where UserKey=@userKey AND LogDate=@logDate AND LogSourceStatusEnum=@logSourceStatusEnum";
		/// <summary>
		/// Count(1) returns a single integer, so this is run through GetScalar rather than a
		/// reader; it is zero, never null, when nothing matches.
		/// </summary>
		private const string SQL_SELECT_LOGCOUNTBYSTATUS_COMMAND = "select Count(1) from EmployeeLog " +
							  "where UserKey=@userKey AND LogSourceStatusEnum=@logSourceStatusEnum";
		/// <summary>
		/// DISTINCT collapses several logs on the same day, for example a status 1 and a status 3
		/// log both dated the same day, into one date; BETWEEN includes both endpoints.
		/// </summary>
		private const string SQL_SELECT_LOGLISTBETWEENDATES_COMMAND = "select DISTINCT LogDate from EmployeeLog " +
							  "where UserKey=@userKey AND LogSourceStatusEnum in (1,3)" +
							  " AND LogDate BETWEEN @StartDate AND @EndDate ORDER BY LogDate";
        /// <summary>
        /// Finds the key of an already saved log by user, date and status, which is the natural
        /// identity this class uses when a log object has no primary key yet.
        /// </summary>
        private const string SQL_SELECT_PRIMARYKEY_COMMAND = "select [Key] from EmployeeLog where UserKey=@userKey and LogDate=@logDate AND LogSourceStatusEnum=@logSourceStatusEnum";

		// UPDATE COMMANDS
		private const string SQL_UPDATE_COMMAND = "update " +
            "EmployeeLog set LogDate=@logDate, " +
			" TotalLogDistance=@totalLogDistance, " +
			" HasReturnedToLocation=@hasReturnedToLocation, " +
			" DriverType=@driverType, " +
			" Ruleset=@ruleset, " +
			" Timezone=@timezone, " +
			" MobileStartTimestamp=@mobileStartTimestamp, " +
			" MobileEndTimestamp=@mobileEndTimestamp, " +
			" MobileRecordedDistance=@mobileRecordedDistance, " +
			" MobileEOBRIdentifier=@mobileEOBRIdentifier, " +
			" TractorNumbers=@tractorNumbers, " +
			" TrailerNumbers=@trailerNumbers, " +
			" ShipmentInfo=@shipmentInfo, " +
            " LogSourceStatusEnum=@logSourceStatusEnum, " +
            " IsShortHaulExceptionUsed=@isShortHaulExceptionUsed, " +
            " CanadaDeferralType=@canadaDeferralType, " +
            " WeeklyResetStartTimestamp=@weeklyResetStartTimestamp, " +
            " IsWeeklyResetUsed=@isWeeklyResetUsed, " +
            " IsWeeklyResetUsedOverridden=@isWeeklyResetUsedOverridden, " +
            " IsHaulingExplosives=@isHaulingExplosives " +
            " where [Key]=@key";

        private const string SQL_UPDATESTATUS_COMMAND = "update EmployeeLog set LogSourceStatusEnum=@logSourceStatusEnum " +
                                                        " where [Key]=@key";

        // INSERT COMMANDS
        private const string SQL_INSERT_COMMAND = "insert into " +
			"EmployeeLog(" +
			" UserKey," +
            " LogDate," +
			" TotalLogDistance," +
			" HasReturnedToLocation," +
			" DriverType," +
			" Ruleset," +
			" Timezone," +
			" MobileStartTimestamp," +
			" MobileEndTimestamp," +
			" MobileRecordedDistance," +
			" MobileEOBRIdentifier," +
			" TractorNumbers," +
			" TrailerNumbers," +
			" ShipmentInfo," +
            " LogSourceStatusEnum," +
            " IsShortHaulExceptionUsed," +
            " CanadaDeferralType," +
            " WeeklyResetStartTimestamp," +
            " IsWeeklyResetUsed," +
            " IsWeeklyResetUsedOverridden," +
            " IsHaulingExplosives " +
			") " +
			"values" +
			"(" +
			"@userKey, " +
			"@logDate, " +
            "@totalLogDistance, " +
            "@hasReturnedToLocation, " +
            "@driverType, " +
            "@ruleset, " +
            "@timezone, " +
			"@mobileStartTimestamp, " +
            "@mobileEndTimestamp, " +
            "@mobileRecordedDistance, " +
			"@mobileEOBRIdentifier, " +
			"@tractorNumbers, " +
			"@trailerNumbers, " +
			"@shipmentInfo, " +
            "@logSourceStatusEnum, " +
            "@isShortHaulExceptionUsed, " +
            "@canadaDeferralType, " +
            "@weeklyResetStartTimestamp, " +
            "@isWeeklyResetUsed, " +
            "@isWeeklyResetUsedOverridden, " +
            "@isHaulingExplosives " +
            ") ";


		/// <summary>
		/// The {0} placeholder sits inside IN, so this text must be formatted with a
		/// comma-separated list of keys before it can run; it cannot be executed as is.
		/// </summary>
		private const string SQL_DELETE_COMMAND = "delete from EmployeeLog where [Key] IN ({0}) ";
		/// <summary>
		/// Deletes every log of the current user regardless of status or date.
		/// </summary>
		private const string SQL_DELETEBYUSER_COMMAND = "delete from EmployeeLog where [UserKey]=@userKey";
		private const string SQL_PURGE_COMMAND = "delete from EmployeeLog where logDate < @cutoffDate ";

        private const string SQL_SELECT_WEEKLYRESET_COMMAND = "select * from EmployeeLog LEFT JOIN [User] ON EmployeeLog.UserKey = [User].[Key]" + 
                                                                " where [UserKey]=@userKey" +
                                                                " AND LogSourceStatusEnum in (1,3)" +
                                                                " AND WeeklyResetStartTimestamp IN" +
                                                                " (select MAX(el.[WeeklyResetStartTimestamp]) from EmployeeLog el where el.[UserKey]=@userKey" +
                                                                " AND el.LogDate BETWEEN @startingLogDate AND @endingLogDate" +
                                                                " and el.[WeeklyResetStartTimestamp] < @middleLogDate" +
                                                                " AND LogSourceStatusEnum in (1,3))";

        /// <summary>
        /// Exact match on the reset timestamp with no status filter, so logs of any status that
        /// share one reset start are returned together.
        /// </summary>
        private const string SQL_SELECT_LOGSBYWEEKLYRESET_COMMAND = "select * from EmployeeLog where [UserKey]=@userKey" +
                                                                        " AND WeeklyResetStartTimestamp = @weeklyResetStartTimestamp";

        private const string SQL_SELECT_PREVIOUSWEEKLYRESET_COMMAND = "select MAX(WeeklyResetStartTimestamp) from EmployeeLog where [UserKey]=@userKey" +
                                                                      " AND LogSourceStatusEnum in (1,3)" +
                                                                      " AND LogDate < @logDate AND WeeklyResetStartTimestamp IS NOT NULL AND IsWeeklyResetUsed=1";

        /// <summary>
        /// Latest reset start across all of the user's status 1 or 3 logs, with no date bound and
        /// no IsWeeklyResetUsed check, unlike the previous-reset query.
        /// </summary>
        private const string SQL_SELECT_MOSTRECENTWEEKLYRESET_COMMAND = "select MAX(WeeklyResetStartTimestamp) from EmployeeLog where [UserKey]=@userKey" +
                                                                      " AND LogSourceStatusEnum in (1,3)";
        #endregion

		#region data 

        private LogSourceStatusEnum _logSourceStatusEnum;

        #endregion

		#region constructors 

		/// <summary>
		/// With this constructor, saves write LocalUnsubmitted as the source status.
		/// </summary>
		public EmployeeLogPersist(QUADETOR.UI.Controller.Share.User user)
			: base(user)
		{
			// Default status used when the caller supplies none.
			_logSourceStatusEnum = LogSourceStatusEnum.LocalUnsubmitted;
		}

        /// <summary>
        /// Runs the one-argument constructor first through this(user), then replaces its default
        /// status with the caller's value.
        /// </summary>
        public EmployeeLogPersist(QUADETOR.UI.Controller.Share.User user, LogSourceStatusEnum logSourceStatusEnum)
			: this(user)
		{
            _logSourceStatusEnum = logSourceStatusEnum;
		}

		#endregion

		#region public 


		/// <summary>
		/// Returns the current user's status 1 logs in date order, each filled with its events,
		/// team drivers and failure reports; the list stays empty if nothing matches.
		/// </summary>
		public List<QUADETOR.Shared.ProxyData.EmployeeLog> FetchLocalLogsForUser()
		{
			// Pre-created so the method returns an empty list rather than null when the fetch
			// fails and HandleException returns normally.
			List<QUADETOR.Shared.ProxyData.EmployeeLog> listLogs = new List<QUADETOR.Shared.ProxyData.EmployeeLog>();

			SqlCeCommand cmd = null;

			try
			{
				cmd = CreateCommand();
				cmd.CommandText = SQL_SELECT_LOCALLOGS_BYUSER_COMMAND;

				// Binds @userKey, which this query's WHERE clause needs.
				this.AddSelectParms(cmd);

				listLogs = this.ExecuteFetchList(cmd);

				// Runs after the fetch so each log gets its related child records; it issues four
				// further queries per log.
				this.GetRelatedData(listLogs);
			}
			catch (SqlCeException ex)
			{
				// Both catch blocks pass the failed command along so HandleException can report
				// it; the finally block closes the command in every case.
				this.HandleException(ex, cmd);
			}
			catch (Exception ex)
			{
				this.HandleException(ex, cmd);
			}
			finally
			{
				this.CloseCommand(cmd);
			}

			return listLogs;
		}

		/// <summary>
		/// Same flow as FetchLocalLogsForUser, but the query selects status 3 logs.
		/// </summary>
		public List<QUADETOR.Shared.ProxyData.EmployeeLog> FetchServerLogsForUser()
		{
			List<QUADETOR.Shared.ProxyData.EmployeeLog> listLogs = new List<QUADETOR.Shared.ProxyData.EmployeeLog>();

			SqlCeCommand cmd = null;

			try
			{
				cmd = CreateCommand();
				cmd.CommandText = SQL_SELECT_SERVERLOGS_BYUSER_COMMAND;

				this.AddSelectParms(cmd);

				listLogs = this.ExecuteFetchList(cmd);

				this.GetRelatedData(listLogs);
			}
			catch (SqlCeException ex)
			{
				this.HandleException(ex, cmd);
			}
			catch (Exception ex)
			{
				this.HandleException(ex, cmd);
			}
			finally
			{
				this.CloseCommand(cmd);
			}

			return listLogs;
		}
		
		public List<QUADETOR.Shared.ProxyData.EmployeeLog> FetchAllLocalLogs()
		{
			List<QUADETOR.Shared.ProxyData.EmployeeLog> listLogs = new List<QUADETOR.Shared.ProxyData.EmployeeLog>();

			SqlCeCommand cmd = null;

			try
			{
				cmd = CreateCommand();
				cmd.CommandText = SQL_SELECT_LOCALLOGS_COMMAND;

				this.AddSelectParms(cmd);

				listLogs = this.ExecuteFetchList(cmd);

				this.GetRelatedData(listLogs);
			}
			catch (SqlCeException ex)
			{
				this.HandleException(ex, cmd);
			}
			catch (Exception ex)
			{
				this.HandleException(ex, cmd);
			}
			finally
			{
				this.CloseCommand(cmd);
			}

			return listLogs;
		}

		/// <summary>
		/// Returns at most one log for the current user with the given date and status, with
		/// related data loaded, or null when no row matches or the fetch fails.
		/// </summary>
		public QUADETOR.Shared.ProxyData.EmployeeLog FetchByLogDateAndStatus(DateTime logDate, LogSourceStatusEnum status)
		{
			QUADETOR.Shared.ProxyData.EmployeeLog log = null;

			SqlCeCommand cmd = null;

			try
			{
				cmd = CreateCommand();
				cmd.CommandText = SQL_SELECT_BYDATESTATUS_COMMAND;

				this.AddSelectParms(cmd);
				this.AddParm(cmd, "@logDate", DbType.DateTime, logDate);
				// The enum is cast to int to match the integer column compared in the query.
				this.AddParm(cmd, "@logSourceStatusEnum", DbType.Int32, (int)status);

				log = this.ExecuteFetch(cmd);

				// GetAdditionalLogData returns at once on null, so a missing log simply stays
				// null.
				this.GetAdditionalLogData(log);
			}
			catch (SqlCeException ex)
			{
				this.HandleException(ex, cmd);
			}
			catch (Exception ex)
			{
				this.HandleException(ex, cmd);
			}
			finally
			{
				this.CloseCommand(cmd);
			}

			return log;
		}

		/// <summary>
		/// Returns how many of the current user's logs have the given status.
		/// </summary>
		public int FetchLogCountByStatus(LogSourceStatusEnum status)
		{
            // Starts at -1 as a value distinct from any real count.
            int cnt = -1;

			SqlCeCommand cmd = null;

			try
			{
				cmd = CreateCommand();

				this.AddSelectParms(cmd);
				this.AddParm(cmd, "@logSourceStatusEnum", DbType.Int32, (int)status);
				
				// GetScalar sets CommandText itself, which is why this method never assigns it
				// before the call.
				this.GetScalar(cmd, SQL_SELECT_LOGCOUNTBYSTATUS_COMMAND, out cnt);
			
			}
			catch (SqlCeException ex)
			{
				this.HandleException(ex, cmd);
			}
			catch (Exception ex)
			{
				this.HandleException(ex, cmd);
			}
			finally
			{
				this.CloseCommand(cmd);
			}

			return cnt;
		}

		/// <summary>
		/// Collects the distinct days from startDate to endDate, inclusive, on which the current
		/// user has a status 1 or 3 log, in ascending order.
		/// </summary>
		public List<DateTime> FetchLogList(DateTime startDate, DateTime endDate)
		{
			List<DateTime> dateList = new List<DateTime>();
			SqlCeCommand cmd = null;

			try
			{
				cmd = this.CreateCommand();

				this.AddSelectParms(cmd);
				this.AddParm(cmd, "@startDate", DbType.DateTime, startDate);
				this.AddParm(cmd, "@endDate", DbType.DateTime, endDate);

				cmd.CommandText = SQL_SELECT_LOGLISTBETWEENDATES_COMMAND;

				// The using block closes the reader before the finally block closes the command.
				using (SqlCeDataReader reader = cmd.ExecuteReader())
				{
					while (reader.Read())
					{
						DateTime logDate = reader.GetDateTime(0);
						// DateTime.MinValue is the default other parts of this class use for an
						// unset date, so such values are left out of the list.
						if (logDate != DateTime.MinValue)
							dateList.Add(logDate);
					}
				}
			}
			catch (SqlCeException ex)
			{
				this.HandleException(ex, cmd);
			}
			catch (Exception ex)
			{
				this.HandleException(ex, cmd);
			}
			finally
			{
				this.CloseCommand(cmd);
			}

			return dateList;
		}

		/// <summary>
		/// Sets the log source status of a log that has already been saved.
		/// </summary>
		/// <param name="obj">The log to update.</param>
		/// <param name="newStatusEnum">The new log source status.</param>
		public void UpdateLogStatus(QUADETOR.Shared.ProxyData.EmployeeLog obj, LogSourceStatusEnum newStatusEnum)
		{
			SqlCeCommand cmd = null;
			try
			{
				cmd = CreateCommand();

				// Setting the field first makes AddSaveParms bind the new value; the field keeps
				// it afterwards, so any later save through this instance also writes this status.
				_logSourceStatusEnum = newStatusEnum;

				// save 			
				this.AddSaveParms(cmd, obj);

				// The update targets one row by [Key], so without a key there is no row to change.
				if (obj.IsPrimaryKeySet())
				{
					cmd.CommandText = SQL_UPDATESTATUS_COMMAND;
					this.ExecuteSave(cmd, obj);
				}
				else
				{
					// Thrown inside the try block, so it is caught by the general catch below and
					// passed to HandleException along with the command.
					throw new Exception("Can't set log status without PK.");
				}
			}
			catch (SqlCeException ex)
			{
				this.HandleException(ex, cmd);
			}
			catch (Exception ex)
			{
				this.HandleException(ex, cmd);
			}
			finally
			{
				this.CloseCommand(cmd);
			}
		}


		/// <summary>
		/// Deletes all of the current user's logs; the log events, team drivers and failure reports
		/// saved alongside them are not deleted here.
		/// </summary>
		public void DeleteAllByUser()
		{
			SqlCeCommand cmd = null;
			try
			{
				cmd = CreateCommand();

				// Supplies @userKey for the delete's WHERE clause.
				this.AddSelectParms(cmd);
				cmd.CommandText = SQL_DELETEBYUSER_COMMAND;

				this.ExecuteUpdate(cmd);
			}
			catch (SqlCeException ex)
			{
				this.HandleException(ex, cmd);
			}
			catch (Exception ex)
			{
				this.HandleException(ex, cmd);
			}
			finally
			{
				this.CloseCommand(cmd);
			}
		}




        /// <summary>
        /// Returns the log tied to the latest weekly reset that began before middleLogDate among
        /// the user's logs dated from startingLogDate to endingLogDate, with related data loaded,
        /// or null when none qualifies.
        /// </summary>
        public QUADETOR.Shared.ProxyData.EmployeeLog FetchWeeklyReset(DateTime startingLogDate, DateTime middleLogDate, DateTime endingLogDate)
        {
            QUADETOR.Shared.ProxyData.EmployeeLog log = null;

            SqlCeCommand cmd = null;

            try
            {
                cmd = CreateCommand();
                // When several logs share the chosen reset timestamp, the query returns all of
                // them and ExecuteFetch builds the single returned log from that result.
                cmd.CommandText = SQL_SELECT_WEEKLYRESET_COMMAND;

                this.AddSelectParms(cmd);
                this.AddParm(cmd, "@startingLogDate", DbType.DateTime, startingLogDate);
                this.AddParm(cmd, "@endingLogDate", DbType.DateTime, endingLogDate);
                this.AddParm(cmd, "@middleLogDate", DbType.DateTime, middleLogDate);

                log = this.ExecuteFetch(cmd);

                this.GetAdditionalLogData(log);
            }
            catch (SqlCeException ex)
            {
                this.HandleException(ex, cmd);
            }
            catch (Exception ex)
            {
                this.HandleException(ex, cmd);
            }
            finally
            {
                this.CloseCommand(cmd);
            }

            return log;
        }

        /// <summary>
        /// Returns the start of the latest used weekly reset on a log dated before logDate, or
        /// DateTime.MinValue when there is none.
        /// </summary>
        public DateTime FetchPreviousWeeklyResetStartTimestamp(DateTime logDate)
        {
            DateTime previousWeeklyResetDate = DateTime.MinValue;

            SqlCeCommand cmd = null;

            try
            {
                cmd = CreateCommand();

                this.AddSelectParms(cmd);
                this.AddParm(cmd, "@logDate", DbType.DateTime, logDate);

                // The DateTime overload of GetScalar below turns a NULL MAX into DateTime.MinValue
                // and returns false, so callers must compare the result against MinValue.
                this.GetScalar(cmd, SQL_SELECT_PREVIOUSWEEKLYRESET_COMMAND, out previousWeeklyResetDate);
            }
            catch (SqlCeException ex)
            {
                this.HandleException(ex, cmd);
            }
            catch (Exception ex)
            {
                this.HandleException(ex, cmd);
            }
            finally
            {
                this.CloseCommand(cmd);
            }

            return previousWeeklyResetDate;
        }

        /// <summary>
        /// Returns all of the current user's logs whose reset start equals the given timestamp, of
        /// any status, each with related data loaded.
        /// </summary>
        public List<QUADETOR.Shared.ProxyData.EmployeeLog> GetLogsByWeeklyResetStartTimestamp(DateTime weeklyResetStartTimestamp)
        {
            List<QUADETOR.Shared.ProxyData.EmployeeLog> listLogs = new List<QUADETOR.Shared.ProxyData.EmployeeLog>();

            SqlCeCommand cmd = null;

            try
            {
                cmd = CreateCommand();
                cmd.CommandText = SQL_SELECT_LOGSBYWEEKLYRESET_COMMAND;

                this.AddSelectParms(cmd);
                this.AddParm(cmd, "@weeklyResetStartTimestamp", DbType.DateTime, weeklyResetStartTimestamp);

                listLogs = this.ExecuteFetchList(cmd);

                this.GetRelatedData(listLogs);
            }
            catch (SqlCeException ex)
            {
                this.HandleException(ex, cmd);
            }
            catch (Exception ex)
            {
                this.HandleException(ex, cmd);
            }
            finally
            {
                this.CloseCommand(cmd);
            }

            return listLogs;
        }

        /// <summary>
        /// Returns the latest reset start on any of the user's status 1 or 3 logs, or
        /// DateTime.MinValue when none has one.
        /// </summary>
        public DateTime GetMostRecentWeeklyResetStartTimestamp()
        {
            DateTime mostRecentWeeklyResetDate = DateTime.MinValue;

            SqlCeCommand cmd = null;

            try
            {
                cmd = CreateCommand();

                this.AddSelectParms(cmd);

                this.GetScalar(cmd, SQL_SELECT_MOSTRECENTWEEKLYRESET_COMMAND, out mostRecentWeeklyResetDate);
            }
            catch (SqlCeException ex)
            {
                this.HandleException(ex, cmd);
            }
            catch (Exception ex)
            {
                this.HandleException(ex, cmd);
            }
            finally
            {
                this.CloseCommand(cmd);
            }

            return mostRecentWeeklyResetDate;
        }
        #endregion

		#region protected 


        /// <summary>
        /// Maps one reader row to an EmployeeLog, using a fixed default for each null column: -1
        /// for the key, DateTime.MinValue for dates, zero for numbers and enums, false for flags
        /// and null for text.
        /// </summary>
        protected override QUADETOR.Shared.ProxyData.EmployeeLog CreateEntityFrom(SqlCeDataReader reader)
		{
			QUADETOR.Shared.ProxyData.EmployeeLog log = base.CreateEntityFrom(reader);

            // Lowercase names work because the reader helper looks columns up by name; -1 marks a
            // log whose key could not be read.
            log.PrimaryKey = this.ReadValue(reader, "key", -1);
			log.LogDate=this.ReadValue(reader, "logDate", DateTime.MinValue);
            log.TotalLogDistance = this.ReadValue(reader, "totalLogDistance", 0.0M);
            log.HasReturnedToLocation = this.ReadValue(reader, "hasReturnedToLocation", false);

            // Enum columns are stored as integers and cast back here, so a value of 0 maps to
            // whichever member of each enum has value 0.
            log.DriverType = (QUADETOR.Shared.ProxyData.DriverTypeEnum)this.ReadValue(reader, "driverType", 0);
            log.Ruleset = (QUADETOR.Shared.ProxyData.RuleSetTypeEnum)this.ReadValue(reader, "ruleset", 0);
            log.Timezone = (QUADETOR.Shared.ProxyData.TimeZoneEnum)this.ReadValue(reader, "timezone", 0);
	
            log.MobileStartTimestamp = this.ReadValue(reader, "mobileStartTimestamp", DateTime.MinValue);
            log.MobileEndTimestamp = this.ReadValue(reader, "mobileEndTimestamp", DateTime.MinValue);
			log.MobileRecordedDistance = this.ReadValue(reader, "mobileRecordedDistance", 0.0M);
            log.MobileEobrIdentifier = this.ReadValue(reader, "mobileEOBRIdentifier", (string)null);

			log.TractorNumbers = this.ReadValue(reader, "tractorNumbers", (string)null);
			log.TrailerNumbers = this.ReadValue(reader, "trailerNumbers", (string)null);
			log.ShipmentInformation = this.ReadValue(reader, "shipmentInfo", (string)null);

			// EmployeeId comes from the joined User row; when the LEFT JOIN finds no user the
			// column is null and the Guid.Empty default is converted to text instead.
			log.EmployeeId = this.ReadValue(reader, "employeeId", Guid.Empty).ToString();

            log.IsShortHaulExceptionUsed = this.ReadValue(reader, "isShortHaulExceptionUsed", false);
            log.CanadaDeferralType = (QUADETOR.Shared.ProxyData.CanadaDeferralTypeEnum)this.ReadValue(reader, "canadaDeferralType", 0);

            log.WeeklyResetStartTimestamp = this.ReadValue(reader, "weeklyResetStartTimestamp", DateTime.MinValue);
            log.IsWeeklyResetUsed = this.ReadValue(reader, "isWeeklyResetUsed", false);
            log.IsWeeklyResetUsedOverridden = this.ReadValue(reader, "isWeeklyResetUsedOverridden", false);
            log.IsHaulingExplosives = this.ReadValue(reader, "isHaulingExplosives", false);

			return log;
		}

		protected override void AddSelectParms(SqlCeCommand command)
		{
			// user 
			this.AddParm(command, "@userKey", DbType.Int32, CurrentUser.Credentials.PrimaryKey);
		}


        /// <summary>
        /// Adds specific parameters required to save a EmployeeLog.
        /// </summary>
        /// <param name="command">The SQL CE command object.</param>
        /// <param name="obj">The EmployeeLog to save.</param>
        protected override void AddSaveParms(SqlCeCommand command, QUADETOR.Shared.ProxyData.EmployeeLog obj)
		{
			// Base parameters are added first; the EmployeeLog columns follow, named to match both
			// the insert and the update SQL.
			base.AddSaveParms(command, obj);

			this.AddParm(command, "@userKey", DbType.Int32, CurrentUser.Credentials.PrimaryKey);
			this.AddParm(command, "@logDate", DbType.DateTime, obj.LogDate);
            this.AddParm(command, "@totalLogDistance", DbType.Decimal, obj.TotalLogDistance);
            this.AddParm(command, "@hasReturnedToLocation", DbType.Boolean, obj.HasReturnedToLocation);
            this.AddParm(command, "@driverType", DbType.Int32, obj.DriverType);	
			this.AddParm(command, "@ruleset", DbType.Int32, obj.Ruleset);		
			this.AddParm(command, "@timezone", DbType.Int32, obj.Timezone);
            this.AddParm(command, "@mobileStartTimestamp", DbType.DateTime, obj.MobileStartTimestamp);
			this.AddParm(command, "@mobileEndTimestamp", DbType.DateTime, obj.MobileEndTimestamp);
            this.AddParm(command, "@mobileRecordedDistance", DbType.Decimal, obj.MobileRecordedDistance);
			this.AddParm(command, "@mobileEOBRIdentifier", DbType.String, obj.MobileEobrIdentifier);
			this.AddParm(command, "@tractorNumbers", DbType.String, obj.TractorNumbers);
			this.AddParm(command, "@trailerNumbers", DbType.String, obj.TrailerNumbers);
			this.AddParm(command, "@shipmentInfo", DbType.String, obj.ShipmentInformation);			

			// Status comes from the instance field and not from the log object, so one instance
			// saves every log with the same status.
			this.AddParm(command, "@logSourceStatusEnum", DbType.Int32, _logSourceStatusEnum);

			this.AddParm(command, "@isShortHaulExceptionUsed", DbType.Boolean, obj.IsShortHaulExceptionUsed);
            this.AddParm(command, "@canadaDeferralType", DbType.Int32, obj.CanadaDeferralType);

            this.AddParm(command, "@weeklyResetStartTimestamp", DbType.DateTime, obj.WeeklyResetStartTimestamp);
            this.AddParm(command, "@isWeeklyResetUsed", DbType.Boolean, obj.IsWeeklyResetUsed);
            this.AddParm(command, "@isWeeklyResetUsedOverridden", DbType.Boolean, obj.IsWeeklyResetUsedOverridden);

            this.AddParm(command, "@isHaulingExplosives", DbType.Boolean, obj.IsHaulingExplosives);
		}

        /// <summary>
        /// Fills updateDBCommand with one log's values read from another database, mapping the
        /// source row's user to the local user key through the employee id.
        /// </summary>
        public void AddMigrationSaveParms(SqlCeCommand currentDBCommand, SqlCeCommand updateDBCommand, Version currentVersion, Version destinationVersion, int primaryKey)
        {
            // The key is an int, so it is inserted into the text directly; the INNER JOIN drops
            // logs with no matching user, and then no parameters are added at all.
            currentDBCommand.CommandText = "SELECT [EmployeeLog].*, [User].[EmployeeId] FROM [EmployeeLog] " +
                                            "INNER JOIN [User] ON [EmployeeLog].[UserKey] = [User].[Key] " +
                                            "WHERE [EmployeeLog].[Key]=" + primaryKey.ToString();


            using (SqlCeDataReader reader = currentDBCommand.ExecuteReader())
            {
                while (reader.Read())
                {
                    // The source database's user key may differ from the local one, so the
                    // employee id is the value carried across.
                    Guid employeeID = this.ReadValue(reader, "employeeId", Guid.Empty);

                    UserPersist userPersist = new UserPersist(CurrentUser);
                    // A new UserPersist resolves the local key for that employee id for each row
                    // read.
                    int userKey = userPersist.FetchPrimaryKey(employeeID.ToString());

                    this.AddParm(updateDBCommand, "@userKey", DbType.Int32, userKey);
                    // This AddParm overload takes the open reader and the column name, so the
                    // value is copied from the source row.
                    this.AddParm(updateDBCommand, "logDate", DbType.DateTime, reader);
                    this.AddParm(updateDBCommand, "totalLogDistance", DbType.Decimal, reader);
                    this.AddParm(updateDBCommand, "hasReturnedToLocation", DbType.Boolean, reader);
                    this.AddParm(updateDBCommand, "driverType", DbType.Int32, reader);
                    this.AddParm(updateDBCommand, "ruleset", DbType.Int32, reader);
                    this.AddParm(updateDBCommand, "timezone", DbType.Int32, reader);
                    this.AddParm(updateDBCommand, "mobileStartTimestamp", DbType.DateTime, reader);
                    this.AddParm(updateDBCommand, "mobileEndTimestamp", DbType.DateTime, reader);
                    this.AddParm(updateDBCommand, "mobileRecordedDistance", DbType.Decimal, reader);
                    this.AddParm(updateDBCommand, "mobileEOBRIdentifier", DbType.String, reader);
                    this.AddParm(updateDBCommand, "tractorNumbers", DbType.String, reader);
                    this.AddParm(updateDBCommand, "trailerNumbers", DbType.String, reader);
                    this.AddParm(updateDBCommand, "shipmentInfo", DbType.String, reader);	
                    this.AddParm(updateDBCommand, "logSourceStatusEnum", DbType.Int32, reader);

                    // Build numbers decide which columns exist in the source row: at build 3324 or
                    // above the stored short-haul flag is copied, below it false is written.
                    if (currentVersion.Build >= 3324)
                    {
                        this.AddParm(updateDBCommand, "isShortHaulExceptionUsed", DbType.Boolean, reader);
                    }
                    else
                    {
                        this.AddParm(updateDBCommand, "@isShortHaulExceptionUsed", DbType.Boolean, false);
                    }

                    // Canada deferral is copied only when the build is above 3490; otherwise 0 is
                    // written, so builds up to and including 3490 get the default.
                    if (currentVersion.Build > 3490)
                    {
                        this.AddParm(updateDBCommand, "canadaDeferralType", DbType.Int32, reader);
                    }
                    else
                    {
                        this.AddParm(updateDBCommand, "@canadaDeferralType", DbType.Int32, 0);
                    }

                    // The weekly-reset and explosives columns are read only from builds above
                    // 4800; otherwise the reset start is DateTime.MinValue and the three flags are
                    // false.
                    if (currentVersion.Build > 4800)
                    {
                        this.AddParm(updateDBCommand, "weeklyResetStartTimestamp", DbType.DateTime, reader);
                        this.AddParm(updateDBCommand, "isWeeklyResetUsed", DbType.Boolean, reader);
                        this.AddParm(updateDBCommand, "isWeeklyResetUsedOverridden", DbType.Boolean, reader);
                        this.AddParm(updateDBCommand, "isHaulingExplosives", DbType.Boolean, reader);
                    } 
                    else
                    {
                        this.AddParm(updateDBCommand, "@weeklyResetStartTimestamp", DbType.DateTime, DateTime.MinValue);
                        this.AddParm(updateDBCommand, "@isWeeklyResetUsed", DbType.Boolean, false);
                        this.AddParm(updateDBCommand, "@isWeeklyResetUsedOverridden", DbType.Boolean, false);
                        this.AddParm(updateDBCommand, "@isHaulingExplosives", DbType.Boolean, false);
                    }
                }
            }
        }

        /// <summary>
        /// Fetches needed related data for a user.  Will also populate other related data.
        /// </summary>
        /// <param name="logList">The list to populate.</param>
        protected override void GetRelatedData(List<QUADETOR.Shared.ProxyData.EmployeeLog> logList)
        {
            base.GetRelatedData(logList);

            if (logList != null && logList.Count > 0)
            {
                foreach (QUADETOR.Shared.ProxyData.EmployeeLog log in logList)
                {
                    GetAdditionalLogData(log);
                }
            }
        }

        /// <summary>
        /// Gets related data for a single log.
        /// </summary>
        /// <param name="log">The log to populate.</param>
        private void GetAdditionalLogData(QUADETOR.Shared.ProxyData.EmployeeLog log)
        {
            // Null is allowed so single-log fetches can pass their result through without checking
            // it first.
            if (log != null)
            {
                // fetch log events
                LogEventPersist logEvents = new LogEventPersist(CurrentUser, log.PrimaryKey);
                // Each child persist is scoped by the log's primary key, so this log must already
                // have a real key for its children to be found.
                List<QUADETOR.Shared.ProxyData.LogEvent> eventsList = logEvents.FetchList();
                if (eventsList != null)
                    log.LogEventList.LogEvents = eventsList.ToArray();

                // fetch team drivers
                LogTeamDriverPersist logTeamDrivers = new LogTeamDriverPersist(CurrentUser, log.PrimaryKey);
                List<QUADETOR.Shared.ProxyData.TeamDriver> drivers = logTeamDrivers.FetchList();
                if (drivers != null)
                    log.TeamDriverList.TeamDrivers = drivers.ToArray();

                // fetch EOBR failures
                LogFailureReportPersist logEobrFailures = new LogFailureReportPersist(CurrentUser, log.PrimaryKey, QUADETOR.Shared.ProxyData.FailureCategory.EobrDevice);
                List<QUADETOR.Shared.ProxyData.FailureReport> eobrFailures = logEobrFailures.FetchList();
                if (eobrFailures != null)
                    log.EobrFailureList.FailureReports = eobrFailures.ToArray();

                // fetch time sync failures
                LogFailureReportPersist logTimeSyncFailures = new LogFailureReportPersist(CurrentUser, log.PrimaryKey, QUADETOR.Shared.ProxyData.FailureCategory.ClockSynchronization);
                List<QUADETOR.Shared.ProxyData.FailureReport> timeSyncFailures = logTimeSyncFailures.FetchList();
                if (timeSyncFailures != null)
                    log.TimeSyncFailureList.FailureReports = timeSyncFailures.ToArray();
            }
        }

        /// <summary>
        /// Overridden to save the log events, and possibly team drivers.
        /// </summary>
        /// <param name="employeeLog">The saved log that needs related data.</param>
        protected override void SaveRelatedData(QUADETOR.Shared.ProxyData.EmployeeLog employeeLog)
        {
            base.SaveRelatedData(employeeLog);

            // save the log events
            LogEventPersist logEventPersist = new LogEventPersist(CurrentUser, employeeLog.PrimaryKey);
            // Log events are saved every time, even when the list is empty; the other three child
            // lists are saved only when not empty.
            List<QUADETOR.Shared.ProxyData.LogEvent> logEventsToSave = new List<QUADETOR.Shared.ProxyData.LogEvent>(employeeLog.LogEventList.LogEvents);
            logEventPersist.Save(logEventsToSave);

            // save team drivers
            if (!employeeLog.TeamDriverList.IsEmpty)
            {
                LogTeamDriverPersist logTeamDriverPersist = new LogTeamDriverPersist(CurrentUser, employeeLog.PrimaryKey);
                List<QUADETOR.Shared.ProxyData.TeamDriver> teamDriversToSave = new List<QUADETOR.Shared.ProxyData.TeamDriver>(employeeLog.TeamDriverList.TeamDrivers);
                logTeamDriverPersist.Save(teamDriversToSave);
            }

            // save EOBR failures
            if (!employeeLog.EobrFailureList.IsEmpty)
            {
                List<QUADETOR.Shared.ProxyData.FailureReport> eobrReports = new List<QUADETOR.Shared.ProxyData.FailureReport>(employeeLog.EobrFailureList.FailureReports);
                // The EobrDevice category keeps these reports apart from the clock synchronization
                // reports saved below under the same parent key.
                LogFailureReportPersist failureReportPersistEobr = new LogFailureReportPersist(CurrentUser, employeeLog.PrimaryKey, QUADETOR.Shared.ProxyData.FailureCategory.EobrDevice);
                failureReportPersistEobr.Save(eobrReports);
            }

            // save TimeSync failures
            if (!employeeLog.TimeSyncFailureList.IsEmpty)
            {
                List<QUADETOR.Shared.ProxyData.FailureReport> timesyncReports = new List<QUADETOR.Shared.ProxyData.FailureReport>(employeeLog.TimeSyncFailureList.FailureReports);
                LogFailureReportPersist failureReportPersistTimeSync = new LogFailureReportPersist(CurrentUser, employeeLog.PrimaryKey, QUADETOR.Shared.ProxyData.FailureCategory.ClockSynchronization);
                failureReportPersistTimeSync.Save(timesyncReports);
            }
        }

		#endregion

		#region public properties 
		/// <summary>
		/// Public copy of the insert SQL, identical to InsertCommand, for code outside the class
		/// hierarchy that needs the statement text.
		/// </summary>
		public override string PublicInsertCommand
		{
			get { return SQL_INSERT_COMMAND; }
		}
		#endregion


		#region protected properties 

		/// <summary>
		/// SQL the base class uses to find an existing log's key by user, date and status.
		/// </summary>
		protected override string SelectPrimaryKeyCommand
		{
			get { return SQL_SELECT_PRIMARYKEY_COMMAND; }
		}
		/// <summary>
		/// Default select for the base class: all of the current user's logs, in no set order.
		/// </summary>
		protected override string SelectCommand
		{
			get { return SQL_SELECT_COMMAND; }
		}
		protected override string InsertCommand
		{
			get { return SQL_INSERT_COMMAND; }
		}
		protected override string UpdateCommand
		{
			get { return SQL_UPDATE_COMMAND; }
		}
		/// <summary>
		/// Returns the text with the unfilled {0} placeholder, so whatever uses it must supply the
		/// key list.
		/// </summary>
		protected override string DeleteCommand
		{
			get { return SQL_DELETE_COMMAND; }
		}
		/// <summary>
		/// Deletes by date for all users, as the SQL constant shows.
		/// </summary>
		protected override string PurgeCommand
		{
			get { return SQL_PURGE_COMMAND; }
		}

        /// <summary>
        /// Runs text as a scalar query on the given command and reports through the return value
        /// whether a date was found.
        /// </summary>
        protected bool GetScalar(SqlCeCommand command, string text, out DateTime val)
		{
			bool result = false;

			// Assigned before executing, so val is DateTime.MinValue both on NULL results and if
			// ExecuteScalar throws.
			val = DateTime.MinValue;
			command.CommandText = text;

			object cmdResult = command.ExecuteScalar();
			// Both checks are needed: ExecuteScalar yields null for no rows and DBNull.Value for a
			// NULL column such as an empty MAX.
			if (cmdResult != null && cmdResult != DBNull.Value)
			{
				val = Convert.ToDateTime(cmdResult);
				result = true;
			}

			return result;
		}


		#endregion
	}
}
