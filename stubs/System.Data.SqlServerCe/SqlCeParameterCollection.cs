// Stand-in for SQL Server CE's SqlCeParameterCollection (the work is handed to SQLite,
// Mono.Data.Sqlite). Names are looked up without regard to case, as SQL CE does.
using System;
using System.Collections;
using System.Collections.Generic;

namespace System.Data.SqlServerCe
{
    public class SqlCeParameterCollection : IEnumerable
    {
        private readonly List<SqlCeParameter> items = new List<SqlCeParameter>();

        public SqlCeParameter this[string parameterName]
        {
            get
            {
                foreach (SqlCeParameter parameter in this.items)
                {
                    if (String.Equals(parameter.ParameterName, parameterName, StringComparison.OrdinalIgnoreCase))
                    {
                        return parameter;
                    }
                }
                throw new IndexOutOfRangeException("No parameter named " + parameterName + ".");
            }
        }

        public SqlCeParameter Add(SqlCeParameter value)
        {
            this.items.Add(value);
            return value;
        }

        public void Clear()
        {
            this.items.Clear();
        }

        public IEnumerator GetEnumerator()
        {
            return this.items.GetEnumerator();
        }
    }
}
