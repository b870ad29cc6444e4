/*
 * Saves, loads and deletes a refund bill held in two tables: one header row in t_RP_NewReceiveBill
 * and any number of detail rows in t_rp_ARBillOfSH, joined by FBillID. The header lives in omodel
 * and the rows in DetailColl. ShowBill fills both from the database, and AddBill and ModifyBill
 * write out whatever the caller has placed in them. Every write or delete path runs its statements
 * inside one transaction on oK3Cn and rolls back on any exception. Statements are built by string
 * concatenation, with text values passed through SqlText first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Pub_Class;
using DBUtility;
using SQLHelper;
using Model;

namespace DAL
{
    /// <summary>
    /// Works against the oK3Cn connection from the base class, with BillType marking which rows of
    /// the shared header table belong to this bill kind.
    /// </summary>
    public class ClsYF_PayMentBackBill_K3 : ClsXt_BaseBill 
    {
        /// <summary>
        /// Header of the bill being edited. ShowBill overwrites it. AddBill and ModifyBill read it,
        /// and AddBill also sets its HInterID to the newly issued key.
        /// </summary>
        public ClsYF_PayMentBackBillMain_K3 omodel = new ClsYF_PayMentBackBillMain_K3();
        /// <summary>
        /// Detail rows of the bill. ShowBill rebuilds the list, and the save methods insert one
        /// detail row per entry, in list order.
        /// </summary>
        public List<ClsYF_PayMentBackBillSub_K3> DetailColl = new List<ClsYF_PayMentBackBillSub_K3>();

        /// <summary>
        /// Gives the base class the header table (MvarItemKey), the detail table (MvarItemKeySub)
        /// and the report title. The remaining sub keys are left empty.
        /// </summary>
        public ClsYF_PayMentBackBill_K3()
        {
            MvarItemKeySub = "t_rp_ARBillOfSH";
            MvarItemKeySub2 = "";
            MvarItemKeySub3 = "";
            MvarItemKeySub4 = "";
            MvarItemKey = "t_RP_NewReceiveBill";
            MvarReportTitle = "KD应付退款单";

            // Written as FClassTypeID on insert and used to filter the duplicate-number check, so
            // both must see the same value.
            BillType = "1000017";
        }

        /// <summary>
        /// Only releases the list reference. No database work happens at finalization.
        /// </summary>
        ~ClsYF_PayMentBackBill_K3()
        {
            DetailColl = null;
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal, for example
        /// a'b becomes a''b. Null gives an empty string, so the column receives '' rather than
        /// NULL.
        /// </summary>
        private static string SqlText(string sValue)
        {
            return sValue == null ? "" : sValue.Replace("'", "''");
        }

        #region 是否存在单号
        /// <summary>
        /// Returns true only when another header row of this BillType already uses sBillNo. For a
        /// new bill, every row counts. When editing, the row whose FBillID equals lngBillKey is
        /// excluded, so a bill does not collide with itself. On an exception it returns false with
        /// the error text in sReturn, so false alone does not prove the number is free.
        /// </summary>
        public bool IsExistBillNo(ref string sReturn, string sBillNo, ClsPub.Enum_BillStatus oBillStatus, Int64 lngBillKey)
        {
            try
            {
                string sSql = "";
                if (oBillStatus == ClsPub.Enum_BillStatus.BillStatus_AddNew)
                {
                    sSql = "Select FBillID from t_RP_NewReceiveBill where FClassTypeID='" + BillType + "' and FNumber ='" + SqlText(sBillNo) + "'";
                }
                else
                {
                    sSql = "Select FBillID from t_RP_NewReceiveBill where FClassTypeID='" + BillType + "' and FNumber ='" + SqlText(sBillNo) + "' and FBillID<>" + lngBillKey.ToString() + "";
                }
                // The query only returns FBillID, and only the row count is checked.
                DataSet ods = oK3Cn.RunProcReturn(sSql, "t_RP_NewReceiveBill");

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
            catch (Exception ex)
            {
                sReturn = ex.Message;
                return false;
            }
        }
        #endregion

        
        #region 删除单据子表
        /// <summary>
        /// Removes every detail row of the bill. It starts no transaction of its own, so atomicity
        /// depends on the caller having called BeginTran.
        /// </summary>
        public void  DeleteBillSub(Int64 lngBillKey)
        {
            oK3Cn.RunProc("Delete From t_rp_ARBillOfSH where FBillID=" + lngBillKey.ToString() + "");
        }
        #endregion

        #region 删除单据
        /// <summary>
        /// Removes the header row. Like DeleteBillSub, it relies on the caller's transaction.
        /// </summary>
        public void  DeleteBillMain(Int64 lngBillKey)
        {
            oK3Cn.RunProc("Delete From t_RP_NewReceiveBill where FBillID=" + lngBillKey.ToString() + "");
        }
        #endregion

        #region 删除单据
        /// <summary>
        /// Deletes details first and then the header, both in one transaction. A failure rolls both
        /// back and is reported through sReturn and a false result, not an exception.
        /// </summary>
        public bool DeleteBill(Int64 lngBillKey, ref string sReturn)
        {
            try
            {
                oK3Cn.BeginTran();
                DeleteBillSub(lngBillKey);
                DeleteBillMain(lngBillKey);
                sReturn = "删除单据成功！";
                oK3Cn.Commit();
                return true;
            }
            catch (Exception ex)
            {
                sReturn = ex.Message; oK3Cn.RollBack(); return false;
            }
        }
        #endregion

        #region 修改单据

        /// <summary>
        /// Replaces the stored bill by deleting the header and all detail rows for lngBillKey and
        /// inserting them again from omodel and DetailColl. Because this happens in one
        /// transaction, a failed insert restores the old rows.
        /// </summary>
        public override bool ModifyBill(Int64 lngBillKey, ref string sReturn)
        {
            try
            {
                oK3Cn.BeginTran();
                DeleteBillMain(lngBillKey);
                DeleteBillSub(lngBillKey);
                // The header is reinserted under lngBillKey, keeping its key. FBillType, FPre and
                // FRP get the fixed values 998, -1 and 0. Dates are written with
                // ToShortDateString, so their text format follows the current culture.
                oK3Cn.RunProc(@"Insert Into t_RP_NewReceiveBill (FBillID,FNumber,FBillType,FPre,FRP,FClassTypeID,FDate,FFincDate,FItemClassID,FRPBank_Pay,FBankAcct_Pay,faccountid,FRPBank,FBankAcct,FCurrencyID,FExchangeRate,FReceiveCyID,FAmount,FAmountFor,FReceiveAmount,FReceiveAmountFor,FDiscountAmount,FDiscountAmountFor,FContractID,FContractNo,FCustomer,FDepartment,FEmployee,FExplanation)  values("
                    + lngBillKey.ToString() + ",'" + SqlText(omodel.HBillNo) + "',998,-1,0," + this.BillType + ",'" + omodel.HDate.ToShortDateString() + "','" + omodel.HFincDate.ToShortDateString() + "'," + omodel.HItemClassID.ToString() + ",'" + SqlText(omodel.HRPBank_Pay) + "',"
                    + "'" + SqlText(omodel.HBankAcct_Pay) + "'," + omodel.HAccountid.ToString() + ",'" + SqlText(omodel.HRPBank) + "','" + SqlText(omodel.HBankAcct) + "'," + omodel.HCurrencyID.ToString() + "," + omodel.HExchangeRate + "," + omodel.HReceiveCyID.ToString() + ", "
                    + omodel.HAmount.ToString() + "," + omodel.HAmountFor.ToString() + "," + omodel.HReceiveAmount.ToString() + "," + omodel.HReceiveAmountFor.ToString() + "," + omodel.HDiscountAmount.ToString() + ", " + omodel.HDiscountAmountFor.ToString() + "," + omodel.HContractID.ToString() + ",'" + SqlText(omodel.HContractNo) + "'," + omodel.HCustomer.ToString() + "," + omodel.HDepartment.ToString() + ", "
                    + omodel.HEmployee.ToString() + ",'" + SqlText(omodel.HExplanation) + "') ");
                // Each detail row takes its FBillID from omodel.HInterID, not from lngBillKey. The
                // two must be equal, as they are after ShowBill, for the rows to belong to the
                // reinserted header. FEntryID is not written.
                foreach (ClsYF_PayMentBackBillSub_K3 oSub in DetailColl)
                {
                    oK3Cn.RunProc(@"Insert into t_rp_ARBillOfSH  (FBillID,FContractNo,FItemID,FAuxPropID,funitid,FQuantity,FTaxPrice,FAccountID,FReceiveCyID,FReceiveCyName,FReceiveExchangeRate,FReceiveAmount,FReceiveAmountFor,FSettleCyID,FSettleCyName,FSettleExchangeRate,FSettleQuantity,FSettleAmount,FSettleAmountFor,FDiscount,FDiscountFor) values(" +
                        omodel.HInterID.ToString() + ",'" + SqlText(oSub.HContractNo) + "', " + oSub.HMaterID.ToString() + "," + oSub.HPropertyID.ToString() + "," + oSub.HUnitID.ToString() + "," + oSub.HQuantity.ToString() + "," + oSub.HTaxPrice.ToString() + ", "
                        + oSub.HAccountID.ToString() + "," + oSub.HReceiveCyID.ToString() + ",'" + SqlText(oSub.HReceiveCyName) + "'," + oSub.HReceiveExchangeRate.ToString() + "," + oSub.HReceiveAmount.ToString() + ", " + oSub.HReceiveAmountFor.ToString() + ","
                        + oSub.HSettleCyID.ToString() + ",'" + SqlText(oSub.HSettleCyName) + "'," + oSub.HSettleExchangeRate.ToString() + "," + oSub.HSettleQuantity.ToString() + ", " + oSub.HSettleAmount.ToString() + "," + oSub.HSettleAmountFor.ToString() + ","
                        + oSub.HDiscount.ToString() + "," + oSub.HDiscountFor.ToString() + ") "); 
                }
                sReturn = "修改单据成功！";
                oK3Cn.Commit();
                return true;
            }
            catch (Exception ex)
            {
                // Rolls back and then rethrows, so the caller gets both the message in sReturn and
                // the exception.
                sReturn = ex.Message; oK3Cn.RollBack();
                throw ex;
            }
        }

        #endregion

        #region 增加单据
        /// <summary>
        /// Gets a new key from GetICMaxNum, stores it in omodel.HInterID, and inserts the header
        /// and every DetailColl entry under that key in one transaction. An empty DetailColl saves
        /// a header with no detail rows.
        /// </summary>
        public override bool AddBill(ref string sReturn)
        {
            DataSet ods;
            try
            {
                // The key request runs before BeginTran, so it is not part of the transaction. A
                // later rollback does not undo it. The procedure returns the number as trimmed
                // text in a one-row result.
                ods = oK3Cn.RunProcReturn("declare @InterID int set @InterID=0 exec GetICMaxNum 't_RP_NewReceiveBill', @InterID output, 1, 16394 select ltrim(@InterID)", "GetICMaxNum");


                // Converts that first cell to a long. The header insert and every detail insert
                // below reuse this value as FBillID.
                omodel.HInterID = ClsPub.isLong(ods.Tables[0].Rows[0][0]);

                oK3Cn.BeginTran();
                // Same column list and fixed values as in ModifyBill, but keyed by the new
                // HInterID.
                oK3Cn.RunProc(@"Insert Into t_RP_NewReceiveBill (FBillID,FNumber,FBillType,FPre,FRP,FClassTypeID,FDate,FFincDate,FItemClassID,FRPBank_Pay,FBankAcct_Pay,faccountid,FRPBank,FBankAcct,FCurrencyID,FExchangeRate,FReceiveCyID,FAmount,FAmountFor,FReceiveAmount,FReceiveAmountFor,FDiscountAmount,FDiscountAmountFor,FContractID,FContractNo,FCustomer,FDepartment,FEmployee,FExplanation)  values("
                    + omodel.HInterID.ToString() + ",'" + SqlText(omodel.HBillNo) + "',998,-1,0," + this.BillType + ",'" + omodel.HDate.ToShortDateString() + "','" + omodel.HFincDate.ToShortDateString() + "'," + omodel.HItemClassID.ToString() + ",'" + SqlText(omodel.HRPBank_Pay) + "',"
                    + "'" + SqlText(omodel.HBankAcct_Pay) + "'," + omodel.HAccountid.ToString() + ",'" + SqlText(omodel.HRPBank) + "','" + SqlText(omodel.HBankAcct) + "'," + omodel.HCurrencyID.ToString() + "," + omodel.HExchangeRate + "," + omodel.HReceiveCyID.ToString() + ", "
                    + omodel.HAmount.ToString() + "," + omodel.HAmountFor.ToString() + "," + omodel.HReceiveAmount.ToString() + "," + omodel.HReceiveAmountFor.ToString() + "," + omodel.HDiscountAmount.ToString() + ", " + omodel.HDiscountAmountFor.ToString() + "," + omodel.HContractID.ToString() + ",'" + SqlText(omodel.HContractNo) + "'," + omodel.HCustomer.ToString() + "," + omodel.HDepartment.ToString() + ", "
                    + omodel.HEmployee.ToString() + ",'" + SqlText(omodel.HExplanation) + "') ");
                // Each entry is inserted as it stands. No totals are checked against the header
                // amounts.
                foreach (ClsYF_PayMentBackBillSub_K3 oSub in DetailColl)
                {
                    oK3Cn.RunProc(@"Insert into t_rp_ARBillOfSH  (FBillID,FContractNo,FItemID,FAuxPropID,funitid,FQuantity,FTaxPrice,FAccountID,FReceiveCyID,FReceiveCyName,FReceiveExchangeRate,FReceiveAmount,FReceiveAmountFor,FSettleCyID,FSettleCyName,FSettleExchangeRate,FSettleQuantity,FSettleAmount,FSettleAmountFor,FDiscount,FDiscountFor) values(" +
                        omodel.HInterID.ToString() + ",'" + SqlText(oSub.HContractNo) + "', " + oSub.HMaterID.ToString() + "," + oSub.HPropertyID.ToString() + "," + oSub.HUnitID.ToString() + "," + oSub.HQuantity.ToString() + "," + oSub.HTaxPrice.ToString() + ", "
                        + oSub.HAccountID.ToString() + "," + oSub.HReceiveCyID.ToString() + ",'" + SqlText(oSub.HReceiveCyName) + "'," + oSub.HReceiveExchangeRate.ToString() + "," + oSub.HReceiveAmount.ToString() + ", " + oSub.HReceiveAmountFor.ToString() + ","
                        + oSub.HSettleCyID.ToString() + ",'" + SqlText(oSub.HSettleCyName) + "'," + oSub.HSettleExchangeRate.ToString() + "," + oSub.HSettleQuantity.ToString() + ", " + oSub.HSettleAmount.ToString() + "," + oSub.HSettleAmountFor.ToString() + ","
                        + oSub.HDiscount.ToString() + "," + oSub.HDiscountFor.ToString() + ") "); 
                }
                // The message is set before Commit. If Commit throws, the catch replaces it with
                // the error text.
                sReturn = "新增单据成功！";
                oK3Cn.Commit();
                return true;
            }
            catch (Exception ex)
            {
                // Same rollback-then-rethrow handling as ModifyBill.
                sReturn = ex.Message; oK3Cn.RollBack();
                throw ex;
            }
        }

        #endregion

        #region 显示单据
        /// <summary>
        /// Loads the header for lngBillKey into omodel and its detail rows into DetailColl. Returns
        /// false with a message when no header row exists, leaving both untouched in that case.
        /// </summary>
        public override bool ShowBill(Int64 lngBillKey, ref string sReturn)
        {

            try
            {
                // Selects all columns. Only the first row is read, since FBillID is expected to
                // identify a single header.
                DataSet ods = oK3Cn.RunProcReturn("Select * from t_RP_NewReceiveBill Where FBillID=" + lngBillKey.ToString() + "", "t_RP_NewReceiveBill");
                if (ods.Tables[0].Rows.Count <= 0)
                {
                    sReturn = "单据未找到！";
                    return false;
                }

                // Most columns go through the ClsPub converters, which take the raw cell value.
                omodel.HInterID = ClsPub.isLong(ods.Tables[0].Rows[0]["FBillID"]);
                omodel.HBillNo = ods.Tables[0].Rows[0]["FNumber"].ToString().Trim();
                // FDate goes through Convert.ToDateTime on its text, so an empty or unparseable
                // value throws here and reaches the catch, unlike FFincDate on the next line,
                // which uses ClsPub.isDate.
                omodel.HDate = Convert.ToDateTime(ods.Tables[0].Rows[0]["FDate"].ToString().Trim());
                omodel.HFincDate = ClsPub.isDate(ods.Tables[0].Rows[0]["FFincDate"]);
                omodel.HItemClassID = ClsPub.isLong(ods.Tables[0].Rows[0]["FItemClassID"]);
                omodel.HRPBank_Pay = ClsPub.isStrNull(ods.Tables[0].Rows[0]["FRPBank_Pay"]);
                omodel.HBankAcct_Pay = ClsPub.isStrNull(ods.Tables[0].Rows[0]["FBankAcct_Pay"]);
                omodel.HAccountid = ClsPub.isLong(ods.Tables[0].Rows[0]["Faccountid"]);
                omodel.HRPBank = ClsPub.isStrNull(ods.Tables[0].Rows[0]["FRPBank"]);
                omodel.HBankAcct = ClsPub.isStrNull(ods.Tables[0].Rows[0]["FBankAcct"]);
                omodel.HCurrencyID = ClsPub.isLong(ods.Tables[0].Rows[0]["FCurrencyID"]);
                omodel.HExchangeRate = ClsPub.isDoule(ods.Tables[0].Rows[0]["FExchangeRate"]);
                omodel.HReceiveCyID = ClsPub.isLong(ods.Tables[0].Rows[0]["FReceiveCyID"]);
                omodel.HAmount = ClsPub.isDoule(ods.Tables[0].Rows[0]["FAmount"]);
                omodel.HAmountFor = ClsPub.isDoule(ods.Tables[0].Rows[0]["FAmountFor"]);
                omodel.HReceiveAmount = ClsPub.isDoule(ods.Tables[0].Rows[0]["FReceiveAmount"]);
                omodel.HReceiveAmountFor = ClsPub.isDoule(ods.Tables[0].Rows[0]["FReceiveAmountFor"]);
                omodel.HDiscountAmount = ClsPub.isDoule(ods.Tables[0].Rows[0]["FDiscountAmount"]);
                omodel.HDiscountAmountFor = ClsPub.isDoule(ods.Tables[0].Rows[0]["FDiscountAmountFor"]);
                omodel.HContractID = ClsPub.isLong(ods.Tables[0].Rows[0]["FContractID"]);
                omodel.HContractNo = ClsPub.isStrNull(ods.Tables[0].Rows[0]["FContractNo"]);
                omodel.HCustomer = ClsPub.isLong(ods.Tables[0].Rows[0]["FCustomer"]);
                omodel.HDepartment = ClsPub.isLong(ods.Tables[0].Rows[0]["FDepartment"]);
                omodel.HEmployee = ClsPub.isLong(ods.Tables[0].Rows[0]["FEmployee"]);
                omodel.HExplanation = ClsPub.isStrNull(ods.Tables[0].Rows[0]["FExplanation"]);

                // Detail rows are read only after the header was found, matched by the same
                // FBillID.
                DataSet ods1 = oK3Cn.RunProcReturn("Select * from t_rp_ARBillOfSH Where FBillID=" + lngBillKey.ToString() + "", "t_rp_ARBillOfSH");
                // Cleared before filling so that repeated calls do not pile up rows from earlier
                // loads.
                DetailColl.Clear();
                for (int i = 0; i < ods1.Tables[0].Rows.Count; i++)
                {
                    ClsYF_PayMentBackBillSub_K3 oSub = new ClsYF_PayMentBackBillSub_K3();
                    // Here each cell is turned into a string with ToString before conversion, so a
                    // database NULL reaches the converter as an empty string.
                    oSub.HInterID = ClsPub.isLong(ods1.Tables[0].Rows[i]["FBillID"].ToString());
                    // FEntryID is kept on the model when loading but is not written back by
                    // AddBill or ModifyBill.
                    oSub.HEntryID = ClsPub.isLong(ods1.Tables[0].Rows[i]["FEntryID"].ToString());
                    oSub.HContractNo = ClsPub.isStrNull(ods1.Tables[0].Rows[i]["FContractNo"].ToString());
                    oSub.HMaterID = ClsPub.isLong(ods1.Tables[0].Rows[i]["FItemID"].ToString());
                    oSub.HPropertyID = ClsPub.isLong(ods1.Tables[0].Rows[i]["FAuxPropID"].ToString());
                    oSub.HUnitID = ClsPub.isLong(ods1.Tables[0].Rows[i]["FUnitID"].ToString());
                    oSub.HQuantity = ClsPub.isDoule(ods1.Tables[0].Rows[i]["FQuantity"].ToString());
                    oSub.HTaxPrice = ClsPub.isDoule(ods1.Tables[0].Rows[i]["FTaxPrice"].ToString());
                    oSub.HAccountID = ClsPub.isLong(ods1.Tables[0].Rows[i]["FAccountID"].ToString());
                    oSub.HReceiveCyID = ClsPub.isLong(ods1.Tables[0].Rows[i]["FReceiveCyID"].ToString());
                    oSub.HReceiveCyName = ClsPub.isStrNull(ods1.Tables[0].Rows[i]["FReceiveCyName"].ToString());
                    oSub.HReceiveExchangeRate = ClsPub.isDoule(ods1.Tables[0].Rows[i]["FReceiveExchangeRate"].ToString());
                    oSub.HReceiveAmount = ClsPub.isDoule(ods1.Tables[0].Rows[i]["FReceiveAmount"].ToString());
                    oSub.HReceiveAmountFor = ClsPub.isDoule(ods1.Tables[0].Rows[i]["FReceiveAmountFor"].ToString());
                    oSub.HSettleCyID = ClsPub.isLong(ods1.Tables[0].Rows[i]["FSettleCyID"].ToString());
                    oSub.HSettleCyName = ClsPub.isStrNull(ods1.Tables[0].Rows[i]["FSettleCyName"].ToString());
                    oSub.HSettleExchangeRate = ClsPub.isDoule(ods1.Tables[0].Rows[i]["FSettleExchangeRate"].ToString());
                    oSub.HSettleQuantity = ClsPub.isDoule(ods1.Tables[0].Rows[i]["FSettleQuantity"].ToString());
                    oSub.HSettleAmount = ClsPub.isDoule(ods1.Tables[0].Rows[i]["FSettleAmount"].ToString());
                    oSub.HSettleAmountFor = ClsPub.isDoule(ods1.Tables[0].Rows[i]["FSettleAmountFor"].ToString());
                    oSub.HDiscount = ClsPub.isDoule(ods1.Tables[0].Rows[i]["FDiscount"].ToString());
                    oSub.HDiscountFor = ClsPub.isDoule(ods1.Tables[0].Rows[i]["FDiscountFor"].ToString());
                    // Rows are added in the order the query returned them. The query has no ORDER
                    // BY.
                    DetailColl.Add(oSub);
                }
                sReturn = "显示单据成功！";
                return true;
            }
            catch (Exception ex)
            {
                // Read errors are rethrown after the message is stored, so callers see both.
                sReturn = ex.Message; throw ex;
            }
        }
        #endregion
    }
}
