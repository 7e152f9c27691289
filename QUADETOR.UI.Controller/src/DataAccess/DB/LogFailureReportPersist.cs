/*
 * Maps LogFailureReport rows to FailureReport objects and back through PersistBase, supplying SQL
 * text, reader-to-entity mapping and parameter binding for the base fetch and save paths. Each
 * public instance is fixed at construction to one employee log key and one failure category. Both
 * values filter every select and are written into every saved row, so reports of different
 * categories in one log go through separate instances. AddMigrationSaveParms fills the same insert
 * from a source database reader, taking the category from the source row instead.
 */
using System;
using System.Data;
using System.Data.SqlServerCe;

using QUADETOR.UI.Controller.Share;
using QUADETOR.Shared.ProxyData;
using QUADETOR.Shared.Serialization;

namespace QUADETOR.UI.Controller.DataAccess.DB
{
    class LogFailureReportPersist : PersistBase<FailureReport>
    {
        #region SQL Commands

        /// <summary>
        /// Returns the reports of one log and category; ties on start time are broken by stop time.
        /// </summary>
        private const String SQL_SELECT_COMMAND =
            @"select * from LogFailureReport where EmployeeLogKey=@employeeLogKey AND Category=@category order by LogFailureReport.StartTime, LogFailureReport.StopTime";

        /// <summary>
        /// Start time plus category identifies a report within a log, so two reports of the same
        /// category and start time in one log match the same lookup.
        /// </summary>
        private const String SQL_SELECT_PRIMARYKEY_COMMAND =
            @"select [Key] from LogFailureReport where EmployeeLogKey=@employeeLogKey AND StartTime=@startTime AND Category=@category";
        
        private const string SQL_UPDATE_COMMAND = 
            @"update LogFailureReport set 
                EmployeeLogKey=@employeeLogKey, 
                Category=@category, 
                StartTime=@startTime, 
                StopTime=@stopTime, 
                Message=@message
              where [Key]=@key";

        private const string SQL_INSERT_COMMAND = 
            @"insert into LogFailureReport(
                EmployeeLogKey,
                Category, 
                StartTime, 
                StopTime, 
                Message
              ) values(
                @employeeLogKey, 
                @category, 
                @startTime, 
                @stopTime, 
                @message
              ) ";

        private const string SQL_DELETE_COMMAND =
            @"delete from LogFailureReport where [Key] IN ({0})";

        #endregion

        #region Fields

        /// <summary>
        /// Stays -1 only if the private constructor is used on its own; the public constructor
        /// replaces it with a positive key.
        /// </summary>
        private int _employeeLogKey = -1;
        private FailureCategory _category;

        #endregion

        #region Construction

        /// <summary>
        /// This constructor chains to base(user), so CurrentUser is set from its
        /// argument; only the public constructor is reachable from outside.
        /// </summary>
        private LogFailureReportPersist(User user) : base(user)
        {
        }

        /// <summary>
        /// Validates before assigning, so a failed call stores nothing. For example, an
        /// employeeLogKey of 0 throws before the category is even checked.
        /// </summary>
        public LogFailureReportPersist(User user, int employeeLogKey, FailureCategory category) : this(user)
        {
            if (employeeLogKey <= 0)
            {
                throw new ApplicationException("Cannot create LogFailureReportPersist with value of " + employeeLogKey + " for EmployeeLogKey.");
            }

            if (category == FailureCategory.Null)
            {
                throw new ApplicationException("FailureCategory is undefined.");
            }

            _employeeLogKey = employeeLogKey;
            _category = category;
        }

        #endregion

        #region Public Methods

		/// <summary>
		/// Creates a FailureReport instance from the current read the given data reader.
		/// </summary>
		/// <param name="reader">The reader.</param>
		/// <returns></returns>
		protected override FailureReport CreateEntityFrom(SqlCeDataReader reader)
        {
            FailureReport failureReport = base.CreateEntityFrom(reader);
            failureReport.PrimaryKey = ReadValue(reader, "key", -1);
            // Category is stored as an int, and a NULL column reads back as 0 before the cast.
            failureReport.Category = (FailureCategory) ReadValue(reader, "category", 0);
            failureReport.StartTime = ReadValue(reader, "startTime", DateTime.MinValue);
            failureReport.StopTime = ReadValue(reader, "stopTime", DateTime.MinValue);
            failureReport.Message = ReadValue(reader, "message", (string)null);
            return failureReport;
        }

        /// <summary>
        /// Adds the search parameters for the select statements. 
        /// </summary>
        /// <param name="command">The command.</param>
        protected override void AddSelectParms(SqlCeCommand command)
        {
            AddParm(command, "@employeeLogKey", DbType.Int32, _employeeLogKey);
            // The enum is bound with DbType.Int32 to match the integer Category column.
            AddParm(command, "@category", DbType.Int32, _category);
        }

        /// <summary>
        /// Adds the save parameters.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="obj">An instance of the FailureReport class.</param>
        protected override void AddSaveParms(SqlCeCommand command, FailureReport obj)
        {
			base.AddSaveParms(command, obj);

            // Add Parameters 
            AddParm(command, "@employeeLogKey", DbType.Int32, _employeeLogKey);
            // The category comes from this instance, not obj.Category, so a report saved through a
            // persister of another category is stored under the persister's category.
            AddParm(command, "@category", DbType.Int32, _category);
            AddParm(command, "@startTime", DbType.DateTime, obj.StartTime);

            // DateTime.MinValue marks a report with no stop time yet and is stored as NULL.
            // CreateEntityFrom maps a NULL stopTime back to MinValue, so an open report keeps that
            // marker across a save and reload.
            if (obj.StopTime == DateTime.MinValue)
            {
                AddParm(command, "@stopTime", DbType.DateTime, DBNull.Value);
            }
            else
            {
                AddParm(command, "@stopTime", DbType.DateTime, obj.StopTime);
            }

            AddParm(command, "@message", DbType.String, obj.Message);
        }

        /// <summary>
        /// Adds the save parameters adapted for use migrating the data from one local database to another.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="reader">The source data reader.</param>
        /// <param name="currentVersion">The CurrentCE version.</param>
        /// <param name="destinationVersion">The version being migrated to.</param>
        public void AddMigrationSaveParms(SqlCeCommand command, SqlCeDataReader reader, 
            Version currentVersion, Version destinationVersion)
        {
            // Only the parent key is this instance's. Category, times and message come straight
            // from the source row, so here the category is not forced to _category.
            AddParm(command, "@employeeLogKey", DbType.Int32, _employeeLogKey);
            AddParm(command, "category", DbType.Int32, reader);
            AddParm(command, "startTime", DbType.DateTime, reader);
            AddParm(command, "stopTime", DbType.DateTime, reader); 
            AddParm(command, "message", DbType.String, reader);
        }
        #endregion

        #region Public Properties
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
    }
}
