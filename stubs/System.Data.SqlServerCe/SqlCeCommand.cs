// Stand-in for SQL Server CE's SqlCeCommand, handing the work to SQLite (Mono.Data.Sqlite).
// Each Execute builds a new SQLite command, because the code changes CommandText and executes
// again while a reader of the same command is still open. Three SQL CE forms SQLite rejects are
// rewritten before execution; CommandText itself stays as the code set it.
using System;
using System.Data;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public class SqlCeCommand
    {
        private static readonly Regex Identity = new Regex(@"@@IDENTITY", RegexOptions.IgnoreCase);
        private static readonly Regex Top = new Regex(@"^\s*select\s+top\s*\(?\s*(\d+)\s*\)?\s+(.*?)[\s;]*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex DeleteWithoutFrom = new Regex(@"^\s*delete\s+(?!from\b)", RegexOptions.IgnoreCase);

        private readonly SqlCeParameterCollection parameters = new SqlCeParameterCollection();

        public SqlCeConnection Connection { get; set; }

        public string CommandText { get; set; }

        public SqlCeParameterCollection Parameters
        {
            get { return this.parameters; }
        }

        public SqlCeParameter CreateParameter()
        {
            return new SqlCeParameter();
        }

        public SqlCeDataReader ExecuteReader()
        {
            SqliteCommand command = this.CreateSqliteCommand();
            try
            {
                return new SqlCeDataReader(command, command.ExecuteReader());
            }
            catch (SqliteException e)
            {
                command.Dispose();
                throw new SqlCeException(e.Message, e);
            }
        }

        public int ExecuteNonQuery()
        {
            using (SqliteCommand command = this.CreateSqliteCommand())
            {
                try
                {
                    return command.ExecuteNonQuery();
                }
                catch (SqliteException e)
                {
                    throw new SqlCeException(e.Message, e);
                }
            }
        }

        public object ExecuteScalar()
        {
            using (SqliteCommand command = this.CreateSqliteCommand())
            {
                try
                {
                    return command.ExecuteScalar();
                }
                catch (SqliteException e)
                {
                    throw new SqlCeException(e.Message, e);
                }
            }
        }

        private SqliteCommand CreateSqliteCommand()
        {
            if (this.Connection == null || this.Connection.State != ConnectionState.Open)
            {
                throw new InvalidOperationException("The command needs an open connection.");
            }

            SqliteCommand command = new SqliteCommand(ToSqlite(this.CommandText), this.Connection.SqliteConnection);
            foreach (SqlCeParameter parameter in this.parameters)
            {
                SqliteParameter sqliteParameter = new SqliteParameter(parameter.ParameterName, parameter.DbType);
                sqliteParameter.Value = parameter.Value;
                command.Parameters.Add(sqliteParameter);
            }
            return command;
        }

        /// <summary>
        /// @@IDENTITY becomes last_insert_rowid() (also per connection), "select top(n) ..." becomes
        /// "select ... LIMIT n", and "delete [Table] where" gets its FROM.
        /// </summary>
        internal static string ToSqlite(string sql)
        {
            if (sql == null)
            {
                return null;
            }
            sql = Identity.Replace(sql, "last_insert_rowid()");
            sql = Top.Replace(sql, "select $2 LIMIT $1");
            sql = DeleteWithoutFrom.Replace(sql, "delete FROM ");
            return sql;
        }
    }
}
