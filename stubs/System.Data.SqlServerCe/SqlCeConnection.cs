// Stand-in for SQL Server CE's SqlCeConnection, handing the work to SQLite (Mono.Data.Sqlite).
// Unlike SQLite, SQL CE does not create a missing database file: opening one raises SqlCeException.
// GUIDs are stored as text (BinaryGUID=False) so they compare with the strings the code binds.
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public class SqlCeConnection : IDisposable
    {
        private readonly string dataSource;
        private readonly SqliteConnection connection;

        public SqlCeConnection(string connectionString)
        {
            this.dataSource = GetDataSource(connectionString);
            this.connection = new SqliteConnection(ToSqliteConnectionString(this.dataSource));
        }

        public ConnectionState State
        {
            get { return this.connection.State; }
        }

        internal SqliteConnection SqliteConnection
        {
            get { return this.connection; }
        }

        public void Open()
        {
            CheckFileExists(this.dataSource);
            try
            {
                this.connection.Open();
            }
            catch (SqliteException e)
            {
                throw new SqlCeException(e.Message, e);
            }
        }

        public void Close()
        {
            this.connection.Close();
        }

        public void Dispose()
        {
            this.connection.Dispose();
        }

        /// <summary>
        /// Reads the file path from "Datasource='x'" or "Data Source=x".
        /// </summary>
        internal static string GetDataSource(string connectionString)
        {
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
            builder.ConnectionString = connectionString;
            object value;
            if (!builder.TryGetValue("Data Source", out value) && !builder.TryGetValue("Datasource", out value))
            {
                throw new ArgumentException("The connection string names no data source.");
            }
            string path = Convert.ToString(value);
            if (Path.DirectorySeparatorChar == '/')
            {
                // SQLite opens the file itself, where MONO_IOMAP does not map backslashes.
                path = path.Replace('\\', '/');
            }
            return path;
        }

        internal static string ToSqliteConnectionString(string path)
        {
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
            builder["Data Source"] = path;
            builder["BinaryGUID"] = "False";
            builder["FailIfMissing"] = "True";
            return builder.ConnectionString;
        }

        internal static void CheckFileExists(string path)
        {
            if (!File.Exists(path))
            {
                throw new SqlCeException("The database file cannot be found. Check the path to the database. [ Data Source = " + path + " ]");
            }
        }
    }
}
