// Stand-in for SQL Server CE's SqlCeException: raised by this replacement assembly, which hands
// the work to SQLite (Mono.Data.Sqlite); it carries the message and the SQLite error inside.
using System;
using System.Data.Common;

namespace System.Data.SqlServerCe
{
    public class SqlCeException : DbException
    {
        internal SqlCeException(string message)
            : base(message)
        {
        }

        internal SqlCeException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
