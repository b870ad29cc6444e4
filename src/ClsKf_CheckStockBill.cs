/*
 * Loads a stock-count bill (bill type and subtype 1208) from the Kf_ICStockBillMain header table
 * and the Kf_ICStockBillSub detail table, and looks up the on-hand quantity of one material in one
 * warehouse. ShowBill fills the public omodel header and the DetailColl list, so callers read
 * those fields only after it returns true. Header and detail rows are joined by the shared
 * HInterID key. Get_ICInventoryQty is independent of the loaded bill and reports its result
 * through ref strings instead of the models. Both methods run their queries on the oCn connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using Pub_Class;
using Model;

namespace DAL
{
    /// <summary>
    /// 盘点单类
    /// </summary>
    public class ClsKf_CheckStockBill : DBUtility.ClsXt_BaseBill
    {
        /// <summary>
        /// 盘点单抬头模型
        /// </summary>
        public Model.ClsKf_CheckStockBillMain omodel = new Model.ClsKf_CheckStockBillMain();
        /// <summary>
        /// 盘点单单身集合
        /// </summary>
        public List<Model.ClsKf_CheckStockBillSub> DetailColl = new List<Model.ClsKf_CheckStockBillSub>();

        /// <summary>
        /// Points the bill at the header table Kf_ICStockBillMain and one detail table
        /// Kf_ICStockBillSub, leaves the other detail keys empty, and gives the bill the report
        /// title, type 1208 and subtype 1208.
        /// </summary>
        public ClsKf_CheckStockBill()
            : base()
        {
            MvarItemKeySub = "Kf_ICStockBillSub";
            MvarItemKeySub2 = "";
            MvarItemKeySub3 = "";
            MvarItemKeySub4 = "";
            MvarItemKey = "Kf_ICStockBillMain";
            MvarReportTitle = "盘点单";
            BillType = "1208";
            HBillSubType = "1208";
        }

        /// <summary>
        /// The finalizer only drops the detail list reference and closes no connection.
        /// </summary>
        ~ClsKf_CheckStockBill()
        {
            DetailColl = null;
        }

        /// <summary>
        /// 显示盘点单数据
        /// </summary>
        /// <param name="lngBillKey">单据号</param>
        /// <param name="sReturn">返回值</param>
        /// <returns></returns>
        public override bool ShowBill(long lngBillKey, ref string sReturn)
        {
            // Any failure here, such as a missing column or a failed conversion, puts the
            // exception message in sReturn and then rethrows, so callers get both the message and
            // the exception.
            try
            {
                // The header is selected by HInterID alone, not by bill type, so any header row
                // with that key loads. The key is a long, so the concatenated text holds only
                // digits and an optional minus sign.
                DataSet ods = oCn.RunProcReturn("Select * from Kf_ICStockBillMain Where HInterID=" + lngBillKey.ToString(), "Kf_ICStockBillMain");
                // A missing header returns false before DetailColl is touched, so the details from
                // an earlier call stay in place.
                if (ods.Tables[0].Rows.Count == 0)
                {
                    sReturn = "单据未找到！";
                    return false;
                }
                omodel.HInterID = ClsPub.isLong(ods.Tables[0].Rows[0]["HInterID"].ToString());
                omodel.HBillNo = ods.Tables[0].Rows[0]["HBillNo"].ToString().Trim();
                // HDate must hold a parseable date. A null column becomes an empty string, which
                // Convert.ToDateTime rejects with a FormatException that reaches the catch block.
                omodel.HDate = Convert.ToDateTime(ods.Tables[0].Rows[0]["HDate"].ToString().Trim());
                omodel.HYear = ClsPub.isLong(ods.Tables[0].Rows[0]["HYear"].ToString());
                omodel.HPeriod = ClsPub.isLong(ods.Tables[0].Rows[0]["HPeriod"].ToString());
                omodel.HRemark = ods.Tables[0].Rows[0]["HRemark"].ToString().Trim();
                omodel.HDeptID = ClsPub.isLong(ods.Tables[0].Rows[0]["HDeptID"].ToString());
                omodel.HEmpID = ClsPub.isLong(ods.Tables[0].Rows[0]["HEmpID"].ToString());
                omodel.HManagerID = ClsPub.isLong(ods.Tables[0].Rows[0]["HManagerID"].ToString());
                omodel.HSupID = ClsPub.isLong(ods.Tables[0].Rows[0]["HSupID"].ToString());
                omodel.HSecManagerID = ClsPub.isLong(ods.Tables[0].Rows[0]["HSecManagerID"].ToString());
                omodel.HWHID = ClsPub.isLong(ods.Tables[0].Rows[0]["HWHID"].ToString());
                omodel.HKeeperID = ClsPub.isLong(ods.Tables[0].Rows[0]["HKeeperID"].ToString());
                omodel.HExplanation = ClsPub.isStrNull(ods.Tables[0].Rows[0]["HExplanation"].ToString());
                // HRedBlueFlag is converted from the raw column value, so a database null throws
                // InvalidCastException instead of becoming false.
                omodel.HRedBlueFlag = Convert.ToBoolean(ods.Tables[0].Rows[0]["HRedBlueFlag"]);
                omodel.HInnerBillNo = ods.Tables[0].Rows[0]["HInnerBillNo"].ToString().Trim();
                omodel.HSCWHID = ClsPub.isLong(ods.Tables[0].Rows[0]["HSCWHID"].ToString());
                omodel.HMaker = ods.Tables[0].Rows[0]["HMaker"].ToString().Trim();
                // The make, update, check, close and delete stamps are kept as trimmed text, so a
                // null column comes through as an empty string rather than as a date.
                omodel.HMakeDate = ods.Tables[0].Rows[0]["HMakeDate"].ToString().Trim();
                omodel.HUpDateDate = ods.Tables[0].Rows[0]["HUpDateDate"].ToString().Trim();
                omodel.HUpDater = ods.Tables[0].Rows[0]["HUpDater"].ToString().Trim();
                omodel.HCheckDate = ods.Tables[0].Rows[0]["HCheckDate"].ToString().Trim();
                omodel.HChecker = ods.Tables[0].Rows[0]["HChecker"].ToString().Trim();
                omodel.HCloseDate = ods.Tables[0].Rows[0]["HCloseDate"].ToString().Trim();
                omodel.HCloseMan = ods.Tables[0].Rows[0]["HCloseMan"].ToString().Trim();
                omodel.HDeleteDate = ods.Tables[0].Rows[0]["HDeleteDate"].ToString().Trim();
                omodel.HDeleteMan = ods.Tables[0].Rows[0]["HDeleteMan"].ToString().Trim();
                omodel.HRemark = ods.Tables[0].Rows[0]["HRemark"].ToString().Trim();

                // Details use the same key as the header. With no ORDER BY, DetailColl keeps the
                // row order the server returns.
                ods = oCn.RunProcReturn("Select * from Kf_ICStockBillSub Where HInterID=" + lngBillKey.ToString(), "Kf_ICStockBillSub");
                // The list is cleared after the detail query succeeds, so rows from a previously
                // shown bill never mix with this one. If that query throws, the old rows remain.
                DetailColl.Clear();
                for (int i = 0; i < ods.Tables[0].Rows.Count; i++)
                {
                    Model.ClsKf_CheckStockBillSub omodel1 = new Model.ClsKf_CheckStockBillSub();
                    omodel1.HInterID = ClsPub.isLong(ods.Tables[0].Rows[i]["HInterID"].ToString());
                    omodel1.HEntryID = ClsPub.isLong(ods.Tables[0].Rows[i]["HEntryID"].ToString());
                    omodel1.HMaterID = ClsPub.isLong(ods.Tables[0].Rows[i]["HMaterID"].ToString());
                    omodel1.HPropertyID = ClsPub.isLong(ods.Tables[0].Rows[i]["HPropertyID"].ToString());
                    omodel1.HUnitID = ClsPub.isLong(ods.Tables[0].Rows[i]["HUnitID"].ToString());
                    omodel1.HSecUnitID = ClsPub.isLong(ods.Tables[0].Rows[i]["HSecUnitID"].ToString());
                    omodel1.HSecUnitRate = ClsPub.isDoule(ods.Tables[0].Rows[i]["HSecUnitRate"].ToString());
                    omodel1.HWHID = ClsPub.isLong(ods.Tables[0].Rows[i]["HWHID"].ToString());
                    omodel1.HSCWHID = ClsPub.isLong(ods.Tables[0].Rows[i]["HSCWHID"].ToString());
                    omodel1.HRemark = ods.Tables[0].Rows[i]["HRemark"].ToString().Trim();
                    omodel1.HQty = ClsPub.isDoule(ods.Tables[0].Rows[i]["HQty"].ToString());
                    omodel1.HQtyMust = ClsPub.isDoule(ods.Tables[0].Rows[i]["HQtyMust"].ToString());
                    omodel1.HPrice = ClsPub.isDoule(ods.Tables[0].Rows[i]["HPrice"].ToString());
                    omodel1.HMoney = ClsPub.isDoule(ods.Tables[0].Rows[i]["HMoney"].ToString());
                    omodel1.HCloseMan = ods.Tables[0].Rows[i]["HCloseMan"].ToString().Trim();
                    // HCloseType also goes through Convert.ToBoolean on the raw value, so a null
                    // close flag throws the same way HRedBlueFlag does.
                    omodel1.HCloseType = Convert.ToBoolean(ods.Tables[0].Rows[i]["HCloseType"]);
                    omodel1.HSourceInterID = ClsPub.isLong(ods.Tables[0].Rows[i]["HSourceInterID"].ToString());
                    omodel1.HSourceEntryID = ClsPub.isLong(ods.Tables[0].Rows[i]["HSourceEntryID"].ToString());
                    omodel1.HSourceBillType = ods.Tables[0].Rows[i]["HSourceBillType"].ToString().Trim();
                    omodel1.HSourceBillNo = ods.Tables[0].Rows[i]["HSourceBillNo"].ToString().Trim();
                    omodel1.HSeOrderInterID = ClsPub.isLong(ods.Tables[0].Rows[i]["HSeOrderInterID"].ToString());
                    omodel1.HSeOrderEntryID = ClsPub.isLong(ods.Tables[0].Rows[i]["HSeOrderEntryID"].ToString());
                    omodel1.HSeOrderBillNo = ods.Tables[0].Rows[i]["HSeOrderBillNo"].ToString().Trim();
                    omodel1.HPOOrderBillNo = ods.Tables[0].Rows[i]["HPOOrderBillNo"].ToString().Trim();
                    omodel1.HPOOrderInterID = ClsPub.isLong(ods.Tables[0].Rows[i]["HPOOrderInterID"].ToString());
                    omodel1.HPOOrderEntryID = ClsPub.isLong(ods.Tables[0].Rows[i]["HPOOrderEntryID"].ToString());
                    omodel1.HRelationQty = ClsPub.isDoule(ods.Tables[0].Rows[i]["HRelationQty"].ToString());
                    omodel1.HRemark = ods.Tables[0].Rows[i]["HRemark"].ToString().Trim();
                    DetailColl.Add(omodel1);
                }

                sReturn = "显示单据成功！";
                return true;
            }
            catch (Exception ex)
            {
                sReturn = ex.Message;
                throw ex;
            }
        }


        /// <summary>
        /// 获取通用仓库对应的物料的即时库存
        /// </summary>
        /// <param name="HMaterID">物料ID</param>
        /// <param name="HWhID">仓库ID</param>
        /// <param name="sQty">返回的即时库存</param>
        /// <param name="sReturn">返回提示</param>
        /// <returns></returns>
        public bool Get_ICInventoryQty(long HMaterID, long HWhID,
            ref string sQty, ref string sReturn)
        {
            try
            {
                // The procedure takes the material ID first and the warehouse ID second. The table
                // name is only a DataSet label. For example, material 1001 in warehouse 3 runs
                // "exec h_p_Kf_Get_ICInventoryQty 1001,3".
                DataSet ods = oCn.RunProcReturn("exec h_p_Kf_Get_ICInventoryQty " + HMaterID.ToString() + "," + HWhID.ToString(), "xt_xtgnb");
                // No result row means sQty becomes "0" and the method returns false, while sReturn
                // keeps whatever the caller passed in.
                if (ods.Tables[0].Rows.Count == 0)
                {
                    sQty = "0";
                    return false;
                }
                else
                    sQty = ClsPub.isStrNull(ods.Tables[0].Rows[0][0]);
                // Only the first column of the first row is read, as text. For example, a row
                // holding 12.5 gives sQty "12.5" and true.
                return true;
            }
            catch (System.Exception ex)
            {
                // Unlike ShowBill, errors are not rethrown. sQty falls back to "0" and false is
                // returned, so a false result means either no row or a failure, and only sReturn
                // tells the two apart.
                sReturn = ex.Message;
                sQty = "0";
                return false;
            }
        }
    }
}
