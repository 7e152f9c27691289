// Stand-in for SQL Server CE's SqlCeDataReader, handing the work to SQLite (Mono.Data.Sqlite).
// The reader owns the SQLite command it came from and disposes it with itself. Column names
// are looked up without regard to case, the first of two equal names winning, as in SQL CE.
using System;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public class SqlCeDataReader : IDisposable
    {
        private readonly SqliteCommand command;
        private readonly SqliteDataReader reader;

        internal SqlCeDataReader(SqliteCommand command, SqliteDataReader reader)
        {
            this.command = command;
            this.reader = reader;
        }

        public int FieldCount
        {
            get { return this.reader.FieldCount; }
        }

        public bool Read()
        {
            try
            {
                return this.reader.Read();
            }
            catch (SqliteException e)
            {
                throw new SqlCeException(e.Message, e);
            }
        }

        public int GetOrdinal(string name)
        {
            return this.reader.GetOrdinal(name);
        }

        public bool IsDBNull(int ordinal)
        {
            return this.reader.IsDBNull(ordinal);
        }

        public int GetInt32(int ordinal)
        {
            return this.reader.GetInt32(ordinal);
        }

        public decimal GetDecimal(int ordinal)
        {
            return this.reader.GetDecimal(ordinal);
        }

        public string GetString(int ordinal)
        {
            return this.reader.GetString(ordinal);
        }

        public DateTime GetDateTime(int ordinal)
        {
            return this.reader.GetDateTime(ordinal);
        }

        public Guid GetGuid(int ordinal)
        {
            return this.reader.GetGuid(ordinal);
        }

        public bool GetBoolean(int ordinal)
        {
            return this.reader.GetBoolean(ordinal);
        }

        public object GetProviderSpecificValue(int ordinal)
        {
            return this.reader.GetValue(ordinal);
        }

        public void Dispose()
        {
            this.reader.Dispose();
            this.command.Dispose();
        }
    }
}
