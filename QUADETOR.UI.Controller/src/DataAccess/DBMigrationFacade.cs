/*
 * Upgrades a local SQL Server Compact database to the schema of a bundled empty template by
 * copying rows from one file to the other, table by table. IsDatabaseUpgradeRequired compares the
 * version rows stored in the live file and in the template. PerformDatabaseMigration copies the
 * template to a working file beside it. It then reads each migrated table from the live file
 * through one command and inserts the rows into the working file through a second command, with a
 * persist class per table building each insert from the row and both versions. On success the live
 * file is archived into a dated folder and replaced by the working copy; on failure it is archived
 * and replaced by the empty template. Three lazily built connections, one per file, are cached in
 * fields and opened and closed through CreateCommand and CloseCommand.
 */
using System;
using System.IO;
using QUADETOR.UI.Controller.Share;
using QUADETOR.UI.Controller.Utility;
using QUADETOR.UI.Controller.Configuration;
using QUADETOR.UI.Controller.DataAccess;
using System.Net.NetworkInformation;
using QUADETOR.UI.Controller.DataAccess.DB;
using QUADETOR.Shared.ProxyData;
using System.Data.SqlServerCe;
using System.Data;
using System.Data.Common;

namespace QUADETOR.UI.Controller.DataAccess
{
    /// <summary>
    /// Its only state is the three cached connections. PerformDatabaseMigration reads both versions
    /// itself, so it does not depend on IsDatabaseUpgradeRequired having run first.
    /// </summary>
    internal class DBMigrationFacade : FacadeBase
    {
        /// <summary>
        /// The user goes to FacadeBase; the persist objects below that take a user are given
        /// CurrentUser.
        /// </summary>
        public DBMigrationFacade(User user)
            : base(user)
        {
        }

        /// <summary>
        /// Returns true only when both version rows are read and the live version is strictly
        /// lower. Any exception is logged and read as no upgrade needed; this includes a missing
        /// file, whose null connection makes CreateCommand throw.
        /// </summary>
        public bool IsDatabaseUpgradeRequired()
        {
            bool result = false;
            Version currentVersion = null;
            Version updateVersion = null;

            try 
            {
                currentVersion = GetDBVersion(CurrentDBConnection);
                // Compares against the template itself, not the working copy that
                // PerformDatabaseMigration reads; the working copy is copied from the template, so
                // both carry the same version.
                updateVersion = GetDBVersion(EmptyDBConnection);

                // Version compares part by part from Major down: live 2.0.3082.0 against template
                // 2.0.3100.0 gives true, while equal versions or a newer live file give false.
                if ((currentVersion != null && updateVersion != null) && currentVersion < updateVersion)
                {
                    result = true;
                } 
                
            }
            catch (Exception ex)
            {
                ErrorLog.RecordException(ex);
            }

            return result;
        }

