/*
 * Generic base for storing ProxyBase entities in a SQL Server CE database. A derived class
 * supplies the SQL text by overriding the command properties, which throw when not overridden, and
 * maps columns and parameters through the Add…Parms and CreateEntityFrom overrides. Each public
 * operation builds a command on a new open connection, runs it, and closes the connection in
 * finally. Before connecting, a missing database file is replaced by a copy of the empty template.
 * Errors are logged with the SQL and parameter values, then rethrown as ApplicationException. Save
 * chooses between update and insert by the entity's primary key, and after a single-row write it
 * reads @@IDENTITY for entities that still lack a key.
 */
using System;
using System.Data;
using System.Data.SqlServerCe;
using System.Collections.Generic;
using System.Text;

using QUADETOR.Shared.ProxyData;
using QUADETOR.UI.Controller.Configuration;
using QUADETOR.UI.Controller.Share;
using QUADETOR.UI.Controller.Utility;

namespace QUADETOR.UI.Controller.DataAccess.DB
{
    /// <summary>
    /// The new() constraint lets CreateEntityFrom build a blank entity by default.
    /// </summary>
    public class PersistBase<Tentity> where Tentity : ProxyBase, new()
    {
        #region Constructors

        public PersistBase()
        {

        }

        /// <summary>
        /// The user is passed to DBMigrationFacade when the empty template database has to be
        /// copied in.
        /// </summary>
        public PersistBase(User user)
        {
            _user = user;
        }

        #endregion

        #region Accessors

        protected User CurrentUser
        {
            get { return _user; }
            set { _user = value; }
        }

        /// <summary>
        /// Each read builds a new, unopened connection to FacadeBase.DatabaseFilePath. A missing
        /// file is first copied from Globals.EmptyDatabaseFilePath; if the template is missing too,
        /// ApplicationException is thrown before any connection exists.
        /// </summary>
        private SqlCeConnection Connection
        {
            get
            {
                String dbPath = FacadeBase.DatabaseFilePath;

                String cn = String.Format("Datasource='{0}'", dbPath);

                // Create the database if it does not exist
                if (!FileEx.Exists(dbPath))
                {
                    // check for empty database
                    String emptyDB = Globals.EmptyDatabaseFilePath;

                    if (FileEx.Exists(emptyDB))
                    {
                        DBMigrationFacade migration = new DBMigrationFacade(this.CurrentUser);
                        migration.CopyEmptyDBToCurrent();
                    }
                    else
                    {
                        // throw error about not having db
                        throw new ApplicationException("The application's database file is missing.");
                    }
                }

                // Applied on every connection, including when the file already existed.
                FileEx.SetFileWriteable(dbPath);

                return new SqlCeConnection(cn);
            }
        }
        #endregion

        #region Methods To Provide And Addition by Tentity.
        
        /// <summary>
        /// Throws unless overridden; nothing in this class reads it.
        /// </summary>
        public virtual string PublicInsertCommand
        {
            get { throw new NotImplementedException("PublicInsertCommand is required."); }
        }

        #endregion

        #region Methods To Provide And Addition by Tentity

        /// <summary>
        /// A scalar query Save runs, with the parameters from AddSaveParms, to find an existing
        /// row's key for an entity whose key is not yet set.
        /// </summary>
        protected virtual string SelectPrimaryKeyCommand
        {
            get { throw new NotImplementedException("SelectPrimaryKeyCommand is required."); }
        }

        protected virtual string SelectCommand
        {
            get { throw new NotImplementedException("SelectCommand is required."); }
        }

        protected virtual string InsertCommand
        {
            get { throw new NotImplementedException("InsertCommand is required."); }
        }

        protected virtual string UpdateCommand
        {
            get { throw new NotImplementedException("UpdateCommand is required."); }
        }

        protected virtual string DeleteCommand
        {
            get { throw new NotImplementedException("DeleteCommand is required."); }
        }

