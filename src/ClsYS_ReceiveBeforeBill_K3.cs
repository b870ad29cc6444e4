/*
 * Stores, replaces, loads and deletes advance-receipt bills in two tables reached through the
 * inherited oK3Cn connection: one header row in t_RP_NewReceiveBill and any number of detail rows
 * in t_rp_ARBillOfSH, linked by FBillID. The public omodel header and the DetailColl list are the
 * shared state. AddBill and ModifyBill write from them, and ShowBill fills them from the database.
 * So a caller fills omodel and DetailColl before calling AddBill or ModifyBill, and reads them
 * after ShowBill returns true. Every write builds SQL text by concatenation, with string values
 * passed through SqlStr.
 */
using System;
using System.Collections.Generic;
using System.Data;
using SQLHelper;
using DBUtility;
using Pub_Class;
using Model;

namespace DAL
{
    /// <summary>
    /// Bill access class built on ClsXt_BaseBill, which supplies oK3Cn, BillType and the Mvar*
    /// settings used here.
    /// </summary>
    public class ClsYS_ReceiveBeforeBill_K3 : ClsXt_BaseBill
    {
        /// <summary>
        /// Header of the current bill. ShowBill overwrites its fields, and AddBill stores the new
        /// FBillID in HInterID.
        /// </summary>
        public ClsYS_ReceiveBeforeBillMain_K3 omodel = new ClsYS_ReceiveBeforeBillMain_K3();
        /// <summary>
        /// Detail lines of the current bill, in the order they are inserted or were read. ShowBill
        /// clears it before loading, so lines from an earlier bill never linger.
        /// </summary>
        public List<ClsYS_ReceiveBeforeBillSub_K3> DetailColl = new List<ClsYS_ReceiveBeforeBillSub_K3>();

        /// <summary>
        /// Sets the table keys, the report title and the class type id that the SQL below relies
        /// on. BillType is compared against FClassTypeID in IsExistBillNo and written to that
        /// column on insert.
        /// </summary>
        public ClsYS_ReceiveBeforeBill_K3()
        {
            // Only the first detail key is used; the other three are left empty.
            MvarItemKeySub = "t_rp_ARBillOfSH";
            MvarItemKeySub2 = "";
            MvarItemKeySub3 = "";
            MvarItemKeySub4 = "";

            MvarItemKey = "t_RP_NewReceiveBill";
            MvarReportTitle = "KD预收款单";
            BillType = "1000014";
        }

        ~ClsYS_ReceiveBeforeBill_K3()
        {
            DetailColl = null;   
        }

        /// <summary>
        /// Escapes a value for a single-quoted SQL literal by doubling each apostrophe and turns
        /// null into an empty string. For example, O'Neil becomes O''Neil, so the literal reads
        /// 'O''Neil'.
        /// </summary>
        private static string SqlStr(string sValue)
        {
            return sValue == null ? "" : sValue.Replace("'", "''");
        }

