using System;
using System.Data;
using System.Data.SqlServerCe;

using QUADETOR.UI.Controller.Share;
using QUADETOR.Shared.ProxyData;
using QUADETOR.Shared.Serialization;

namespace QUADETOR.UI.Controller.DataAccess.DB
{
    /// <summary>
    /// Persists location codes for the current user's company; every select, update and insert is
    /// scoped by CompanyKey so one company never sees another's codes.
    /// </summary>
    class LocationCodePersist : PersistBase<LocationCode>
    {
        #region SQL Commands

        private const String SQL_SELECT_COMMAND = 
            @"select * from LocationCode where CompanyKey=@companyKey";

        /// <summary>
        /// A code is matched to an existing row by Code plus CompanyKey, so the same code may exist
        /// once per company.
        /// </summary>
        private const String SQL_SELECT_PRIMARYKEY_COMMAND = 
            @"select [Key] from LocationCode where Code=@code and CompanyKey=@companyKey";
        
        private const string SQL_UPDATE_COMMAND = 
            @"update LocationCode set 
                Code=@code, 
                Location=@location
              where [Key]=@key and CompanyKey=@companyKey";

        private const string SQL_INSERT_COMMAND = 
            @"insert into LocationCode(
                  CompanyKey, 
                  Code, 
                  Location
              ) values(
                  @companyKey, 
                  @code, 
                  @location
              ) ";

        /// <summary>
        /// The {0} placeholder is filled with a comma-separated list of keys before execution; the
        /// table name and keys never come from parameters here.
        /// </summary>
        private const string SQL_DELETE_COMMAND =
            @"delete from LocationCode where [Key] IN ({0}) ";

        #endregion

        #region Construction

        public LocationCodePersist(User user) : base(user)
        {
        }

        #endregion

        #region Public Methods

		/// <summary>
		/// Creates a LocationCode instance from the current read the given data reader.
		/// </summary>
		/// <param name="reader">The reader.</param>
		/// <returns></returns>
		protected override LocationCode CreateEntityFrom(SqlCeDataReader reader)
        {
            LocationCode locationCode = base.CreateEntityFrom(reader);
            // A key of -1 marks a row read without a key column.
            locationCode.PrimaryKey = ReadValue(reader, "key", -1);
            locationCode.Code = ReadValue(reader, "code", (string) null);
            locationCode.Location = ReadValue(reader, "location", (string) null);
            return locationCode;
        }

		/// <summary>
        /// Adds the search parameters for the select statements. 
        /// </summary>
        /// <param name="command">The command.</param>
        protected override void AddSelectParms(SqlCeCommand command)
        {
            AddParm(command, "@companyKey", DbType.Int32, CurrentUser.CompanyKey);
        }

        /// <summary>
        /// Adds the save parameters.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="obj">An instance of t he LocationCode class.</param>
		protected override void AddSaveParms(SqlCeCommand command, LocationCode obj)
        {
			// The base class adds its own parameters first (such as @key for updates) before the
			// entity fields are added.
			base.AddSaveParms(command, obj);

            // Add Parameters
            AddParm(command, "@companyKey", DbType.Int32, CurrentUser.CompanyKey);
            AddParm(command, "@code", DbType.String, obj.Code);
            AddParm(command, "@location", DbType.String, obj.Location);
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
            // Find CompanyKey for current user
            String companyName = "";
            // During migration the company is located by name, because company keys in the source
            // database need not match those in the destination.
            companyName = ReadValue(reader, "companyName", "");
            CompanyPersist cp = new CompanyPersist();
            // The destination company must already exist before location codes are migrated, or
            // the key returned here will not point at it.
            int destCompanyKey = cp.FetchPrimaryKey(companyName);
            AddParm(command, "@companyKey", DbType.Int32, destCompanyKey);

            // These parameter names have no "@" because this overload copies the named column from
            // the source reader.
            AddParm(command, "code", DbType.String, reader);
            AddParm(command, "location", DbType.String, reader);
        }

        #endregion

        #region Public Properties
        /// <summary>
        /// Exposed publicly so migration code can run the same insert with the parameters from
        /// AddMigrationSaveParms.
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
    }
}
