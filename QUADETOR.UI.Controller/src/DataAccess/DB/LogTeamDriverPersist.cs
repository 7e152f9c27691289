/*
 * Maps LogTeamDriver rows, each a named driver with a start and end time within one employee log,
 * to TeamDriver objects and back through PersistBase. An instance made through the public
 * constructor carries one positive EmployeeLogKey. That key filters selects and is written as the
 * parent key on inserts, updates and migrated rows. An end time of DateTime.MinValue is stored as
 * NULL and NULL is read back as MinValue, so a driver whose period has not ended keeps that marker
 * across a save and reload.
 */
using System;
using System.Data;
using System.Data.SqlServerCe;

using QUADETOR.UI.Controller.Share;
using QUADETOR.Shared.ProxyData;
using QUADETOR.Shared.Serialization;

namespace QUADETOR.UI.Controller.DataAccess.DB
{
	class LogTeamDriverPersist : PersistBase<TeamDriver>
    {
        #region SQL Commands

        /// <summary>
        /// Rows come back by StartTime, with ties between drivers who start together broken by
        /// EndTime.
        /// </summary>
        private const String SQL_SELECT_COMMAND = 
            @"select * from LogTeamDriver where EmployeeLogKey=@employeeLogKey order by LogTeamDriver.StartTime, LogTeamDriver.EndTime";

        /// <summary>
        /// Only log and start time are matched, so two drivers starting at the same moment in one
        /// log resolve to the same lookup.
        /// </summary>
        private const String SQL_SELECT_PRIMARYKEY_COMMAND =
            @"select [Key] from LogTeamDriver where EmployeeLogKey=@employeeLogKey AND StartTime=@startTime";
        
        private const string SQL_UPDATE_COMMAND =
            @"update LogTeamDriver set  
                EmployeeLogKey=@employeeLogKey,  
                StartTime=@startTime,  
                EndTime=@endTime,  
                EmployeeCode=@employeeCode,  
                DisplayName=@displayName  
              where [Key]=@key";

        private const string SQL_INSERT_COMMAND = 
            @"insert into LogTeamDriver(
                EmployeeLogKey,
                StartTime, 
                EndTime, 
                EmployeeCode, 
                DisplayName 
              ) values(
                @employeeLogKey, 
                @startTime, 
                @endTime, 
                @employeeCode, 
                @displayName
              ) ";

        private const string SQL_DELETE_COMMAND =
            @"delete from LogTeamDriver where [Key] IN ({0})";

        #endregion

        #region Fields
        /// <summary>
        /// Stays -1 only if the private constructor is used; the public one replaces it.
        /// </summary>
        private int _employeeLogKey = -1;
        #endregion

        #region Construction
        private LogTeamDriverPersist(User user) : base(user)
        {
        }

        /// <summary>
        /// Chains straight to base(user) rather than to the private constructor. The check below
        /// refuses keys of 0 or less, e.g. -1, with an ApplicationException.
        /// </summary>
        public LogTeamDriverPersist(User user, int employeeLogKey) : base(user)
        {
            if (employeeLogKey <= 0)
            {
                throw new ApplicationException("Cannot create LogTeamDriverPerist with value of " + employeeLogKey + " for EmployeeLogKey.");
            }

            _employeeLogKey = employeeLogKey;
        }
        #endregion

        #region Public Methods

		/// <summary>
		/// Creates a TeamDriver instance from the current read the given data reader.
		/// </summary>
		/// <param name="reader">The reader.</param>
		/// <returns></returns>
		protected override TeamDriver CreateEntityFrom(SqlCeDataReader reader)
        {
            TeamDriver teamDriver = base.CreateEntityFrom(reader);
            teamDriver.PrimaryKey = ReadValue(reader, "key", -1);
            teamDriver.StartTime = ReadValue(reader, "startTime", DateTime.MinValue);
            // A NULL EndTime becomes DateTime.MinValue, the same marker AddSaveParms turns back
            // into NULL.
            teamDriver.EndTime = ReadValue(reader, "endTime", DateTime.MinValue);
            teamDriver.EmployeeCode = ReadValue(reader, "employeeCode", (string) null);
            teamDriver.DisplayName = ReadValue(reader, "displayName", (string) null);
            return teamDriver;
        }

		/// <summary>
		/// Adds the search parameters for the select statements. 
		/// </summary>
		/// <param name="command">The command.</param>
		protected override void AddSelectParms(SqlCeCommand command)
        {
            AddParm(command, "@employeeLogKey", DbType.Int32, _employeeLogKey);
        }

        /// <summary>
        /// Adds the save parameters.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="obj">An instance of the TeamDriver class.</param>
        protected override void AddSaveParms(SqlCeCommand command, TeamDriver obj)
        {
			base.AddSaveParms(command, obj);

			// Add Parameters
			AddParm(command, "@employeeLogKey", DbType.Int32, _employeeLogKey);
			AddParm(command, "@startTime", DbType.DateTime, obj.StartTime);

            // An EndTime still at DateTime.MinValue means the driver's period is open, so NULL is
            // written instead of the minimum date.
            if (obj.EndTime != DateTime.MinValue)
			{
				AddParm(command, "@endTime", DbType.DateTime, obj.EndTime);
			}
			else
			{
				AddParm(command, "@endTime", DbType.DateTime, DBNull.Value);
			}

			AddParm(command, "@employeeCode", DbType.String, obj.EmployeeCode);
			AddParm(command, "@displayName", DbType.String, obj.DisplayName);
        }

        /// <summary>
        /// Adds the save parameters from the source data reader.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="reader">The source data reader.</param>
        /// <param name="currentVersion">The CurrentCE version.</param>
        /// <param name="destinationVersion">The version being migrated to.</param>
        public void AddMigrationSaveParms(SqlCeCommand command, SqlCeDataReader reader, 
            Version currentVersion, Version destinationVersion)
        {
            // Add Parameters
            AddParm(command, "@employeeLogKey", DbType.Int32, _employeeLogKey);
            // Values come from the current source row; only the parent key is replaced by this
            // instance's, so migrated drivers attach to the log this persister was built for.
            AddParm(command, "startTime", DbType.DateTime, reader);
            AddParm(command, "endTime", DbType.DateTime, reader);
            AddParm(command, "employeeCode", DbType.String, reader);
            AddParm(command, "displayName", DbType.String, reader);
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