        /// <summary>
        /// Reports whether sBillNo is already used by another bill of this class type. It returns
        /// true when at least one matching FBillID exists, and sReturn holds a short status text.
        /// An exception also returns false, with the exception message in sReturn. So false alone
        /// does not prove the number is free, and callers must look at sReturn to tell the cases
        /// apart.
        /// </summary>
        public bool IsExistBillNo(ref string sReturn, string sBillNo, ClsPub.Enum_BillStatus oBillStatus,
                                        Int64 lngBillKey)
        {
            try
            {
                string sSql = "";
                DataSet dSet = new DataSet();
                // A new bill has no row of its own yet, so every row with this number counts as a
                // duplicate.
                if (oBillStatus == ClsPub.Enum_BillStatus.BillStatus_AddNew)
                {
                    sSql = "Select FBillID from t_RP_NewReceiveBill where FClassTypeID='" + BillType + "' and FNumber ='" + SqlStr(sBillNo) + 
                                                              "'";
                }
                else
                {
                    // When editing, the bill's own row (FBillID = lngBillKey) is excluded, so
                    // saving an unchanged number does not report itself as a duplicate.
                    sSql = "Select FBillID from t_RP_NewReceiveBill where FClassTypeID='" + BillType + "' and FNumber ='" + SqlStr(sBillNo) +
                                                              "' and FBillID<>" + lngBillKey.ToString();
                }
                dSet = oK3Cn.RunProcReturn(sSql, "t_RP_NewReceiveBill");
                // Zero rows means no other bill carries this number.
                if (dSet.Tables[0].Rows.Count == 0)
                {
                    sReturn = "单号未重复";
                    return false;
                }
                else
                {
                    sReturn = "单号重复";
                    return true;
                }
            }
            catch (Exception ex)
            {
                sReturn = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Removes every detail row of the bill. It is not wrapped in a transaction by itself, so
        /// callers open one first.
        /// </summary>
        public void DeleteBillSub(Int64 lngBillKey)
        {
            oK3Cn.RunProc("Delete From t_rp_ARBillOfSH where FBillID=" + lngBillKey.ToString());
        }

        /// <summary>
        /// Removes the header row of the bill. Like DeleteBillSub, it relies on the caller's
        /// transaction.
        /// </summary>
        public void DeleteBillMain(Int64 lngBillKey)
        {
            oK3Cn.RunProc("Delete From t_RP_NewReceiveBill where FBillID=" + lngBillKey.ToString());
        }

        /// <summary>
        /// Deletes the details and then the header in one transaction. It returns true with a
        /// success message, or rolls back and returns false with the exception text. A key with no
        /// rows still commits and reports success, because a delete of nothing does not throw.
        /// </summary>
        public bool DeleteBill(Int64 lngBillKey, ref string sReturn)
        {
            try
            {
                // The transaction makes both deletes take effect together or not at all.
                oK3Cn.BeginTran();

                DeleteBillSub(lngBillKey);
                DeleteBillMain(lngBillKey);

                sReturn = "删除单据成功！";
                oK3Cn.Commit();
                return true;
            }
            catch (Exception ex)
            {
                sReturn = ex.Message;
                // Undoes any delete already run before the failure.
                oK3Cn.RollBack();
                return false;
            }
        }


        /// <summary>
        /// Saves an edit by deleting the stored header and details and reinserting them from omodel
        /// and DetailColl inside one transaction. The header is inserted under lngBillKey. Detail
        /// rows take their FBillID from omodel.HInterID, so the two must hold the same value, as
        /// they do after ShowBill loaded this bill.
        /// </summary>
        public override bool ModifyBill(Int64 lngBillKey, ref string sReturn)
        {
            try
            {
                oK3Cn.BeginTran();
                // Both deletes run before any insert, so the reinserted rows do not clash with the
                // old ones on FBillID.
                DeleteBillMain(lngBillKey);
                DeleteBillSub(lngBillKey);

                // FBillType, FPre and FRP are written as fixed literals, and FClassTypeID comes
                // from BillType. Dates are written with ToShortDateString, which uses the current
                // culture's short date pattern. Numbers use ToString in the current culture too.
                oK3Cn.RunProc("Insert Into t_RP_NewReceiveBill (FBillID,FNumber,FBillType,FPre,FRP,FClassTypeID,FDate,FFincDate,FItemClassID,FRPBank_Pay,FBankAcct_Pay,faccountid,FRPBank,FBankAcct,FCurrencyID,FExchangeRate,FReceiveCyID,FAmount,FAmountFor,FReceiveAmount,FReceiveAmountFor,FDiscountAmount,FDiscountAmountFor,FContractID,FContractNo,FCustomer,FDepartment,FEmployee,FExplanation) "
                                    + " values(" + lngBillKey.ToString() + ",'" + SqlStr(omodel.HBillNo) + "',0,1,1," + BillType + ",'" + omodel.HDate.ToShortDateString() + "','" + omodel.HFincDate.ToShortDateString() + "'," +
                                    omodel.HItemClassID.ToString() + ",'" + SqlStr(omodel.HRPBank_Pay) + "','" + SqlStr(omodel.HBankAcct_Pay) + "'," + omodel.HAccountid.ToString() + ",'" + SqlStr(omodel.HRPBank) + "','" + SqlStr(omodel.HBankAcct) + "'," +
                                    omodel.HCurrencyID.ToString() + "," + omodel.HExchangeRate.ToString() + "," + omodel.HReceiveCyID.ToString() + ", " + omodel.HAmount.ToString() + "," + omodel.HAmountFor.ToString() +
                                    "," + omodel.HReceiveAmount.ToString() + "," + omodel.HReceiveAmountFor.ToString() + "," + omodel.HDiscountAmount.ToString() + ", " + omodel.HDiscountAmountFor.ToString() +
                                    "," + omodel.HContractID.ToString() + ",'" + SqlStr(omodel.HContractNo) + "'," + omodel.HCustomer.ToString() + "," + omodel.HDepartment.ToString() +
                                    ", " + omodel.HEmployee.ToString() + ",'" + SqlStr(omodel.HExplanation) + "') ");


                // One insert per detail line. An empty DetailColl leaves the bill with a header
                // and no details. FEntryID is not in the column list; ShowBill reads it back from
                // the stored row.
                foreach (ClsYS_ReceiveBeforeBillSub_K3 oSub in DetailColl)
                {
                    oK3Cn.RunProc("Insert into t_rp_ARBillOfSH  (FBillID,FContractNo,FItemID,FAuxPropID,funitid,FQuantity,FTaxPrice,FAccountID,FReceiveCyID,FReceiveCyName,FReceiveExchangeRate,FReceiveAmount,FReceiveAmountFor,FSettleCyID,FSettleCyName,FSettleExchangeRate,FSettleQuantity,FSettleAmount,FSettleAmountFor,FDiscount,FDiscountFor)"
                                    + " values(" + omodel.HInterID.ToString() + ",'" + SqlStr(oSub.HContractNo) + "', " + oSub.HMaterID.ToString() + "," + oSub.HPropertyID.ToString() + "," + oSub.HUnitID.ToString() + "," +
                                    oSub.HQuantity.ToString() + "," + oSub.HTaxPrice.ToString() + ", " + oSub.HAccountID.ToString() + "," + oSub.HReceiveCyID.ToString() + ",'" + SqlStr(oSub.HReceiveCyName) + "'," + oSub.HReceiveExchangeRate.ToString() + "," +
                                    oSub.HReceiveAmount.ToString() + ", " + oSub.HReceiveAmountFor.ToString() + "," + oSub.HSettleCyID.ToString() + ",'" + SqlStr(oSub.HSettleCyName) + "'," +
                                    oSub.HSettleExchangeRate.ToString() + "," + oSub.HSettleQuantity.ToString() + ", " + oSub.HSettleAmount.ToString() + "," + oSub.HSettleAmountFor.ToString() + "," +
                                    oSub.HDiscount.ToString() + "," + oSub.HDiscountFor.ToString() + ") ");
                }
                sReturn = "修改单据成功！";
                oK3Cn.Commit();
                return true;
            }
            catch (Exception ex)
            {
                sReturn = ex.Message;
                oK3Cn.RollBack();
                // After rolling back, the exception is rethrown, so callers get both the message
                // in sReturn and the exception.
                throw ex;
            }
        }

        /// <summary>
        /// Creates a new bill. It first asks the GetICMaxNum procedure for the next FBillID, then
        /// inserts the header and every detail line from omodel and DetailColl in one transaction.
        /// On success omodel.HInterID holds the new id.
        /// </summary>
        public override bool AddBill(ref string sReturn)
        {
            try
            {
                DataSet dSetTemp = new DataSet();
                // The batch declares @InterID, lets GetICMaxNum write into it as an output
                // parameter, and selects it as text with ltrim. The result is a one-row,
                // one-column table.
                dSetTemp = oK3Cn.RunProcReturn("declare @InterID int set @InterID=0 exec GetICMaxNum 't_RP_NewReceiveBill', @InterID output, 1, 16394 select ltrim(@InterID)", "GetICMaxNum");
                // The id is stored on omodel before any insert, because both the header and the
                // detail inserts read it from there.
                omodel.HInterID = ClsPub.isLong(dSetTemp.Tables[0].Rows[0][0]);

                // The transaction starts after the id request, so the id request is not undone by
                // a rollback.
                oK3Cn.BeginTran();

                // Same header columns and literals as in ModifyBill, except that FBillID comes
                // from omodel.HInterID rather than a passed key.
                oK3Cn.RunProc("Insert Into t_RP_NewReceiveBill (FBillID,FNumber,FBillType,FPre,FRP,FClassTypeID,FDate,FFincDate,FItemClassID,FRPBank_Pay,FBankAcct_Pay,faccountid,FRPBank,FBankAcct,FCurrencyID,FExchangeRate,FReceiveCyID,FAmount,FAmountFor,FReceiveAmount,FReceiveAmountFor,FDiscountAmount,FDiscountAmountFor,FContractID,FContractNo,FCustomer,FDepartment,FEmployee,FExplanation) "
                                    + " values(" + omodel.HInterID.ToString() + ",'" + SqlStr(omodel.HBillNo) + "',0,1,1," + BillType + ",'" + omodel.HDate.ToShortDateString() + "','" + omodel.HFincDate.ToShortDateString() + "'," +
                                    omodel.HItemClassID.ToString() + ",'" + SqlStr(omodel.HRPBank_Pay) + "','" + SqlStr(omodel.HBankAcct_Pay) + "'," + omodel.HAccountid.ToString() + ",'" + SqlStr(omodel.HRPBank) + "','" + SqlStr(omodel.HBankAcct) + "'," +
                                    omodel.HCurrencyID.ToString() + "," + omodel.HExchangeRate.ToString() + "," + omodel.HReceiveCyID.ToString() + ", " + omodel.HAmount.ToString() + "," + omodel.HAmountFor.ToString() +
                                    "," + omodel.HReceiveAmount.ToString() + "," + omodel.HReceiveAmountFor.ToString() + "," + omodel.HDiscountAmount.ToString() + ", " + omodel.HDiscountAmountFor.ToString() +
                                    "," + omodel.HContractID.ToString() + ",'" + SqlStr(omodel.HContractNo) + "'," + omodel.HCustomer.ToString() + "," + omodel.HDepartment.ToString() +
                                    ", " + omodel.HEmployee.ToString() + ",'" + SqlStr(omodel.HExplanation) + "') ");


                // Each detail row is tied to the new header through omodel.HInterID.
                foreach (ClsYS_ReceiveBeforeBillSub_K3 oSub in DetailColl)
                {
                    oK3Cn.RunProc("Insert into t_rp_ARBillOfSH  (FBillID,FContractNo,FItemID,FAuxPropID,funitid,FQuantity,FTaxPrice,FAccountID,FReceiveCyID,FReceiveCyName,FReceiveExchangeRate,FReceiveAmount,FReceiveAmountFor,FSettleCyID,FSettleCyName,FSettleExchangeRate,FSettleQuantity,FSettleAmount,FSettleAmountFor,FDiscount,FDiscountFor)"
                                    + " values(" + omodel.HInterID.ToString() + ",'" + SqlStr(oSub.HContractNo) + "', " + oSub.HMaterID.ToString() + "," + oSub.HPropertyID.ToString() + "," + oSub.HUnitID.ToString() + "," +
                                    oSub.HQuantity.ToString() + "," + oSub.HTaxPrice.ToString() + ", " + oSub.HAccountID.ToString() + "," + oSub.HReceiveCyID.ToString() + ",'" + SqlStr(oSub.HReceiveCyName) + "'," + oSub.HReceiveExchangeRate.ToString() + "," +
                                    oSub.HReceiveAmount.ToString() + ", " + oSub.HReceiveAmountFor.ToString() + "," + oSub.HSettleCyID.ToString() + ",'" + SqlStr(oSub.HSettleCyName) + "'," +
                                    oSub.HSettleExchangeRate.ToString() + "," + oSub.HSettleQuantity.ToString() + ", " + oSub.HSettleAmount.ToString() + "," + oSub.HSettleAmountFor.ToString() + "," +
                                    oSub.HDiscount.ToString() + "," + oSub.HDiscountFor.ToString() + ") ");
                }
                sReturn = "新增单据成功！";
                oK3Cn.Commit();
                return true;
            }
            catch (Exception ex)
            {
                sReturn = ex.Message;
                oK3Cn.RollBack();
                // A failed insert rolls back the header and any detail rows written so far, then
                // rethrows.
                throw ex;
            }
        }

        /// <summary>
        /// Loads one bill into omodel and DetailColl. It returns false with a not-found message
        /// when the header is missing. Otherwise it reads the details and returns true. Any
        /// exception, such as a failed conversion, is rethrown after its message is put in sReturn.
        /// </summary>
        public override bool ShowBill(Int64 lngBillKey, ref string sReturn)
        {
            try
            {
                DataSet dSetMain = oK3Cn.RunProcReturn("Select * from t_RP_NewReceiveBill Where FBillID=" + lngBillKey.ToString(), "t_RP_NewReceiveBill");
                // Checked before any field is read, so a missing bill leaves omodel and DetailColl
                // as they were.
                if (dSetMain.Tables[0].Rows.Count == 0)
                {
                    sReturn = "单据未找到！";
                    return false;
                }
                // Columns are read by name from the first row; FBillID identifies a single header
                // row.
                omodel.HInterID = ClsPub.isLong(dSetMain.Tables[0].Rows[0]["FBillID"]);
                omodel.HBillNo = dSetMain.Tables[0].Rows[0]["FNumber"].ToString().Trim();
                // FDate goes through Convert.ToDateTime on its trimmed text, so an empty or
                // unparsable value throws and ends the load in the catch block. The other columns
                // go through the ClsPub helpers instead.
                omodel.HDate = Convert.ToDateTime(dSetMain.Tables[0].Rows[0]["FDate"].ToString().Trim());
                omodel.HFincDate = ClsPub.isDate(dSetMain.Tables[0].Rows[0]["FFincDate"]);
                omodel.HItemClassID = ClsPub.isLong(dSetMain.Tables[0].Rows[0]["FItemClassID"]);
                omodel.HRPBank_Pay = ClsPub.isStrNull(dSetMain.Tables[0].Rows[0]["FRPBank_Pay"]);
                omodel.HBankAcct_Pay = ClsPub.isStrNull(dSetMain.Tables[0].Rows[0]["FBankAcct_Pay"]);
                omodel.HAccountid = ClsPub.isLong(dSetMain.Tables[0].Rows[0]["Faccountid"]);
                omodel.HRPBank = ClsPub.isStrNull(dSetMain.Tables[0].Rows[0]["FRPBank"]);
                omodel.HBankAcct = ClsPub.isStrNull(dSetMain.Tables[0].Rows[0]["FBankAcct"]);
                omodel.HCurrencyID = ClsPub.isLong(dSetMain.Tables[0].Rows[0]["FCurrencyID"]);
                omodel.HExchangeRate = ClsPub.isDoule(dSetMain.Tables[0].Rows[0]["FExchangeRate"]);
                omodel.HReceiveCyID = ClsPub.isLong(dSetMain.Tables[0].Rows[0]["FReceiveCyID"]);
                omodel.HAmount = ClsPub.isDoule(dSetMain.Tables[0].Rows[0]["FAmount"]);
                omodel.HAmountFor = ClsPub.isDoule(dSetMain.Tables[0].Rows[0]["FAmountFor"]);
                omodel.HReceiveAmount = ClsPub.isDoule(dSetMain.Tables[0].Rows[0]["FReceiveAmount"]);
                omodel.HReceiveAmountFor = ClsPub.isDoule(dSetMain.Tables[0].Rows[0]["FReceiveAmountFor"]);
                omodel.HDiscountAmount = ClsPub.isDoule(dSetMain.Tables[0].Rows[0]["FDiscountAmount"]);
                omodel.HDiscountAmountFor = ClsPub.isDoule(dSetMain.Tables[0].Rows[0]["FDiscountAmountFor"]);
                omodel.HContractID = ClsPub.isLong(dSetMain.Tables[0].Rows[0]["FContractID"]);
                omodel.HContractNo = ClsPub.isStrNull(dSetMain.Tables[0].Rows[0]["FContractNo"]);
                omodel.HCustomer = ClsPub.isLong(dSetMain.Tables[0].Rows[0]["FCustomer"]);
                omodel.HDepartment = ClsPub.isLong(dSetMain.Tables[0].Rows[0]["FDepartment"]);
                omodel.HEmployee = ClsPub.isLong(dSetMain.Tables[0].Rows[0]["FEmployee"]);
                omodel.HExplanation = ClsPub.isStrNull(dSetMain.Tables[0].Rows[0]["FExplanation"]);

                // Detail rows are fetched by the same key as the header, without an ORDER BY, so
                // their order follows whatever the database returns.
                DataSet dSetSub = oK3Cn.RunProcReturn("Select * from t_rp_ARBillOfSH Where FBillID=" + lngBillKey.ToString(), "t_rp_ARBillOfSH");
                // Cleared only after the header loaded, so a not-found bill leaves the previous
                // details in place.
                DetailColl.Clear();
                for (Int32 i = 0; i < dSetSub.Tables[0].Rows.Count; i++)
                {
                    ClsYS_ReceiveBeforeBillSub_K3 oSub = new ClsYS_ReceiveBeforeBillSub_K3();

                    // Detail values are turned into text before conversion, so a DBNull arrives at
                    // the ClsPub helpers as an empty string.
                    oSub.HInterID = ClsPub.isLong(dSetSub.Tables[0].Rows[i]["FBillID"].ToString());
                    oSub.HEntryID = ClsPub.isLong(dSetSub.Tables[0].Rows[i]["FEntryID"].ToString());

                    oSub.HContractNo = ClsPub.isStrNull(dSetSub.Tables[0].Rows[i]["FContractNo"].ToString());
                    oSub.HMaterID = ClsPub.isLong(dSetSub.Tables[0].Rows[i]["FItemID"].ToString());
                    oSub.HPropertyID = ClsPub.isLong(dSetSub.Tables[0].Rows[i]["FAuxPropID"].ToString());
                    oSub.HUnitID = ClsPub.isLong(dSetSub.Tables[0].Rows[i]["FUnitID"].ToString());
                    oSub.HQuantity = ClsPub.isDoule(dSetSub.Tables[0].Rows[i]["FQuantity"].ToString());
                    oSub.HTaxPrice = ClsPub.isDoule(dSetSub.Tables[0].Rows[i]["FTaxPrice"].ToString());
                    oSub.HAccountID = ClsPub.isLong(dSetSub.Tables[0].Rows[i]["FAccountID"].ToString());
                    oSub.HReceiveCyID = ClsPub.isLong(dSetSub.Tables[0].Rows[i]["FReceiveCyID"].ToString());
                    oSub.HReceiveCyName = ClsPub.isStrNull(dSetSub.Tables[0].Rows[i]["FReceiveCyName"].ToString());

                    oSub.HReceiveExchangeRate = ClsPub.isDoule(dSetSub.Tables[0].Rows[i]["FReceiveExchangeRate"].ToString());
                    oSub.HReceiveAmount = ClsPub.isDoule(dSetSub.Tables[0].Rows[i]["FReceiveAmount"].ToString());
                    oSub.HReceiveAmountFor = ClsPub.isDoule(dSetSub.Tables[0].Rows[i]["FReceiveAmountFor"].ToString());
                    oSub.HSettleCyID = ClsPub.isLong(dSetSub.Tables[0].Rows[i]["FSettleCyID"].ToString());
                    oSub.HSettleCyName = ClsPub.isStrNull(dSetSub.Tables[0].Rows[i]["FSettleCyName"].ToString());

                    oSub.HSettleExchangeRate = ClsPub.isDoule(dSetSub.Tables[0].Rows[i]["FSettleExchangeRate"].ToString());
                    oSub.HSettleQuantity = ClsPub.isDoule(dSetSub.Tables[0].Rows[i]["FSettleQuantity"].ToString());
                    oSub.HSettleAmount = ClsPub.isDoule(dSetSub.Tables[0].Rows[i]["FSettleAmount"].ToString());
                    oSub.HSettleAmountFor = ClsPub.isDoule(dSetSub.Tables[0].Rows[i]["FSettleAmountFor"].ToString());
                    oSub.HDiscount = ClsPub.isDoule(dSetSub.Tables[0].Rows[i]["FDiscount"].ToString());
                    oSub.HDiscountFor = ClsPub.isDoule(dSetSub.Tables[0].Rows[i]["FDiscountFor"].ToString());

                    // Each row becomes a new detail object, so DetailColl ends with exactly as
                    // many entries as detail rows found, possibly none.
                    DetailColl.Add(oSub);
                }
                sReturn = "显示单据成功！";
                return true;
            }
            catch (Exception ex)
            {
                sReturn = ex.Message;
                // Rethrown after setting sReturn, so the caller must handle the exception even
                // though the message is also returned.
                throw ex;
            }
        }
    }

}
