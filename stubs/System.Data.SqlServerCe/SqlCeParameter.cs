// Stand-in for SQL Server CE's SqlCeParameter (the work is handed to SQLite, Mono.Data.Sqlite):
// holds the name, type and value, which SqlCeCommand copies onto each SQLite command.
using System;
using System.Data;

namespace System.Data.SqlServerCe
{
    public class SqlCeParameter
    {
        public DbType DbType { get; set; }

        public string ParameterName { get; set; }

        public object Value { get; set; }
    }
}
