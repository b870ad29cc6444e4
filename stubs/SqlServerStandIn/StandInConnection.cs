// Stand-in for SQL Server (not the real server): a connection to one SQLite file. The connection
// string is "Data Source=<file>;Schema=<script>[,<script>...]": a new file gets the scripts run on
// it, as a server whose database is installed. Relative paths are taken from the program's folder.
// The other .db files of the same folder are attached under their names, so that a procedure can
// reach another database as Name.dbo.Table.
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
    public sealed class StandInConnection : DbConnection
    {
        private static readonly object oCreateLock = new object();
        private string sConnectionString = "";
        private string sFile = "";
        internal SqliteConnection Inner;

        static StandInConnection()
        {
            Functions.Register();
        }

        public override string ConnectionString
        {
            get { return sConnectionString; }
            set { sConnectionString = value ?? ""; }
        }

        public override string Database
        {
            get { return Path.GetFileNameWithoutExtension(sFile); }
        }

        public override string DataSource
        {
            get { return sFile; }
        }

        public override string ServerVersion
        {
            // This is a fixed text rather than a version number like the one SqlConnection
            // reports.
            get { return "SqlServerStandIn"; }
        }

        public override ConnectionState State
        {
            get { return Inner == null ? ConnectionState.Closed : ConnectionState.Open; }
        }

        /// <summary>
        /// Changing the database always throws here. SqlConnection switches to the named database
        /// on the open connection.
        /// </summary>
        public override void ChangeDatabase(string databaseName)
        {
            throw new NotSupportedException();
        }

        private static string FullPath(string sPath)
        {
            return Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, sPath.Trim()));
        }

        public override void Open()
        {
            string sSchema = "";
            foreach (string sPart in sConnectionString.Split(';'))
            {
                int i = sPart.IndexOf('=');
                if (i < 0)
                {
                    continue;
                }
                string sKey = sPart.Substring(0, i).Trim().ToLowerInvariant();
                string sValue = sPart.Substring(i + 1).Trim();
                if (sKey == "data source")
                {
                    sFile = FullPath(sValue);
                }
                else if (sKey == "schema")
                {
                    sSchema = sValue;
                }
            }
            lock (oCreateLock)
            {
                bool bNew = !File.Exists(sFile);
                Directory.CreateDirectory(Path.GetDirectoryName(sFile));
                Inner = new SqliteConnection("Data Source=" + sFile);
                Inner.Open();
                Run("PRAGMA busy_timeout=20000");
                if (bNew)
                {
                    try
                    {
                        foreach (string sScript in sSchema.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            Engine.RunScript(this, File.ReadAllText(FullPath(sScript)));
                        }
                    }
                    catch
                    {
                        Close();
                        File.Delete(sFile);
                        throw;
                    }
                }
            }
            foreach (string sOther in Directory.GetFiles(Path.GetDirectoryName(sFile), "*.db"))
            {
                if (sOther != sFile)
                {
                    Run("ATTACH DATABASE '" + sOther.Replace("'", "''") + "' AS " + Path.GetFileNameWithoutExtension(sOther));
                }
            }
        }

        private void Run(string sSql)
        {
            using (SqliteCommand oCmd = Inner.CreateCommand())
            {
                oCmd.CommandText = sSql;
                oCmd.ExecuteNonQuery();
            }
        }

        public override void Close()
        {
            if (Inner != null)
            {
                Inner.Dispose();
                Inner = null;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Close();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The requested isolation level is ignored, and the transaction reports ReadCommitted.
        /// SqlConnection opens the transaction at the level asked for.
        /// </summary>
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            // Deferred, as SQL Server takes its locks when it writes, not when the transaction starts.
            return new StandInTransaction(this, Inner.BeginTransaction(true));
        }

        protected override DbCommand CreateDbCommand()
        {
            return new StandInCommand { Connection = this };
        }
    }

    public sealed class StandInTransaction : DbTransaction
    {
        private readonly StandInConnection oConnection;
        internal readonly SqliteTransaction Inner;

        internal StandInTransaction(StandInConnection oCn, SqliteTransaction oTran)
        {
            oConnection = oCn;
            Inner = oTran;
        }

        protected override DbConnection DbConnection
        {
            get { return oConnection; }
        }

        public override IsolationLevel IsolationLevel
        {
            get { return IsolationLevel.ReadCommitted; }
        }

        public override void Commit()
        {
            Inner.Commit();
        }

        public override void Rollback()
        {
            Inner.Rollback();
        }
    }
}