        /// <summary>
        /// Returns true only when every table was migrated and the migrated copy replaced the live
        /// file. When false, the live file has already been archived and reset to the empty
        /// template, so its earlier rows survive only in the archive.
        /// </summary>
        public bool PerformDatabaseMigration()
        {
            bool result = false;
            bool CurrentDataMigrationPerformed = false;
            SqlCeCommand currentDBCommand = null;
            SqlCeCommand updateDBCommand = null;
            string originalNewDatabaseFile = "";
            string workingNewDatabaseFile = "";

            try
            {
                originalNewDatabaseFile = Globals.EmptyDatabaseFilePath;
                // The working copy sits beside the template under a changed name.
                // UpdateDBConnection derives the same path with the same Replace, so the two must
                // change together.
                workingNewDatabaseFile = originalNewDatabaseFile.Replace("QUADETOR.sdf", "newQUADETOR.sdf");
                // Overwriting discards any working file left by an earlier run, so rows always go
                // into a fresh empty schema. This copy must come before the first use of
                // UpdateDBConnection, which returns null while the file is absent.
                FileEx.Copy(originalNewDatabaseFile, workingNewDatabaseFile, true);

                // GetDBVersion opens and then closes each connection, so CreateCommand can open
                // the same cached connections again below; opening an already open connection
                // would throw.
                Version currentVersion = GetDBVersion(CurrentDBConnection);
                Version updateVersion = GetDBVersion(UpdateDBConnection);

                ErrorLog.RecordMessage(String.Format("Perform database update from '{0}' to '{1}'", currentVersion, updateVersion));

                // Two commands on two connections let a reader stay open on the live file while
                // inserts run on the working file. Every table step reuses both commands and sets
                // its own CommandText on each.
                currentDBCommand = CreateCommand(CurrentDBConnection);
                updateDBCommand = CreateCommand(UpdateDBConnection);

                // Each step reads its source rows and inserts them one at a time. An exception
                // from any row stops the chain, and no later step runs.
                MigrateCompanyTable(currentDBCommand, updateDBCommand, currentVersion, updateVersion);
                MigrateUserTable(currentDBCommand, updateDBCommand, currentVersion, updateVersion);
                MigrateEmployeeRuleTable(currentDBCommand, updateDBCommand, currentVersion, updateVersion);
                MigrateLocationCodeTable(currentDBCommand, updateDBCommand, currentVersion, updateVersion);
                MigrateRoutePositionTable(currentDBCommand, updateDBCommand, currentVersion, updateVersion);

                MigrateUnassignedDrivingTable(currentDBCommand, updateDBCommand, currentVersion, updateVersion);

                MigrateUnassignedEobrFailureTable(currentDBCommand, updateDBCommand, currentVersion, updateVersion);

                // This gate uses only the Build component. A live file at build 3083 or later
                // migrates engine records; at 3082 or lower the table is skipped and the working
                // copy keeps the template's table.
                if (currentVersion.Build > 3082)
                {
                    MigrateEngineRecordTable(currentDBCommand, updateDBCommand, currentVersion, updateVersion);
                }
                // Device configuration rows are copied only when the live build exceeds
                // ReleaseVersions.RELEASE_3100; at or below it they are not read.
                if (currentVersion.Build > ReleaseVersions.RELEASE_3100)
                {
                    MigrateEobrConfigurationTable(currentDBCommand, updateDBCommand, currentVersion, updateVersion);
                }
				
				// Employee logs carry their events, failure reports and team drivers with them,
				// remapped to the new log keys.
				MigrateEmployeeLogTable(currentDBCommand, updateDBCommand, currentVersion, updateVersion);
				MigrateFuelPurchaseTable(currentDBCommand, updateDBCommand, currentVersion, updateVersion);

                // Set only after every step has returned, so a partial migration never replaces
                // the live file.
                CurrentDataMigrationPerformed = true;
            }
            catch(Exception ex)
            {
                // result is already false here. The only effect is the log entry; the failure path
                // below then resets the live file.
                ErrorLog.RecordException(ex);
                result = false;
            }
            finally
            {
                // Both connections are closed before the file copies below. CloseCommand ignores
                // the null commands left when CreateCommand never ran.
                CloseCommand(currentDBCommand);
                CloseCommand(updateDBCommand);
            }

            if (CurrentDataMigrationPerformed)
            {
                try 
                {
                    // The live file is archived before it is overwritten, so its contents from
                    // before the migration survive. The migrated copy then replaces it, and the
                    // working file is removed.
                    ArchiveCurrentDB();
                    FileEx.Copy(workingNewDatabaseFile, Globals.DatabaseFilePath, true);
                    FileEx.Delete(workingNewDatabaseFile);
                    // Reached only when archive, copy and delete have all succeeded.
                    result = true;
                }
                catch(Exception ex)
                {
                    ErrorLog.RecordException(ex);
                    result = false;
                }
            }

            if (!result)
            {
                // Covers both a failed migration and a failure while swapping files. If
                // ArchiveCurrentDB already ran above, this second call finds that archive and
                // writes the next numbered name. CopyEmptyDBToCurrent swallows its own errors, but
                // an exception from ArchiveCurrentDB here leaves this method.
                ArchiveCurrentDB();
                CopyEmptyDBToCurrent();
            }


            return result;
        }

