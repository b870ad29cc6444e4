/*
 * Reads, checks and deletes sales delivery-notice bills (type 83) stored in the SEOutStock header
 * and SEOutStockEntry detail tables, all through the oK3Cn connection. ShowBill maps the
 * F-prefixed columns of those tables onto the H-prefixed fields of the omodel header and the
 * DetailColl rows. IsExistBillNo checks a bill number for duplicates before saving. DeleteBill
 * removes one bill inside a transaction. Header and entries share the FInterID key, which every
 * query here filters on.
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
    /// 发货通知单类
    /// </summary>
    public class ClsXs_SeOutStockBill_K3 : DBUtility.ClsXt_BaseBill
    {
        /// <summary>
        /// 发货通知单抬头模型
        /// </summary>
        public Model.ClsXs_SeOutStockBillMain_K3 omodel = new Model.ClsXs_SeOutStockBillMain_K3();
        /// <summary>
        /// 发货通知单单身集合
        /// </summary>
        public List<Model.ClsXs_SeOutStockBillSub_K3> DetailColl = new List<Model.ClsXs_SeOutStockBillSub_K3>();

        /// <summary>
        /// Sets SEOutStock as the header key and SEOutStockEntry as the only detail key, plus the
        /// report title and bill type 83. IsExistBillNo reuses that type in its filter.
        /// </summary>
        public ClsXs_SeOutStockBill_K3()
            : base()
        {
            MvarItemKeySub = "SEOutStockEntry";
            MvarItemKeySub2 = "";
            MvarItemKeySub3 = "";
            MvarItemKeySub4 = "";
            MvarItemKey = "SEOutStock";
            MvarReportTitle = "发货通知单";
            BillType = "83";
        }

        ~ClsXs_SeOutStockBill_K3()
        {
            DetailColl = null;
        }

        /// <summary>
        /// 根据单据号判断是否存在
        /// </summary>
        /// <param name="sReturn">返回</param>
        /// <param name="sBillNo">单据号</param>
        /// <param name="oBillStatus">单据状态</param>
        /// <param name="lngBillKey">单据Key</param>
        /// <returns></returns>
        public bool IsExistBillNo(ref string sReturn,string sBillNo,ClsPub.Enum_BillStatus oBillStatus,long lngBillKey)
        {
            try
            {
                string strSQL = "";
                // A null number is treated as empty, and single quotes are doubled so the number
                // stays one SQL literal. For example, A'1 becomes A''1.
                string sSafeBillNo = (sBillNo ?? "").Replace("'", "''");
                // A new bill clashes with any bill of this type that has the same number. An
                // existing bill leaves out its own FInterID, so re-saving it unchanged does not
                // count as a duplicate.
                if (oBillStatus == ClsPub.Enum_BillStatus.BillStatus_AddNew)
                {
                    strSQL = "Select FInterID from SEOutStock where FTranType='" + this.BillType
                        + "' and FBillNo ='" + sSafeBillNo + "'";
                }
                else
                {
                    strSQL = "Select FInterID from SEOutStock where FTranType='" + this.BillType
                        + "' and FBillNo ='" + sSafeBillNo + "' and FInterID<>" + lngBillKey.ToString();
                }
                DataSet ods = oK3Cn.RunProcReturn(strSQL, "SEOutStock");
                // True means duplicate. One or more matching rows are treated the same way.
                if (ods.Tables[0].Rows.Count != 0)
                {
                    sReturn = "单号重复";
                    return true;
                }
                sReturn = "单号未重复";
                return false;
            }
            catch (Exception ex)
            {
                // An exception also returns false, the same result as "not duplicate", so callers
                // must check sReturn to tell an error from a free number.
                sReturn = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 删除单据单身
        /// </summary>
        /// <param name="lngBillKey">单据号</param>
        public void DeleteBillSub(long lngBillKey)
        {
            // Opens no transaction of its own. Outside DeleteBill, each delete commits or fails on
            // its own.
            oK3Cn.RunProc("Delete From SEOutStockEntry where FInterID=" + lngBillKey.ToString());
        }

        /// <summary>
        /// 删除单据抬头
        /// </summary>
        /// <param name="lngBillKey">单据号</param>
        public void DeleteBillMain(long lngBillKey)
        {
            oK3Cn.RunProc("Delete From SEOutStock where FInterID=" + lngBillKey.ToString());
        }

        /// <summary>
        /// 删除单据
        /// </summary>
        /// <param name="lngBillKey">单据号</param>
        /// <param name="sReturn">返回值</param>
        /// <returns></returns>
        public bool DeleteBill(long lngBillKey, ref string sReturn)
        {
            try
            {
                // Entries are deleted before the header, and both deletes sit in one transaction,
                // so a failure in either rolls back both.
                oK3Cn.BeginTran();
                DeleteBillSub(lngBillKey);
                DeleteBillMain(lngBillKey);
                sReturn = "删除单据成功！";
                // sReturn is set before Commit. If Commit throws, the catch block replaces it with
                // the error message.
                oK3Cn.Commit();
                return true;
            }
            catch (Exception ex)
            {
                sReturn = ex.Message;
                oK3Cn.RollBack();
                return false;
            }
        }

        /// <summary>
        /// 显示K3发货通知单数据
        /// </summary>
        /// <param name="lngBillKey">单据号</param>
        /// <param name="sReturn">返回值</param>
        /// <returns></returns>
        public override bool ShowBill(long lngBillKey, ref string sReturn)
        {
            try
            {
                // The header is selected by FInterID only, with no check on FTranType.
                DataSet ods = oK3Cn.RunProcReturn("Select * from SEOutStock Where FInterID=" + lngBillKey.ToString(), "SEOutStock");
                if (ods.Tables[0].Rows.Count == 0)
                {
                    sReturn = "单据未找到！";
                    return false;
                }
                omodel.HInterID = ClsPub.isLong(ods.Tables[0].Rows[0]["FInterID"]);
                omodel.HBillNo = ods.Tables[0].Rows[0]["FBillNo"].ToString().Trim();
                // HDate and HMakeDate below both come from Fdate. HDate needs a parseable date,
                // while HMakeDate keeps the raw text.
                omodel.HDate = Convert.ToDateTime(ods.Tables[0].Rows[0]["Fdate"].ToString().Trim());
                // HMaker and HChecker hold the text of the FBillerID and FCheckerID columns.
                omodel.HMaker = ods.Tables[0].Rows[0]["FBillerID"].ToString().Trim();
                omodel.HMakeDate = ods.Tables[0].Rows[0]["Fdate"].ToString().Trim();
                omodel.HCheckDate = ods.Tables[0].Rows[0]["FCheckDate"].ToString().Trim();
                omodel.HChecker = ods.Tables[0].Rows[0]["FCheckerID"].ToString().Trim();
                omodel.HPrintQty = ClsPub.isLong(ods.Tables[0].Rows[0]["FPrintCount"]);
                omodel.HRemark = ClsPub.isStrNull(ods.Tables[0].Rows[0]["Fnote"]);
                omodel.HCusID = ClsPub.isLong(ods.Tables[0].Rows[0]["FCustID"]);
                omodel.HAddress = ClsPub.isStrNull(ods.Tables[0].Rows[0]["FFetchAdd"]);
                omodel.HSellSID = ClsPub.isLong(ods.Tables[0].Rows[0]["FSalType"]);
                omodel.HSSID = ClsPub.isLong(ods.Tables[0].Rows[0]["FSettleID"]);
                omodel.HCurID = ClsPub.isLong(ods.Tables[0].Rows[0]["FCurrencyID"]);
                omodel.HExRate = ClsPub.isDoule(ods.Tables[0].Rows[0]["FExchangeRate"]);
                omodel.HWHID = ClsPub.isLong(ods.Tables[0].Rows[0]["FStockID"]);
                omodel.HEmpID = ClsPub.isLong(ods.Tables[0].Rows[0]["FEmpID"]);
                omodel.HMangerID = ClsPub.isLong(ods.Tables[0].Rows[0]["FManagerID"]);
                omodel.HDeptID = ClsPub.isLong(ods.Tables[0].Rows[0]["FDeptID"]);
                omodel.HExplanation = ClsPub.isStrNull(ods.Tables[0].Rows[0]["FExplanation"]);

                // Details are loaded by the same FInterID. DetailColl is cleared only after this
                // query succeeds, so a failed query leaves the earlier rows in place.
                ods = oK3Cn.RunProcReturn("Select * from SEOutStockEntry Where FInterID=" + lngBillKey.ToString(), "SEOutStockEntry");
                DetailColl.Clear();
                for (int i = 0; i < ods.Tables[0].Rows.Count; i++)
                {
                    Model.ClsXs_SeOutStockBillSub_K3 omodel1 = new Model.ClsXs_SeOutStockBillSub_K3();
                    omodel1.HInterID = ClsPub.isLong(ods.Tables[0].Rows[i]["FInterID"].ToString());
                    omodel1.HEntryID = ClsPub.isLong(ods.Tables[0].Rows[i]["FEntryID"].ToString());
                    omodel1.HMaterID = ClsPub.isLong(ods.Tables[0].Rows[i]["FItemID"].ToString());
                    omodel1.HPropertyID = ClsPub.isLong(ods.Tables[0].Rows[i]["FAuxPropID"].ToString());
                    omodel1.HUnitID = ClsPub.isLong(ods.Tables[0].Rows[i]["FUnitID"].ToString());
                    // Each entry's fetch date must parse. A null FFetchDate becomes an empty
                    // string, and the FormatException aborts the whole load partway through the
                    // list.
                    omodel1.HDate = Convert.ToDateTime(ods.Tables[0].Rows[i]["FFetchDate"].ToString().Trim());
                    omodel1.HSecUnitRate = ClsPub.isDoule(ods.Tables[0].Rows[i]["FSecCoefficient"].ToString());
                    omodel1.HQty = ClsPub.isDoule(ods.Tables[0].Rows[i]["FQty"].ToString());
                    omodel1.HPrice = ClsPub.isDoule(ods.Tables[0].Rows[i]["Fauxprice"].ToString());
                    omodel1.HMoney = ClsPub.isDoule(ods.Tables[0].Rows[i]["Famount"].ToString());
                    omodel1.HWHID = ClsPub.isLong(ods.Tables[0].Rows[i]["FStockID"].ToString());
                    omodel1.HRemark = ods.Tables[0].Rows[i]["Fnote"].ToString().Trim();
                    omodel1.HSourceInterID = ClsPub.isLong(ods.Tables[0].Rows[i]["FSourceInterID"].ToString());
                    omodel1.HSourceEntryID = ClsPub.isLong(ods.Tables[0].Rows[i]["FSourceEntryID"].ToString());
                    omodel1.HSourceBillType = ods.Tables[0].Rows[i]["FSourceTranType"].ToString().Trim();
                    omodel1.HSourceBillNo = ods.Tables[0].Rows[i]["FSourceBillNo"].ToString().Trim();
                    DetailColl.Add(omodel1);
                }

                sReturn = "显示单据成功！";
                return true;
            }
            catch (Exception ex)
            {
                // The message is stored and the exception is rethrown, so ShowBill never returns
                // false for an error, only for a missing header.
                sReturn = ex.Message;
                throw ex;
            }
        }
    }
}
