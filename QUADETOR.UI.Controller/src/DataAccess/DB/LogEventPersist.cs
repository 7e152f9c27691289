/*
 * Maps LogEvent rows, the timed duty-status entries of one employee log, to LogEvent objects and
 * back through PersistBase. It supplies the SQL text, the reader-to-entity mapping and the
 * parameter binding that the base class's fetch and save paths use. An instance built with a log
 * key is tied to that EmployeeLogKey, which filters the select and is written as the parent key on
 * every insert, update and migrated row. Other queries serve a geocoding pass, which fetches
 * events with GPS data but no decoded place and then writes decoded strings back. Three more
 * lookups find a user's latest event before a given day, one unfiltered and two limited by ruleset
 * value.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;

using QUADETOR.UI.Controller.Share;
using QUADETOR.Shared.ProxyData;
using QUADETOR.Shared.Serialization;

namespace QUADETOR.UI.Controller.DataAccess.DB
{
    internal class LogEventPersist : PersistBase<LogEvent>
    {
        #region SQL Commands

        private const String SQL_SELECT_COMMAND =
            @"select * from LogEvent where EmployeeLogKey=@employeeLogKey order by StartTime";

        /// <summary>
        /// Within one log, StartTime is what identifies an event, so two events with the same start
        /// time in the same log match the same lookup.
        /// </summary>
        private const String SQL_SELECT_PRIMARYKEY_COMMAND =
            @"select [Key] from LogEvent where EmployeeLogKey=@employeeLogKey AND StartTime=@startTime";

        /// <summary>
        /// The {0} placeholder takes a comma-separated key list, e.g. 4,7,9, so one statement
        /// removes several rows.
        /// </summary>
        private const string SQL_DELETE_COMMAND = @"delete from LogEvent where [Key] IN ({0})";

        /// <summary>
        /// Rewrites every column, including the parent key, so AddSaveParms must bind all twelve
        /// column values on every save, whichever location branch it takes.
        /// </summary>
        private const string SQL_UPDATE_COMMAND = @"update LogEvent set  
                EmployeeLogKey=@employeeLogKey,  
                StartTime=@startTime,  
                DutyStatusEnum=@dutyStatusEnum,  
                IsStartTimeValidated=@isStartTimeValidated,  
                LocationName=@locationName,  
                OdometerReading=@odometerReading,  
                EndOdometerReading=@endOdometerReading,  
                GPSTimestamp=@gpsTimestamp,  
                LatitudeDegrees=@latitudeDegrees,  
                LongitudeDegrees=@longitudeDegrees,
                GPSDecodedLocation=@gpsDecodedLocation,  
                RulesetType=@rulesetType  
              where [Key]=@key";

        /// <summary>
        /// Also exposed through PublicInsertCommand, so the same column list is filled either from
        /// an entity by AddSaveParms or from a source reader by AddMigrationSaveParms.
        /// </summary>
        private const string SQL_INSERT_COMMAND = @"insert into LogEvent( 
                EmployeeLogKey, 
                StartTime, 
                DutyStatusEnum, 
                IsStartTimeValidated,
                LocationName, 
                OdometerReading, 
                EndOdometerReading,
                GPSTimestamp, 
                LatitudeDegrees, 
                LongitudeDegrees,
                GPSDecodedLocation,   
                RulesetType
              ) values(
                @employeeLogKey, 
                @startTime, 
                @dutyStatusEnum,
                @isStartTimeValidated,
                @locationName, 
                @odometerReading, 
                @endOdometerReading, 
                @gpsTimestamp, 
                @latitudeDegrees, 
                @longitudeDegrees,
                @gpsDecodedLocation, 
                @rulesetType
              ) ";

        /// <summary>
        /// Picks events from logs whose LogSourceStatusEnum is 1 that have a GPS timestamp but no
        /// decoded place, treating NULL and an empty string alike. It does not filter on
        /// EmployeeLogKey, so it spans every log in the table.
        /// </summary>
        private const string SQL_SELECT_UNSUBMITTED_LOCATIONS_FOR_GEOCODE_COMMAND = 
            @"select LogEvent.* from LogEvent 
                INNER JOIN EmployeeLog on LogEvent.EmployeeLogKey = EmployeeLog.[Key] 
              where EmployeeLog.LogSourceStatusEnum = 1 AND 
                LogEvent.GpsTimestamp IS NOT NULL AND 
                (LogEvent.GpsDecodedLocation IS NULL OR LogEvent.GpsDecodedLocation = '')";

        /// <summary>
        /// Touches only the decoded-place column, so writing a geocoding result leaves the event's
        /// other fields as they are.
        /// </summary>
        private const string SQL_UPDATE_GEOCODED_LOCATION_COMMAND =
            @"update LogEvent set  
                GPSDecodedLocation=@gpsDecodedLocation  
              where [Key]=@key";

        private const string SQL_SELECT_MOSTRECENT_LOGEVENT_FOR_USER =
            @"select LogEvent.* from LogEvent 
                INNER JOIN EmployeeLog on LogEvent.EmployeeLogKey = EmployeeLog.[Key] 
              where EmployeeLog.[UserKey]=@userKey 
                AND EmployeeLog.LogSourceStatusEnum in (1,3) 
                AND EmployeeLog.LogDate<@logDate
              order by LogEvent.StartTime desc";

        /// <summary>
        /// Same query as the unfiltered lookup, plus a filter on RulesetType values 26 and 28.
        /// </summary>
        private const string SQL_SELECT_MOSTRECENT_USFEDERAL_LOGEVENT_FOR_USER =
            @"select LogEvent.* from LogEvent 
                INNER JOIN EmployeeLog on LogEvent.EmployeeLogKey = EmployeeLog.[Key] 
              where EmployeeLog.[UserKey]=@userKey 
                AND EmployeeLog.LogSourceStatusEnum in (1,3) 
                AND EmployeeLog.LogDate<@logDate 
                AND LogEvent.RulesetType IN (26,28)
              order by LogEvent.StartTime desc";

        /// <summary>
        /// Same query as the unfiltered lookup, plus a filter on RulesetType values 39 and 40.
        /// </summary>
        private const string SQL_SELECT_MOSTRECENT_CD_LOGEVENT_FOR_USER =
            @"select LogEvent.* from LogEvent 
                INNER JOIN EmployeeLog on LogEvent.EmployeeLogKey = EmployeeLog.[Key] 
              where EmployeeLog.[UserKey]=@userKey 
                AND EmployeeLog.LogSourceStatusEnum in (1,3) 
                AND EmployeeLog.LogDate<@logDate 
                AND LogEvent.RulesetType IN (39,40)
              order by LogEvent.StartTime desc";
        #endregion

        #region Fields

        /// <summary>
        /// Stays -1 when the single-argument constructor is used, and selects, saves and migrated
        /// rows from such an instance then bind -1 as the parent key. The geocoding and most-recent
        /// queries never read this field.
        /// </summary>
        private int _employeeLogKey = -1;

        #endregion

        #region Construction

        public LogEventPersist(User user) : base(user)
        {
        }

        /// <summary>
        /// Rejects zero and negative keys, e.g. 0 or -1, so an instance built this way always
        /// scopes to a positive parent key.
        /// </summary>
        public LogEventPersist(User user, int employeeLogKey) : this(user)
        {
            if (employeeLogKey <= 0)
            {
                throw new ApplicationException("Cannot create LogEventPersist with value of " + employeeLogKey + " for EmployeeLogKey.");
            }

            _employeeLogKey = employeeLogKey;
        }
        #endregion

        #region Public Methods

		/// <summary>
		/// Each read falls back to a default when the column is NULL: key -1, StartTime
		/// DateTime.MinValue, duty status OnDuty, both odometers -1, and the current user's
		/// ruleset. A GpsLocation is attached even when every GPS column is NULL, holding MinValue
		/// and 0/0, so Location.GpsInfo is never null after this method.
		/// </summary>
		protected override LogEvent CreateEntityFrom(SqlCeDataReader reader)
		{

			LogEvent logEvent = base.CreateEntityFrom(reader);
			logEvent.PrimaryKey = ReadValue(reader, "key", -1);
			logEvent.StartTime = ReadValue(reader, "startTime", DateTime.MinValue);
			logEvent.DutyStatusEnum = (DutyStatusEnum)ReadValue(reader, "dutyStatusEnum", (int) DutyStatusEnum.OnDuty);
			logEvent.IsStartTimeValidated = ReadValue(reader, "isStartTimeValidated", false);
			logEvent.Location.Name = ReadValue(reader, "locationName", (string)null);
			logEvent.Location.OdometerReading = ReadValue(reader, "odometerReading", (decimal)-1.0);
			logEvent.Location.EndOdometerReading = ReadValue(reader, "endOdometerReading", (decimal)(-1.0));
			logEvent.RulesetType = (RuleSetTypeEnum)ReadValue(reader, "rulesetType", (int)CurrentUser.RulesetTypeEnum);

			GpsLocation gpsInfo = null;

			gpsInfo = new GpsLocation();
			gpsInfo.TimestampUtc = ReadValue(reader, "gpsTimestamp", DateTime.MinValue);
			gpsInfo.LatitudeDegrees = ReadValue(reader, "latitudeDegrees", (decimal)0.0);
			gpsInfo.LongitudeDegrees = ReadValue(reader, "longitudeDegrees", (decimal)0.0);

			logEvent.Location.GpsInfo = gpsInfo;

			// The stored text is rebuilt into a DecodedLocation here; AddSaveParms and
			// UpdateGeocodedLocations write it back as LocationString().
			string gpsLocationString = ReadValue(reader, "GPSDecodedLocation", (string) null);
			DecodedLocation newGpsDecodedLocation = DecodedLocation.FromLocation(gpsLocationString);
			gpsInfo.DecodedInfo = newGpsDecodedLocation;

			return logEvent;
		}

		/// <summary>
        /// Adds the search parameters for the select statements. 
        /// </summary>
        /// <param name="command">The command.</param>
        protected override void AddSelectParms(SqlCeCommand command)
        {
			// SelectCommand and SelectPrimaryKeyCommand both filter on this parent key.
			AddParm(command, "@employeeLogKey", DbType.Int32, _employeeLogKey);
        }

        /// <summary>
        /// Adds the save parameters.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="obj">An instance of the LogEvent class.</param>
        protected override void AddSaveParms(SqlCeCommand command, LogEvent obj)
        {
            base.AddSaveParms(command, obj);

            // Parent
            AddParm(command, "@employeeLogKey", DbType.Int32, _employeeLogKey);
            
            // Required fields
            AddParm(command, "@startTime", DbType.DateTime, obj.StartTime);
            // Enums are stored as their integer values; CreateEntityFrom casts them back.
            AddParm(command, "@dutyStatusEnum", DbType.Int32, (int) obj.DutyStatusEnum);
            AddParm(command, "@isStartTimeValidated", DbType.Boolean, obj.IsStartTimeValidated);
            AddParm(command, "@rulesetType", DbType.Int32, (int) obj.RulesetType);

			// Every branch below binds the same seven location and GPS parameters, with real
			// values or DBNull, because the insert and update statements name all of them.
			// Location data is written when either the place or the GPS fix has content.
			if (!obj.Location.IsEmpty() || !obj.Location.GpsInfo.IsEmpty())
			{
				AddParm(command, "@locationName", DbType.String, obj.Location.Name);
				AddParm(command, "@odometerReading", DbType.Decimal, obj.Location.OdometerReading);
				AddParm(command, "@endOdometerReading", DbType.Decimal, obj.Location.EndOdometerReading);

				// A place without a GPS fix leaves the GPS columns NULL. For example, a location
				// name with an odometer reading stores the name and both odometers, while
				// timestamp, latitude, longitude and decoded text stay NULL.
				if (!obj.Location.GpsInfo.IsEmpty())
				{
					AddParm(command, "@gpsTimestamp", DbType.DateTime, obj.Location.GpsInfo.TimestampUtc);
					AddParm(command, "@latitudeDegrees", DbType.Decimal, obj.Location.GpsInfo.LatitudeDegrees);
					AddParm(command, "@longitudeDegrees", DbType.Decimal, obj.Location.GpsInfo.LongitudeDegrees);

					// The decoded place is flattened with LocationString(), the same text
					// CreateEntityFrom reads back through DecodedLocation.FromLocation.
					AddParm(command, "@gpsDecodedLocation", DbType.String, obj.Location.GpsInfo.DecodedInfo.LocationString());
				}
				else
				{
					AddParm(command, "@gpsTimestamp", DbType.DateTime, DBNull.Value);
					AddParm(command, "@latitudeDegrees", DbType.Decimal, DBNull.Value);
					AddParm(command, "@longitudeDegrees", DbType.Decimal, DBNull.Value);
					AddParm(command, "@gpsDecodedLocation", DbType.String, DBNull.Value);
				}
			}
			else
			{
				// With nothing to record, all location and GPS columns become NULL, which
				// CreateEntityFrom reads back as its defaults: null name, odometers -1, MinValue
				// timestamp and 0 coordinates.
				AddParm(command, "@locationName", DbType.String, DBNull.Value);
				AddParm(command, "@odometerReading", DbType.Decimal, DBNull.Value);
				AddParm(command, "@endOdometerReading", DbType.Decimal, DBNull.Value);
				AddParm(command, "@gpsTimestamp", DbType.DateTime, DBNull.Value);
				AddParm(command, "@latitudeDegrees", DbType.Decimal, DBNull.Value);
				AddParm(command, "@longitudeDegrees", DbType.Decimal, DBNull.Value);
				AddParm(command, "@gpsDecodedLocation", DbType.String, DBNull.Value);
			}

        }

        /// <summary>
        /// Adds the save parameters but uses the source data reader instead of a DataContract instance.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="reader">The source data reader.</param>
        /// <param name="currentVersion">The CurrentCE version.</param>
        /// <param name="destinationVersion">The version being migrated to.</param>
        public void AddMigrationSaveParms(SqlCeCommand command, SqlCeDataReader reader, 
            Version currentVersion, Version destinationVersion)
        {
            // The parent key comes from this instance, not from the source row, so migrated events
            // attach to the log this persister was built for.
            AddParm(command, "@employeeLogKey", DbType.Int32, _employeeLogKey);
            AddParm(command, "startTime", DbType.DateTime, reader);
            AddParm(command, "dutyStatusEnum", DbType.Int32, reader);
            AddParm(command, "isStartTimeValidated", DbType.Boolean, reader);
            AddParm(command, "locationName", DbType.String, reader);
            AddParm(command, "odometerReading", DbType.Decimal, reader);
            AddParm(command, "gpsTimestamp", DbType.DateTime, reader);
            AddParm(command, "latitudeDegrees", DbType.Decimal, reader);
            AddParm(command, "longitudeDegrees", DbType.Decimal, reader);

            // These fields add in major upgrade 3077
            if (currentVersion.Build > 3076)
            {
                // Added in 3077
                AddParm(command, "gpsDecodedLocation", DbType.String, reader);
            }
            else
            {
                // Add default value for parameter
                AddParm(command, "@gpsDecodedLocation", DbType.String, DBNull.Value);
            }

            // Columns missing from older source databases get defaults instead of being read. For
            // example, a source at build 3200 passes the first check (3200 > 3076) and reads
            // gpsDecodedLocation, but fails this check and the next, so endOdometerReading is NULL
            // and rulesetType is 0.
            if (currentVersion.Build > 3324)
            {
                // Added in 3325 (3.5)
                AddParm(command, "endOdometerReading", DbType.Decimal, reader);
            }
            else
            {
                AddParm(command, "@endOdometerReading", DbType.Decimal, DBNull.Value); 
            }

            if (currentVersion.Build > 3352)
            {
                // Added in 3353 (3.6)
                AddParm(command, "rulesetType", DbType.Int32, reader);
            }
            else
            {
                // An older source has no ruleset column, so 0 is written rather than NULL.
                AddParm(command, "@rulesetType", DbType.Int32, 0);
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Lets code outside the class build the insert that AddMigrationSaveParms fills with
        /// parameters.
        /// </summary>
        public override string PublicInsertCommand
        {
            get { return SQL_INSERT_COMMAND; }
        }

        #endregion

        #region Protected Properties

        protected override string SelectPrimaryKeyCommand
        {
            get { return SQL_SELECT_PRIMARYKEY_COMMAND; }
        }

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

        protected override string DeleteCommand
        {
            get { return SQL_DELETE_COMMAND; }
        }

        #endregion

		/// <summary>
		/// Uses its own SQL instead of SelectCommand, so AddSelectParms never runs and the result
		/// spans every log, not just this instance's. The list stays null if an exception is
		/// handled before ExecuteFetchList assigns it.
		/// </summary>
		public List<LogEvent> FetchUnsubmittedLocationsThatRequireGeocoding()
		{
			// Can return null
			List<LogEvent> logEvents = null;

			SqlCeCommand cmd = null;
			try
			{
				cmd = CreateCommand();

				cmd.CommandText = SQL_SELECT_UNSUBMITTED_LOCATIONS_FOR_GEOCODE_COMMAND;
				logEvents = ExecuteFetchList(cmd);
			}
			catch (SqlCeException sqlEx)
			{
				HandleException(sqlEx, cmd);
			}
			catch (Exception ex)
			{
				HandleException(ex, cmd);
			}
			finally
			{
				// Runs on success and failure alike, so the command is closed even when
				// HandleException returns normally.
				CloseCommand(cmd);
			}

			return logEvents;
		}

		/// <summary>
		/// The list must not be null, because foreach over null throws. An event is skipped unless
		/// its Location is non-null and non-empty and its GpsInfo is non-empty, a stricter test
		/// than AddSaveParms, which writes location data when either one has content.
		/// </summary>
		public void UpdateGeocodedLocations(List<LogEvent> logEventsToUpdate)
		{
			foreach (LogEvent logEvent in logEventsToUpdate) {
				if (logEvent.Location != null)
				{
					if (!logEvent.Location.IsEmpty())
					{
						if (!logEvent.Location.GpsInfo.IsEmpty())
						{
							// One update per LogEvent
							SqlCeCommand cmd = null;
							try
							{
								// Each event gets its own command, so a failure on one goes to
								// HandleException and, if that returns, the loop moves on to the
								// next event.
								cmd = CreateCommand();

								cmd.CommandText = SQL_UPDATE_GEOCODED_LOCATION_COMMAND;
								// Only the key and the decoded text are bound, matching the two
								// parameters of the update statement.
								AddParm(cmd, "@Key", DbType.Int32, logEvent.PrimaryKey);
								AddParm(cmd, "@gpsDecodedLocation", DbType.String, logEvent.Location.GpsInfo.DecodedInfo.LocationString());
								cmd.ExecuteNonQuery();
							}
							catch (SqlCeException sqlEx)
							{
								HandleException(sqlEx, cmd);
							}
							catch (Exception ex)
							{
								HandleException(ex, cmd);
							}
							finally
							{
								CloseCommand(cmd);
							}
						}
					}
				}
			}
		}

		public LogEvent FetchMostRecentLogEventPriorTo(DateTime logDate)
		{

			// Can return null
			LogEvent logEvent = null;

			SqlCeCommand cmd = null;
			try
			{
				cmd = CreateCommand();

				cmd.CommandText = SQL_SELECT_MOSTRECENT_LOGEVENT_FOR_USER;
				// Binds the signed-in user's key from CurrentUser.Credentials, so the result does
				// not depend on this instance's EmployeeLogKey.
				AddParm(cmd, "@userKey", DbType.Int32, CurrentUser.Credentials.PrimaryKey);
				// Truncating to midnight makes the cutoff the start of the given day. For a
				// logDate of 14:30, @logDate becomes 00:00 of the same day, and LogDate < @logDate
				// excludes every log of that day.
				AddParm(cmd, "@logDate", DbType.DateTime, logDate.Date);
				logEvent = ExecuteFetch(cmd);
			}
			catch (SqlCeException sqlEx)
			{
				HandleException(sqlEx, cmd);
			}
			catch (Exception ex)
			{
				HandleException(ex, cmd);
			}
			finally
			{
				CloseCommand(cmd);
			}

			return logEvent;

		}

		// This function only returns US Federal rulesets
		public LogEvent FetchMostRecentUSFederalLogEventPriorTo(DateTime logDate)
		{

			// Can return null
			LogEvent logEvent = null;

			SqlCeCommand cmd = null;
			try
			{
				cmd = CreateCommand();

				// Same flow as FetchMostRecentLogEventPriorTo; only the SQL differs, by its
				// RulesetType filter.
				cmd.CommandText = SQL_SELECT_MOSTRECENT_USFEDERAL_LOGEVENT_FOR_USER;
				AddParm(cmd, "@userKey", DbType.Int32, CurrentUser.Credentials.PrimaryKey);
				AddParm(cmd, "@logDate", DbType.DateTime, logDate.Date);
				logEvent = ExecuteFetch(cmd);
			}
			catch (SqlCeException sqlEx)
			{
				HandleException(sqlEx, cmd);
			}
			catch (Exception ex)
			{
				HandleException(ex, cmd);
			}
			finally
			{
				CloseCommand(cmd);
			}

			return logEvent;

		}

		// This function only returns Canadian rulesets
		public LogEvent FetchMostRecentCanadianLogEventPriorTo(DateTime logDate)
		{

			// Can return null
			LogEvent logEvent = null;

			SqlCeCommand cmd = null;
			try
			{
				cmd = CreateCommand();

				// Same flow as FetchMostRecentLogEventPriorTo, with the RulesetType filter on 39
				// and 40 in its SQL.
				cmd.CommandText = SQL_SELECT_MOSTRECENT_CD_LOGEVENT_FOR_USER;
				AddParm(cmd, "@userKey", DbType.Int32, CurrentUser.Credentials.PrimaryKey);
				AddParm(cmd, "@logDate", DbType.DateTime, logDate.Date);
				logEvent = ExecuteFetch(cmd);
			}
			catch (SqlCeException sqlEx)
			{
				HandleException(sqlEx, cmd);
			}
			catch (Exception ex)
			{
				HandleException(ex, cmd);
			}
			finally
			{
				CloseCommand(cmd);
			}

			return logEvent;

		}
	}
}
