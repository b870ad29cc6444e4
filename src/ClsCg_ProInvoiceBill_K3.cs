/*
 * Reads and deletes purchase invoice bills that are split between a header table, ICPurchase, and
 * an entry table, ICPurchaseEntry, which share the key FInterID, using the inherited oK3Cn
 * connection. ShowBill loads one header row into omodel and rebuilds DetailColl from that bill's
 * entry rows, so both fields describe the last bill shown successfully. DeleteBill removes the
 * entries and then the header inside one transaction. IsExistBillNo checks that a bill number is
 * unique among rows whose FTranType equals the BillType set in the constructor. Each method
 * reports its outcome as text in sReturn, alongside its return value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pub_Class;
using DBUtility;
using Model;
using System.Data;

namespace DAL
{
    public class ClsCg_ProInvoiceBill_K3 : DBUtility.ClsXt_BaseBill
    {
        /// <summary>
        /// Holds the header of the last bill ShowBill found; when a lookup finds no header row,
        /// this keeps the values from the previous bill.
        /// </summary>
        public Model.ClsCg_ProInvoiceBillMain_K3 omodel = new Model.ClsCg_ProInvoiceBillMain_K3();
        /// <summary>
        /// Entry rows of the bill in omodel, one item per ICPurchaseEntry row, added in the order
        /// the query returns them.
        /// </summary>
        public List<ClsCg_ProInvoiceBillSub_K3> DetailColl = new List<ClsCg_ProInvoiceBillSub_K3>();

        public ClsCg_ProInvoiceBill_K3()
        {
            // These keys name the entry and header tables for the base class; BillType is the
            // FTranType value that IsExistBillNo filters on.
            MvarItemKeySub = "ICPurchaseEntry";
            MvarItemKeySub2 = "";
            MvarItemKeySub3 = "";
            MvarItemKeySub4 = "";
            MvarItemKey = "ICPurchase";
            MvarReportTitle = "KD采购发票（普通）";
            BillType = "76";
        }

        ~ClsCg_ProInvoiceBill_K3()
        {
            DetailColl = null;
        }

        /// <summary>
        /// For a new bill, any row with the same number and type counts as a duplicate; otherwise
        /// the bill's own row (lngBillKey) is excluded, so saving bill 100 again under a number
        /// only bill 100 uses finds zero rows and returns false.
        /// </summary>
        public bool IsExistBillNo(ref string sReturn, string sBillNo, ClsPub.Enum_BillStatus oBillStatus, long lngBillKey)
        {
            try
            {
                string sSQL = "";
                if (oBillStatus == ClsPub.Enum_BillStatus.BillStatus_AddNew)
                {
                    // A null number is treated as empty, and single quotes are doubled, so A'1 is
                    // sent as 'A''1'.
                    sSQL = "Select FInterID from ICPurchase where FTranType='" + BillType + "' and FBillNo ='" + (sBillNo ?? "").Replace("'", "''") + "'";
                }
                else
                {
                    sSQL = "Select FInterID from ICPurchase where FTranType='" + BillType + "' and FBillNo ='" + (sBillNo ?? "").Replace("'", "''") + "' and FInterID<>" + lngBillKey;
                }
                DataSet ods = oK3Cn.RunProcReturn(sSQL, "ICPurchase");
                // One or more matching rows means the number is taken.
                if (ods.Tables[0].Rows.Count >= 1)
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
            catch (Exception ex)
            {
                // Any failure also returns false, as in the not-duplicate case, so only sReturn
                // (here the exception message) tells the two apart.
                sReturn = ex.Message;
                return false;
            }
        }
        /// <summary>
        /// 删除单据子表
        /// </summary>
        /// <param name="lngBillKey"></param>
        public void DeleteBillSub(long lngBillKey)
        {
            // Runs in whatever transaction is open on oK3Cn; DeleteBill opens one before calling
            // this and DeleteBillMain.
            oK3Cn.RunProc("Delete From ICPurchaseEntry where FInterID=" + lngBillKey.ToString());
        }

        /// <summary>
        /// 删除单据主表
        /// </summary>
        /// <param name="lngBillKey"></param>
        public void DeleteBillMain(long lngBillKey)
        {
            oK3Cn.RunProc("Delete From ICPurchase where FInterID=" + lngBillKey.ToString());
        }

        /// <summary>
        /// 删除单据
        /// </summary>
        /// <param name="lngBillKey"></param>
        /// <param name="sReturn"></param>
        /// <returns></returns>
        public bool DeleteBill(long lngBillKey, ref string sReturn)
        {
            // Entries are deleted before the header, and any exception rolls both deletes back. A
            // key with no rows still deletes nothing without error and reports success.
            try
            {
                oK3Cn.BeginTran();
                DeleteBillSub(lngBillKey);
                DeleteBillMain(lngBillKey);

                // The message is set before Commit; if Commit throws, the catch replaces it with
                // the exception text and rolls back.
                sReturn = "删除单据成功！";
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
        /// Fills omodel from the header row and DetailColl from the entry rows of lngBillKey, and
        /// returns true when the header exists.
        /// </summary>
        public override bool ShowBill(long lngBillKey, ref string sReturn)
        {
            try
            {
                DataSet ods = oK3Cn.RunProcReturn("Select * from ICPurchase Where FInterID=" + lngBillKey.ToString(), "ICPurchase");
                // On not-found, neither omodel nor DetailColl is touched.
                if (ods.Tables[0].Rows.Count == 0)
                {
                    sReturn = "单据未找到！";
                    return false;
                }
                else
                {
                    //base

                    omodel.HInterID = ClsPub.isLong(ods.Tables[0].Rows[0]["FInterID"]);
                    omodel.HBillNo = ods.Tables[0].Rows[0]["FBillNo"].ToString().Trim();
                    // Fdate is parsed with Convert.ToDateTime, so an empty or null date throws.
                    // The catch below rethrows it. HMakeDate keeps the same Fdate as raw text.
                    omodel.HDate = Convert.ToDateTime(ods.Tables[0].Rows[0]["Fdate"].ToString().Trim());
                    // Maker and checker are stored as the text of the FBillerID and FCheckerID
                    // columns. The name comes separately from FBillerName.
                    omodel.HMaker = ods.Tables[0].Rows[0]["FBillerID"].ToString().Trim();
                    omodel.HMakeDate = ods.Tables[0].Rows[0]["Fdate"].ToString().Trim();
                    omodel.HCheckDate = ods.Tables[0].Rows[0]["FCheckDate"].ToString().Trim();
                    omodel.HChecker = ods.Tables[0].Rows[0]["FCheckerID"].ToString().Trim();
                    omodel.HRemark = ClsPub.isStrNull(ods.Tables[0].Rows[0]["Fnote"]);

                    omodel.HSupplyID = ClsPub.isLong(ods.Tables[0].Rows[0]["FSupplyID"]);
                    omodel.HSettleDate = ClsPub.isDate(ods.Tables[0].Rows[0]["FSettleDate"]);
                    omodel.HInvStyle = ClsPub.isLong(ods.Tables[0].Rows[0]["FInvStyle"]);
                    omodel.HCussentAcctID = ClsPub.isLong(ods.Tables[0].Rows[0]["FCussentAcctID"]);
                    omodel.HCurrencyID = ClsPub.isLong(ods.Tables[0].Rows[0]["FCurrencyID"]);
                    omodel.HExchangeRate = ClsPub.isDoule(ods.Tables[0].Rows[0]["FExchangeRate"]);
                    omodel.HDeptID = ClsPub.isLong(ods.Tables[0].Rows[0]["FDeptID"]);
                    omodel.HManagerID = ClsPub.isLong(ods.Tables[0].Rows[0]["FManagerID"]);
                    omodel.HEmpID = ClsPub.isLong(ods.Tables[0].Rows[0]["FEmpID"]);
                    omodel.HBillerName = ClsPub.isStrNull(ods.Tables[0].Rows[0]["FBillerName"]);
                    omodel.HRedBlueFlag = ClsPub.isLong(ods.Tables[0].Rows[0]["FROB"]);

                    //子表
                    DataSet dssub = oK3Cn.RunProcReturn("Select * from ICPurchaseEntry Where FInterID=" + lngBillKey.ToString(), "ICPurchaseEntry");
                    // Cleared first so entries of a previously shown bill do not mix with this
                    // one.
                    DetailColl.Clear();
                    for (int i = 0; i < dssub.Tables[0].Rows.Count; i++)
                    {
                        Model.ClsCg_ProInvoiceBillSub_K3 omodelSub = new ClsCg_ProInvoiceBillSub_K3();
                        omodelSub.HInterID = ClsPub.isLong(dssub.Tables[0].Rows[i]["FInterID"].ToString());
                        omodelSub.HEntryID = ClsPub.isLong(dssub.Tables[0].Rows[i]["FEntryID"].ToString());
                        omodelSub.HMaterID = ClsPub.isLong(dssub.Tables[0].Rows[i]["FItemID"].ToString());
                        omodelSub.HPropertyID = ClsPub.isLong(dssub.Tables[0].Rows[i]["FAuxPropID"].ToString());
                        omodelSub.HUnitID = ClsPub.isLong(dssub.Tables[0].Rows[i]["FUnitID"].ToString());
                        omodelSub.Hauxqty = ClsPub.isDoule(dssub.Tables[0].Rows[i]["Fauxqty"].ToString());
                        omodelSub.Hauxprice = ClsPub.isDoule(dssub.Tables[0].Rows[i]["Fauxprice"].ToString());
                        omodelSub.HSecCoefficient = ClsPub.isDoule(dssub.Tables[0].Rows[i]["FSecCoefficient"].ToString());
                        omodelSub.HDiscountRate = ClsPub.isDoule(dssub.Tables[0].Rows[i]["FDiscountRate"].ToString());
                        omodelSub.HAuxPriceDiscount = ClsPub.isDoule(dssub.Tables[0].Rows[i]["FAuxPriceDiscount"].ToString());
                        omodelSub.Hamount = ClsPub.isDoule(dssub.Tables[0].Rows[i]["Famount"].ToString());
                        omodelSub.HStdAmount = ClsPub.isDoule(dssub.Tables[0].Rows[i]["FStdAmount"].ToString());
                        omodelSub.HAmtDiscount = ClsPub.isDoule(dssub.Tables[0].Rows[i]["FAmtDiscount"].ToString());
                        omodelSub.HStdAmtDiscount = ClsPub.isDoule(dssub.Tables[0].Rows[i]["FStdAmtDiscount"].ToString());
                        omodelSub.HTaxRate = ClsPub.isDoule(dssub.Tables[0].Rows[i]["FTaxRate"].ToString());
                        omodelSub.HTaxAmount = ClsPub.isDoule(dssub.Tables[0].Rows[i]["FTaxAmount"].ToString());
                        omodelSub.HStdTaxAmount = ClsPub.isDoule(dssub.Tables[0].Rows[i]["FStdTaxAmount"].ToString());
                        omodelSub.HAmountMust = ClsPub.isDoule(dssub.Tables[0].Rows[i]["FAmountMust"].ToString());
                        omodelSub.HNoMust = ClsPub.isDoule(dssub.Tables[0].Rows[i]["FNoMust"].ToString());
                        omodelSub.HDeductTax = ClsPub.isDoule(dssub.Tables[0].Rows[i]["FDeductTax"].ToString());
                        // The entry remark is read directly and trimmed, so a null Fnote becomes
                        // an empty string.
                        omodelSub.HRemark = dssub.Tables[0].Rows[i]["Fnote"].ToString().Trim();
                        omodelSub.HSourceInterID = ClsPub.isLong(dssub.Tables[0].Rows[i]["FSourceInterID"].ToString());
                        omodelSub.HSourceEntryID = ClsPub.isLong(dssub.Tables[0].Rows[i]["FSourceEntryID"].ToString());
                        // The source bill type and number are kept as trimmed strings, while the
                        // source IDs go through isLong.
                        omodelSub.HSourceBillType = dssub.Tables[0].Rows[i]["FSourceTranType"].ToString().Trim();
                        omodelSub.HSourceBillNo = dssub.Tables[0].Rows[i]["FSourceBillNo"].ToString().Trim();
                        DetailColl.Add(omodelSub);
                    }
                    sReturn = "显示单据成功！";
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Unlike the other methods, this one sets sReturn and then rethrows, so the caller
                // gets both the message and the exception.
                sReturn = ex.Message;
                throw ex;
            }
        }

    }
}
