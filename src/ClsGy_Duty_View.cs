/*
 * Loads one duty record from the table Gy_Duty into the public omodel field. GetInfoByID and
 * GetInfoByNumber query MvarItemKey on this class's oCn and return false when no row matches;
 * otherwise GetInfo copies the first row into a new model. The constructor's SQLName lists only
 * rows with HStopflag=0, ordered by HItemID.
 */
using System;
using System.Data;
using Pub_Class;
using DBUtility;
using Model;

namespace DAL
{
    public class ClsGy_Duty_View : ClsGy_Base_View
    {
        #region "====变量====="
        /// <summary>
        /// 类定义
        /// </summary>
        public ClsGy_Duty_Model omodel = new ClsGy_Duty_Model();
        /// <summary>
        /// Each view instance owns this connection helper; both lookups run on it.
        /// </summary>
        private SQLHelper.ClsCN oCn = new SQLHelper.ClsCN();
        #endregion

        #region"=====构造函数====="
        /// <summary>
        /// 构造函数
        /// </summary>
        public ClsGy_Duty_View()
        {
            // The web-facing view name is kept apart from MvarItemKey, because the lookups below
            // read the table Gy_Duty directly and not this view.
            ViewNameForWeb = "h_v_Gy_Duty_ForWeb";
            //窗口名称
            MvarReportTitle = "职务设置";
            //数据库中的物料名称
            MvarItemKey = "Gy_Duty";
            //视图Sql
            SQLName = "Select HItemID,HNumber 职务代码,HName 职务 from Gy_Duty where HStopflag=0 Order by HItemID ";

        }
        #endregion

        #region"=========方法========="

        /// <summary>
        /// 函数Dispose
        /// 描述：释放所有占用过的控件
        /// 输入:
        /// 返回:
        /// 备注:
        /// 时间：2009-3-7 14:14:25
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }

        private static string EscSql(string sValue)
        {
            // Doubling quotes keeps a number such as 3'A inside its literal as '3''A'; null
            // becomes an empty string.
            return sValue == null ? "" : sValue.Replace("'", "''");
        }

        /// <summary>
        /// 函数GetInfoByID
        /// 描述：通过主键获取该信息各字段的信息
        /// 输入:sItemID：主键
        /// 返回:True:成功
        ///      False:失败
        /// 备注:
        /// 时间：2009-3-7 14:14:11
        /// </summary>
        /// <param name="sItemID">主键</param>
        public override bool GetInfoByID(Int64 sItemID)
        {
            try
            {
                // The id is inserted between quotes as plain digits, e.g. Where HItemID='15'.
                DataSet ds = oCn.RunProcReturn("Select * from " + MvarItemKey + " Where HItemID='" + sItemID + "'", MvarItemKey, ref ClsPub.sExeReturnInfo);
                // An empty result returns false, so GetInfo only runs when Rows[0] exists.
                if (ds.Tables[0].Rows.Count == 0)
                {
                    return false;
                }
                return GetInfo(ds);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 函数GetInfoByNumber
        /// 描述：通过编号获取该信息各字段的信息
        /// 输入:sNumber：编号
        /// 返回:True:成功
        ///      False:失败
        /// 备注:
        /// 时间：2010-1-25 15:09:52
        /// </summary>
        /// <param name="sNumber">编号</param>
        public override bool GetInfoByNumber(string sNumber)
        {
            try
            {
                DataSet ds = oCn.RunProcReturn("Select * from " + MvarItemKey + " Where HNumber='" + EscSql(sNumber) + "'", MvarItemKey, ref ClsPub.sExeReturnInfo);
                // No match by number gives false without touching omodel, so the caller keeps the
                // previous record.
                if (ds.Tables[0].Rows.Count == 0)
                {
                    return false;
                }
                return GetInfo(ds);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 函数GetInfo
        /// 描述：把ds中数据给到每个字段上
        /// 输入:ds:数据集
        /// 返回:True:成功
        ///      False:失败
        /// 备注:
        /// 时间：2009-3-7 18:00:10
        /// </summary>
        public override bool GetInfo(DataSet Ds)
        {
            try
            {
                // Every column goes through ClsPub helpers rather than Convert or ToString, so
                // this loader's handling of null cells is whatever those helpers do. The model is
                // new on each call, and only the first row is read.
                omodel = new ClsGy_Duty_Model();
                omodel.HItemID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HItemID"]);
                omodel.HNumber = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HNumber"]);
                omodel.HName = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HName"]);
                omodel.HShortNumber = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HShortNumber"]);
                omodel.HParentID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HParentID"]);
                omodel.HLevel = ClsPub.isLong(Ds.Tables[0].Rows[0]["HLevel"]);
                // HEndFlag and HStopflag become booleans through isBool; the parent, level and
                // user-group columns go through isLong.
                omodel.HEndFlag = ClsPub.isBool(Ds.Tables[0].Rows[0]["HEndFlag"]);
                omodel.HStopflag = ClsPub.isBool(Ds.Tables[0].Rows[0]["HStopflag"]);
                omodel.HRemark = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HRemark"]);
                omodel.HHelpCode = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HHelpCode"]);
                omodel.HUserGroupID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HUserGroupID"]);
                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion
    }
}
