/*
 * Reads service-center records from the Gy_SecCenter table into the public omodel field and
 * supplies the list query used to browse active entries. GetInfoByID and GetInfoByNumber each run
 * a Select * on one key and return false when nothing comes back. Otherwise they pass the DataSet
 * to GetInfo, which builds a fresh model from the first row. Callers read omodel after a true
 * return, so each successful lookup replaces it.
 */
using System;
using System.Data;
using SQLHelper;
using Pub_Class;
using Model;
using DBUtility;

namespace DAL
{

	public class ClsGy_SecCenter_View : ClsGy_Base_View
	{
        public ClsGy_SecCenter_Model omodel = new ClsGy_SecCenter_Model();
        ClsCN oCn = new ClsCN();
        #region 初始化
        public ClsGy_SecCenter_View()
		{
			MvarReportTitle="服务中心设置";
			MvarItemKey="Gy_SecCenter";
			// Only rows with HStopflag=0 are listed, ordered by HItemID, and the code and name
			// columns get display captions.
			SQLName = "Select HItemID,HNumber 服务中心代码,HName 服务中心 from Gy_SecCenter where HStopflag=0 Order by HItemID ";
		}
		/// <summary>
		/// Only tells the runtime not to finalize this object; oCn and other fields are not closed
		/// or released here.
		/// </summary>
		public void Dispose()
		{
			GC.SuppressFinalize(this);
		}
		#endregion

        /// <summary>
        /// Doubles every single quote so the text can sit inside a quoted SQL literal, so O'Brien
        /// becomes O''Brien; null yields an empty string.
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
                // If more than one row came back, GetInfo still reads only the first.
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
                // The number is quoted after SqlText, so a number containing a quote still matches
                // literally.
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
                // The model is recreated before any column is read, so no value from an earlier
                // lookup survives; if a column is absent the exception propagates and omodel stays
                // as this new, unfilled model.
                omodel = new ClsGy_SecCenter_Model();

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
							omodel.HOfficeID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HOfficeID"]);

                return true;
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }
	}
}
