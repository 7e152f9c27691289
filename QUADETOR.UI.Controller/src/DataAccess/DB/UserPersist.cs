/*
 * Stores login credentials in the local [User] table and reads them back, with PersistBase running
 * the shared fetch, save and exception handling. Fetch looks up a row by user name. It does this
 * by storing the name in a field that AddSelectParms later binds, so the field must be set before
 * parameters are added. Saves tie each row to the current user's company key and write unset
 * timestamps as database nulls. The migration helper copies old rows and looks up the new company
 * key through CompanyPersist.
 */
using System;
using System.Data;
using System.Data.SqlServerCe;

using QUADETOR.UI.Controller.Share;
using QUADETOR.UI.Controller.Utility;
using QUADETOR.UI.Controller.Configuration;

namespace QUADETOR.UI.Controller.DataAccess.DB
{
    /// <summary>
    /// persist login credentials for User table
    /// </summary>
    class UserPersist : PersistBase<LoginCredentials>
    {

        #region - SQL commands -
        private const string SQL_SELECT_COMMAND = "select * from [User] where UserName=@userName";
        /// <summary>
        /// The key lookup for updates matches on EmployeeId, while Fetch matches on UserName.
        /// </summary>
        private const string SQL_SELECT_PRIMARYKEY_COMMAND = "select [Key] from [User] where EmployeeId=@employeeId";
        private const string SQL_UPDATE_COMMAND = "update [User] set EmployeeId=@employeeId, " +
            " CompanyKey=@companyKey, " +
            " EmployeeCode=@employeeCode, " +
            " FullName=@fullName, " +
            " UserName=@userName, " +
            " Password=@password, " +
            " LastLoginTimestamp=@lastLoginTimestamp, " +
            " LastLogoutTimestamp=@lastLogoutTimestamp " +
            " where [Key]=@key";

        private const string SQL_INSERT_COMMAND = "insert into [User](EmployeeId, CompanyKey, EmployeeCode, FullName, UserName, Password, " +
            "LastLoginTimestamp, LastLogoutTimestamp) " +
            "values(@employeeId, @companyKey, @employeeCode, @fullName, @userName, @password, @lastLoginTimestamp, @lastLogoutTimestamp) ";


        #endregion

        /// <summary>
        /// Holds the user name between Fetch and the AddSelectParms override. It is the only way
        /// the name reaches the select parameter.
        /// </summary>
        private string _userName;

        /// <summary>
        /// ctor
        /// </summary>
        public UserPersist(User user) : base(user)
        {           
        }


        /// <summary>
        /// fetch login credentials matching this username
        /// </summary>
        public LoginCredentials Fetch(string userName)
        {
            LoginCredentials returnObject = null;
            SqlCeCommand command = null;
            try
            {
                command = CreateCommand();
                // Must be set before AddSelectParms, which reads this field to bind @userName.
                _userName = userName;
                AddSelectParms(command);
                command.CommandText = SQL_SELECT_COMMAND;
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
                CloseCommand(command);
            }

            // Null when no row is produced or when HandleException returns after an error.
            return returnObject;
         
        }

