/*
 * Maps the LogCheckerComplianceDates table to LogCheckerComplianceDates objects for the generic
 * persistence base. It supplies the SQL text for select, key lookup, insert, update and delete,
 * binds entity fields to command parameters, and rebuilds entities from reader rows. Two extra
 * queries fetch the row with the latest ComplianceDate and the row for one ItemEnum. Both follow
 * the same sequence: create the command, set its text, add parameters, fetch, then close the
 * command in finally.
 */
using System;
using System.Data;
using System.Data.SqlServerCe;
using QUADETOR.Shared.ProxyData;
using QUADETOR.UI.Controller;
using QUADETOR.UI.Controller.Configuration;
using QUADETOR.UI.Controller.DataAccess;
using QUADETOR.UI.Controller.DataAccess.DB;
using QUADETOR.UI.Controller.Share;
using QUADETOR.UI.Controller.Utility;

namespace QUADETOR.UI.Controller.DataAccess.DB
{
    internal class LogCheckerComplianceDatesPersist : PersistBase<LogCheckerComplianceDates>
    {
        private const string SQL_SELECT_COMMAND = "select * from LogCheckerComplianceDates";
        private const string SQL_SELECT_PRIMARYKEY_COMMAND = "select [Key] from LogCheckerComplianceDates where ItemEnum=@itemEnum";
        private const string SQL_UPDATE_COMMAND =
            "update LogCheckerComplianceDates set ComplianceDate=@complianceDate,  ItemEnum=@itemEnum,  Description=@description  where [Key]=@key";
        private const string SQL_INSERT_COMMAND =
            @"insert into LogCheckerComplianceDates(ComplianceDate, ItemEnum, Description) values(@complianceDate, @itemEnum, @description) ";
        /// <summary>
        /// The {0} format placeholder stands for the list inside IN, so a list such as 1,4,7 would
        /// delete those three keys in one statement.
        /// </summary>
        private const string SQL_DELETE_COMMAND = "delete from LogCheckerComplianceDates where [Key] IN ({0}) ";
        /// <summary>
        /// TOP(1) with descending order yields the single row with the latest ComplianceDate; when
        /// dates tie, the query does not fix which tied row is returned.
        /// </summary>
        private const string SQL_SELECT_MOSTRECENT = "SELECT TOP(1) * FROM LogCheckerComplianceDates ORDER BY ComplianceDate DESC";
        private const string SQL_SELECT_BYENUM = "SELECT * FROM LogCheckerComplianceDates WHERE ItemEnum=@itemEnum";

        public LogCheckerComplianceDatesPersist(User user)
            : base(user)
        { }

        /// <summary>
        /// Starts from the entity the base builds, then fills each column, passing -1,
        /// DateTime.MinValue or an empty string as the default for key, date, item enum and
        /// description.
        /// </summary>
        protected override LogCheckerComplianceDates CreateEntityFrom(SqlCeDataReader reader)
        {
            LogCheckerComplianceDates bucket = base.CreateEntityFrom(reader);
            bucket.PrimaryKey = ReadValue(reader, "key", -1);
            bucket.ComplianceDate = ReadValue(reader, "complianceDate", DateTime.MinValue);
            bucket.ItemEnum = ReadValue(reader, "itemEnum", -1);
            bucket.Description = ReadValue(reader, "description", string.Empty);
            return bucket;
        }

        /// <summary>
        /// Empty because the plain select takes no parameters; the two fetch methods call it and
        /// then add any parameter they need themselves.
        /// </summary>
        protected override void AddSelectParms(SqlCeCommand command)
        { }

        protected override void AddSaveParms(SqlCeCommand command, LogCheckerComplianceDates obj)
        {
            base.AddSaveParms(command, obj);
            AddParm(command, "@complianceDate", DbType.DateTime, obj.ComplianceDate);
            AddParm(command, "@itemEnum", DbType.Int32, obj.ItemEnum);
            AddParm(command, "@description", DbType.String, obj.Description);
        }

        /// <summary>
        /// Binds the same three columns as AddSaveParms, but takes each value from the current row
        /// of a source reader instead of from an entity.
        /// </summary>
        public void AddMigrationSaveParms(SqlCeCommand command, SqlCeDataReader reader,
            Version currentVersion, Version destinationVersion)
        {
            AddParm(command, "complianceDate", DbType.DateTime, reader);
            AddParm(command, "itemEnum", DbType.Int32, reader);
            AddParm(command, "description", DbType.String, reader);
        }
        public override string PublicInsertCommand { get { return SQL_INSERT_COMMAND; } }
        protected override string SelectPrimaryKeyCommand { get { return SQL_SELECT_PRIMARYKEY_COMMAND; } }
        protected override string SelectCommand { get { return SQL_SELECT_COMMAND; } }
        protected override string InsertCommand { get { return SQL_INSERT_COMMAND; } }
        protected override string UpdateCommand { get { return SQL_UPDATE_COMMAND; } }
        protected override string DeleteCommand { get { return SQL_DELETE_COMMAND; } }
        /// <summary>
        /// Returns the row with the latest ComplianceDate, or null when ExecuteFetch assigns
        /// nothing. Both exception types go to HandleException, and the command is closed in
        /// finally on every path.
        /// </summary>
        public LogCheckerComplianceDates FetchMostRecentComplianceDate()
        {
            LogCheckerComplianceDates result = null;
            SqlCeCommand command = null;
            try
            {
                command = CreateCommand();

                command.CommandText = SQL_SELECT_MOSTRECENT;
                AddSelectParms(command);

                result = ExecuteFetch(command);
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
            return result;
        }

        public LogCheckerComplianceDates FetchLogCheckerComplianceDatesByEnum(int complianceDateType)
        {
            LogCheckerComplianceDates result = null;
            SqlCeCommand command = null;
            try
            {
                command = CreateCommand();

                command.CommandText = SQL_SELECT_BYENUM;
                AddSelectParms(command);

                AddParm(command, "@itemEnum", DbType.Int32, complianceDateType);

                result = ExecuteFetch(command);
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
            return result;
        }
    }
}
