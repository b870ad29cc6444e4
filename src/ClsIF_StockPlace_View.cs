/*
 * Loads one stock place record by HItemID or HNumber from h_v_IF_StockPlace into a
 * ClsGy_StockPlace_Model. It also defines a list query and a drop-down query split into select,
 * filter and order parts. The lookups return false when nothing matches and otherwise call
 * GetInfo. GetInfo fills only the ID, number and name from the first row.
 */
using System;
using System.Data;
using Model;
using Pub_Class;
using SQLHelper;
namespace DAL
{
    public class ClsIF_StockPlace_View : DBUtility.ClsGy_Base_View
    {
        private ClsCN oCn = new ClsCN();

        public ClsGy_StockPlace_Model omodel = new ClsGy_StockPlace_Model();

        public ClsIF_StockPlace_View()
        {
            MvarReportTitle = "仓位设置";
            // This name is used as the FROM source in the lookups and as the DataSet table name.
            MvarItemKey = "h_v_IF_StockPlace";
            SQLName = "Select HItemID,HNumber 仓位代码,HName 仓位 from h_v_IF_StockPlace " +
                                "where HStopflag=0 Order by HItemID ";
            // The drop-down select returns at most 30 rows; its filter and order are kept as
            // separate strings, sorting by HNumber rather than by HItemID as the main list does.
            SQLNameForDown = " Select top 30 HItemID,HNumber 仓位代码,HName 仓位 from h_v_IF_StockPlace ";
            SQLOrderForDown = "  Order by HNumber ";
            SQLWhereForDown = "  where HStopflag=0  ";
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this); 
        }

        private static string SqlText(string sValue)
        {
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
                // The numeric ID is placed inside quotes, e.g. 15 gives HItemID='15'.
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
                DataSet Ds = oCn.RunProcReturn("Select * from " + MvarItemKey + " Where HNumber='" + SqlText(sNumber) + "'"
                    , MvarItemKey, ref ClsPub.sExeReturnInfo);

                // An empty result returns false before GetInfo, which reads Rows[0] unchecked.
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
        /// <param name="DS"></param>
        /// <returns></returns>
        public override bool GetInfo(DataSet DS)
        {
            try
            {
                omodel = new ClsGy_StockPlace_Model();
                // Convert.ToInt64 throws on a DBNull ID, while DBNull.ToString() gives an empty
                // string, so a null number or name becomes "". Trim strips padding from both text
                // fields.
                omodel.HItemID = Convert.ToInt64(DS.Tables[0].Rows[0]["HItemID"]);
                omodel.HNumber = DS.Tables[0].Rows[0]["HNumber"].ToString().Trim();
                omodel.HName     = DS.Tables[0].Rows[0]["HName"].ToString().Trim();
                // Model fields other than these three keep the defaults of the new instance.
                return true;
            }
            catch (Exception Err)
            {
                throw Err;
            }
        }
    }

}