        /// <summary>
        /// minimal primary key retrieval for a single user.  Required for updates.
        /// </summary>
        /// <param name="employeeId"></param>
        /// <returns></returns>
        public int FetchPrimaryKey(string employeeId)
        {
            SqlCeCommand command = null;
            // Stays -1 unless GetScalar assigns a value.
            int returnObject = -1;
            try
            {
                command = CreateCommand();
                AddParm(command, "@employeeId", DbType.String, employeeId);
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


        #region - instance overrides -


        protected override LoginCredentials CreateEntityFrom(SqlCeDataReader reader)
        {
            LoginCredentials returnObject = base.CreateEntityFrom(reader);
            // Missing values fall back to -1 for the key, null for strings, and DateTime.MinValue
            // for the two timestamps.
            returnObject.PrimaryKey = ReadValue(reader, "key", -1);    

            returnObject.EmployeeCode = ReadValue(reader, "employeeCode", (string) null);
            returnObject.EmployeeFullName = ReadValue(reader, "fullName", (string) null);
            // The column holds a Guid, and the entity keeps it as a string.
            returnObject.EmployeeId = ReadValue(reader, "employeeId", Guid.Empty).ToString();
            returnObject.Username = ReadValue(reader, "userName", (string)null);
            returnObject.Password = ReadValue(reader, "password", (string)null);
            returnObject.LastLoginTimestampUtc = ReadValue(reader, "lastLoginTimestamp", DateTime.MinValue);
            returnObject.LastLogoutTimestampUtc = ReadValue(reader, "lastLogoutTimestamp", DateTime.MinValue);           


            return returnObject;
        }

        /// <summary>
        /// Binds only the user name stored by Fetch, so the select query matches on UserName alone.
        /// </summary>
        protected override void AddSelectParms(SqlCeCommand command)
        {            
            AddParm(command, "@userName", DbType.String, _userName);
        }

        protected override void AddSaveParms(SqlCeCommand command, LoginCredentials obj)
        {
            base.AddSaveParms(command, obj);

            AddParm(command, "@employeeId", DbType.String, obj.EmployeeId);
            // Takes the company key from the current user, not from the credentials being saved,
            // so every saved row is linked to that user's company.
            AddParm(command, "@companyKey", DbType.Int32, CurrentUser.CompanyKey);            
            AddParm(command, "@employeeCode", DbType.String, obj.EmployeeCode);
            AddParm(command, "@fullName", DbType.String, obj.EmployeeFullName);
            AddParm(command, "@userName", DbType.String, obj.Username);
            AddParm(command, "@password", DbType.String, obj.Password);

            // DateTime.MinValue means no login has been recorded, and it is written as a database
            // null.
            if (obj.LastLoginTimestampUtc == DateTime.MinValue)
            {
                AddParm(command, "@lastLoginTimestamp", DbType.DateTime, DBNull.Value);
            }
            else
            {
                AddParm(command, "@lastLoginTimestamp", DbType.DateTime, obj.LastLoginTimestampUtc);
            }

            // Uses the same convention for logout as for login, with MinValue stored as null.
            if (obj.LastLogoutTimestampUtc == DateTime.MinValue)
            {
                AddParm(command, "@lastLogoutTimestamp", DbType.DateTime, DBNull.Value);
            }
            else
            {
                AddParm(command, "@lastLogoutTimestamp", DbType.DateTime, obj.LastLogoutTimestampUtc);
            }
        }


        /// <summary>
        /// Used to update user table
        /// </summary>        
        public void AddMigrationSaveParms(SqlCeCommand command, SqlCeDataReader reader, Version currentVersion
            , Version destinationVersion)
        {
          
            // Employee ids are copied as Guids here, while AddSaveParms binds them as strings.
            AddParm(command, "employeeId", DbType.Guid, reader);

            string companyName = "";            
            // Old rows identify the company by name, and the name must be turned into the new
            // integer key.
            companyName = ReadValue(reader, "companyName", "");
            CompanyPersist cp = new CompanyPersist();
            // Queries the Company table, so a Company row with this name must already exist in the
            // destination for a real key to be bound. Otherwise the key stays -1, the fallback
            // FetchPrimaryKey starts with.
            int keyCompany = cp.FetchPrimaryKey(companyName);
            AddParm(command, "@companyKey", DbType.Int32, keyCompany);          
           
            AddParm(command, "employeeCode", DbType.String, reader);
            AddParm(command, "fullName", DbType.String, reader);            
            AddParm(command, "userName", DbType.String, reader);
            AddParm(command, "password", DbType.String, reader);
            AddParm(command, "lastLoginTimestamp", DbType.DateTime, reader);
            AddParm(command, "lastLogoutTimestamp", DbType.DateTime, reader);
        }
        #endregion

        #region The following commands are public for unit tests only (and thus have no proper property names)

        public override string PublicInsertCommand
        {
            get { return SQL_INSERT_COMMAND; }
        }

        protected override string SelectPrimaryKeyCommand
        {
            get { return SQL_SELECT_PRIMARYKEY_COMMAND; }
        }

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