        /// <summary>
        /// Copies the live database into a folder named for today's date. Repeat archives on the
        /// same day become QUADETOR1.sdf, QUADETOR2.sdf and so on, so nothing is overwritten.
        /// </summary>
        public void ArchiveCurrentDB()
        {
            // The folder name is Archive followed by the month, day and four-digit year.
            // CreateDirectory does nothing when the folder exists, so all archives of one day
            // share a folder.
            string archiveFileDirectory = Path.Combine(Globals.DataFileDirectory(), "Archive" + DateTime.Today.ToString("MMddyyyy"));
            Directory.CreateDirectory(archiveFileDirectory);

            string archiveFile = Path.Combine(archiveFileDirectory, "QUADETOR.sdf");

            // even multiple archives of one day
            if (FileEx.Exists(archiveFile))
            {                
                int counter = 0;
                // Counting starts at 1 and rises until a name is free. With QUADETOR.sdf and
                // QUADETOR1.sdf present, 1 is taken and 2 gives QUADETOR2.sdf.
                while (FileEx.Exists(archiveFile))
                {
                    counter++;

                    string newFileName = "QUADETOR" + counter.ToString() + ".sdf";
                    archiveFile = Path.Combine(archiveFileDirectory,newFileName);
                }
            }

            // Called without an overwrite flag, so it depends on the loop above having found a
            // free name.
            FileEx.Copy(Globals.DatabaseFilePath, archiveFile);
        }

        /// <summary>
        /// Overwrites the live file with the empty template. Errors are logged and not rethrown, so
        /// when the copy fails the caller is not told and the previous file stays in place.
        /// </summary>
        public void CopyEmptyDBToCurrent()
        {
            try
            {
                FileEx.Copy(Globals.EmptyDatabaseFilePath, Globals.DatabaseFilePath, true);
            }
            catch(Exception ex)
            {
                ErrorLog.RecordException(ex);
            }
        }

        /// <summary>
        /// Copies every Company row. The persist fills the update command's parameters from the
        /// current reader row and both versions, then supplies the insert text. The table steps
        /// below follow the same pattern.
        /// </summary>
        private void MigrateCompanyTable(SqlCeCommand currentDBCommand, SqlCeCommand updateDBCommand, Version currentVersion, Version updateVersion)
        {
            DB.CompanyPersist CompanyPersist = new DB.CompanyPersist();
            currentDBCommand.CommandText = "SELECT * FROM [Company]";

            using (SqlCeDataReader reader = currentDBCommand.ExecuteReader())
            {
                while (reader.Read())
                {
                    // The update command is shared across rows and tables, so the previous
                    // insert's parameters are cleared before this row's are added.
                    updateDBCommand.Parameters.Clear();

                    CompanyPersist.AddMigrationSaveParms(updateDBCommand, reader, currentVersion, updateVersion);
                    updateDBCommand.CommandText = CompanyPersist.PublicInsertCommand;

                    updateDBCommand.ExecuteNonQuery();
                }
            }
        }

        private void MigrateUserTable(SqlCeCommand currentDBCommand, SqlCeCommand updateDBCommand, Version currentVersion, Version updateVersion)
        {
            DB.UserPersist UserPersist = new DB.UserPersist(CurrentUser);
            // The inner join hands the persist each user's company name along with the user
            // columns. A user whose CompanyKey matches no Company row is not read, so it is not
            // migrated.
            currentDBCommand.CommandText = "SELECT [User].*, [Company].CompanyName FROM [User] INNER JOIN [Company] ON [User].CompanyKey = [Company].[Key]";

            using (SqlCeDataReader reader = currentDBCommand.ExecuteReader())
            {
                while (reader.Read())
                {
                    updateDBCommand.Parameters.Clear();
                    UserPersist.AddMigrationSaveParms(updateDBCommand, reader, currentVersion, updateVersion);
                    updateDBCommand.CommandText = UserPersist.PublicInsertCommand;
                    updateDBCommand.ExecuteNonQuery();
                }
            }
        }

        private void MigrateEmployeeRuleTable(SqlCeCommand currentDBCommand, SqlCeCommand updateDBCommand, Version currentVersion, Version updateVersion)
        {
            DB.EmployeeRulePersist EmployeeRulePersist = new DB.EmployeeRulePersist(CurrentUser);
            currentDBCommand.CommandText = "SELECT * FROM [EmployeeRule]";

            using (SqlCeDataReader reader = currentDBCommand.ExecuteReader())
            {
                while (reader.Read())
                {
                    updateDBCommand.Parameters.Clear();
                    EmployeeRulePersist.AddMigrationSaveParms(updateDBCommand, reader, currentVersion, updateVersion);
                    updateDBCommand.CommandText = EmployeeRulePersist.PublicInsertCommand;
                    updateDBCommand.ExecuteNonQuery();
                }
            }
        }

