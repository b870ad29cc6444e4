// Stand-in for SQL Server (not the real server): the T-SQL functions this code's SQL calls that
// SQLite lacks, registered as SQLite functions.
using System;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
    internal static class Functions
    {
        internal static void Register()
        {
            SqliteFunction.RegisterFunction(typeof(GetDate));
            SqliteFunction.RegisterFunction(typeof(Len));
            SqliteFunction.RegisterFunction(typeof(Concat));
        }

        private static bool IsNull(object oValue)
        {
            return oValue == null || oValue is DBNull;
        }

        [SqliteFunction(Name = "getdate", Arguments = 0, FuncType = FunctionType.Scalar)]
        internal sealed class GetDate : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                // Returns text cut to whole seconds, unlike SQL Server's GETDATE, which returns a
                // datetime value that carries fractions of a second.
                return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            }
        }

        [SqliteFunction(Name = "len", Arguments = 1, FuncType = FunctionType.Scalar)]
        internal sealed class Len : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                return IsNull(args[0]) ? (object)DBNull.Value : (long)Convert.ToString(args[0]).TrimEnd(' ').Length;
            }
        }

        [SqliteFunction(Name = "concat", Arguments = -1, FuncType = FunctionType.Scalar)]
        internal sealed class Concat : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                // As SQL Server's CONCAT: null arguments count as ''.
                return string.Concat(Array.ConvertAll(args, o => IsNull(o) ? "" : Convert.ToString(o)));
            }
        }
    }
}
