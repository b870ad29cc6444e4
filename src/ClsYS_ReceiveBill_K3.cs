/*
 * Reads and writes one receipt bill held in two tables: a header row in t_RP_NewReceiveBill and
 * detail rows in t_rp_ARBillOfSH, linked by FBillID. The header lives in omodel and the details in
 * DetailColl. AddBill and ModifyBill write both to the database, and ShowBill reads a bill back
 * into them. Every statement is built as SQL text and sent through the inherited oK3Cn connection.
 * Writes run inside BeginTran/Commit, and RollBack is called if any statement fails.
 */
namespace DAL
{
    using DBUtility;
    using Model;
    using Pub_Class;
    using SQLHelper;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Windows.Forms;

    /// <summary>
    /// Bill class bound to the receipt tables. Callers fill omodel and DetailColl before AddBill or
    /// ModifyBill, and read them after ShowBill.
    /// </summary>
    public class ClsYS_ReceiveBill_K3 : ClsXt_BaseBill
    {
        /// <summary>
        /// Detail lines of the current bill. AddBill and ModifyBill insert one t_rp_ARBillOfSH row
        /// per item, in list order. ShowBill clears the list and refills it from the database.
        /// </summary>
        public List<ClsYS_ReceiveBillSub_K3> DetailColl = new List<ClsYS_ReceiveBillSub_K3>();
        /// <summary>
        /// Header of the current bill. Its fields go into the header INSERT column by column.
        /// ShowBill overwrites them, and AddBill sets HInterID to the newly allocated key.
        /// </summary>
        public ClsYS_ReceiveBillMain_K3 omodel = new ClsYS_ReceiveBillMain_K3();

        /// <summary>
        /// Sets the base-class table keys and bill type. MvarItemKey names the header table and
        /// MvarItemKeySub the detail table. The three extra sub keys are left empty. BillType is
        /// written as FClassTypeID and also filters the duplicate-number query.
        /// </summary>
        public ClsYS_ReceiveBill_K3()
        {
            this.MvarItemKeySub = "t_rp_ARBillOfSH";
            this.MvarItemKeySub2 = "";
            this.MvarItemKeySub3 = "";
            this.MvarItemKeySub4 = "";
            this.MvarItemKey = "t_RP_NewReceiveBill";
            this.MvarReportTitle = "KD收款单";
            this.BillType = "1000005";
        }

        /// <summary>
        /// The finalizer only drops the reference to the detail list.
        /// </summary>
        ~ClsYS_ReceiveBill_K3()
        {
            this.DetailColl = null;
        }