        private void MigrateLocationCodeTable(SqlCeCommand currentDBCommand, SqlCeCommand updateDBCommand, Version currentVersion, Version updateVersion)
        {
            DB.LocationCodePersist LocationCodePersist = new DB.LocationCodePersist(CurrentUser);
            // As with users, only location codes whose company exists are read, and the company
            // name travels with each row.
            currentDBCommand.CommandText = "SELECT [LocationCode].*, [Company].CompanyName FROM [LocationCode] INNER JOIN [Company] ON [LocationCode].CompanyKey = [Company].[Key]";

            using (SqlCeDataReader reader = currentDBCommand.ExecuteReader())
            {
                while (reader.Read())
                {
                    updateDBCommand.Parameters.Clear();
                    LocationCodePersist.AddMigrationSaveParms(updateDBCommand, reader, currentVersion, updateVersion);
                    updateDBCommand.CommandText = LocationCodePersist.PublicInsertCommand;
                    updateDBCommand.ExecuteNonQuery();
                }
            }
        }

        private void MigrateUnassignedDrivingTable(SqlCeCommand currentDBCommand, SqlCeCommand updateDBCommand, Version currentVersion, Version updateVersion)
        {
            DB.UnassignedDrivingPeriodPersist UnassignedDrivingPeriodPersist = new DB.UnassignedDrivingPeriodPersist(CurrentUser);
            currentDBCommand.CommandText = "SELECT [UnassignedDrivingPeriod].* FROM [UnassignedDrivingPeriod] ";

            using (SqlCeDataReader reader = currentDBCommand.ExecuteReader())
            {
                while (reader.Read())
                {
                    updateDBCommand.Parameters.Clear();
                    UnassignedDrivingPeriodPersist.AddMigrationSaveParms(updateDBCommand, reader, currentVersion, updateVersion);
                    updateDBCommand.CommandText = UnassignedDrivingPeriodPersist.PublicInsertCommand;
                    updateDBCommand.ExecuteNonQuery();
                }
            }
        }

        private void MigrateUnassignedEobrFailureTable(SqlCeCommand currentDBCommand, SqlCeCommand updateDBCommand, Version currentVersion, Version updateVersion)
        {
            DB.UnassignedEobrFailurePeriodPersist UnassignedEobrFailurePeriodPersist = new DB.UnassignedEobrFailurePeriodPersist(CurrentUser);
            currentDBCommand.CommandText = "SELECT [UnassignedEobrFailurePeriod].* FROM [UnassignedEobrFailurePeriod] ";

            using (SqlCeDataReader reader = currentDBCommand.ExecuteReader())
            {
                while (reader.Read())
                {
                    updateDBCommand.Parameters.Clear();
                    UnassignedEobrFailurePeriodPersist.AddMigrationSaveParms(updateDBCommand, reader, currentVersion, updateVersion);
                    updateDBCommand.CommandText = UnassignedEobrFailurePeriodPersist.PublicInsertCommand;
                    updateDBCommand.ExecuteNonQuery();
                }
            }
        }

        private void MigrateRoutePositionTable(SqlCeCommand currentDBCommand, SqlCeCommand updateDBCommand, Version currentVersion, Version updateVersion)
        {
            DB.RoutePositionPersist RoutePositionPersist = new DB.RoutePositionPersist();
            // Only rows with IsSubmitted=0 are carried over; after a successful migration,
            // submitted positions remain only in the archived file.
            currentDBCommand.CommandText = "SELECT [RoutePosition].* FROM [RoutePosition] WHERE IsSubmitted=0";

            using (SqlCeDataReader reader = currentDBCommand.ExecuteReader())
            {
                while (reader.Read())
                {
                    updateDBCommand.Parameters.Clear();
                    RoutePositionPersist.AddMigrationSaveParms(updateDBCommand, reader, currentVersion, updateVersion);
                    updateDBCommand.CommandText = RoutePositionPersist.PublicInsertCommand;
                    updateDBCommand.ExecuteNonQuery();
                }
            }
        }

