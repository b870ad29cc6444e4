/*
 * Reads, checks and deletes sales invoices in the ICSale (header) and ICSaleEntry (entry) tables
 * through oK3Cn, with FTranType fixed to BillType 86. IsExistBillNo tests whether a bill number is
 * already used and excludes the bill itself unless a new bill is being added. DeleteBill removes
 * entries and then the header inside one transaction. ShowBill maps the F-prefixed columns onto
 * the H-prefixed fields of omodel and DetailColl. Column and field names often differ (FROB to
 * HRedBlueFlag, FItemID to HMaterID, FAuxPropID to HPropertyID), so that mapping is defined only
 * in ShowBill.
 */
using System;
using System.Windows;
using System.Data;
using System.Collections.Generic;

using SQLHelper;
using DBUtility;
using Pub_Class;
using Model;

namespace DAL
{
    public class ClsXs_SellInvoiceBill_K3 : ClsXt_BaseBill
    {
        /// <summary>
        /// ShowBill reuses this instance and overwrites its fields rather than creating a new one.
        /// </summary>
        public ClsXs_SellInvoiceBillMain_K3 omodel = new ClsXs_SellInvoiceBillMain_K3();
        /// <summary>
        /// ShowBill clears and refills this list from ICSaleEntry rows with the same FInterID.
        /// </summary>
        public List<ClsXs_SellInvoiceBillSub_K3> DetailColl = new List<ClsXs_SellInvoiceBillSub_K3>();

        public ClsXs_SellInvoiceBill_K3()
            : base()
        {
            // ICSaleEntry is the only entry table; the other sub keys are blank.
            MvarItemKeySub = "ICSaleEntry";
            MvarItemKeySub2 = "";
            MvarItemKeySub3 = "";
            MvarItemKeySub4 = "";

            MvarItemKey = "ICSale";
            MvarReportTitle = "KD销售发票（普通）";
            // Also used as the FTranType filter in IsExistBillNo, so rows with the same number but
            // another transaction type are not counted as duplicates.
            BillType = "86";
        }
        ~ClsXs_SellInvoiceBill_K3()
        {
            DetailColl = null;
        }


        /// <summary>
        /// 判断当前单号是否重复
        /// </summary>
        /// <param name="sReturn">返回信息</param>
        /// <param name="sBillNo">当前单号</param>	
        /// <returns>如果成功则返回true,否则返回false</returns>

        public bool IsExistBillNo(ref string sReturn, string sBillNo, ClsPub.Enum_BillStatus oBillStatus, long lngBillKey)
        {
            try
            {
                string sSql = "";
                // When adding, any row with the same type and number is a duplicate. Otherwise the
                // bill's own FInterID is excluded. Example: editing bill 500 numbered XS001
                // reports a duplicate only if some other bill also uses XS001.
                if (oBillStatus == ClsPub.Enum_BillStatus.BillStatus_AddNew)
                {
                    sSql = "Select FInterID from ICSale" + " where FTranType='" + BillType + "' and FBillNo ='" + (sBillNo ?? "").Replace("'", "''") + "'";
                }
                else
                {

                    sSql = "Select FInterID from ICSale" + " where FTranType='" + BillType + "' and FBillNo ='" + (sBillNo ?? "").Replace("'", "''") + "' and FInterID<>" + lngBillKey.ToString();
                }
                DataSet DS = oK3Cn.RunProcReturn(sSql, "ICSale");
                if (DS.Tables[0].Rows.Count != 0)
                {

                    sReturn = "单号重复";
                    return true;
                }
                sReturn = "单号未重复";

                return false;
            }
            catch (Exception er)
            {
                // An exception also returns false, the same value as "no duplicate". Only the
                // error text in sReturn tells the two cases apart.
                sReturn = er.Message;
                return false;
            }
        }

        /// <summary>
        /// Has no transaction or error handling of its own; DeleteBill provides both and calls this
        /// before DeleteBillMain.
        /// </summary>
        public void DeleteBillSub(long lngBillKey)
        {
            oK3Cn.RunProc("Delete From ICSaleEntry where FInterID=" + lngBillKey.ToString());
        }

