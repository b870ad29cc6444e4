/*
 * Loads one area record into omodel, found by HItemID or by HNumber, and sets the title, item key
 * and list query held by the base view class. Both lookups query the table named by MvarItemKey
 * and return false when no row comes back. Otherwise they pass the DataSet to GetInfo, which
 * copies the first row into a new model, so each successful lookup replaces the previous result.
 */
using System;
using System.Data;
using Model;
using Pub_Class;
using SQLHelper;
namespace DAL
{
    /// <summary>
    /// ClsGy_AreaUser_View 的摘要说明
    /// </summary>
    public class ClsGy_AreaUser_View : DBUtility.ClsGy_Base_View
    {
        private ClsCN oCn = new ClsCN();

        /// <summary>
        /// Read this after a true return; GetInfo swaps in a new instance, so references taken
        /// earlier keep the old values.
        /// </summary>
        public ClsGy_AreaUser_Model omodel = new ClsGy_AreaUser_Model();

        public ClsGy_AreaUser_View()
        {
            MvarReportTitle = "小区设置";
            MvarItemKey = "Gy_AreaUser";
            // The list shows only rows with HStopflag=0, ordered by HItemID, with the code and
            // name columns renamed for display.
            SQLName = "Select HItemID,HNumber 小区代码,HName 小区 from Gy_AreaUser " +
                                                   "where HStopflag=0 Order by HItemID ";
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            // This only suppresses finalization; oCn is left as it is.
            GC.SuppressFinalize(this); 
        }

        private static string SqlText(string sValue)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL literal, e.g.
            // O'Neil becomes O''Neil; null becomes an empty string.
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
                // MvarItemKey names both the table and the returned DataSet table, e.g. ID 42
                // gives Select * from Gy_AreaUser Where HItemID='42'. ClsPub.sExeReturnInfo is
                // static and passed by ref, so this call can overwrite it for all code that reads
                // it.
                DataSet Ds = oCn.RunProcReturn("Select * from " + MvarItemKey + " Where HItemID='" + sItemID + "'"
                    , MvarItemKey, ref ClsPub.sExeReturnInfo);

                // GetInfo indexes Rows[0] without a check, so the empty result has to stop here.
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
                DataSet Ds = oCn.RunProcReturn("Select * from " + MvarItemKey + " Where HNumber='" + SqlText(sNumber) + "'"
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
        /// 从数据集中返回本身到属性中去
        /// </summary>
        /// <param name="Ds"></param>
        /// <returns></returns>
        public override bool GetInfo(DataSet Ds)
        {
            try
            {
                omodel = new ClsGy_AreaUser_Model(); //清除原来的资料

                // Only the first row is read, and if a conversion throws partway, omodel keeps
                // just the fields set before it.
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
                omodel.HAddress = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HAddress"]);
                
                return true;
            }
            catch (Exception Err)
            {
                throw Err;
            }
        }


    }
        
        
        
}