        private void MigrateFuelPurchaseTable(SqlCeCommand currentDBCommand, SqlCeCommand updateDBCommand, Version currentVersion, Version updateVersion)
        {
            DB.FuelPurchasePersist FuelPurchasePersist = new DB.FuelPurchasePersist();
            currentDBCommand.CommandText = "SELECT [FuelPurchase].* FROM [FuelPurchase] ";

            using (SqlCeDataReader reader = currentDBCommand.ExecuteReader())
            {
                while (reader.Read())
                {
                    updateDBCommand.Parameters.Clear();
                    FuelPurchasePersist.AddMigrationSaveParms(updateDBCommand, reader, currentVersion, updateVersion);
                    updateDBCommand.CommandText = FuelPurchasePersist.PublicInsertCommand;
                    updateDBCommand.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Parent log rows are read by key only. The persist receives the live command and that key
        /// instead of a reader, so the row's other columns come through that command.
        /// </summary>
        private void MigrateEmployeeLogTable(SqlCeCommand currentDBCommand, SqlCeCommand updateDBCommand, Version currentVersion, Version updateVersion)
        {
            DB.EmployeeLogPersist EmployeeLogPersist = new DB.EmployeeLogPersist(CurrentUser);
            currentDBCommand.CommandText = "SELECT [EmployeeLog].[Key] FROM [EmployeeLog] ";

            using (SqlCeDataReader reader = currentDBCommand.ExecuteReader())
            {
                while (reader.Read())
                {
                    updateDBCommand.Parameters.Clear();
                    int currentEmployeeLogKey = reader.GetInt32(reader.GetOrdinal("key"));
                    EmployeeLogPersist.AddMigrationSaveParms(currentDBCommand, updateDBCommand, currentVersion, updateVersion, currentEmployeeLogKey);
                    updateDBCommand.CommandText = EmployeeLogPersist.PublicInsertCommand;
                    updateDBCommand.ExecuteNonQuery();


                    int updatedEmployeeLogKey = -1;
                    // @@IDENTITY on the update connection returns the identity of the log row just
                    // inserted, which the child rows must point to in the new file. For example, a
                    // log stored under key 17 may land as 5; its events are then read WHERE
                    // EmployeeLogKey=17 and written under 5.
                    updateDBCommand.CommandText = "SELECT @@IDENTITY AS [IDENTITY]";
                    // If no identity comes back, GetScalar leaves the key at -1 and its false
                    // return is not checked, so the children are written under -1.
                    GetScalar(updateDBCommand, out updatedEmployeeLogKey);

                    // Migrate LogEvent
                    MigrateLogEventTable(currentDBCommand, updateDBCommand, currentVersion, updateVersion, currentEmployeeLogKey, updatedEmployeeLogKey);
                    MigrateLogFailureReportTable(currentDBCommand, updateDBCommand, currentVersion, updateVersion, currentEmployeeLogKey, updatedEmployeeLogKey);
                    MigrateLogTeamDriverTable(currentDBCommand, updateDBCommand, currentVersion, updateVersion, currentEmployeeLogKey, updatedEmployeeLogKey);
                }
            }
        }

        private void MigrateLogEventTable(SqlCeCommand currentDBCommand, SqlCeCommand updateDBCommand, Version currentVersion, Version updateVersion, int currentLogKey, int updateLogKey)
        {
            DB.LogEventPersist LogEventPersist = new DB.LogEventPersist(CurrentUser, updateLogKey);
            // Children are selected by the old key, while the persist was constructed with the new
            // key for the inserted rows. The key is an int, so the concatenated filter holds only
            // digits and possibly a minus sign.
            currentDBCommand.CommandText = "SELECT [LogEvent].* FROM [LogEvent] WHERE EmployeeLogKey=" + currentLogKey.ToString();

            using (SqlCeDataReader reader = currentDBCommand.ExecuteReader())
            {
                while (reader.Read())
                {
                    updateDBCommand.Parameters.Clear();
                    LogEventPersist.AddMigrationSaveParms(updateDBCommand, reader, currentVersion, updateVersion);
                    updateDBCommand.CommandText = LogEventPersist.PublicInsertCommand;
                    updateDBCommand.ExecuteNonQuery();
                }
            }
        }

        private void MigrateLogFailureReportTable(SqlCeCommand currentDBCommand, SqlCeCommand updateDBCommand, Version currentVersion, Version updateVersion, int currentLogKey, int updateLogKey)
        {
            // The persist gets the new log key and FailureCategory.EobrDevice for every log.
            DB.LogFailureReportPersist LogFailureReportPersist = new DB.LogFailureReportPersist(CurrentUser, updateLogKey, FailureCategory.EobrDevice);
            currentDBCommand.CommandText = "SELECT [LogFailureReport].* FROM [LogFailureReport] WHERE EmployeeLogKey=" + currentLogKey.ToString();

            using (SqlCeDataReader reader = currentDBCommand.ExecuteReader())
            {
                while (reader.Read())
                {
                    updateDBCommand.Parameters.Clear();
                    LogFailureReportPersist.AddMigrationSaveParms(updateDBCommand, reader, currentVersion, updateVersion);
                    updateDBCommand.CommandText = LogFailureReportPersist.PublicInsertCommand;
                    updateDBCommand.ExecuteNonQuery();
                }
            }
        }

        private void MigrateLogTeamDriverTable(SqlCeCommand currentDBCommand, SqlCeCommand updateDBCommand, Version currentVersion, Version updateVersion, int currentLogKey, int updateLogKey)
        {
            DB.LogTeamDriverPersist LogTeamDriverPersist = new DB.LogTeamDriverPersist(CurrentUser, updateLogKey);
            currentDBCommand.CommandText = "SELECT [LogTeamDriver].* FROM [LogTeamDriver] WHERE EmployeeLogKey=" + currentLogKey.ToString();

            using (SqlCeDataReader reader = currentDBCommand.ExecuteReader())
            {
                while (reader.Read())
                {
                    updateDBCommand.Parameters.Clear();
                    LogTeamDriverPersist.AddMigrationSaveParms(updateDBCommand, reader, currentVersion, updateVersion);
                    updateDBCommand.CommandText = LogTeamDriverPersist.PublicInsertCommand;
                    updateDBCommand.ExecuteNonQuery();
                }
            }
        }

        private void MigrateEngineRecordTable(SqlCeCommand currentDBCommand, SqlCeCommand updateDBCommand, Version currentVersion, Version updateVersion)
        {
            DB.EngineRecordPersist EngineRecordPersist = new DB.EngineRecordPersist();
            // As with route positions, only unsubmitted engine records are read.
            currentDBCommand.CommandText = "SELECT [EngineRecord].* FROM [EngineRecord] WHERE IsSubmitted=0 ";

            using (SqlCeDataReader reader = currentDBCommand.ExecuteReader())
            {
                while (reader.Read())
                {
                    updateDBCommand.Parameters.Clear();
                    EngineRecordPersist.AddMigrationSaveParms(updateDBCommand, reader, currentVersion, updateVersion);
                    updateDBCommand.CommandText = EngineRecordPersist.PublicInsertCommand;
                    updateDBCommand.ExecuteNonQuery();
                }
            }
        }

        private void MigrateEobrConfigurationTable(SqlCeCommand currentDBCommand, SqlCeCommand updateDBCommand, Version currentVersion, Version updateVersion)
        {
            DB.EobrConfigurationPersist EobrPersist = new DB.EobrConfigurationPersist();
            // Reads the EobrDevice table; the persist supplies the insert text for the working
            // copy.
            currentDBCommand.CommandText = "SELECT [EobrDevice].* FROM [EobrDevice] ";

            using (SqlCeDataReader reader = currentDBCommand.ExecuteReader())
            {
                while (reader.Read())
                {
                    updateDBCommand.Parameters.Clear();
                    EobrPersist.AddMigrationSaveParms(updateDBCommand, reader, currentVersion, updateVersion);
                    updateDBCommand.CommandText = EobrPersist.PublicInsertCommand;
                    updateDBCommand.ExecuteNonQuery();
                }
            }
        }


        /// <summary>
        /// The connection is opened while the command is built, so every caller must pair this with
        /// CloseCommand. A null connection throws here on Open.
        /// </summary>
        private SqlCeCommand CreateCommand(SqlCeConnection conn)
        {
            SqlCeCommand command = new SqlCeCommand();
            command.Connection = conn;
            command.Connection.Open();

            return command;
        }

        private void CloseCommand(SqlCeCommand command)
        {
            // Does nothing for a null command, a null connection or one that is not open, so
            // finally blocks can call it after a partial setup.
            if (command != null && command.Connection != null && command.Connection.State == ConnectionState.Open)
            {
                command.Connection.Close();
            }
        }

        /// <summary>
        /// Returns true with the converted value when the query yields something other than null or
        /// DBNull; otherwise val stays -1 and the result is false. Convert.ToInt32 accepts the
        /// boxed numeric type the provider returns.
        /// </summary>
        private bool GetScalar(SqlCeCommand command, out int val)
        {
            bool result = false;
            val = -1;

            object scalarResult = command.ExecuteScalar();

            if (scalarResult != null && scalarResult != DBNull.Value)
            {
                val = Convert.ToInt32(scalarResult);
                result = true;
            }  

            return result;
        }

        SqlCeConnection _currentDBConnection;
        /// <summary>
        /// Built on first use from the live database path and then cached. While the file is
        /// missing it returns null and caches nothing, so a later call tries again.
        /// </summary>
        private SqlCeConnection CurrentDBConnection
        {
            get 
            {
                if (_currentDBConnection != null)
                {
                    return _currentDBConnection;
                }

                string dbFilePath = Globals.DatabaseFilePath;

                if (FileEx.Exists(dbFilePath))
                {
                    FileEx.SetFileWriteable(dbFilePath);
                    // Quoting the path allows spaces in it.
                    string dbconc = String.Format("Datasource='{0}'", dbFilePath);
                    _currentDBConnection = new SqlCeConnection(dbconc);

                    return _currentDBConnection;
                }

                return null;
            }
        }

        SqlCeConnection _emptyDBConnection;
        /// <summary>
        /// The template itself, read here only for its version; it is cached in the same way as
        /// CurrentDBConnection.
        /// </summary>
        private SqlCeConnection EmptyDBConnection
        {
            get
            {
                if (_emptyDBConnection != null)
                {
                    return _emptyDBConnection;
                }

                string dBFileName = Globals.EmptyDatabaseFilePath;

                if (FileEx.Exists(dBFileName))
                {
                    FileEx.SetFileWriteable(dBFileName);

                    string dbconc = String.Format("Datasource='{0}'", dBFileName);
                    _emptyDBConnection = new SqlCeConnection(dbconc);

                    return _emptyDBConnection;
                }

                return null;
            }
        }

        SqlCeConnection _updateDBConnection;
        /// <summary>
        /// Points at the working copy that PerformDatabaseMigration creates; it returns null until
        /// that file exists.
        /// </summary>
        private SqlCeConnection UpdateDBConnection
        {
            get
            {
                if (_updateDBConnection != null)
                {
                    return _updateDBConnection;
                }

                string orignalEmptyDatabaseFile = Globals.EmptyDatabaseFilePath;
                string workingEmptyDatabaseFile = orignalEmptyDatabaseFile.Replace("QUADETOR.sdf", "newQUADETOR.sdf");

                if (FileEx.Exists(workingEmptyDatabaseFile))
                {
                    FileEx.SetFileWriteable(workingEmptyDatabaseFile);

                    string dbconc = String.Format("Datasource='{0}'", workingEmptyDatabaseFile);
                    _updateDBConnection = new SqlCeConnection(dbconc);

                    return _updateDBConnection;
                }

                return null;
            }
        }

    
        /// <summary>
        /// Reads the zsVersion table into a four-part Version. With several rows, the last one read
        /// wins, and an empty table gives null. Exceptions are not caught here, but the finally
        /// block still closes the connection so that it can be opened again.
        /// </summary>
        private Version GetDBVersion(SqlCeConnection connection)
        {
            Version result = null;
            SqlCeCommand vCommand = null;

            try
            {
                vCommand = CreateCommand(connection);
                string vSql = "SELECT * FROM zsVersion";
                vCommand.CommandText = vSql;

                using (SqlCeDataReader reader = vCommand.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        int currentMajor = reader.GetInt32(reader.GetOrdinal("currentMajor"));
                        int currentMinor = reader.GetInt32(reader.GetOrdinal("currentMinor"));
                        int currentBuild = reader.GetInt32(reader.GetOrdinal("currentBuild"));
                        int currentRevision = reader.GetInt32(reader.GetOrdinal("currentRevision"));
                        // Columns 3, 1, 3100 and 0 give Version 3.1.3100.0, whose Build, 3100, is
                        // what the migration gates test.
                        result = new Version(currentMajor, currentMinor, currentBuild, currentRevision);
                    }
                }
            }
            finally
            {
                CloseCommand(vCommand);
            }

            return result;
        }

    }
}
