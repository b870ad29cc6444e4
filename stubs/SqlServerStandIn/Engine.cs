// Stand-in for SQL Server (not the real server): runs the T-SQL that this library and its schema
// scripts send, on SQLite. It knows only those constructs: scripts split on "go" lines, with
// whole-line "--" comments; statements split on ";"; declare/set/select @variable; return (a
// procedure that does nothing); exec with positional arguments and output variables; create
// procedure (kept in a table of the file, its statements run with the arguments bound to the
// @parameters, the last select being the result); top N; with (nolock); isnull; Database.dbo.Table;
// create table with T-SQL types and identity. Values come back typed as SQL Server gives them:
// datetime, bit, int, decimal.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
    internal static class Engine
    {
        internal sealed class Result
        {
            public DataTable Table = new DataTable();
            public int Affected;
        }

        private const RegexOptions Opt = RegexOptions.IgnoreCase | RegexOptions.Singleline;

        internal static void RunScript(StandInConnection oCn, string sScript)
        {
            string sCode = Regex.Replace(sScript, @"^\s*--.*$", "", RegexOptions.Multiline);
            foreach (string sBatch in Regex.Split(sCode, @"^\s*go\s*$", RegexOptions.IgnoreCase | RegexOptions.Multiline))
            {
                if (sBatch.Trim() != "")
                {
                    Execute(oCn.Inner, null, sBatch, null);
                }
            }
        }

        internal static Result Execute(SqliteConnection oCn, SqliteTransaction oTran, string sSql, SqliteParameterCollection oParameters)
        {
            Dictionary<string, object> oVars = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            if (oParameters != null)
            {
                foreach (SqliteParameter oPar in oParameters)
                {
                    oVars[oPar.ParameterName.TrimStart('@', ':', '$')] = oPar.Value;
                }
            }
            return RunBatch(oCn, oTran, sSql, oVars);
        }

        private static Result RunBatch(SqliteConnection oCn, SqliteTransaction oTran, string sSql, Dictionary<string, object> oVars)
        {
            Result oResult = new Result();
            bool bHasTable = false;
            foreach (string sStatement in Statements(sSql))
            {
                Result oOne = RunStatement(oCn, oTran, sStatement, oVars);
                oResult.Affected += oOne.Affected;
                // Only the last result set that has columns comes back, as one table. SQL Server
                // instead returns every select of a batch as its own result set.
                if (oOne.Table.Columns.Count > 0 || !bHasTable)
                {
                    bHasTable = oOne.Table.Columns.Count > 0;
                    oResult.Table = oOne.Table;
                }
            }
            return oResult;
        }

        /// <summary>Splits on ";" outside quotes (a create procedure stays whole); a batch that starts with declare is also split
        /// before each set @, exec and select at the top level.</summary>
        private static List<string> Statements(string sSql)
        {
            List<string> oList = new List<string>();
            if (Regex.IsMatch(sSql, @"^\s*create\s+proc", Opt))
            {
                oList.Add(sSql);
                return oList;
            }
            foreach (string sPart in SplitTopLevel(sSql, ';'))
            {
                if (sPart.Trim() == "")
                {
                    continue;
                }
                if (Regex.IsMatch(sPart, @"^\s*declare\s", Opt))
                {
                    oList.AddRange(Cut(sPart, TopLevelStarts(sPart, @"\G\s(set\s+@|exec\s|execute\s|select\s)"), 0));
                }
                else
                {
                    oList.Add(sPart);
                }
            }
            return oList;
        }

        private static IEnumerable<int> TopLevelStarts(string sText, string sPattern)
        {
            Regex oRegex = new Regex(sPattern, Opt);
            int iDepth = 0;
            bool bQuote = false;
            for (int i = 0; i < sText.Length; i++)
            {
                char c = sText[i];
                if (c == '\'')
                {
                    bQuote = !bQuote;
                }
                else if (!bQuote && c == '(')
                {
                    iDepth++;
                }
                else if (!bQuote && c == ')')
                {
                    iDepth--;
                }
                else if (!bQuote && iDepth == 0 && oRegex.Match(sText, i).Success)
                {
                    yield return i;
                }
            }
        }

        private static List<string> SplitTopLevel(string sText, char cSeparator)
        {
            return Cut(sText, TopLevelStarts(sText, @"\G" + Regex.Escape(cSeparator.ToString())), 1);
        }

        /// <summary>Cuts the text at the positions, leaving out iSkip characters at each.</summary>
        private static List<string> Cut(string sText, IEnumerable<int> oPositions, int iSkip)
        {
            List<string> oList = new List<string>();
            int iStart = 0;
            foreach (int i in oPositions)
            {
                oList.Add(sText.Substring(iStart, i - iStart));
                iStart = i + iSkip;
            }
            oList.Add(sText.Substring(iStart));
            return oList;
        }

        private static Result RunStatement(SqliteConnection oCn, SqliteTransaction oTran, string sStatement, Dictionary<string, object> oVars)
        {
            Match m;
            if (Regex.IsMatch(sStatement, @"^\s*return\s*$", Opt))
            {
                return new Result();
            }
            if ((m = Regex.Match(sStatement, @"^\s*declare\s+(.*)$", Opt)).Success)
            {
                foreach (string sDeclare in SplitTopLevel(m.Groups[1].Value, ','))
                {
                    // An initial value, as in declare @x int = 5, is dropped and the variable
                    // starts as null. SQL Server assigns that value.
                    oVars[sDeclare.Trim().Split(' ')[0].TrimStart('@')] = DBNull.Value;
                }
                return new Result();
            }
            if ((m = Regex.Match(sStatement, @"^\s*(?:set|select)\s+@(\w+)\s*=\s*(.*)$", Opt)).Success)
            {
                DataTable oTable = Query(oCn, oTran, "select " + m.Groups[2].Value, oVars).Table;
                if (oTable.Rows.Count > 0)
                {
                    oVars[m.Groups[1].Value] = oTable.Rows[0][0];
                }
                return new Result();
            }
            if ((m = Regex.Match(sStatement, @"^\s*exec(?:ute)?\s+(\w+)(.*)$", Opt)).Success)
            {
                return RunProcedure(oCn, oTran, m.Groups[1].Value, m.Groups[2].Value, oVars);
            }
            if ((m = Regex.Match(sStatement, @"^\s*create\s+proc(?:edure)?\s+(\w+)(.*?)\s+as\s+(.*)$", Opt)).Success)
            {
                Query(oCn, oTran, "create table if not exists StandIn_Procedures (HName varchar(200) primary key, HParameters text, HBody text)", null);
                Dictionary<string, object> oProc = new Dictionary<string, object>();
                oProc["n"] = m.Groups[1].Value.ToLowerInvariant();
                oProc["p"] = m.Groups[2].Value;
                oProc["b"] = m.Groups[3].Value;
                // An existing procedure of the same name is replaced here. In SQL Server, create
                // procedure fails when the name is already taken.
                Query(oCn, oTran, "insert or replace into StandIn_Procedures values (@n, @p, @b)", oProc);
                return new Result();
            }
            return Query(oCn, oTran, Translate(sStatement), oVars);
        }

        private static Result RunProcedure(SqliteConnection oCn, SqliteTransaction oTran, string sName, string sArguments, Dictionary<string, object> oCallerVars)
        {
            Dictionary<string, object> oFind = new Dictionary<string, object>();
            oFind["n"] = sName.ToLowerInvariant();
            DataTable oProc = Query(oCn, oTran, "select HParameters, HBody from StandIn_Procedures where HName=@n", oFind).Table;
            if (oProc.Rows.Count == 0)
            {
                throw new InvalidOperationException("Could not find stored procedure '" + sName + "'.");
            }
            List<string> oArguments = sArguments.Trim() == "" ? new List<string>() : SplitTopLevel(sArguments, ',');
            string sParameters = System.Convert.ToString(oProc.Rows[0][0]).Trim();
            List<string> oParameters = sParameters == "" ? new List<string>() : SplitTopLevel(sParameters, ',');
            Dictionary<string, object> oLocals = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            Dictionary<string, string> oOutputs = new Dictionary<string, string>();
            for (int i = 0; i < oParameters.Count; i++)
            {
                Match p = Regex.Match(oParameters[i], @"^\s*@(\w+)\s+(\w+)(?:\s*\([^)]*\))?(?:\s*=\s*(\S+))?(\s+out(?:put)?)?\s*$", Opt);
                if (!p.Success)
                {
                    throw new InvalidOperationException("Stand-in cannot read the parameter '" + oParameters[i] + "' of " + sName + ".");
                }
                // Arguments match parameters only by position. Extra arguments are ignored, and a
                // missing one without a default becomes null. SQL Server rejects too many
                // arguments and a missing required parameter.
                string sArgument = i < oArguments.Count ? oArguments[i].Trim() : p.Groups[3].Value;
                // An argument written as @name = value is not taken as a named argument here. It
                // reaches Literal and throws, whereas SQL Server accepts named arguments.
                Match a = Regex.Match(sArgument, @"^@(\w+)(\s+out(?:put)?)?$", Opt);
                object oValue;
                if (a.Success)
                {
                    oValue = oCallerVars.ContainsKey(a.Groups[1].Value) ? oCallerVars[a.Groups[1].Value] : DBNull.Value;
                    if (a.Groups[2].Success)
                    {
                        oOutputs[p.Groups[1].Value] = a.Groups[1].Value;
                    }
                }
                else
                {
                    oValue = Literal(sArgument);
                }
                oLocals[p.Groups[1].Value] = ToParameterType(oValue, p.Groups[2].Value);
            }
            Result oResult = RunBatch(oCn, oTran, System.Convert.ToString(oProc.Rows[0][1]), oLocals);
            foreach (KeyValuePair<string, string> oOut in oOutputs)
            {
                oCallerVars[oOut.Value] = oLocals[oOut.Key];
            }
            return oResult;
        }

        private static object Literal(string sText)
        {
            if (sText == "" || sText.Equals("null", StringComparison.OrdinalIgnoreCase))
            {
                return DBNull.Value;
            }
            Match m = Regex.Match(sText, @"^N?'(.*)'$", Opt);
            if (m.Success)
            {
                return m.Groups[1].Value.Replace("''", "'");
            }
            double dValue;
            if (double.TryParse(sText, NumberStyles.Float, CultureInfo.InvariantCulture, out dValue))
            {
                return dValue == Math.Floor(dValue) && Math.Abs(dValue) < 9e15 && !sText.Contains(".") ? (object)(long)dValue : dValue;
            }
            throw new InvalidOperationException("Stand-in cannot read the argument '" + sText + "'.");
        }

        private static object ToParameterType(object oValue, string sType)
        {
            if (oValue is DBNull || oValue == null)
            {
                return DBNull.Value;
            }
            Type oType = ClrType(sType);
            if (oType == typeof(string) || oType == typeof(DateTime))
            {
                return System.Convert.ToString(oValue, CultureInfo.CurrentCulture);
            }
            return ToType(oValue, oType ?? typeof(object));
        }

        private static string Translate(string sSql)
        {
            string s = Regex.Replace(sSql, @"with\s*\(\s*nolock\s*\)", " ", Opt);
            s = Regex.Replace(s, @"\b(\w+)\.dbo\.(\w+)", "$1.$2", Opt);
            s = Regex.Replace(s, @"\bisnull\s*\(", "ifnull(", Opt);
            Match m = Regex.Match(s, @"^(\s*select\s+)top\s+(\d+)\s", Opt);
            if (m.Success)
            {
                s = m.Groups[1].Value + s.Substring(m.Length) + " limit " + m.Groups[2].Value;
            }
            if (Regex.IsMatch(s, @"^\s*create\s+table\s", Opt))
            {
                s = Regex.Replace(s, @"\b(\w+)\s+int\s+identity\s*\(\s*\d+\s*,\s*\d+\s*\)(\s+not\s+null|\s+primary\s+key)*", "$1 integer primary key autoincrement", Opt);
                s = Regex.Replace(s, @"\b(\w+)\s+(datetime|bit|int|bigint|decimal|float|varchar)\b", "$1 SS$2", Opt);
            }
            return s;
        }

        private static Result Query(SqliteConnection oCn, SqliteTransaction oTran, string sSql, Dictionary<string, object> oVars)
        {
            using (SqliteCommand oCmd = oCn.CreateCommand())
            {
                oCmd.CommandText = sSql;
                oCmd.Transaction = oTran;
                if (oVars != null)
                {
                    HashSet<string> oBound = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                    foreach (Match v in Regex.Matches(sSql, @"@(\w+)"))
                    {
                        if (oBound.Add(v.Groups[1].Value))
                        {
                            object oValue;
                            oCmd.Parameters.Add(new SqliteParameter("@" + v.Groups[1].Value, oVars.TryGetValue(v.Groups[1].Value, out oValue) ? oValue : DBNull.Value));
                        }
                    }
                }
                Result oResult = new Result();
                using (SqliteDataReader oReader = oCmd.ExecuteReader())
                {
                    for (int i = 0; i < oReader.FieldCount; i++)
                    {
                        string sName = oReader.GetName(i);
                        string sUnique = sName == "" ? "Column" + (i + 1) : sName;
                        for (int j = 1; oResult.Table.Columns.Contains(sUnique); j++)
                        {
                            sUnique = sName + j;
                        }
                        oResult.Table.Columns.Add(sUnique, ClrType(oReader.GetDataTypeName(i)) ?? typeof(object));
                    }
                    while (oReader.FieldCount > 0 && oReader.Read())
                    {
                        object[] oRow = new object[oReader.FieldCount];
                        for (int i = 0; i < oReader.FieldCount; i++)
                        {
                            oRow[i] = ToType(oReader.GetValue(i), oResult.Table.Columns[i].DataType);
                        }
                        oResult.Table.Rows.Add(oRow);
                    }
                    oResult.Affected = oReader.RecordsAffected < 0 ? 0 : oReader.RecordsAffected;
                }
                return oResult;
            }
        }

        /// <summary>The CLR type SQL Server gives a column of the declared type, or null.</summary>
        private static Type ClrType(string sDeclared)
        {
            string s = Regex.Replace(sDeclared ?? "", @"\(.*$", "").Trim().ToLowerInvariant();
            if (s.StartsWith("ss"))
            {
                s = s.Substring(2);
            }
            switch (s)
            {
                case "datetime": return typeof(DateTime);
                case "bit": return typeof(bool);
                case "int": return typeof(int);
                case "bigint": return typeof(long);
                case "decimal": return typeof(decimal);
                case "float": return typeof(double);
                case "varchar": return typeof(string);
                default: return null;
            }
        }

        /// <summary>A stored value as SQL Server would give it for the column's type.</summary>
        private static object ToType(object oValue, Type oType)
        {
            if (oValue == null || oValue is DBNull)
            {
                return DBNull.Value;
            }
            if (oType == typeof(object) || oType.IsInstanceOfType(oValue))
            {
                return oValue;
            }
            string sText = System.Convert.ToString(oValue, CultureInfo.InvariantCulture).Trim();
            if (oType == typeof(string))
            {
                return System.Convert.ToString(oValue, CultureInfo.CurrentCulture);
            }
            if (oType == typeof(DateTime))
            {
                DateTime dDate;
                if (sText == "")
                {
                    return new DateTime(1900, 1, 1);
                }
                if (DateTime.TryParse(sText, CultureInfo.CurrentCulture, DateTimeStyles.None, out dDate)
                    || DateTime.TryParse(sText, CultureInfo.InvariantCulture, DateTimeStyles.None, out dDate))
                {
                    return dDate;
                }
                throw new FormatException("Conversion failed when converting date and/or time from character string '" + sText + "'.");
            }
            if (oType == typeof(bool))
            {
                bool bValue;
                if (bool.TryParse(sText, out bValue))
                {
                    return bValue;
                }
                return sText != "" && System.Convert.ToDouble(sText, CultureInfo.InvariantCulture) != 0;
            }
            if (sText == "")
            {
                return System.Convert.ChangeType(0, oType);
            }
            decimal dValue;
            if (!decimal.TryParse(sText, NumberStyles.Float, CultureInfo.InvariantCulture, out dValue)
                && !decimal.TryParse(sText, NumberStyles.Float, CultureInfo.CurrentCulture, out dValue))
            {
                throw new FormatException("Conversion failed when converting the value '" + sText + "' to data type " + oType.Name + ".");
            }
            if (oType == typeof(int) || oType == typeof(long))
            {
                dValue = decimal.Truncate(dValue);
            }
            return System.Convert.ChangeType(dValue, oType, CultureInfo.InvariantCulture);
        }
    }
}
