/*
 * Loads one customer level record into omodel by HItemID or HNumber and supplies the title, item
 * key and list query used by the base view class. Each lookup builds a SELECT on Gy_CusLevel
 * through MvarItemKey and returns false on an empty result. Otherwise GetInfo fills a new
 * ClsGy_CusLevel_Model from the first row. Unlike the area view, no address column is read.
 */
using System;
using System.Data;
using Model;
using Pub_Class;
using SQLHelper;
namespace DAL
{
    /// <summary>
    /// ClsGy_CusLevel_View 的摘要说明
    /// </summary>
    public class ClsGy_CusLevel_View : DBUtility.ClsGy_Base_View
    {
        private ClsCN oCn = new ClsCN();

        /// <summary>
        /// Replaced by GetInfo on every successful load, so its contents always come from the
        /// latest match.
        /// </summary>
        public ClsGy_CusLevel_Model omodel = new ClsGy_CusLevel_Model();

        public ClsGy_CusLevel_View()
        {
            MvarReportTitle = "客户等级设置";
            MvarItemKey = "Gy_CusLevel";
            // Only rows with HStopflag=0 are listed, ordered by HItemID.
            SQLName = "Select HItemID,HNumber 客户等级代码,HName 客户等级 from Gy_CusLevel " +
                                                   "where HStopflag=0 Order by HItemID ";
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            // Suppresses finalization only; nothing else is released.
            GC.SuppressFinalize(this); 
        }

        private static string SqlText(string sValue)
        {
            // A null input yields an empty string, so the lookup then matches rows whose HNumber
            // is empty.
            return sValue == null ? "" : sValue.Replace("'", "''");
        }

        /// <summary>
        /// 根据给定的ID项目的资料
        /// </summary>
        /// <param name="sItemID"></param>
        /// <returns></returns>
        public override bool GetInfoByID(long sItemID)
        {
            try
            {
                // The long ID is written inside quotes, e.g. 7 becomes HItemID='7'; the shared
                // ClsPub.sExeReturnInfo is passed by ref and may be overwritten.
                DataSet Ds = oCn.RunProcReturn("Select * from " + MvarItemKey + " Where HItemID='" + sItemID + "'"
                    , MvarItemKey, ref ClsPub.sExeReturnInfo);

                if (Ds.Tables[0].Rows.Count == 0) { return false; }

                return GetInfo(Ds);
            }
            catch (Exception Err)
            {
                throw Err;
            }
        }

        /// <summary>
        /// 根据给定的代码项目的资料
        /// </summary>
        /// <param name="sNumber"></param>
        /// <returns></returns>
        public override bool GetInfoByNumber(string sNumber)
        {
            try
            {
                // The number is escaped before it is concatenated, so a quote in it cannot end the
                // literal early.
                DataSet Ds = oCn.RunProcReturn("Select * from " + MvarItemKey + " Where HNumber='" + SqlText(sNumber) + "'"
                    , MvarItemKey, ref ClsPub.sExeReturnInfo);

                // Checked here because GetInfo reads Rows[0] directly and would throw on an empty
                // table.
                if (Ds.Tables[0].Rows.Count == 0) { return false; }

                return GetInfo(Ds);
            }
            catch (Exception Err)
            {
                throw Err;
            }
        }

        /// <summary>
        /// 从数据集中返回本身到属性中去
        /// </summary>
        /// <param name="Ds"></param>
        /// <returns></returns>
        public override bool GetInfo(DataSet Ds)
        {
            try
            {
                // The model is rebuilt before filling; fields set before a failing conversion stay
                // in the new instance.
                omodel = new ClsGy_CusLevel_Model(); //清除原来的资料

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
            catch (Exception Err)
            {
                throw Err;
            }
        }
    }
}
