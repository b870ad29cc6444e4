/*
 * Writes a warehouse's extension row into A3_WareHouse_Extend from the public oModel, which the
 * caller fills before calling AddNew. AddNew opens a transaction on the inherited oCn, removes the
 * row with the same HNumber through the base class, inserts HItemID, HNumber and HBarCode, and
 * commits. Any exception triggers a rollback and is rethrown.
 */
using System;
using DBUtility;
using Pub_Class;
using Model;
using SQLHelper;

namespace DAL
{
    public class ClsA3_WareHouse_Ctl : ClsGy_Base_Ctl
    {
        #region "====变量====="
        public ClsA3_WareHouse_Model oModel;

        #endregion

        #region"====构造函数===="
        /// <summary>
        /// 构造函数
        /// </summary>
        public ClsA3_WareHouse_Ctl()
        {
            //仓库扩展表
            MvarItemKey = "A3_WareHouse_Extend";
            //报表名称
            MvarReportTitle = "仓库设置";
            //模型
            oModel = new ClsA3_WareHouse_Model();
        }
        #endregion

        #region"=====方法====="

        private static string EscSql(string sValue)
        {
            // A null value becomes an empty string and each ' becomes ''.
            return sValue == null ? "" : sValue.Replace("'", "''");
        }

        /// <summary>
        /// 函数AddNew
        /// 描述：新增实现
        /// 输入:
        /// 返回:
        /// 备注:
        /// 时间：2009-2-20 15:09:12
        /// </summary>
        public override bool AddNew()
        {
            try
            {
                // The delete comes before the insert, so AddNew replaces whatever is stored for
                // that number instead of adding a second row for it.
                oCn.BeginTran();
                //删除原有
                base.DeleteByNumber(oModel.HNumber);
                //插入新的
                oCn.RunProc("Insert into " + MvarItemKey
                + "  (HItemID,HNumber,HBarCode)  Values("
                + oModel.HItemID + ",'"
                + EscSql(oModel.HNumber) + "','"
                + EscSql(oModel.HBarCode) + "')", ref ClsPub.sExeReturnInfo);
                oCn.Commit();
                return true;
            }
            catch (Exception ex)
            {
                // Rollback runs before the exception is passed on, so a failed insert does not
                // leave the transaction open.
                oCn.RollBack();
                throw ex;
            }
        }

        #endregion
    }
}
