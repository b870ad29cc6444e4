/*
 * Reads, deletes and checks bill numbers for purchase invoice bills kept in the ICPurchase header
 * table and the ICPurchaseEntry line table, all through the oK3Cn connection inherited from
 * ClsXt_BaseBill. ShowBill copies one header row into omodel and rebuilds DetailColl with one line
 * model per entry row, so both public fields describe the bill shown last. DeleteBill runs
 * DeleteBillSub and then DeleteBillMain inside one transaction on the same connection.
 * IsExistBillNo filters on FTranType equal to the BillType set in the constructor, so that value
 * scopes the duplicate check.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Pub_Class;
using DBUtility;

namespace DAL
{
    public class ClsCg_ProInvoiceSpecBill_K3 : ClsXt_BaseBill
    {
        /// <summary>
        /// Header of the last bill loaded by ShowBill; a not-found lookup returns before touching
        /// it, so it keeps the earlier bill's values.
        /// </summary>
        public Model.ClsCg_ProInvoiceSpecBillMain_K3 omodel = new Model.ClsCg_ProInvoiceSpecBillMain_K3();
        /// <summary>
        /// Lines of the last bill loaded by ShowBill, rebuilt on each call that finds a header row.
        /// </summary>
        public List<Model.ClsCg_ProInvoiceSpecBillSub_K3> DetailColl = new List<Model.ClsCg_ProInvoiceSpecBillSub_K3>();

        /// <summary>
        /// Sets the table keys, report title and bill type the base class and the queries below
        /// work with.
        /// </summary>
        public ClsCg_ProInvoiceSpecBill_K3()
        {
            MvarItemKeySub = "ICPurchaseEntry";
            MvarItemKeySub2 = "";
            MvarItemKeySub3 = "";
            MvarItemKeySub4 = "";
            MvarItemKey = "ICPurchase";
            MvarReportTitle = "KD采购发票（专用）";
            // Inserted as the FTranType literal in IsExistBillNo's queries; ShowBill and the
            // deletes do not filter on it.
            BillType ="75";
        }
        ~ClsCg_ProInvoiceSpecBill_K3()
        {
            DetailColl = null;
        }

        /// <summary>
        /// 判断单号是否重复，重复返回TRUE，没有重复返回FALSE。
        /// </summary>
        /// <param name="sReturn"></param>
        /// <param name="sBillNo"></param>
        /// <param name="oBillStatus"></param>
        /// <returns></returns>
        public bool IsExistBillNo(ref string sReturn, string sBillNo, ClsPub.Enum_BillStatus oBillStatus,long lngBillKey)
        {
            try
            {
                string mvarsql = "";
                // A null number becomes an empty string, and each single quote is doubled so the
                // value stays inside the quoted SQL literal, e.g. A'1 becomes A''1.
                sBillNo = (sBillNo ?? "").Replace("'", "''");
                // A new bill clashes with any row holding the number; an edited bill excludes its
                // own row via FInterID<>lngBillKey so saving it unchanged is not reported as a
                // duplicate.
                if (oBillStatus == ClsPub.Enum_BillStatus.BillStatus_AddNew)   //新增
                {
                    mvarsql = "Select FInterID from ICPurchase where FTranType='"+BillType+"' and FBillNo ='" + sBillNo + "'";
                }
                else
                {
                    mvarsql = "Select FInterID from ICPurchase where FTranType='" + BillType + "' and FBillNo ='" + sBillNo + "' and FInterID<>" + lngBillKey.ToString();
                }
                DataSet rsBillNo = oK3Cn.RunProcReturn(mvarsql, "ICPurchase");
                // Any matching row, one or more, counts as a duplicate.
                if (rsBillNo.Tables[0].Rows.Count != 0)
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
            catch(Exception err)
            {
                // A failed query also returns false, the same as "not duplicate"; callers can tell
                // the two apart only by the message left in sReturn.
                sReturn = err.Message;
                return false;
            }
        }

        /// <summary>
        /// 删除单据子表
        /// </summary>
        public void DeleteBillSub(long lngBillKey)
        {
            // Removes every line row of the bill; it opens no transaction itself, so atomicity
            // comes only from a caller such as DeleteBill.
            oK3Cn.RunProc("Delete From ICPurchaseEntry where FInterID=" + lngBillKey.ToString());
        }
        /// <summary>
        /// 删除单据主表
        /// </summary>
        public void DeleteBillMain(long lngBillKey)
        {
            // Removes the header row; like DeleteBillSub it relies on the caller's transaction.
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
            try
            {
                // Opened before both deletes so lines and header are committed together or not at
                // all.
                oK3Cn.BeginTran();                 //开启事务---
                // Lines are removed first, then the header, both under the same transaction.
                DeleteBillSub(lngBillKey);
                DeleteBillMain(lngBillKey);
                sReturn = "删除单据成功！";
                oK3Cn.Commit();
                return true;
            }
            catch (Exception err)
            {
                sReturn = err.Message;
                // Undoes whichever delete already ran, so a failure in DeleteBillMain also
                // restores the line rows.
                oK3Cn.RollBack();
                return false;
                
            }
        }
        /// <summary>
        /// 显示单据
        /// </summary>
        /// <param name="lngBillKey"></param>
        /// <param name="sReturn"></param>
        /// <returns></returns>
        
        public override bool ShowBill(long lngBillKey, ref string sReturn)
        {
            try
            {
                // The header is found by FInterID alone; no FTranType filter applies here.
                DataSet rs = oK3Cn.RunProcReturn("Select * from ICPurchase Where FInterID=" + lngBillKey.ToString(), "ICPurchase");
               
                // With no header row the method returns false and leaves omodel and DetailColl as
                // they were.
                if (rs .Tables[0].Rows.Count  == 0)
                {
                    sReturn = "单据未找到！";
                    return false;
                }
                //表头栏位

                omodel.HInterID = ClsPub.isLong(rs.Tables[0].Rows[0]["FInterID"]);
                omodel.HBillNo = rs.Tables[0].Rows[0]["FBillNo"].ToString().Trim();
                // Convert.ToDateTime on the trimmed text throws when Fdate is null, since DBNull
                // gives an empty string; the catch below then rethrows.
                omodel.HDate = Convert.ToDateTime(rs.Tables[0].Rows[0]["Fdate"].ToString().Trim());              
                omodel.HMaker = rs.Tables[0].Rows[0]["FBillerID"].ToString().Trim();
                // The same Fdate column feeds both HDate and this text field.
                omodel.HMakeDate = rs.Tables[0].Rows[0]["Fdate"].ToString().Trim();
                omodel.HCheckDate = rs.Tables[0].Rows[0]["FCheckDate"].ToString().Trim();
                omodel.HChecker = rs.Tables[0].Rows[0]["FCheckerID"].ToString().Trim();
                omodel.HRemark = ClsPub.isStrNull(rs.Tables[0].Rows[0]["Fnote"]);

                omodel.HSupplyID = ClsPub.isLong(rs.Tables[0].Rows[0]["FSupplyID"]);
                omodel.HBank = ClsPub.isLong(rs.Tables[0].Rows[0]["FBank"]);
                omodel.HSettleDate = ClsPub.isDate(rs.Tables[0].Rows[0]["FSettleDate"]);
                omodel.HPOStyle = ClsPub.isLong(rs.Tables[0].Rows[0]["FPOStyle"]);
                omodel.HAddress = ClsPub.isStrNull(rs.Tables[0].Rows[0]["FAddress"]);
                omodel.HCussentAcctID = ClsPub.isLong(rs.Tables[0].Rows[0]["FCussentAcctID"]);
                omodel.HTaxNum = ClsPub.isStrNull(rs.Tables[0].Rows[0]["FTaxNum"]);
                omodel.HCurrencyID = ClsPub.isLong(rs.Tables[0].Rows[0]["FCurrencyID"]);
                omodel.HExchangeRate = ClsPub.isDoule(rs.Tables[0].Rows[0]["FExchangeRate"]);
                omodel.HDeptID = ClsPub.isLong(rs.Tables[0].Rows[0]["FDeptID"]);
                omodel.HManagerID = ClsPub.isLong(rs.Tables[0].Rows[0]["FManagerID"]);
                omodel.HEmpID = ClsPub.isLong(rs.Tables[0].Rows[0]["FEmpID"]);
                omodel.HBillerName = ClsPub.isStrNull(rs.Tables[0].Rows[0]["FBillerName"]);
                omodel.HPosterID = ClsPub.isLong(rs.Tables[0].Rows[0]["FPosterID"]);
                omodel.HHookerID = ClsPub.isLong(rs.Tables[0].Rows[0]["FHookerID"]);
                omodel.HYearPeriod = ClsPub.isStrNull(rs.Tables[0].Rows[0]["FYearPeriod"]);
                // The red/blue flag is read from the FROB column.
                omodel.HRedBlueFlag = ClsPub.isLong(rs.Tables[0].Rows[0]["FROB"]);

                //表体信息

                DataSet rsSub = oK3Cn.RunProcReturn("Select * from ICPurchaseEntry Where FInterID=" + lngBillKey.ToString(), "ICPurchaseEntry");
                
                // Emptied before the loop so repeated calls do not append to the previous bill's
                // lines.
                DetailColl.Clear();
                
                // A bill with no entry rows still succeeds and leaves DetailColl empty.
                for (int i=0; i< rsSub.Tables[0].Rows.Count;i++)
                {
                    Model.ClsCg_ProInvoiceSpecBillSub_K3 iomodel = new Model.ClsCg_ProInvoiceSpecBillSub_K3();
                   iomodel.HInterID  = ClsPub.isLong(rsSub .Tables[0].Rows[i]["FInterID"].ToString());
                   iomodel.HEntryID  = ClsPub.isLong(rsSub.Tables[0].Rows[i]["FEntryID"].ToString());
                   iomodel.HMaterID  = ClsPub.isLong(rsSub.Tables[0].Rows[i]["FItemID"].ToString());
                   iomodel.HPropertyID  = ClsPub.isLong(rsSub.Tables[0].Rows[i]["FAuxPropID"].ToString());
                   iomodel.HUnitID  = ClsPub.isLong(rsSub.Tables[0].Rows[i]["FUnitID"].ToString());
                   iomodel.Hauxqty  = ClsPub.isDoule(rsSub.Tables[0].Rows[i]["Fauxqty"].ToString());
                   iomodel.Hauxprice  = ClsPub.isDoule(rsSub.Tables[0].Rows[i]["Fauxprice"].ToString());
                   iomodel.HSecCoefficient  = ClsPub.isDoule(rsSub.Tables[0].Rows[i]["FSecCoefficient"].ToString()); 
                   iomodel.HDiscountRate  = ClsPub.isDoule(rsSub.Tables[0].Rows[i]["FDiscountRate"].ToString());
                   iomodel.HAuxTaxPrice  = ClsPub.isDoule(rsSub.Tables[0].Rows[i]["FAuxTaxPrice"].ToString());
                   iomodel.HAuxPriceDiscount  = ClsPub.isDoule(rsSub.Tables[0].Rows[i]["FAuxPriceDiscount"].ToString());
                   iomodel.Hamount  = ClsPub.isDoule(rsSub.Tables[0].Rows[i]["Famount"].ToString());
                   iomodel.HStdAmount  = ClsPub.isDoule(rsSub.Tables[0].Rows[i]["FStdAmount"].ToString());
                   iomodel.HAmtDiscount  = ClsPub.isDoule(rsSub.Tables[0].Rows[i]["FAmtDiscount"].ToString());
                   iomodel.HStdAmtDiscount  = ClsPub.isDoule(rsSub.Tables[0].Rows[i]["FStdAmtDiscount"].ToString());
                   iomodel.HTaxRate  = ClsPub.isDoule(rsSub.Tables[0].Rows[i]["FTaxRate"].ToString());
                   iomodel.HTaxAmount  = ClsPub.isDoule(rsSub.Tables[0].Rows[i]["FTaxAmount"].ToString());
                   iomodel.HStdTaxAmount  = ClsPub.isDoule(rsSub.Tables[0].Rows[i]["FStdTaxAmount"].ToString());
                   iomodel.HAllAmount  = ClsPub.isDoule(rsSub.Tables[0].Rows[i]["FAllAmount"].ToString());
                   iomodel.HAmountMust  = ClsPub.isDoule(rsSub.Tables[0].Rows[i]["FAmountMust"].ToString());
                   iomodel.HNoMust  = ClsPub.isDoule(rsSub.Tables[0].Rows[i]["FNoMust"].ToString());
                   iomodel.HDeductTax  = ClsPub.isDoule(rsSub.Tables[0].Rows[i]["FDeductTax"].ToString());


                	// Read as trimmed text, so a null note becomes an empty string.
                	iomodel.HRemark  = rsSub.Tables[0].Rows[i]["Fnote"].ToString().Trim();
                    iomodel.HSourceInterID = ClsPub.isLong(rsSub.Tables[0].Rows[i]["FSourceInterID"].ToString());
          
                    iomodel.HSourceEntryID = ClsPub.isLong(rsSub.Tables[0].Rows[i]["FSourceEntryID"].ToString());
                    iomodel.HSourceBillType = rsSub.Tables[0].Rows[i]["FSourceTranType"].ToString().Trim();
                    iomodel.HSourceBillNo  = rsSub.Tables[0].Rows[i]["FSourceBillNo"].ToString().Trim();
                  DetailColl.Add(iomodel);
                }

               
                sReturn = "显示单据成功！";
                return true;
            }
            catch (Exception err)
            {
                sReturn = err.Message;
                // Unlike the not-found case, a failure propagates as an exception after sReturn is
                // set, and DetailColl may be left partly filled.
                throw err;
            }
        }
       }
}