        /// <summary>
        /// Makes text fit inside a quoted SQL literal by doubling each single quote, so a'b becomes
        /// a''b and stays within its quotes. Null becomes an empty string, so a missing text field
        /// is stored as '' and never as NULL.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// Reports whether another header of this bill type already uses sBillNo. It returns true
        /// and sets sReturn when any row matches. A false result covers two cases: the number is
        /// unused, or the query threw and sReturn holds the exception message. Callers therefore
        /// need to check sReturn as well.
        /// </summary>
        public bool IsExistBillNo(ref string sReturn, string sBillNo, ClsPub.Enum_BillStatus oBillStatus, long lngBillKey)
        {
            try
            {
                string sSql = "";
                // A new bill has no row of its own yet, so any match is a duplicate.
                if (oBillStatus == ClsPub.Enum_BillStatus.BillStatus_AddNew)
                {
                    sSql = "Select FBillID from t_RP_NewReceiveBill where FClassTypeID='" + this.BillType + "' and FNumber ='" + SqlText(sBillNo) + "'";
                }
                else
                {
                    // An existing bill leaves out its own key. For example, editing bill 42 and
                    // keeping its number matches only rows with FBillID other than 42, so an
                    // unchanged number is not reported as a duplicate.
                    sSql = "Select FBillID from t_RP_NewReceiveBill where FClassTypeID='" + this.BillType + "' and FNumber ='" + SqlText(sBillNo) + "' and FBillID<>" + lngBillKey.ToString();
                }
                // Only the row count of the first result table is checked. The returned FBillID
                // values are not used.
                DataSet ods = this.oK3Cn.RunProcReturn(sSql, "t_RP_NewReceiveBill");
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
            catch (Exception exception)
            {
                sReturn = exception.Message;
                return false;
            }
        }

        /// <summary>
        /// Removes the header row for the key. It starts no transaction of its own, so on its own
        /// it commits immediately unless the caller has opened one.
        /// </summary>
        public void DeleteBillMain(long lngBillKey)
        {
            this.oK3Cn.RunProc("Delete From t_RP_NewReceiveBill where FBillID=" + lngBillKey.ToString());
        }

        /// <summary>
        /// Removes every detail row for the key. Like DeleteBillMain, it relies on the caller for
        /// any transaction.
        /// </summary>
        public void DeleteBillSub(long lngBillKey)
        {
            this.oK3Cn.RunProc("Delete From t_rp_ARBillOfSH where FBillID=" + lngBillKey.ToString());
        }

        /// <summary>
        /// Deletes detail rows first and then the header, in one transaction, so a failure leaves
        /// both in place. Failures are not rethrown: the method rolls back, puts the message in
        /// sReturn and returns false.
        /// </summary>
        public bool DeleteBill(long lngBillKey, ref string sReturn)
        {
            try
            {
                this.oK3Cn.BeginTran();
                this.DeleteBillSub(lngBillKey);
                this.DeleteBillMain(lngBillKey);
                // The success message is set before Commit. If Commit throws, the catch block
                // replaces it with the exception message.
                sReturn = "删除单据成功！";
                this.oK3Cn.Commit();
                return true;
            }
            catch (Exception exception)
            {
                sReturn = exception.Message;
                this.oK3Cn.RollBack();
                return false;
            }
        }

        /// <summary>
        /// Replaces a bill in full rather than updating columns. It deletes the header and details
        /// under lngBillKey, inserts the header again with lngBillKey as FBillID, then inserts one
        /// detail row per DetailColl item. All of this happens in one transaction. Unlike
        /// DeleteBill, an error is rethrown after rollback, and sReturn is also set.
        /// </summary>
        public override bool ModifyBill(long lngBillKey, ref string sReturn)
        {
            try
            {
                this.oK3Cn.BeginTran();
                this.DeleteBillMain(lngBillKey);
                this.DeleteBillSub(lngBillKey);
                // Numeric fields are written with ToString and dates with ToShortDateString, so
                // the SQL text follows the current culture's number and date formats. Text fields
                // go through SqlText. FBillType, FPre and FRP always get the literal values 1000,
                // 0 and 1.
                this.oK3Cn.RunProc("Insert Into t_RP_NewReceiveBill (FBillID,FNumber,FBillType,FPre,FRP,FClassTypeID,FDate,FFincDate,FItemClassID,FRPBank_Pay,FBankAcct_Pay,faccountid,FRPBank,FBankAcct,FCurrencyID,FExchangeRate,FReceiveCyID,FAmount,FAmountFor,FReceiveAmount,FReceiveAmountFor,FDiscountAmount,FDiscountAmountFor,FContractID,FContractNo,FCustomer,FDepartment,FEmployee,FExplanation)  values(" + lngBillKey.ToString() + ",'" + SqlText(this.omodel.HBillNo) + "',1000,0,1," + this.BillType + ",'" + this.omodel.HDate.ToShortDateString() + "','" + this.omodel.HFincDate.ToShortDateString() + "'," + this.omodel.HItemClassID.ToString() + ",'" + SqlText(this.omodel.HRPBank_Pay) + "','" + SqlText(this.omodel.HBankAcct_Pay) + "'," + this.omodel.HAccountid.ToString() + ",'" + SqlText(this.omodel.HRPBank) + "','" + SqlText(this.omodel.HBankAcct) + "'," + this.omodel.HCurrencyID.ToString() + "," + this.omodel.HExchangeRate.ToString() + "," + this.omodel.HReceiveCyID.ToString() + ", " + this.omodel.HAmount.ToString() + "," + this.omodel.HAmountFor.ToString() + "," + this.omodel.HReceiveAmount.ToString() + "," + this.omodel.HReceiveAmountFor.ToString() + "," + this.omodel.HDiscountAmount.ToString() + ", " + this.omodel.HDiscountAmountFor.ToString() + "," + this.omodel.HContractID.ToString() + ",'" + SqlText(this.omodel.HContractNo) + "'," + this.omodel.HCustomer.ToString() + "," + this.omodel.HDepartment.ToString() + ", " + this.omodel.HEmployee.ToString() + ",'" + SqlText(this.omodel.HExplanation) + "') ");
                // With an empty DetailColl, only the header is written.
                foreach (ClsYS_ReceiveBillSub_K3 oSub in this.DetailColl)
                {
                    this.oK3Cn.RunProc("Insert into t_rp_ARBillOfSH  (FBillID,FContractNo,FItemID,FAuxPropID,funitid,FQuantity,FTaxPrice,FAccountID,FReceiveCyID,FReceiveCyName,FReceiveExchangeRate,FReceiveAmount,FReceiveAmountFor,FSettleCyID,FSettleCyName,FSettleExchangeRate,FSettleQuantity,FSettleAmount,FSettleAmountFor,FDiscount,FDiscountFor) values(" + this.omodel.HInterID.ToString() + ",'" + SqlText(oSub.HContractNo) + "', " + oSub.HMaterID.ToString() + "," + oSub.HPropertyID.ToString() + "," + oSub.HUnitID.ToString() + "," + oSub.HQuantity.ToString() + "," + oSub.HTaxPrice.ToString() + ", " + oSub.HAccountID.ToString() + "," + oSub.HReceiveCyID.ToString() + ",'" + SqlText(oSub.HReceiveCyName) + "'," + oSub.HReceiveExchangeRate.ToString() + "," + oSub.HReceiveAmount.ToString() + ", " + oSub.HReceiveAmountFor.ToString() + "," + oSub.HSettleCyID.ToString() + ",'" + SqlText(oSub.HSettleCyName) + "'," + oSub.HSettleExchangeRate.ToString() + "," + oSub.HSettleQuantity.ToString() + ", " + oSub.HSettleAmount.ToString() + "," + oSub.HSettleAmountFor.ToString() + "," + oSub.HDiscount.ToString() + "," + oSub.HDiscountFor.ToString() + ") ");
                }
                sReturn = "修改单据成功！";
                this.oK3Cn.Commit();
                return true;
            }
            catch (Exception exception)
            {
                sReturn = exception.Message;
                this.oK3Cn.RollBack();
                throw exception;
            }
        }

        /// <summary>
        /// Allocates a new bill key, then inserts the header and its details in one transaction
        /// under that key. On failure it rolls back, sets sReturn and rethrows, so callers must
        /// catch the exception as well as read sReturn.
        /// </summary>
        public override bool AddBill(ref string sReturn)
        {
            try
            {
                // The key comes from the GetICMaxNum procedure's output parameter. ltrim returns
                // it as text in a one-cell result. This call runs before BeginTran, so it is not
                // part of the transaction.
                DataSet ods = this.oK3Cn.RunProcReturn("declare @InterID int set @InterID=0 exec GetICMaxNum 't_RP_NewReceiveBill', @InterID output, 1, 16394 select ltrim(@InterID)", "GetICMaxNum");
                // Storing the key in omodel lets the detail inserts and the caller reuse it. The
                // caller can pass it to ShowBill or ModifyBill later.
                this.omodel.HInterID = ClsPub.isLong(ods.Tables[0].Rows[0][0]);
                this.oK3Cn.BeginTran();
                // The header row takes HInterID as FBillID. Every detail row below uses the same
                // value, which is what ShowBill later joins on.
                this.oK3Cn.RunProc("Insert Into t_RP_NewReceiveBill (FBillID,FNumber,FBillType,FPre,FRP,FClassTypeID,FDate,FFincDate,FItemClassID,FRPBank_Pay,FBankAcct_Pay,faccountid,FRPBank,FBankAcct,FCurrencyID,FExchangeRate,FReceiveCyID,FAmount,FAmountFor,FReceiveAmount,FReceiveAmountFor,FDiscountAmount,FDiscountAmountFor,FContractID,FContractNo,FCustomer,FDepartment,FEmployee,FExplanation)  values(" + this.omodel.HInterID.ToString() + ",'" + SqlText(this.omodel.HBillNo) + "',1000,0,1," + this.BillType + ",'" + this.omodel.HDate.ToShortDateString() + "','" + this.omodel.HFincDate.ToShortDateString() + "'," + this.omodel.HItemClassID.ToString() + ",'" + SqlText(this.omodel.HRPBank_Pay) + "','" + SqlText(this.omodel.HBankAcct_Pay) + "'," + this.omodel.HAccountid.ToString() + ",'" + SqlText(this.omodel.HRPBank) + "','" + SqlText(this.omodel.HBankAcct) + "'," + this.omodel.HCurrencyID.ToString() + "," + this.omodel.HExchangeRate.ToString() + "," + this.omodel.HReceiveCyID.ToString() + ", " + this.omodel.HAmount.ToString() + "," + this.omodel.HAmountFor.ToString() + "," + this.omodel.HReceiveAmount.ToString() + "," + this.omodel.HReceiveAmountFor.ToString() + "," + this.omodel.HDiscountAmount.ToString() + ", " + this.omodel.HDiscountAmountFor.ToString() + "," + this.omodel.HContractID.ToString() + ",'" + SqlText(this.omodel.HContractNo) + "'," + this.omodel.HCustomer.ToString() + "," + this.omodel.HDepartment.ToString() + ", " + this.omodel.HEmployee.ToString() + ",'" + SqlText(this.omodel.HExplanation) + "') ");
                foreach (ClsYS_ReceiveBillSub_K3 oSub in this.DetailColl)
                {
                    this.oK3Cn.RunProc("Insert into t_rp_ARBillOfSH  (FBillID,FContractNo,FItemID,FAuxPropID,funitid,FQuantity,FTaxPrice,FAccountID,FReceiveCyID,FReceiveCyName,FReceiveExchangeRate,FReceiveAmount,FReceiveAmountFor,FSettleCyID,FSettleCyName,FSettleExchangeRate,FSettleQuantity,FSettleAmount,FSettleAmountFor,FDiscount,FDiscountFor) values(" + this.omodel.HInterID.ToString() + ",'" + SqlText(oSub.HContractNo) + "', " + oSub.HMaterID.ToString() + "," + oSub.HPropertyID.ToString() + "," + oSub.HUnitID.ToString() + "," + oSub.HQuantity.ToString() + "," + oSub.HTaxPrice.ToString() + ", " + oSub.HAccountID.ToString() + "," + oSub.HReceiveCyID.ToString() + ",'" + SqlText(oSub.HReceiveCyName) + "'," + oSub.HReceiveExchangeRate.ToString() + "," + oSub.HReceiveAmount.ToString() + ", " + oSub.HReceiveAmountFor.ToString() + "," + oSub.HSettleCyID.ToString() + ",'" + SqlText(oSub.HSettleCyName) + "'," + oSub.HSettleExchangeRate.ToString() + "," + oSub.HSettleQuantity.ToString() + ", " + oSub.HSettleAmount.ToString() + "," + oSub.HSettleAmountFor.ToString() + "," + oSub.HDiscount.ToString() + "," + oSub.HDiscountFor.ToString() + ") ");
                }
                sReturn = "新增单据成功！";
                this.oK3Cn.Commit();
                return true;
            }
            catch (Exception exception)
            {
                sReturn = exception.Message;
                this.oK3Cn.RollBack();
                throw exception;
            }
        }

        /// <summary>
        /// Loads the header for lngBillKey into omodel, then replaces DetailColl with that bill's
        /// detail rows. A missing header returns false with a message and leaves omodel and
        /// DetailColl untouched. Read errors set sReturn and are rethrown.
        /// </summary>
        public override bool ShowBill(long lngBillKey, ref string sReturn)
        {
            try
            {
                DataSet ods = this.oK3Cn.RunProcReturn("Select * from t_RP_NewReceiveBill Where FBillID=" + lngBillKey.ToString(), "t_RP_NewReceiveBill");
                if (ods.Tables[0].Rows.Count == 0)
                {
                    sReturn = "单据未找到！";
                    return false;
                }
                this.omodel.HInterID = ClsPub.isLong(ods.Tables[0].Rows[0]["FBillID"]);
                this.omodel.HBillNo = ods.Tables[0].Rows[0]["FNumber"].ToString().Trim();
                // FDate is parsed from trimmed text with Convert.ToDateTime, whereas the other
                // columns use the ClsPub helpers. An empty or unparsable FDate therefore throws,
                // and the catch block rethrows it.
                this.omodel.HDate = Convert.ToDateTime(ods.Tables[0].Rows[0]["FDate"].ToString().Trim());
                this.omodel.HFincDate = ClsPub.isDate(ods.Tables[0].Rows[0]["FFincDate"]);
                this.omodel.HItemClassID = ClsPub.isLong(ods.Tables[0].Rows[0]["FItemClassID"]);
                this.omodel.HRPBank_Pay = ClsPub.isStrNull(ods.Tables[0].Rows[0]["FRPBank_Pay"]);
                this.omodel.HBankAcct_Pay = ClsPub.isStrNull(ods.Tables[0].Rows[0]["FBankAcct_Pay"]);
                this.omodel.HAccountid = ClsPub.isLong(ods.Tables[0].Rows[0]["Faccountid"]);
                this.omodel.HRPBank = ClsPub.isStrNull(ods.Tables[0].Rows[0]["FRPBank"]);
                this.omodel.HBankAcct = ClsPub.isStrNull(ods.Tables[0].Rows[0]["FBankAcct"]);
                this.omodel.HCurrencyID = ClsPub.isLong(ods.Tables[0].Rows[0]["FCurrencyID"]);
                this.omodel.HExchangeRate = ClsPub.isDoule(ods.Tables[0].Rows[0]["FExchangeRate"]);
                this.omodel.HReceiveCyID = ClsPub.isLong(ods.Tables[0].Rows[0]["FReceiveCyID"]);
                this.omodel.HAmount = ClsPub.isDoule(ods.Tables[0].Rows[0]["FAmount"]);
                this.omodel.HAmountFor = ClsPub.isDoule(ods.Tables[0].Rows[0]["FAmountFor"]);
                this.omodel.HReceiveAmount = ClsPub.isDoule(ods.Tables[0].Rows[0]["FReceiveAmount"]);
                this.omodel.HReceiveAmountFor = ClsPub.isDoule(ods.Tables[0].Rows[0]["FReceiveAmountFor"]);
                this.omodel.HDiscountAmount = ClsPub.isDoule(ods.Tables[0].Rows[0]["FDiscountAmount"]);
                this.omodel.HDiscountAmountFor = ClsPub.isDoule(ods.Tables[0].Rows[0]["FDiscountAmountFor"]);
                this.omodel.HContractID = ClsPub.isLong(ods.Tables[0].Rows[0]["FContractID"]);
                this.omodel.HContractNo = ClsPub.isStrNull(ods.Tables[0].Rows[0]["FContractNo"]);
                this.omodel.HCustomer = ClsPub.isLong(ods.Tables[0].Rows[0]["FCustomer"]);
                this.omodel.HDepartment = ClsPub.isLong(ods.Tables[0].Rows[0]["FDepartment"]);
                this.omodel.HEmployee = ClsPub.isLong(ods.Tables[0].Rows[0]["FEmployee"]);
                this.omodel.HExplanation = ClsPub.isStrNull(ods.Tables[0].Rows[0]["FExplanation"]);
                // Details are selected by the same key as the header. A header with no details
                // still loads, and DetailColl ends up empty.
                DataSet odsSub = this.oK3Cn.RunProcReturn("Select * from t_rp_ARBillOfSH Where FBillID=" + lngBillKey.ToString(), "t_rp_ARBillOfSH");
                // Clearing first keeps rows from a previously shown bill out of the list. The
                // clear happens only after the header has loaded.
                this.DetailColl.Clear();
                for (int i = 0; i < odsSub.Tables[0].Rows.Count; i++)
                {
                    ClsYS_ReceiveBillSub_K3 item = new ClsYS_ReceiveBillSub_K3();
                    // Detail values are converted to strings before the ClsPub helpers. A DBNull
                    // column therefore reaches them as an empty string rather than a DBNull value.
                    item.HInterID = ClsPub.isLong(odsSub.Tables[0].Rows[i]["FBillID"].ToString());
                    // FEntryID is read back into HEntryID, but the insert statements above do not
                    // write this column.
                    item.HEntryID = ClsPub.isLong(odsSub.Tables[0].Rows[i]["FEntryID"].ToString());
                    item.HContractNo = ClsPub.isStrNull(odsSub.Tables[0].Rows[i]["FContractNo"].ToString());
                    item.HMaterID = ClsPub.isLong(odsSub.Tables[0].Rows[i]["FItemID"].ToString());
                    item.HPropertyID = ClsPub.isLong(odsSub.Tables[0].Rows[i]["FAuxPropID"].ToString());
                    item.HUnitID = ClsPub.isLong(odsSub.Tables[0].Rows[i]["FUnitID"].ToString());
                    item.HQuantity = ClsPub.isDoule(odsSub.Tables[0].Rows[i]["FQuantity"].ToString());
                    item.HTaxPrice = ClsPub.isDoule(odsSub.Tables[0].Rows[i]["FTaxPrice"].ToString());
                    item.HAccountID = ClsPub.isLong(odsSub.Tables[0].Rows[i]["FAccountID"].ToString());
                    item.HReceiveCyID = ClsPub.isLong(odsSub.Tables[0].Rows[i]["FReceiveCyID"].ToString());
                    item.HReceiveCyName = ClsPub.isStrNull(odsSub.Tables[0].Rows[i]["FReceiveCyName"].ToString());
                    item.HReceiveExchangeRate = ClsPub.isDoule(odsSub.Tables[0].Rows[i]["FReceiveExchangeRate"].ToString());
                    item.HReceiveAmount = ClsPub.isDoule(odsSub.Tables[0].Rows[i]["FReceiveAmount"].ToString());
                    item.HReceiveAmountFor = ClsPub.isDoule(odsSub.Tables[0].Rows[i]["FReceiveAmountFor"].ToString());
                    item.HSettleCyID = ClsPub.isLong(odsSub.Tables[0].Rows[i]["FSettleCyID"].ToString());
                    item.HSettleCyName = ClsPub.isStrNull(odsSub.Tables[0].Rows[i]["FSettleCyName"].ToString());
                    item.HSettleExchangeRate = ClsPub.isDoule(odsSub.Tables[0].Rows[i]["FSettleExchangeRate"].ToString());
                    item.HSettleQuantity = ClsPub.isDoule(odsSub.Tables[0].Rows[i]["FSettleQuantity"].ToString());
                    item.HSettleAmount = ClsPub.isDoule(odsSub.Tables[0].Rows[i]["FSettleAmount"].ToString());
                    item.HSettleAmountFor = ClsPub.isDoule(odsSub.Tables[0].Rows[i]["FSettleAmountFor"].ToString());
                    item.HDiscount = ClsPub.isDoule(odsSub.Tables[0].Rows[i]["FDiscount"].ToString());
                    item.HDiscountFor = ClsPub.isDoule(odsSub.Tables[0].Rows[i]["FDiscountFor"].ToString());
                    // Items are added in the order the query returns the rows. No ORDER BY is
                    // given, so the order is whatever the database yields.
                    this.DetailColl.Add(item);
                }
                sReturn = "显示单据成功！";
                return true;
            }
            catch (Exception exception)
            {
                // The message is kept for callers that read sReturn, and the exception still
                // propagates to the caller.
                sReturn = exception.Message;
                throw exception;
            }
        }
    }
}
