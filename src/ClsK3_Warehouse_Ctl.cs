/*
 * Keeps warehouse data in two databases. AddNew writes the extension row in K3_Warehouse_Extend
 * through the inherited oCn. AddNew_K3 calls a stored procedure through a separate ClsCNK3
 * connection, and HavParentCode looks up an item id in t_Item on that same connection. Both
 * writers take their values from the public oModel, which the caller fills first, and each runs in
 * its own transaction that is rolled back and rethrown on any exception.
 */
using System;
using System.Data;
using DBUtility;
using Pub_Class;
using Model;
using SQLHelper;

namespace DAL
{
    public class ClsK3_Warehouse_Ctl : ClsGy_Base_Ctl
    {
        #region "====变量====="
        /// <summary>
        /// Second connection helper, distinct from the inherited oCn; AddNew_K3 and HavParentCode
        /// use it.
        /// </summary>
        private ClsCNK3 oK3Cn = new ClsCNK3();
        public ClsK3_Warehouse_Model oModel;

        #endregion

        #region"====构造函数===="
        /// <summary>
        /// 构造函数
        /// </summary>
        public ClsK3_Warehouse_Ctl()
        {
            //仓库扩展表
            MvarItemKey = "K3_Warehouse_Extend";
            //报表名称
            MvarReportTitle = "仓库设置";
            //模型
            oModel = new ClsK3_Warehouse_Model();
        }
        #endregion

        #region"=====方法====="

        /// <summary>
        /// Doubles quotes so a text such as 12'B stays one literal, '12''B'; null becomes an empty
        /// string.
        /// </summary>
        private static string EscSql(string sValue)
        {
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
            // AddNew deletes by HItemID and then inserts HItemID, HNumber, HhgNumber, HBarCode and
            // HProcID, so it replaces the extension row for that id. HItemID and HProcID are
            // written unquoted as numbers, and the three text values are escaped and quoted.
            try
            {
                // The delete goes through the base class on the same oCn, inside this transaction.
                oCn.BeginTran();
                //删除原有
                base.DeleteByID(oModel.HItemID);
                //插入新的
                oCn.RunProc("Insert into " + MvarItemKey 
                + "  (HItemID,HNumber,HhgNumber,HBarCode,HProcID)  Values(" 
                + oModel.HItemID + ",'"
                + EscSql(oModel.HNumber) + "','"
                + EscSql(oModel.HhgNumber) + "','"
                + EscSql(oModel.HBarCode) + "',"
                + oModel.HProcID + ")", ref ClsPub.sExeReturnInfo);
                oCn.Commit();
                return true;
            }
            catch (Exception ex)
            {
                // Rollback comes before the rethrow, so a failed insert leaves the transaction
                // closed.
                oCn.RollBack();
                throw ex;
            }
        }

        /// <summary>
        /// 函数AddNew
        /// 描述：新增或修改实现
        /// 输入:
        /// 返回:
        /// 备注:
        /// 时间：2010-3-15 10:35:09
        /// </summary>
        public bool AddNew_K3()
        {
            try
            {
                // The procedure receives eleven positional arguments in a fixed order: level,
                // employee id, address, phone, name, number, parent id, end flag, short number,
                // group id and under-stock value. Numbers are written bare, text values are
                // escaped and quoted, and HEndFlag is converted to text by ClsPub.BoolToString.
                oK3Cn.BeginTran();
                //插入新的
                oK3Cn.RunProc("exec h_p_K3_Gy_AddWarehouse "
                    + oModel.HLevel + ","
                    + oModel.HEmpID + ",'"
                    + EscSql(oModel.HAddress) + "','"
                    + EscSql(oModel.HPhone) + "','"
                    + EscSql(oModel.HName) + "','"
                    + EscSql(oModel.HNumber) + "',"
                    + oModel.HParentID + ","
                    + ClsPub.BoolToString(oModel.HEndFlag) + ",'"
                    + EscSql(oModel.HShortNumber) + "',"
                    + oModel.HSPGroupID + ","
                    + oModel.HUnderStock + ""
                    , ref ClsPub.sExeReturnInfo);
                oK3Cn.Commit();
                return true;
            }
            catch (Exception ex)
            {
                oK3Cn.RollBack();
                throw ex;
            }
        }

        /// <summary>
        /// 函数HavParentCode
        /// 描述：判断父级编码是否存在///返回父级ID
        /// 输入:sNumber：物料编码
        /// 返回:
        /// 备注:
        /// 时间：2010-4-26 13:13:22
        /// </summary>
        public bool HavParentCode(string sCode, ref Int64 sItemID)
        {
            try
            {
                // Only rows with FDeleted=0 and fitemclassid=5 are searched, and the code is
                // escaped before going into the FNumber literal.
                DataSet ds = oK3Cn.RunProcReturn("Select FItemID from t_Item Where FDeleted=0 and fitemclassid=5 and FNumber='"
                   + EscSql(sCode) + "'  ", "t_Item", ref ClsPub.sExeReturnInfo);
                // With no match the method returns false and leaves sItemID unchanged, so the
                // caller's value stays as it was.
                if (ds.Tables[0].Rows.Count == 0)
                {
                    return false;
                }
                // If several rows share the code, only the first row's FItemID is returned through
                // sItemID.
                sItemID = Convert.ToInt64(ds.Tables[0].Rows[0]["FItemID"]);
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