        public void DeleteBillMain(long lngBillKey)
        {
            oK3Cn.RunProc("Delete From ICSale where FInterID=" + lngBillKey.ToString());
        }
        /// <summary>
        /// 取消单据
        /// </summary>
        public bool DeleteBill(long lngBillKey, ref string sReturn)
        {
            try
            {

                // Entries are deleted first, then the header. If either statement throws, the
                // catch rolls back so neither deletion persists. sReturn is set to success before
                // Commit; if Commit throws, the catch replaces it with the error message.
                oK3Cn.BeginTran();
                DeleteBillSub(lngBillKey);
                DeleteBillMain(lngBillKey);
                sReturn = "删除单据成功！";
                oK3Cn.Commit();
                return true;
            }
            catch
            (Exception er)
            {
                sReturn = er.Message;
                oK3Cn.RollBack();
                return false;
            }
        }
        /// <summary>
        /// 显示单据
        /// </summary>
        /// <param name="lngBillKey">单据内码</param>
        /// <param name="sReturn">返回信息</param>
        /// <returns>如果成功则返回true,否则返回false</returns>	

        public override bool ShowBill(long lngBillKey, ref string sReturn)
        {
            try
            {
                DataSet DS1 = oK3Cn.RunProcReturn("Select * from ICSale" + " Where FInterID=" + lngBillKey.ToString(), "ICSale");
                // If the header is missing, ShowBill returns false before assigning anything,
                // leaving previous omodel and DetailColl contents in place.
                if (DS1.Tables[0].Rows.Count == 0)
                {
                    sReturn = "单据未找到！";
                    return false;
                }
                omodel.HInterID = ClsPub.isLong(DS1.Tables[0].Rows[0]["FInterID"]);
                omodel.HBillNo = DS1.Tables[0].Rows[0]["FBillNo"].ToString().Trim();
                // HDate is parsed from Fdate's string form. A DBNull Fdate becomes "", which
                // Convert.ToDateTime rejects with a FormatException; that exception is caught and
                // rethrown below.
                omodel.HDate = Convert.ToDateTime(DS1.Tables[0].Rows[0]["Fdate"].ToString().Trim());
                // HMaker gets the FBillerID value as text, while HBillerID below gets the same
                // column as a long. HMakeDate reuses Fdate.
                omodel.HMaker = DS1.Tables[0].Rows[0]["FBillerID"].ToString().Trim();
                omodel.HMakeDate = DS1.Tables[0].Rows[0]["Fdate"].ToString().Trim();
                omodel.HCheckDate = DS1.Tables[0].Rows[0]["FCheckDate"].ToString().Trim();
                omodel.HChecker = DS1.Tables[0].Rows[0]["FCheckerID"].ToString().Trim();
                omodel.HRemark = ClsPub.isStrNull(DS1.Tables[0].Rows[0]["Fnote"]);
                omodel.HCustID = ClsPub.isLong(DS1.Tables[0].Rows[0]["FCustID"]);
                omodel.HSettleDate = ClsPub.isDate(DS1.Tables[0].Rows[0]["FSettleDate"]);
                omodel.HSaleStyle = ClsPub.isLong(DS1.Tables[0].Rows[0]["FSaleStyle"]);
                omodel.HCussentAcctID = ClsPub.isLong(DS1.Tables[0].Rows[0]["FCussentAcctID"]);
                omodel.HCurrencyID = ClsPub.isLong(DS1.Tables[0].Rows[0]["FCurrencyID"]);
                omodel.HExchangeRate = ClsPub.isDoule(DS1.Tables[0].Rows[0]["FExchangeRate"]);
                omodel.HDeptID = ClsPub.isLong(DS1.Tables[0].Rows[0]["FDeptID"]);
                omodel.HManagerID = ClsPub.isLong(DS1.Tables[0].Rows[0]["FManagerID"]);
                omodel.HEmpID = ClsPub.isLong(DS1.Tables[0].Rows[0]["FEmpID"]);
                omodel.HBillerID = ClsPub.isLong(DS1.Tables[0].Rows[0]["FBillerID"]);
                // FROB is carried into HRedBlueFlag as a long.
                omodel.HRedBlueFlag = ClsPub.isLong(DS1.Tables[0].Rows[0]["FROB"]);

                DataSet DS2 = oK3Cn.RunProcReturn("Select * from ICSaleEntry" + " Where FInterID=" + lngBillKey.ToString(), "ICSaleEntry");
                DetailColl.Clear();
                for (Int32 i = 0; i < DS2.Tables[0].Rows.Count; i++)
                {
                    ClsXs_SellInvoiceBillSub_K3 oSubModel = new ClsXs_SellInvoiceBillSub_K3();
                    // Each entry value is turned into a string before conversion, so DBNull
                    // reaches the ClsPub helpers as "".
                    oSubModel.HInterID = ClsPub.isLong(DS2.Tables[0].Rows[i]["FInterID"].ToString());
                    oSubModel.HEntryID = ClsPub.isLong(DS2.Tables[0].Rows[i]["FEntryID"].ToString());
                    oSubModel.HMaterID = ClsPub.isLong(DS2.Tables[0].Rows[i]["FItemID"].ToString());
                    oSubModel.HPropertyID = ClsPub.isLong(DS2.Tables[0].Rows[i]["FAuxPropID"].ToString());
                    oSubModel.HUnitID = ClsPub.isLong(DS2.Tables[0].Rows[i]["FUnitID"].ToString());
                    oSubModel.Hauxqty = ClsPub.isDoule(DS2.Tables[0].Rows[i]["Fauxqty"].ToString());
                    oSubModel.HSecQty = ClsPub.isDoule(DS2.Tables[0].Rows[i]["FSecQty"].ToString());
                    oSubModel.Hauxprice = ClsPub.isDoule(DS2.Tables[0].Rows[i]["Fauxprice"].ToString());
                    oSubModel.HSecCoefficient = ClsPub.isDoule(DS2.Tables[0].Rows[i]["FSecCoefficient"].ToString());
                    oSubModel.HDiscountRate = ClsPub.isDoule(DS2.Tables[0].Rows[i]["FDiscountRate"].ToString());
                    oSubModel.HAmtDiscount = ClsPub.isDoule(DS2.Tables[0].Rows[i]["FAmtDiscount"].ToString());
                    oSubModel.HStdAmtDiscount = ClsPub.isDoule(DS2.Tables[0].Rows[i]["FStdAmtDiscount"].ToString());
                    oSubModel.HAuxPriceDiscount = ClsPub.isDoule(DS2.Tables[0].Rows[i]["FAuxPriceDiscount"].ToString());

                    oSubModel.HBatchNo = ClsPub.isStrNull(DS2.Tables[0].Rows[i]["FBatchNo"].ToString());
                    oSubModel.Hamount = ClsPub.isDoule(DS2.Tables[0].Rows[i]["Famount"].ToString());
                    oSubModel.HStdAmount = ClsPub.isDoule(DS2.Tables[0].Rows[i]["FStdAmount"].ToString());
                    oSubModel.HTaxRate = ClsPub.isDoule(DS2.Tables[0].Rows[i]["FTaxRate"].ToString());
                    oSubModel.HTaxAmount = ClsPub.isDoule(DS2.Tables[0].Rows[i]["FTaxAmount"].ToString());
                    oSubModel.HStdTaxAmount = ClsPub.isDoule(DS2.Tables[0].Rows[i]["FStdTaxAmount"].ToString());
                    oSubModel.HAllAmount = ClsPub.isDoule(DS2.Tables[0].Rows[i]["FAllAmount"].ToString());
                    oSubModel.HStdAllAmount = ClsPub.isDoule(DS2.Tables[0].Rows[i]["FStdAllAmount"].ToString());

                    oSubModel.HRemark = DS2.Tables[0].Rows[i]["Fnote"].ToString().Trim();
                    oSubModel.HOrderInterID = ClsPub.isLong(DS2.Tables[0].Rows[i]["FOrderInterID"].ToString());
                    oSubModel.HOrderEntryID = ClsPub.isLong(DS2.Tables[0].Rows[i]["FOrderEntryID"].ToString());
                    oSubModel.HOrderBillNo = DS2.Tables[0].Rows[i]["FOrderBillNo"].ToString().Trim();
                    oSubModel.HSourceInterID = ClsPub.isLong(DS2.Tables[0].Rows[i]["FSourceInterID"].ToString());
                    oSubModel.HSourceEntryID = ClsPub.isLong(DS2.Tables[0].Rows[i]["FSourceEntryID"].ToString());
                    // FSourceTranType is stored as the source bill type.
                    oSubModel.HSourceBillType = DS2.Tables[0].Rows[i]["FSourceTranType"].ToString().Trim();
                    oSubModel.HSourceBillNo = DS2.Tables[0].Rows[i]["FSourceBillNo"].ToString().Trim();

                    DetailColl.Add(oSubModel);
                }
                sReturn = "显示单据成功！";
                return true;
            }
            catch (Exception er)
            {
                // The message is put in sReturn before rethrowing, so the caller receives both.
                sReturn = er.Message;
                throw er;
            }
        }


    }
}
