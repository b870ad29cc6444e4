/*
 * Every public method funnels into Execute, which runs one SQL text and reads every result set it
 * returns into a new DataSet, using the provider named by the ProviderName of the connection
 * string. Outside a transaction, each call opens and disposes its own connection. BeginTran keeps
 * one connection in oConnection for later calls until Commit or RollBack disposes it. Only one
 * transaction is held at a time, because BeginTran overwrites both fields.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.Common;

namespace Pub_Class
{
    /// <summary>
    /// Runs SQL on one of the two databases, named by a connection string of the application's
    /// configuration ("Local" unless a subclass chooses another). The connection opens when it is
    /// needed; a transaction belongs to this object, and every call made while it is open joins it.
    /// Errors throw; the forms with a ref message also put the message there.
    /// </summary>
    public class ClsSqlHelper
    {
        private readonly string sConnectionName;
        private DbProviderFactory oFactory;
        /// <summary>
        /// Set only while a transaction is open; Execute reuses it then, and opens a connection of
        /// its own when it is null.
        /// </summary>
        private DbConnection oConnection;
        private DbTransaction oTransaction;

        public ClsSqlHelper()
            : this("Local")
        {
        }

        protected ClsSqlHelper(string sName)
        {
            sConnectionName = sName;
        }

        private DbConnection OpenConnection()
        {
            ConnectionStringSettings oSetting = ConfigurationManager.ConnectionStrings[sConnectionName];
            if (oSetting == null)
            {
                throw new ConfigurationErrorsException("No connection string named " + sConnectionName + ".");
            }
            if (oFactory == null)
            {
                oFactory = DbProviderFactories.GetFactory(oSetting.ProviderName);
            }
            DbConnection oCn = oFactory.CreateConnection();
            oCn.ConnectionString = oSetting.ConnectionString;
            oCn.Open();
            return oCn;
        }

        public void BeginTran()
        {
            DbConnection oCn = OpenConnection();
            try
            {
                // Both fields are set only after BeginTransaction succeeds; if it throws, the
                // catch disposes the new connection and the object keeps no transaction.
                oTransaction = oCn.BeginTransaction();
                oConnection = oCn;
            }
            catch
            {
                oCn.Dispose();
                throw;
            }
        }

        public void Commit()
        {
            // Without an open transaction Commit does nothing, so statements already run outside
            // one stand on their own.
            if (oTransaction == null)
            {
                return;
            }
            try
            {
                oTransaction.Commit();
            }
            finally
            {
                // Runs even if Commit throws, so the connection is not left open and the object
                // can begin a new transaction.
                EndTransaction();
            }
        }

        public void RollBack()
        {
            if (oTransaction == null)
            {
                return;
            }
            try
            {
                oTransaction.Rollback();
            }
            finally
            {
                EndTransaction();
            }
        }

        private void EndTransaction()
        {
            oTransaction.Dispose();
            oConnection.Dispose();
            oTransaction = null;
            oConnection = null;
        }

        private DataSet Execute(string sSQL, string sTable, object[] oValues)
        {
            DbConnection oCn = oConnection ?? OpenConnection();
            try
            {
                using (DbCommand oCmd = oCn.CreateCommand())
                {
                    oCmd.CommandText = sSQL;
                    // This is null outside a transaction. Inside one it must be set, because
                    // SqlClient, for one, rejects a command on a connection that has an open
                    // transaction unless the command carries it.
                    oCmd.Transaction = oTransaction;
                    for (int i = 0; oValues != null && i < oValues.Length; i++)
                    {
                        DbParameter oPar = oCmd.CreateParameter();
                        // Names follow each value's position, and a null value becomes DBNull: for
                        // values {5, null}, the SQL sees @p0 = 5 and @p1 = DBNull.
                        oPar.ParameterName = "@p" + i;
                        oPar.Value = oValues[i] ?? DBNull.Value;
                        oCmd.Parameters.Add(oPar);
                    }
                    DataSet ds = new DataSet();
                    using (DbDataReader oReader = oCmd.ExecuteReader())
                    {
                        // A do-while loop, so a statement that returns no result set still adds
                        // one empty table named sTable, and callers can index Tables[0].
                        do
                        {
                            // The first result set is named sTable and later ones get the count
                            // appended: for sTable "T" and three result sets, the tables are T, T1
                            // and T2.
                            DataTable oTable = ds.Tables.Add(ds.Tables.Count == 0 ? sTable : sTable + ds.Tables.Count);
                            for (int i = 0; i < oReader.FieldCount; i++)
                            {
                                string sName = oReader.GetName(i);
                                string sUnique = sName;
                                // Duplicate column names, as from a join, get a number appended:
                                // two columns both named HInterID become HInterID and HInterID1.
                                for (int j = 1; oTable.Columns.Contains(sUnique); j++)
                                {
                                    sUnique = sName + j;
                                }
                                oTable.Columns.Add(sUnique, oReader.GetFieldType(i));
                            }
                            object[] oRow = new object[oReader.FieldCount];
                            while (oReader.Read())
                            {
                                oReader.GetValues(oRow);
                                oTable.Rows.Add(oRow);
                            }
                        } while (oReader.NextResult());
                    }
                    return ds;
                }
            }
            finally
            {
                // Disposes only a connection that this call opened; a transaction's connection
                // stays open for the next call.
                if (oConnection == null)
                {
                    oCn.Dispose();
                }
            }
        }

        public void RunProc(string sSQL)
        {
            Execute(sSQL, "Table", null);
        }

        public void RunProc(string sSQL, ref string sReturn)
        {
            try
            {
                Execute(sSQL, "Table", null);
            }
            catch (Exception e)
            {
                sReturn = e.Message;
                throw;
            }
        }

        public DataSet RunProcReturn(string sSQL, string sTable)
        {
            return Execute(sSQL, sTable, null);
        }

        public DataSet RunProcReturn(string sSQL, string sTable, ref string sReturn)
        {
            try
            {
                return Execute(sSQL, sTable, null);
            }
            catch (Exception e)
            {
                sReturn = e.Message;
                throw;
            }
        }

        /// <summary>
        /// For new SQL: the values are passed as the parameters @p0, @p1, ... in order.
        /// </summary>
        public DataSet RunProcReturn(string sSQL, string sTable, params object[] oValues)
        {
            return Execute(sSQL, sTable, oValues);
        }
    }
}
