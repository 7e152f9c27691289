// Stand-in for SQL Server CE's SqlCeEngine, handing the work to SQLite (Mono.Data.Sqlite):
// Shrink and Compact rebuild the file with VACUUM. As in SQL CE, a missing file raises
// SqlCeException and nothing is created.
using System;
using System.IO;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public class SqlCeEngine
    {
        private readonly string dataSource;

        public SqlCeEngine(string connectionString)
        {
            this.dataSource = SqlCeConnection.GetDataSource(connectionString);
        }

        public void Shrink()
        {
            this.Vacuum("VACUUM");
        }

        /// <summary>
        /// Without a destination, or with this same file, compacts in place; otherwise writes the
        /// compacted copy to the destination, which must not exist yet.
        /// </summary>
        public void Compact(string destConnectionString)
        {
            string destination = String.IsNullOrEmpty(destConnectionString) ? this.dataSource : SqlCeConnection.GetDataSource(destConnectionString);
            if (Path.GetFullPath(destination) == Path.GetFullPath(this.dataSource))
            {
                this.Vacuum("VACUUM");
            }
            else
            {
                if (File.Exists(destination))
                {
                    throw new SqlCeException("The destination database file already exists. [ Data Source = " + destination + " ]");
                }
                this.Vacuum("VACUUM INTO '" + destination.Replace("'", "''") + "'");
            }
        }

        private void Vacuum(string sql)
        {
            SqlCeConnection.CheckFileExists(this.dataSource);
            try
            {
                using (SqliteConnection connection = new SqliteConnection(SqlCeConnection.ToSqliteConnectionString(this.dataSource)))
                {
                    connection.Open();
                    using (SqliteCommand command = new SqliteCommand(sql, connection))
                    {
                        command.ExecuteNonQuery();
                    }
                }
            }
            catch (SqliteException e)
            {
                throw new SqlCeException(e.Message, e);
            }
        }
    }
}
