/*
 * Reads, checks and deletes receipt bills stored as a t_RP_NewReceiveBill header row plus
 * t_rp_ARBillOfSH line rows through the oK3Cn connection. ShowBill fills omodel and DetailColl,
 * and callers read the loaded bill from those fields. DeleteBill removes lines before the header
 * in one transaction. IsExistBillNo checks number uniqueness filtered by this class's BillType as
 * FTranType.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using SQLHelper;
using Pub_Class;
using Model;
namespace DAL
{    
    public class ClsYs_ReceiptBill_K3 : DBUtility.ClsXt_BaseBill
    {
        /// <summary>
        /// Header of the last bill loaded by ShowBill; it is not reset when a load fails or the key
        /// is not found.
        /// </summary>
        public ClsYs_ReceiptBillMain_K3 omodel = new ClsYs_ReceiptBillMain_K3();
        /// <summary>
        /// Line items of the last loaded bill, cleared and refilled on every successful header
        /// read.
        /// </summary>
        public List<ClsYs_ReceiptBillSub_K3> DetailColl = new List<ClsYs_ReceiptBillSub_K3>();

        public ClsYs_ReceiptBill_K3()
        {
            // The table and view names set here describe this bill to the base class, and BillType
            // is the FTranType value filtered in IsExistBillNo.
            MvarItemKeyForWeb = "h_v_RP_NewReceiveBillMain_ForWeb";
            MvarItemKeySubForWeb = "h_v_K3_POOutStockBillSub_ForWeb";
            MvarItemKeySub = "t_rp_ARBillOfSH";
            MvarItemKeySub2 = "";
            MvarItemKeySub3 = "";
            MvarItemKeySub4 = "";
            MvarItemKey = "t_RP_NewReceiveBill";
            MvarReportTitle = "收款单";
            BillType = "1000";

        }
            
        ~ClsYs_ReceiptBill_K3()
        {   
            // The finalizer only drops the list reference.
            DetailColl = null;
        }
        #region 判断指定单据号是否重复权
        /// <summary>
        /// 判断单据号是否重复,是否更新权
        /// </summary>
        /// <param name="sReturn"></param>
        /// <param name="sBillNo"></param>
        /// <param name="lngBillKey"></param>
        /// <returns></returns>
        public bool IsExistBillNo(ref string sReturn, string sBillNo, ClsPub.Enum_BillStatus oBillStatus, Int64 lngBillKey)
        {
            try
            { 
                string strSql = "";
                // Quotes are doubled to keep the number inside the SQL literal; a null number is
                // searched as an empty string.
                string sSafeBillNo = (sBillNo ?? "").Replace("'", "''");
                // A new bill clashes with any same-numbered row of this type; an edited bill skips
                // its own FInterID so saving it unchanged is not reported as a duplicate.
                if (oBillStatus == ClsPub.Enum_BillStatus.BillStatus_AddNew)
                {
                    strSql = "Select FInterID from t_RP_NewReceiveBill where FTranType='" + BillType + "' and FBillNo ='" +
                        sSafeBillNo + "'";
                }
                else
                {
                    strSql = "Select FInterID from t_RP_NewReceiveBill where FTranType='" + BillType + "' and FBillNo ='" +
                        sSafeBillNo + "' and FInterID<>" + lngBillKey.ToString();
                }
                DataSet ods = this.oK3Cn.RunProcReturn(strSql, "t_RP_NewReceiveBill");
                if (ods.Tables[0].Rows.Count > 0)
                {
                    sReturn = "单号重复";
                    return true;
                }
                else
                {
                    sReturn = "单号未重复";
                    return false;
                }
            }
            catch (Exception er)
            {
                // An error also returns false, so a failed check looks like "not duplicate" except
                // for the message in sReturn.
                sReturn = er.Message;
                return false;
            }
        }
        #endregion
        #region 删除指定单据权
        /// <summary>
        /// 删除指定单据子
        /// </summary>
        /// <param name="lngBillKey"></param>
        public void DeleteBillSub(Int64 lngBillKey)
        {
            // Has no transaction of its own and depends on DeleteBill to provide one.
            this.oK3Cn.RunProc("Delete From t_rp_ARBillOfSH where FInterID=" + lngBillKey.ToString());
        }
        /// <summary>
        /// 删除指定单据主
        /// </summary>
        /// <param name="lngBillKey"></param>
        public void DeleteBillMain(Int64 lngBillKey)
        {
            this.oK3Cn.RunProc("Delete From t_RP_NewReceiveBill where FInterID=" + lngBillKey.ToString());
        }
        /// <summary>
        /// 删除指定单据权
        /// </summary>
        /// <param name="lngBillKey"></param>
        /// <param name="sReturn"></param>
        /// <returns></returns>
        public bool DeleteBill(Int64 lngBillKey, ref string sReturn)
        {
            try
            {
                // Lines are removed before the header inside one transaction; any exception rolls
                // back both deletes and returns false with the message.
                this.oK3Cn.BeginTran();
                DeleteBillSub(lngBillKey);
                DeleteBillMain(lngBillKey);
                sReturn = "删除单据成功！";
                this.oK3Cn.Commit();
                return true;
            }
            catch (Exception er)
            {
                sReturn = er.Message;
                this.oK3Cn.RollBack();
                return false;
            }
        }
        #endregion

        


        

        #region 显示单据权

        public override bool ShowBill(Int64 lngBillKey, ref string sReturn)
        {   
            try
            {
                // If no header row matches, the method returns false before touching DetailColl,
                // leaving the previous bill's lines in place.
                DataSet ods = this.oK3Cn.RunProcReturn("Select * from t_RP_NewReceiveBill Where FInterID=" + lngBillKey.ToString(), "t_RP_NewReceiveBill");
                if (ods.Tables[0].Rows.Count == 0)
                {
                    sReturn = "单据未找到！";
                    return false;
                }
                omodel.HInterID = ClsPub.isLong(ods.Tables[0].Rows[0]["FInterID"]);

                omodel.HBillNo = ods.Tables[0].Rows[0]["FBillNo"].ToString().Trim();
                // An empty or null Fdate makes Convert.ToDateTime throw; the catch block stores
                // the message and rethrows.
                omodel.HDate = Convert.ToDateTime(ods.Tables[0].Rows[0]["Fdate"].ToString().Trim());
                // HMaker and HChecker hold the raw user id text here, with no name lookup, unlike
                // the subcontract order bill.
                omodel.HMaker = ods.Tables[0].Rows[0]["FBillerID"].ToString().Trim();
                omodel.HMakeDate = ods.Tables[0].Rows[0]["Fdate"].ToString().Trim();
                omodel.HCheckDate = ods.Tables[0].Rows[0]["FCheckDate"].ToString().Trim();
                omodel.HChecker = ods.Tables[0].Rows[0]["FCheckerID"].ToString().Trim();
                omodel.HPrintQty = ClsPub.isLong(ods.Tables[0].Rows[0]["FPrintCount"]);
                omodel.HRemark = ClsPub.isStrNull(ods.Tables[0].Rows[0]["Fnote"]);

                omodel.HSupID = ClsPub.isLong(ods.Tables[0].Rows[0]["FSupplyID"]);
                omodel.HAddress = ClsPub.isStrNull(ods.Tables[0].Rows[0]["FFetchAdd"]);
                omodel.HPSStyleID = ClsPub.isLong(ods.Tables[0].Rows[0]["FPOStyle"]);
                omodel.HCurID = ClsPub.isLong(ods.Tables[0].Rows[0]["FCurrencyID"]);
                omodel.HExRate = ClsPub.isDoule(ods.Tables[0].Rows[0]["FExchangeRate"]);
                omodel.HWHID = ClsPub.isLong(ods.Tables[0].Rows[0]["FStockID"]);
                omodel.HEmpID = ClsPub.isLong(ods.Tables[0].Rows[0]["FEmpID"]);
                omodel.HMangerID = ClsPub.isLong(ods.Tables[0].Rows[0]["FFManagerID"]);
                omodel.HDeptID = ClsPub.isLong(ods.Tables[0].Rows[0]["FDeptID"]);
                omodel.HExplanation = ClsPub.isStrNull(ods.Tables[0].Rows[0]["FExplanation"]);


                // Lines are matched to the header by the same FInterID key.
                DataSet odsSub = this.oK3Cn.RunProcReturn("Select * from t_rp_ARBillOfSH Where FInterID=" + lngBillKey.ToString(), "t_rp_ARBillOfSH");
                // Clearing before the loop keeps lines from different bills from piling up across
                // calls.
                DetailColl.Clear();
                for (int i = 0; i < odsSub.Tables[0].Rows.Count; i++)
                {
                    ClsYs_ReceiptBillSub_K3 odetail = new ClsYs_ReceiptBillSub_K3();
                    odetail.HInterID = ClsPub.isLong(odsSub.Tables[0].Rows[i]["FInterID"].ToString());
                    odetail.HEntryID = ClsPub.isLong(odsSub.Tables[0].Rows[i]["FEntryID"].ToString());
                    odetail.HMaterID = ClsPub.isLong(odsSub.Tables[0].Rows[i]["FItemID"].ToString());
                    odetail.HPropertyID = ClsPub.isLong(odsSub.Tables[0].Rows[i]["FAuxPropID"].ToString());
                    odetail.HUnitID = ClsPub.isLong(odsSub.Tables[0].Rows[i]["FUnitID"].ToString());
                    // Convert.ToDateTime on an empty FKFDate throws, which ends the whole load
                    // instead of skipping the line.
                    odetail.HDate = Convert.ToDateTime(odsSub.Tables[0].Rows[i]["FKFDate"].ToString().Trim());
                    odetail.HSecUnitRate = ClsPub.isDoule(odsSub.Tables[0].Rows[i]["FSecCoefficient"].ToString());
                    odetail.HQty = ClsPub.isDoule(odsSub.Tables[0].Rows[i]["FQty"].ToString());
                    odetail.HPrice = ClsPub.isDoule(odsSub.Tables[0].Rows[i]["Fauxprice"].ToString());
                    odetail.HMoney = ClsPub.isDoule(odsSub.Tables[0].Rows[i]["Famount"].ToString());
                    odetail.HWHID = ClsPub.isLong(odsSub.Tables[0].Rows[i]["FStockID"].ToString());
                    odetail.HSPID = ClsPub.isLong(odsSub.Tables[0].Rows[i]["FDCSPID"].ToString());
                    odetail.HRemark = odsSub.Tables[0].Rows[i]["Fnote"].ToString().Trim();
                    // The source interior id, entry id, transaction type and bill number are
                    // copied so each line keeps its link to the bill it came from.
                    odetail.HSourceInterID = ClsPub.isLong(odsSub.Tables[0].Rows[i]["FSourceInterID"].ToString());
                    odetail.HSourceEntryID = ClsPub.isLong(odsSub.Tables[0].Rows[i]["FSourceEntryID"].ToString());
                    odetail.HSourceBillType = odsSub.Tables[0].Rows[i]["FSourceTranType"].ToString().Trim();
                    odetail.HSourceBillNo = odsSub.Tables[0].Rows[i]["FSourceBillNo"].ToString().Trim();
                    DetailColl.Add(odetail);
                }
                sReturn = "显示单据成功！";
                return true;
            }
            catch (Exception er)
            {
                sReturn = er.Message;
                throw er;
            }
        }
        #endregion
    }
}
