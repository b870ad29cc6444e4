/*
 * Loads a single complaint-item record from the Gy_Appeal table into omodel, found either by its
 * numeric key or by its code. Both lookups query the table named by MvarItemKey and return false
 * when no row matches. Otherwise they hand the DataSet to GetInfo, which copies the first row's
 * columns into a fresh model. The list query set in the constructor shows only rows whose
 * HStopflag is 0, ordered by HItemID.
 */
using System;

using System.Data;
using System.Windows.Forms;

using SQLHelper;
using Pub_Class;
using Model;
using DBUtility;


namespace DAL
{
    public class ClsGy_Appeal_View : ClsGy_Base_View
    {
        /// <summary>
        /// Holds the last record read; GetInfo replaces it with a new instance on each successful
        /// lookup, so fields of an earlier record never carry over.
        /// </summary>
        public Model.ClsGy_Appeal_Model omodel = new ClsGy_Appeal_Model();
        private ClsCN oCn = new ClsCN();
        public ClsGy_Appeal_View()
        {
            MvarReportTitle = "投诉项目设置";
            // Serves both as the table name in each lookup query and as the name given to the
            // returned DataSet table.
            MvarItemKey = "Gy_Appeal";
            SQLName = "Select HItemID,HNumber 投诉项目代码,HName 投诉项目 from Gy_Appeal where HStopflag=0 Order by HItemID ";


        }

        /// <summary>
        /// Only keeps the finalizer from running; nothing else is released here.
        /// </summary>
        public void Dispose()
        {
            System.GC.SuppressFinalize(this);
        }
        #region 查询
        public override bool GetInfoByID(long sItemID)
        {
            DataSet oDs;
            try
            {
                oDs = oCn.RunProcReturn("Select * from " + MvarItemKey + " Where HItemID='" + sItemID + "'", MvarItemKey, ref ClsPub.sExeReturnInfo);
                if (oDs.Tables[0].Rows.Count == 0)
                {

                    return false;
                }
                else
                {
                    return GetInfo(oDs);
                }
            }
            catch (Exception err)
            {
                throw err;
            }

        }

        public override bool GetInfoByNumber(string sNumber)
        {
            DataSet oDs;
            try
            {
                // A null code is treated as empty and each single quote is doubled, so a code of
                // A'1 is matched as the literal 'A''1'.
                oDs = oCn.RunProcReturn("Select * from " + MvarItemKey + " Where HNumber='" + (sNumber ?? "").Replace("'", "''") + "'", MvarItemKey, ref ClsPub.sExeReturnInfo);
                if (oDs.Tables[0].Rows.Count == 0)
                {

                    return false;
                }
                else
                {
                    return GetInfo(oDs);
                }
            }
            catch (Exception err)
            {
                throw err;
            }
        }
        public override bool GetInfo(DataSet Ds)
        {
            try
            {
                // Reads only row 0 of the first table; an empty table would throw here, which is
                // why both lookups check the row count before calling.
                omodel = new ClsGy_Appeal_Model();

                omodel.HItemID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HItemID"]);
                omodel.HNumber = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HNumber"]);
                omodel.HName = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HName"]);
                omodel.HShortNumber = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HShortNumber"]);
                omodel.HParentID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HParentID"]);
                omodel.HLevel = ClsPub.isLong(Ds.Tables[0].Rows[0]["HLevel"]);
                omodel.HEndFlag = ClsPub.isBool(Ds.Tables[0].Rows[0]["HEndFlag"]);
                omodel.HStopflag = ClsPub.isBool(Ds.Tables[0].Rows[0]["HStopflag"]);
                omodel.HRemark = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HRemark"]);
                omodel.HHelpCode = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HHelpCode"]);

                return true;
            }
            catch (Exception err)
            {
                throw err;
            }
        }

        #endregion
    }
}
