/*
 * Stores and reads unassigned failure periods (identifier, serial number, start and stop time,
 * message) in the UnassignedEobrFailurePeriod table, building on
 * PersistBase<UnassignedEobrFailurePeriod> and a User passed to its constructor. Inserts and
 * updates leave IsSubmitted at 0, FetchAllUnsubmitted returns the pending periods with their
 * related data, MarkAsSubmitted flags them, and purging removes only flagged periods older than a
 * cutoff by StartTime. AddMigrationSaveParms binds a row from an older database for the public
 * insert, supplying an empty serial number where the old build had none.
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
    /// Data access class to handle persisting and retrieving unassigned tractor failure
    /// periods from the local database
    /// </summary>
    internal class UnassignedEobrFailurePeriodPersist : PersistBase<UnassignedEobrFailurePeriod>
    {
        private const string SQL_SELECT_COMMAND =
            "select * " +
            "from UnassignedEobrFailurePeriod ";

        private const string SQL_SELECTUNSUBMITTED_COMMAND =
            "select * " +
            "from UnassignedEobrFailurePeriod " +
            "where IsSubmitted = 0 ";

        /// <summary>
        /// A period is found by serial number and StartTime together.
        /// </summary>
        private const string SQL_SELECT_PRIMARYKEY_COMMAND =
            "select [Key] " +
            "from UnassignedEobrFailurePeriod " +
            "where EobrSerialNumber=@eobrSerialNumber " +
            "and StartTime=@startTime ";


        /// <summary>
        /// Every update sets IsSubmitted back to 0, so a changed period becomes pending again.
        /// </summary>
        private const string SQL_UPDATE_COMMAND =
            "update UnassignedEobrFailurePeriod set " +
            "EobrIdentifier=@eobrIdentifier, " +
            " EobrSerialNumber=@eobrSerialNumber, " +
            " StartTime=@startTime, " +
            " StopTime=@stopTime, " +
            " Message=@message, " +
            " IsSubmitted=0 " +
            " where [Key]=@key ";

        private const string SQL_UPDATE_SUBMITTED_COMMAND =
            "update UnassignedEobrFailurePeriod set " +
            "IsSubmitted=1 " +
            " where [Key]=@key ";


        private const string SQL_INSERT_COMMAND =
            "insert into UnassignedEobrFailurePeriod(" +
            "EobrIdentifier, EobrSerialNumber, StartTime, StopTime, Message, IsSubmitted" +
            ") " +
            "values(" +
            "@eobrIdentifier, @eobrSerialNumber, @startTime, @stopTime, @message, 0" +
            ") ";

        private const string SQL_PUBLICINSERT_COMMAND =
            "insert into UnassignedEobrFailurePeriod(" +
            "EobrIdentifier, EobrSerialNumber, StartTime, StopTime, Message, IsSubmitted" +
            ") " +
            "values(" +
            "@eobrIdentifier, @eobrSerialNumber, @startTime, @stopTime, @message, @isSubmitted" +
            ") ";

        /// <summary>
        /// {0} is a format placeholder for a comma-separated key list, so one statement can delete
        /// several rows by key.
        /// </summary>
        private const string SQL_DELETE_COMMAND =
            "delete from UnassignedEobrFailurePeriod " +
            "where [Key] IN ({0}) ";

        /// <summary>
        /// Rows are aged by startTime, and unsubmitted rows are never purged.
        /// </summary>
        private const string SQL_PURGE_COMMAND =
            "delete from UnassignedEobrFailurePeriod " +
            "where startTime < @cutoffDate " +
            "and isSubmitted=1";


        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="user">User object</param>
        public UnassignedEobrFailurePeriodPersist(User user) : base(user){ }

        #endregion


        public void MarkAsSubmitted(List<UnassignedEobrFailurePeriod> unassignedFailureList)
        {
            foreach (UnassignedEobrFailurePeriod unassignedFailure in unassignedFailureList)
            {
                MarkAsSubmitted(unassignedFailure);
            }
        }

        private void MarkAsSubmitted(UnassignedEobrFailurePeriod unassignedFailure)
        {
            SqlCeCommand command = null;
            try
            {
                command = CreateCommand();

                // Only the base parameters are bound; the flag update references nothing but @key.
                base.AddSaveParms(command, unassignedFailure);

                command.CommandText = SQL_UPDATE_SUBMITTED_COMMAND;
                this.ExecuteUpdate(command);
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
        }

        /// <summary>
        /// Retrieve list of records that have not been submitted
        /// </summary>
        public List<UnassignedEobrFailurePeriod> FetchAllUnsubmitted()
        {
            // Starts as an empty list, so a failure in CreateCommand or the fetch returns an empty
            // list when HandleException does not rethrow, while a failure in GetRelatedData
            // returns the list already fetched.
            List<UnassignedEobrFailurePeriod> unassginedFailureList = new List<UnassignedEobrFailurePeriod>();
            SqlCeCommand command = null;
            try
            {
                command = CreateCommand();

                command.CommandText = SQL_SELECTUNSUBMITTED_COMMAND;
                unassginedFailureList = this.ExecuteFetchList(command);

                // Runs only after the fetch succeeds, on the same list that is returned.
                GetRelatedData(unassginedFailureList);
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
            return unassginedFailureList;
        }

        protected override UnassignedEobrFailurePeriod CreateEntityFrom(SqlCeDataReader reader)
        {
            UnassignedEobrFailurePeriod unassignedFailure = base.CreateEntityFrom(reader);

            // PrimaryKey falls back to -1 and the times to DateTime.MinValue when ReadValue has
            // nothing for the column.
            unassignedFailure.PrimaryKey = ReadValue(reader, "key", -1);
            unassignedFailure.EobrIdentifier = ReadValue(reader, "eobrIdentifier", (string)null);
            unassignedFailure.EobrSerialNumber = ReadValue(reader, "eobrSerialNumber", (string)null);
            unassignedFailure.StartTime = ReadValue(reader, "startTime", DateTime.MinValue);
            unassignedFailure.StopTime = ReadValue(reader, "stopTime", DateTime.MinValue);
            unassignedFailure.Message = ReadValue(reader, "message", (string)null);
            return unassignedFailure;
        }


        /// <summary>
        /// Empty because none of this class's select statements take parameters.
        /// </summary>
        protected override void AddSelectParms(SqlCeCommand command)
        {
        }

        protected override void AddSaveParms(SqlCeCommand command, UnassignedEobrFailurePeriod obj)
        {
            base.AddSaveParms(command, obj);
            this.AddParm(command, "@eobrIdentifier", DbType.String, obj.EobrIdentifier);
            this.AddParm(command, "@eobrSerialNumber", DbType.String, obj.EobrSerialNumber);
            this.AddParm(command, "@startTime", DbType.DateTime, obj.StartTime);
            this.AddParm(command, "@stopTime", DbType.DateTime, obj.StopTime);
            this.AddParm(command, "@message", DbType.String, obj.Message);
        }


        public void AddMigrationSaveParms(SqlCeCommand command, SqlCeDataReader reader, 
                                            Version currentVersion, Version destinationVersion)
        {
            this.AddParm(command, "eobrIdentifier", DbType.String, reader);
            this.AddParm(command, "startTime", DbType.DateTime, reader);
            this.AddParm(command, "stopTime", DbType.DateTime, reader);
            this.AddParm(command, "message", DbType.String, reader);
            this.AddParm(command, "isSubmitted", DbType.Boolean, reader);

            // The serial number column is copied only when the source build is above RELEASE_3054;
            // rows from older builds get an empty string.
            if (currentVersion.Build > ReleaseVersions.RELEASE_3054)
            {
                this.AddParm(command, "eobrSerialNumber", DbType.String, reader);
            }
            else
            {
                this.AddParm(command, "@eobrSerialNumber", DbType.String, string.Empty);
            }
        }


        #region Required Properties

        public override string PublicInsertCommand
        {
            get { return SQL_PUBLICINSERT_COMMAND; }
        }

        protected override string SelectPrimaryKeyCommand
        {
            get { return SQL_SELECT_PRIMARYKEY_COMMAND; }
        }
        /// <summary>
        /// Returns the unsubmitted query, so any base operation that reads SelectCommand sees only
        /// rows with IsSubmitted = 0.
        /// </summary>
        protected override string SelectCommand
        {
            get { return SQL_SELECTUNSUBMITTED_COMMAND; }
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
        /// Keyed delete template with the {0} placeholder, handed to the base for Delete.
        /// </summary>
        protected override string DeleteCommand
        {
            get { return SQL_DELETE_COMMAND; }
        }

        protected override string PurgeCommand
        {
            get { return SQL_PURGE_COMMAND; }
        }
        #endregion

    }
}
