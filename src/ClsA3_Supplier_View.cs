/*
 * Loads one supplier record from the view h_v_A3_Supplier into the public omodel field, on the
 * same path as the material loader. A lookup by id or by number runs a SELECT on MvarItemKey
 * through this class's oCn and returns false on an empty result. Otherwise GetInfo fills a new
 * model from the first row. Unlike the material model, this one reads no HModel column.
 */
using System;
using System.Data;
using Pub_Class;
using DBUtility;
using Model;

namespace DAL
{
    public class ClsA3_Supplier_View : ClsGy_Base_View
    {
        #region "====变量====="
        /// <summary>
        /// 类定义
        /// </summary>
        public ClsA3_Supplier_Model omodel = new ClsA3_Supplier_Model();
        /// <summary>
        /// Private connection helper for this view's lookups; each call reports its status through
        /// ClsPub.sExeReturnInfo.
        /// </summary>
        private SQLHelper.ClsCN oCn = new SQLHelper.ClsCN();
        #endregion

        #region"====构造函数======"
        /// <summary>
        /// 构造函数
        /// </summary>
        public ClsA3_Supplier_View()
        {
            //窗口名称
            MvarReportTitle = "供应商设置";
            //数据库中的物料名称
            MvarItemKey = "h_v_A3_Supplier";
            //视图Sql
            SQLName = "";

        }
        #endregion

        #region"====方法====="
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
            // Quotes are doubled for the SQL literal, so 7'B is sent as '7''B'; a null number
            // becomes an empty literal.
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
                // The numeric id needs no escaping; it goes into the WHERE clause as digits inside
                // quotes.
                DataSet ds = oCn.RunProcReturn("Select * from " + MvarItemKey + " Where HItemID='" + sItemID + "'", MvarItemKey, ref ClsPub.sExeReturnInfo);
                // Returning false here keeps GetInfo from reading Rows[0] of an empty table.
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
        /// 时间：2010-1-25 15:25:15
        /// </summary>
        /// <param name="sNumber">编号</param>
        public override bool GetInfoByNumber(string sNumber)
        {
            try
            {
                DataSet ds = oCn.RunProcReturn("Select * from " + MvarItemKey + " Where HNumber='" + EscSql(sNumber) + "'", MvarItemKey, ref ClsPub.sExeReturnInfo);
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
        public override bool GetInfo(DataSet DS)
        {
            // A fresh model is built on every call, so nothing from an earlier supplier survives.
            // HItemID goes through Convert.ToInt64 and throws on DBNull, while the text columns
            // use ToString and Trim.
            try
            {
                /////*******清空*******/
                omodel = new ClsA3_Supplier_Model();

                /////*******基本信息*******/
                omodel.HItemID = Convert.ToInt64(DS.Tables[0].Rows[0]["HItemID"]);
                omodel.HNumber = DS.Tables[0].Rows[0]["HNumber"].ToString().Trim();
                omodel.HBarCode = DS.Tables[0].Rows[0]["HBarCode"].ToString().Trim();
                omodel.HName = DS.Tables[0].Rows[0]["HName"].ToString().Trim();
                // The stop flag is converted by ClsPub.isBool, not by ToString.
                omodel.HStopflag = ClsPub.isBool(DS.Tables[0].Rows[0]["HStopflag"]);
                omodel.HRemark = DS.Tables[0].Rows[0]["HRemark"].ToString().Trim();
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
