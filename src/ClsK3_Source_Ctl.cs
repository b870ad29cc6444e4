/*
 * Writes resource records to the local K3_Source table and to a K3 database, and checks codes in
 * the K3 database. AddNew replaces a record in the local table inside a transaction on the
 * inherited oCn. AddNew_K3 sends the same model to a stored procedure through a separate oK3Cn
 * connection with its own transaction. HavParentCode looks up an item's FItemID in t_Item.
 */
using System;
using System.Data;
using Model;
using Pub_Class;
using SQLHelper;
namespace DAL
{
    /// <summary>
    /// K3生产资源控制指令
    /// </summary>
    public class ClsK3_Source_Ctl : DBUtility.ClsGy_Base_Ctl
    {
        private ClsCNK3 oK3Cn = new ClsCNK3();

        /// <summary>
        /// Fill this before calling AddNew or AddNew_K3; both read all their values from it.
        /// </summary>
        public ClsK3_Source_Model oModel;

        public ClsK3_Source_Ctl()
        {
            MvarItemKey = "K3_Source";
            MvarReportTitle = "K3生产资源设置";
            oModel = new ClsK3_Source_Model();
        }

        private static string SqlText(string sValue)
        {
            return sValue == null ? "" : sValue.Replace("'", "''");
        }

        /// <summary>
        /// 一次性添加或更新资料
        /// </summary>
        /// <returns></returns>
        public override bool AddNew()
        {
            try
            {
                oCn.BeginTran();

                //在添加资料以前，先删除此项原有的资料
                DeleteByID(oModel.HItemID);

                // HItemID is written unquoted as a number, and the three text values are
                // quote-escaped.
                oCn.RunProc("Insert into " + MvarItemKey + "  (HItemID,HNumber,HName,HBarCode)  " +
                    " Values(" + oModel.HItemID.ToString() + ",'" + SqlText(oModel.HNumber) + "','" + SqlText(oModel.HName) + "','" + 
                    SqlText(oModel.HBarCode) + "')", ref ClsPub.sExeReturnInfo);

                oCn.Commit();
                return true;
            }
            catch (Exception Err)
            {
                // Any failure rolls back the delete as well as the insert, and the exception is
                // then thrown again to the caller.
                oCn.RollBack();
                throw Err;
            }
        }

        //添加或修改资料到K3系统中去
        public bool AddNew_K3()
        {
            try
            {
                oK3Cn.BeginTran();
                // The parameter order is level, parent ID, short number, name, number. This
                // transaction is separate from the one in AddNew, so each can commit without the
                // other.
                oK3Cn.RunProc("exec h_p_K3_Gy_AddSource " + oModel.HLevel.ToString() + "," +
                    oModel.HParentID.ToString() + ",'" + SqlText(oModel.HShortNumber) + "','" + SqlText(oModel.HName) + "','" +
                    SqlText(oModel.HNumber) + "'", ref  ClsPub.sExeReturnInfo);
                oK3Cn.Commit();
                return true;
            }
            catch (Exception Err)
            {
                oK3Cn.RollBack();
                throw Err;
            }
        }

        /// <summary>
        /// 判断父代码是否存在
        /// </summary>
        /// <param name="sCode"></param>
        /// <returns></returns>
        public bool HavParentCode(string sCode,ref long  sItemID)
        {
            try
            {
                // Only rows with FDeleted=0 and fitemclassid=1 count as matches.
                DataSet Ds = oK3Cn.RunProcReturn("Select FItemID from  t_Item Where FDeleted=0 and fitemclassid=1 and FNumber='" + SqlText(sCode) + "'  ",
                    "t_Item", ref ClsPub.sExeReturnInfo);

                if (Ds.Tables[0].Rows.Count == 0) 
                { 
                    return false; 
                }

                // sItemID is set only when a match exists, and with several matches the first row
                // wins; on false it keeps the caller's value.
                sItemID = Convert.ToInt64(Ds.Tables[0].Rows[0]["FItemID"]);
                return true;
            }
            catch (Exception Err)
            {
                throw Err;
            }
        }
    }
}