        protected virtual string PurgeCommand
        {
            get { throw new NotImplementedException("PurgeCommand is required."); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Opens the connection immediately, so every caller must later pass the command to
        /// CloseCommand; here that is done in each public method's finally.
        /// </summary>
        protected SqlCeCommand CreateCommand()
        {
            SqlCeCommand command = new SqlCeCommand();
            command.Connection = this.Connection;
            command.Connection.Open();

            return command;
        }

        /// <summary>
        /// Accepts null, or a connection that is not open, so a finally block still works when
        /// CreateCommand threw.
        /// </summary>
        protected void CloseCommand(SqlCeCommand command)
        {
            if ((command != null) && (command.Connection != null) && (command.Connection.State == ConnectionState.Open))
            {
                command.Connection.Close();
            }
        }

        /// <summary>
        /// Passes the value through unchanged, so null is not turned into DBNull. AddSaveParms
        /// casts the key to Object so that this overload is chosen.
        /// </summary>
        protected void AddParm(SqlCeCommand command, String parmName, DbType dbType, Object value)
        {
            SqlCeParameter parm = command.CreateParameter();
            parm.DbType = dbType;
            parm.ParameterName = parmName;
            parm.Value = value;
            command.Parameters.Add(parm);
        }

        /// <summary>
        /// DateTime.MinValue, the "unset" value used for timestamps, is stored as a database NULL.
        /// </summary>
        protected void AddParm(SqlCeCommand command, String parmName, DbType dbType, DateTime value)
        {
            SqlCeParameter parm = command.CreateParameter();
            parm.DbType = dbType;
            parm.ParameterName = parmName;
            if (value == DateTime.MinValue)
            {
                parm.Value = DBNull.Value;
            }
            else
            {
                parm.Value = value;
            }
            command.Parameters.Add(parm);
        }

        /// <summary>
        /// A null string becomes NULL, while an empty string is stored as empty text.
        /// </summary>
        protected void AddParm(SqlCeCommand command, String parmName, DbType dbType, String value)
        {
            SqlCeParameter parm = command.CreateParameter();
            parm.DbType = dbType;
            parm.ParameterName = parmName;
            if (value == null)
            {
                parm.Value = DBNull.Value;
            }
            else
            {
                parm.Value = value;
            }
            command.Parameters.Add(parm);
        }

        protected void AddParm(SqlCeCommand command, String columnName, DbType dbType, SqlCeDataReader reader)
        {
            String parmName = "";
            String newName = "";

            if (columnName.StartsWith("@"))
            {
                parmName = columnName;
                newName = columnName.Remove(0, 1);
            }
            else
            {
                parmName = "@" + columnName;
                newName = columnName;
            }

            SqlCeParameter parm = command.CreateParameter();
            parm.DbType = dbType;
            parm.ParameterName = parmName;
            Object value = reader.GetProviderSpecificValue(reader.GetOrdinal(newName));
            
            parm.Value = value;
            command.Parameters.Add(parm);
        }

        protected virtual void AddSelectParms(SqlCeCommand command)
        {
            //No parm's to add by default. Override in derived class as needed.
        }

        protected virtual void AddSaveParms(SqlCeCommand command, Tentity obj)
        {
            AddParm(command, "@key", DbType.Int32, (Object)obj.PrimaryKey);
        }

        /// <summary>
        /// A MinValue cutoff reaches the database as NULL through the DateTime overload.
        /// </summary>
        protected virtual void AddPurgeParms(SqlCeCommand command, DateTime cutoffDate)
        {
            this.AddParm(command, "@cutoffDate", DbType.DateTime, cutoffDate);
        }

        /// <summary>
        /// Maps only the first row; with no rows the result is default(Tentity), which is null for
        /// these reference types.
        /// </summary>
        protected Tentity ExecuteFetch(SqlCeCommand command)
        {
            Tentity result = default(Tentity);

            using (SqlCeDataReader reader = command.ExecuteReader())
            {
                Boolean success = reader.Read();
                if (success)
                {
                    result = this.CreateEntityFrom(reader);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns an empty list, not null, when the query yields no rows.
        /// </summary>
        protected List<Tentity> ExecuteFetchList(SqlCeCommand command)
        {
            List<Tentity> list = new List<Tentity>();

            using (SqlCeDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    if (list == null)
                    {
                        list = new List<Tentity>();
                    }
                    Tentity entity = CreateEntityFrom(reader);
                    list.Add(entity);
                }
            }

            return list;
        }

        /// <summary>
        /// The key is fetched only when exactly one row changed. SetPrimaryKey reuses this command,
        /// replacing its text but keeping its parameters.
        /// </summary>
        protected void ExecuteSave(SqlCeCommand command, Tentity obj)
        {
            int rows = command.ExecuteNonQuery();
            if (rows == 1)
            {
                this.SetPrimaryKey(command, obj);
            }
        }

        protected int ExecuteUpdate(SqlCeCommand command)
        {
            int rows = command.ExecuteNonQuery();
            return rows;
        }

        #region Entity Creation From Reader

        /// <summary>
        /// The default does not read any column; derived classes override it to fill the entity.
        /// </summary>
        protected virtual Tentity CreateEntityFrom(SqlCeDataReader reader)
        {
            return new Tentity();
        }

        #endregion

        #region Helper Methods

        protected Boolean GetScalar(SqlCeCommand command, String text, out Int32 val)
        {
            Boolean result = false;
            val = -1;

            command.CommandText = text;
            Object returnValue = command.ExecuteScalar();

            if ((returnValue != null) && (returnValue != DBNull.Value))
            {
                val = Convert.ToInt32(returnValue);
                result = true;
            }
            return result;
        }

        protected void SetPrimaryKey(SqlCeCommand command, Tentity obj)
        {
            if (!obj.IsPrimaryKeySet())
            {
                Int32 newKey = -1;
                Boolean success = GetScalar(command, @"SELECT @@IDENTITY AS [IDENTITY]", out newKey);
                if (success)
                {
                    obj.PrimaryKey = newKey;
                }
            }
        }

        #endregion

        #endregion

        #region Public Methods

        /// <summary>
        /// Pairs the inbound and stored lists by position, in the order SelectCommand returns them.
        /// For stored keys 10, 11, 12 and two inbound items, the items get keys 10 and 11 and row
        /// 12 is deleted. Extra inbound items get key -1 instead. Deletions run inside the loop,
        /// before any of the collected saves.
        /// </summary>
        public virtual void Save(List<Tentity> inboundList)
        {
            Int32 count = -1;
            List<Tentity> tempList = new List<Tentity>();
            List<Tentity> savedList = this.FetchList();

            if (inboundList.Count >= savedList.Count)
            {
                count = inboundList.Count;
            }
            else
            {
                count = savedList.Count;
            }

            for (int i = 0; i < count; i++)
            {
                if (i >= savedList.Count)
                {
                    Tentity inbound = inboundList[i];

                    inbound.PrimaryKey = -1;
                    tempList.Add(inbound);
                }
                else if (i >= inboundList.Count)
                {
                    this.Delete(savedList[i]);
                }
                else
                {
                    Tentity inbound = inboundList[i];
                    Tentity saved = savedList[i];

                    inbound.PrimaryKey = saved.PrimaryKey;
                    tempList.Add(inbound);
                }
            }

            foreach (Tentity entity in tempList)
            {
                this.Save(entity);
            }
        }

        public virtual void Save(Tentity obj)
        {
            SqlCeCommand command = null;

            try
            {
                command = this.CreateCommand();
                this.AddSaveParms(command, obj);

                // If primary key is not set AND not already in database
                if (!obj.IsPrimaryKeySet())
                {
                    int key = -1;
                    Boolean success = this.GetScalar(command, this.SelectPrimaryKeyCommand, out key);
                    if (success)
                    {
                        obj.PrimaryKey = key;
                        command.Parameters["@key"].Value = key;
                    }
                }

                if (obj.IsPrimaryKeySet())
                {
                    // Will do an update based on key
                    command.CommandText = this.UpdateCommand;
                }
                else
                {
                    command.CommandText = this.InsertCommand;
                }
                this.ExecuteSave(command, obj);

                // save any child objects of this entity
                this.SaveRelatedData(obj);
            }
            catch (SqlCeException excp)
            {
                this.HandleException(excp, command);
            }
            catch (Exception excp)
            {
                this.HandleException(excp, command);
            }
            finally
            {
                this.CloseCommand(command);
            }
        }

        /// <summary>
        /// Hook called inside Save's try block after the main row is stored, while its connection
        /// is still open.
        /// </summary>
        protected virtual void SaveRelatedData(Tentity obj)
        {
        }

        /// <summary>
        /// When a failure occurs, HandleException throws, so the list is returned only after a
        /// successful query.
        /// </summary>
        public List<Tentity> FetchList()
        {
            List<Tentity> list = new List<Tentity>();
            SqlCeCommand command = null;

            try
            {
                command = this.CreateCommand();
                command.CommandText = this.SelectCommand;
                this.AddSelectParms(command);
                list = this.ExecuteFetchList(command);

                // get any child objects of each entity
                this.GetRelatedData(list);
            }
            catch (SqlCeException excp)
            {
                this.HandleException(excp, command);
            }
            catch (Exception excp)
            {
                this.HandleException(excp, command);
            }
            finally
            {
                this.CloseCommand(command);
            }

            return list;
        }

        /// <summary>
        /// Hook for loading child objects once every entity in the list has been read.
        /// </summary>
        protected virtual void GetRelatedData(List<Tentity> obj)
        {
        }

        /// <summary>
        /// DeleteCommand is a format string: its {0} receives the key as text, so "DELETE FROM T
        /// WHERE Id = {0}" with key 12 becomes "... Id = 12".
        /// </summary>
        public virtual void Delete(Tentity obj)
        {
            SqlCeCommand command = null;

            try
            {
                command = this.CreateCommand();
                command.CommandText = String.Format(this.DeleteCommand, obj.PrimaryKey);
                this.ExecuteUpdate(command);
            }
            catch (SqlCeException excp)
            {
                this.HandleException(excp, command);
            }
            catch (Exception excp)
            {
                this.HandleException(excp, command);
            }
            finally
            {
                this.CloseCommand(command);
            }
        }

        public virtual void PurgeOldRecords(DateTime cutoffDate)
        {
            SqlCeCommand command = null;

            try
            {
                command = this.CreateCommand();
                this.AddPurgeParms(command, cutoffDate);
                command.CommandText = this.PurgeCommand;
                this.ExecuteUpdate(command);
            }
            catch (SqlCeException excp)
            {
                this.HandleException(excp, command);
            }
            catch (Exception excp)
            {
                this.HandleException(excp, command);
            }
            finally
            {
                this.CloseCommand(command);
            }
        }

        #region Value Methods

        /// <summary>
        /// In each ReadValue overload, the type of defaultValue selects the overload and is
        /// returned for a NULL column. A missing column name makes GetOrdinal throw, and a column
        /// of another type makes the typed getter throw.
        /// </summary>
        protected virtual int ReadValue(SqlCeDataReader reader, String columnName, int defaultValue)
        {
            int result = defaultValue;
            int ordinal = reader.GetOrdinal(columnName);
            if (!reader.IsDBNull(ordinal))
            {
                result = reader.GetInt32(ordinal);
            }

            return result;
        }

        protected virtual decimal ReadValue(SqlCeDataReader reader, String columnName, decimal defaultValue)
        {
            decimal result = defaultValue;
            int ordinal = reader.GetOrdinal(columnName);
            if (!reader.IsDBNull(ordinal))
            {
                result = reader.GetDecimal(ordinal);
            }

            return result;
        }

        protected virtual String ReadValue(SqlCeDataReader reader, String columnName, String defaultValue)
        {
            String result = defaultValue;
            int ordinal = reader.GetOrdinal(columnName);
            if (!reader.IsDBNull(ordinal))
            {
                result = reader.GetString(ordinal);
            }

            return result;
        }

        protected virtual DateTime ReadValue(SqlCeDataReader reader, String columnName, DateTime defaultValue)
        {
            DateTime result = defaultValue;
            int ordinal = reader.GetOrdinal(columnName);
            if (!reader.IsDBNull(ordinal))
            {
                result = reader.GetDateTime(ordinal);
            }

            return result;
        }

        protected virtual Guid ReadValue(SqlCeDataReader reader, String columnName, Guid defaultValue)
        {
            Guid result = defaultValue;
            int ordinal = reader.GetOrdinal(columnName);
            if (!reader.IsDBNull(ordinal))
            {
                result = reader.GetGuid(ordinal);
            }

            return result;
        }

        protected virtual bool ReadValue(SqlCeDataReader reader, String columnName, bool defaultValue)
        {
            bool result = defaultValue;
            int ordinal = reader.GetOrdinal(columnName);
            if (!reader.IsDBNull(ordinal))
            {
                result = reader.GetBoolean(ordinal);
            }

            return result;
        }

        /// <summary>
        /// A default passed as a plain object matches none of the typed overloads above, so the
        /// call fails here.
        /// </summary>
        protected virtual Object ReadValue(SqlCeDataReader reader, String columnName, Object defaultValue)
        {
            throw new NotImplementedException("ReadValue should not be called with an object");
        }

        #endregion

        #region Error Handling

        /// <summary>
        /// Returns null when there is no command or no SQL text; otherwise it lists the SQL and
        /// each parameter's name and value for the error log.
        /// </summary>
        private String CreateAdditionalInformation(SqlCeCommand command)
        {
            String additionalInformation = null;

            if ((command != null) && !String.IsNullOrEmpty(command.CommandText))
            {
                StringBuilder builder = new StringBuilder();
                builder.AppendLine("DB command being processed - ");
                builder.AppendLine("   sql:");
                builder.Append(@"      ");
                builder.Append(command.CommandText);
                builder.AppendLine();

                if (command.Parameters != null)
                {
                    builder.AppendLine("   parms:");

                    foreach (SqlCeParameter parameter in command.Parameters)
                    {
                        builder.Append(@"      ");
                        builder.Append(parameter.ParameterName);
                        builder.Append(": '");
                        builder.Append(parameter.Value);
                        builder.Append("'");
                    }
                }

                additionalInformation = builder.ToString();
            }

            return additionalInformation;
        }

        /// <summary>
        /// The original exception is written to the error log; the ApplicationException thrown here
        /// carries only its message.
        /// </summary>
        protected void HandleException(Exception excp, SqlCeCommand command)
        {
            ErrorLog.RecordException(excp, this.CreateAdditionalInformation(command));

            String message = String.Format("Database error occurred: {0}", excp.Message);
            throw new ApplicationException(message);
        }

        /// <summary>
        /// Chosen by the SqlCeException catch clauses because of its more specific parameter type;
        /// it logs and throws the same way as the general overload.
        /// </summary>
        protected void HandleException(SqlCeException excp, SqlCeCommand command)
        {
            ErrorLog.RecordException(excp, this.CreateAdditionalInformation(command));

            String message = String.Format("Database error occurred: {0}", excp.Message);
            throw new ApplicationException(message);
        }

        #endregion

        #endregion

        #region Variables

        /// <summary>
        /// Only passed to DBMigrationFacade when a missing database is copied in.
        /// </summary>
        private User _user;

        #endregion
    }
}
