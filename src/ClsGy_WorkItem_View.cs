/*
 * Reads work-item records from the Gy_WorkItem table into the public omodel field and supplies the
 * list query for active entries. GetInfoByID and GetInfoByNumber each select rows on one key and
 * return false when none come back. Otherwise they hand the DataSet to GetInfo, which builds a new
 * model from the first row, including HEnglishName. After a true return the caller reads the data
 * from omodel.
 */
using System;
using System.Data;
using SQLHelper;
using Pub_Class;
using Model;
using DBUtility;

namespace DAL
{

	public class ClsGy_WorkItem_View : ClsGy_Base_View
	{
        public ClsGy_WorkItem_Model omodel = new ClsGy_WorkItem_Model();
        ClsCN oCn = new ClsCN();
		#region 初始化
		public ClsGy_WorkItem_View()
		{
			MvarReportTitle="工作项目";
			MvarItemKey="Gy_WorkItem";
			// Lists only rows with HStopflag=0, ordered by HItemID, with captions on the code and
			// name columns.
			SQLName = "Select HItemID,HNumber 工作项目代码,HName 工作项目 from Gy_WorkItem where HStopflag=0 Order by HItemID ";
		}
		/// <summary>
		/// Only suppresses finalization for this object; oCn is not closed here.
		/// </summary>
		public void Dispose()
		{
			GC.SuppressFinalize(this);
		}
		#endregion

        /// <summary>
        /// Doubles single quotes so the value stays inside its SQL literal, so a'b becomes a''b;
        /// null becomes an empty string.
        /// </summary>
        private static string SqlText(object oValue)
        {
            return oValue == null ? "" : oValue.ToString().Replace("'", "''");
        }

        public override  bool GetInfoByID(Int64 sItemID)
        {
            DataSet oDs;
            try
            {
                oDs = oCn.RunProcReturn("Select * from " + MvarItemKey + " Where HItemID='" + sItemID + "'", MvarItemKey, ref ClsPub.sExeReturnInfo);
                if (oDs.Tables[0].Rows.Count == 0) return false;
                // With more than one matching row, only the first is read into omodel.
                return GetInfo(oDs);

            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }
        public override bool GetInfoByNumber(String sNumber)
        {
            DataSet oDs;

            try
            {
                // The number goes through SqlText and is matched exactly against HNumber.
                oDs = oCn.RunProcReturn("Select * from " + MvarItemKey + " Where HNumber='" + SqlText(sNumber) + "'", MvarItemKey, ref ClsPub.sExeReturnInfo);
                if (oDs.Tables[0].Rows.Count == 0) return false;
                return GetInfo(oDs);
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }
        
        public override bool GetInfo(DataSet Ds)
        {
            try
            {
                // Recreated first so no earlier lookup's values remain; if a column such as
                // HEnglishName is absent the exception propagates and omodel is left as this new
                // model.
                omodel = new ClsGy_WorkItem_Model();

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
                omodel.HEnglishName=ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HEnglishName"]);

                return true;
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }
	}
}
