// Stand-in for SQL Server (not the real server): a command whose T-SQL the Engine runs on SQLite.
using System.Data;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
    public sealed class StandInCommand : DbCommand
    {
        private readonly SqliteCommand oParameterHolder = new SqliteCommand();

        public override string CommandText { get; set; }
        public override int CommandTimeout { get; set; }
        public override CommandType CommandType { get; set; }
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }
        protected override DbConnection DbConnection { get; set; }
        protected override DbTransaction DbTransaction { get; set; }

        protected override DbParameterCollection DbParameterCollection
        {
            get { return oParameterHolder.Parameters; }
        }

        public override void Cancel()
        {
        }

        public override void Prepare()
        {
        }

        protected override DbParameter CreateDbParameter()
        {
            return new SqliteParameter();
        }

        /// <summary>
        /// CommandType is never read: CommandText always runs as a T-SQL batch. SqlCommand with
        /// StoredProcedure instead calls the named procedure with the parameters.
        /// </summary>
        private Engine.Result Run()
        {
            StandInTransaction oTran = DbTransaction as StandInTransaction;
            return Engine.Execute(((StandInConnection)DbConnection).Inner, oTran == null ? null : oTran.Inner, CommandText, oParameterHolder.Parameters);
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            return new DataTableReader(Run().Table);
        }

        public override int ExecuteNonQuery()
        {
            return Run().Affected;
        }

        public override object ExecuteScalar()
        {
            DataTable oTable = Run().Table;
            return oTable.Rows.Count > 0 && oTable.Columns.Count > 0 ? oTable.Rows[0][0] : null;
        }
    }
}
