/*
 * Stores, loads and deletes a payment bill whose header row lives in t_RP_NewReceiveBill and whose
 * lines live in t_rp_ARBillOfSH, using the inherited oK3Cn connection. The class keeps one header
 * in omodel and its lines in DetailColl. AddBill and ModifyBill read both as input and write them
 * as SQL text inside a transaction. ShowBill works the other way, filling both from the database
 * for a given FBillID. IsExistBillNo and DeleteBill stand apart from that state and work only from
 * their arguments.
 */
using System;
using System.Collections.Generic;
using System.Data;
using SQLHelper;
using Pub_Class;
using Model;
namespace DAL
{
    public class ClsYF_PayMentBill_K3 : DBUtility.ClsXt_BaseBill
    {
        /// <summary>
        /// Header of the bill being saved or shown. AddBill writes the new FBillID into HInterID,
        /// ModifyBill and AddBill use HInterID as the key of every detail row, and ShowBill
        /// overwrites every mapped field.
        /// </summary>
        public Model.ClsYF_PayMentBillMain_K3 omodel = new ClsYF_PayMentBillMain_K3();
        /// <summary>
        /// Lines of the bill, one entry per t_rp_ARBillOfSH row. AddBill and ModifyBill insert them
        /// in list order, and ShowBill clears and refills the list.
        /// </summary>
        public List<Model.ClsYF_PayMentBillSub_K3> DetailColl = new List<ClsYF_PayMentBillSub_K3>();
        public ClsYF_PayMentBill_K3()
        {
            // These table names and BillType are set here for the base class. The SQL in this
            // class names the same tables directly rather than reading these fields back.
            MvarItemKeySub = "t_rp_ARBillOfSH";
            MvarItemKeySub2 = "";
            MvarItemKeySub3 = "";
            MvarItemKeySub4 = "";
            MvarItemKey = "t_RP_NewReceiveBill";
            MvarReportTitle = "KD付款单";
            // BillType is spliced into SQL as FClassTypeID: quoted in IsExistBillNo, bare in the
            // inserts. It must therefore stay a numeric string.
            BillType = "1000016";
        }
        ~ClsYF_PayMentBill_K3()
        {
            DetailColl = null;
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlText(string sValue)
        {
            // Doubles each single quote so the value can sit inside a '...' SQL literal; for
            // example a'b becomes a''b. Null returns null, and concatenating null into the
            // statement adds nothing, so the literal becomes ''.
            return sValue == null ? null : sValue.Replace("'", "''");
        }

        #region 特有方法
        /// <summary>
        /// 判断单号是否重复
        /// </summary>
        /// <returns></returns>
        public Boolean IsExistBillNo(ref string sReturn, string sBillNo, ClsPub.Enum_BillStatus oBillStatus, long lngBillKey)
        {
            try
            {
                string sSql;
                // For a new bill, any row with this number counts as a duplicate. When editing,
                // the row whose FBillID equals lngBillKey is left out of the check.
                if (oBillStatus == ClsPub.Enum_BillStatus.BillStatus_AddNew)
                {
                    // Both the number and BillType are matched, so the same FNumber under a
                    // different FClassTypeID does not count as a duplicate.
                    sSql = "Select FBillID from t_RP_NewReceiveBill where FClassTypeID='" + BillType + "' and FNumber ='" + SqlText(sBillNo) + "'";
                }
                else
                {

                    sSql = "Select FBillID from t_RP_NewReceiveBill where FClassTypeID='" + BillType + "' and FNumber ='" + SqlText(sBillNo) + "' and FBillID<>" + lngBillKey.ToString();
                }
                // Any returned row means a duplicate. The result depends only on the row count,
                // not on which FBillID was found.
                DataSet oDstemp = oK3Cn.RunProcReturn(sSql, "t_RP_NewReceiveBill");
                if (oDstemp.Tables[0].Rows.Count > 0)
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
                // An exception also returns false, so false alone does not mean the number is
                // free. sReturn then holds the exception message instead of 单号未重复.
                sReturn = ex.Message;
                return false;
            }
        }
        /// <summary>
        /// 删除单据明细
        /// </summary>
        /// <param name="lngBillKey"></param>
        public void DeleteBillSub(long lngBillKey)
        {
            // Removes every line of the bill in one statement. It runs inside whatever transaction
            // the caller has opened on oK3Cn.
            oK3Cn.RunProc("Delete From t_rp_ARBillOfSH where FBillID=" + lngBillKey.ToString() + "");
        }
        /// <summary>
        /// 删除单据主表
        /// </summary>
        /// <param name="lngBillKey"></param>
        public void DeleteBillMain(long lngBillKey)
        {
            // Removes the header row only. DeleteBill and ModifyBill call this together with
            // DeleteBillSub so header and lines go together.
            oK3Cn.RunProc("Delete From t_RP_NewReceiveBill where FBillID=" + lngBillKey.ToString() + "");
        }
        /// <summary>
        /// 删除单据
        /// </summary>
        /// <param name="lngBillKey"></param>
        /// <param name="sReturn"></param>
        /// <returns></returns>
        public Boolean DeleteBill(long lngBillKey, ref string sReturn)
        {
            try
            {
                // Both deletes share one transaction. A failure in either rolls back both, and the
                // method returns false with the message instead of throwing.
                oK3Cn.BeginTran();
                //删除明细表
                DeleteBillSub(lngBillKey);
                // Lines are deleted before the header here. ModifyBill uses the opposite order
                // within its own transaction.
                DeleteBillMain(lngBillKey);
                // Success is reported even when no row matched lngBillKey, because the deletes do
                // not check affected row counts.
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
        #endregion

        #region 重载方法
        /// <summary>
        /// 修改单据
        /// </summary>
        /// <param name="lngBillKey"></param>
        /// <param name="sReturn"></param>
        /// <returns></returns>
        public override Boolean ModifyBill(long lngBillKey, ref string sReturn)
        {
            try
            {

                // Editing is done by deleting the stored header and lines and inserting them again
                // from omodel and DetailColl, all in one transaction. A failure at any step
                // restores the old bill.
                oK3Cn.BeginTran();
                DeleteBillMain(lngBillKey);
                DeleteBillSub(lngBillKey);
                //插入新单据
                oK3Cn.RunProc("Insert Into t_RP_NewReceiveBill (FBillID,FNumber,FBillType,FPre,FRP,FClassTypeID,FDate,FFincDate,FItemClassID,FRPBank_Pay,FBankAcct_Pay,faccountid,FRPBank,FBankAcct,FCurrencyID,FExchangeRate,FReceiveCyID,FAmount,FAmountFor,FReceiveAmount,FReceiveAmountFor,FDiscountAmount,FDiscountAmountFor,FContractID,FContractNo,FCustomer,FDepartment,FEmployee,FExplanation)  values(" + lngBillKey.ToString() + ",'" + SqlText(omodel.HBillNo) + "',998,0,0," + BillType + ",'" + omodel.HDate.ToShortDateString() + "','" + omodel.HFincDate.ToShortDateString() + "'," + omodel.HItemClassID.ToString() + ",'" + SqlText(omodel.HRPBank_Pay) + "','" + SqlText(omodel.HBankAcct_Pay) + "'," + omodel.HAccountid.ToString() + ",'" + SqlText(omodel.HRPBank) + "','" + SqlText(omodel.HBankAcct) + "'," + omodel.HCurrencyID.ToString() + "," + omodel.HExchangeRate.ToString() + "," + omodel.HReceiveCyID.ToString() + ", " + omodel.HAmount.ToString() + "," + omodel.HAmountFor.ToString() + "," + omodel.HReceiveAmount.ToString() + "," + omodel.HReceiveAmountFor + "," + omodel.HDiscountAmount.ToString() + ", " + omodel.HDiscountAmountFor.ToString() + "," + omodel.HContractID.ToString() + ",'" + SqlText(omodel.HContractNo) + "'," + omodel.HCustomer.ToString() + "," + omodel.HDepartment.ToString() + ", " + omodel.HEmployee.ToString() + ",'" + SqlText(omodel.HExplanation) + "') ");
                // Each line is inserted with FBillID taken from omodel.HInterID, not lngBillKey.
                // The lines attach to the rewritten header only when the two hold the same value,
                // as they do after ShowBill loaded this key.
                foreach (ClsYF_PayMentBillSub_K3 oModel in DetailColl)
                {
                    // FEntryID is not in the column list, so its value comes from the table's own
                    // definition rather than from HEntryID.
                    oK3Cn.RunProc("Insert into t_rp_ARBillOfSH  (FBillID,FContractNo,FItemID,FAuxPropID,funitid,FQuantity,FTaxPrice,FAccountID,FReceiveCyID,FReceiveCyName,FReceiveExchangeRate,FReceiveAmount,FReceiveAmountFor,FSettleCyID,FSettleCyName,FSettleExchangeRate,FSettleQuantity,FSettleAmount,FSettleAmountFor,FDiscount,FDiscountFor) values(" + omodel.HInterID.ToString() + ",'" + SqlText(oModel.HContractNo) + "', " + oModel.HMaterID.ToString() + "," + oModel.HPropertyID.ToString() + "," + oModel.HUnitID.ToString() + "," + oModel.HQuantity.ToString() + "," + oModel.HTaxPrice.ToString() + ", " + oModel.HAccountID.ToString() + "," + oModel.HReceiveCyID.ToString() + ",'" + SqlText(oModel.HReceiveCyName) + "'," + oModel.HReceiveExchangeRate.ToString() + "," + oModel.HReceiveAmount.ToString() + ", " + oModel.HReceiveAmountFor.ToString() + "," + oModel.HSettleCyID.ToString() + ",'" + SqlText(oModel.HSettleCyName) + "'," + oModel.HSettleExchangeRate.ToString() + "," + oModel.HSettleQuantity.ToString() + ", " + oModel.HSettleAmount.ToString() + "," + oModel.HSettleAmountFor.ToString() + "," + oModel.HDiscount.ToString() + "," + oModel.HDiscountFor.ToString() + ") ");
                }
                sReturn = "修改单据成功！";
                oK3Cn.Commit();
                return true;
            }
            catch (Exception ex)
            {
                // The message is stored in sReturn before the rollback. The exception is then
                // rethrown, so unlike DeleteBill the caller sees an exception rather than a false
                // result.
                sReturn = ex.Message;
                oK3Cn.RollBack();
                throw ex;
            }
        }
        /// <summary>
        /// 新增单据
        /// </summary>
        /// <param name="sReturn"></param>
        /// <returns></returns>
        public override Boolean AddBill(ref string sReturn)
        {
            try
            {
                // Asks the GetICMaxNum procedure for the next FBillID of t_RP_NewReceiveBill
                // through an output parameter and selects it as text with ltrim. This call runs
                // before BeginTran, so it is not part of the transaction below.
                DataSet oDsnew = oK3Cn.RunProcReturn("declare @InterID int set @InterID=0 exec GetICMaxNum 't_RP_NewReceiveBill', @InterID output, 1, 16394 select ltrim(@InterID)", "GetICMaxNum");
                // The new key is kept in omodel.HInterID, where the detail inserts below read it
                // and where the caller can find it after a successful add.
                omodel.HInterID = ClsPub.isLong(oDsnew.Tables[0].Rows[0][0]);
                // The header and all lines are written in one transaction, so a failed line insert
                // also removes the header.
                oK3Cn.BeginTran();
                //插入新单据
                oK3Cn.RunProc("Insert Into t_RP_NewReceiveBill (FBillID,FNumber,FBillType,FPre,FRP,FClassTypeID,FDate,FFincDate,FItemClassID,FRPBank_Pay,FBankAcct_Pay,faccountid,FRPBank,FBankAcct,FCurrencyID,FExchangeRate,FReceiveCyID,FAmount,FAmountFor,FReceiveAmount,FReceiveAmountFor,FDiscountAmount,FDiscountAmountFor,FContractID,FContractNo,FCustomer,FDepartment,FEmployee,FExplanation)  values(" + omodel.HInterID.ToString() + ",'" + SqlText(omodel.HBillNo) + "',998,0,0," + BillType + ",'" + omodel.HDate.ToShortDateString() + "','" + omodel.HFincDate.ToShortDateString() + "'," + omodel.HItemClassID.ToString() + ",'" + SqlText(omodel.HRPBank_Pay) + "','" + SqlText(omodel.HBankAcct_Pay) + "'," + omodel.HAccountid.ToString() + ",'" + SqlText(omodel.HRPBank) + "','" + SqlText(omodel.HBankAcct) + "'," + omodel.HCurrencyID.ToString() + "," + omodel.HExchangeRate.ToString() + "," + omodel.HReceiveCyID.ToString() + ", " + omodel.HAmount.ToString() + "," + omodel.HAmountFor.ToString() + "," + omodel.HReceiveAmount.ToString() + "," + omodel.HReceiveAmountFor + "," + omodel.HDiscountAmount.ToString() + ", " + omodel.HDiscountAmountFor.ToString() + "," + omodel.HContractID.ToString() + ",'" + SqlText(omodel.HContractNo) + "'," + omodel.HCustomer.ToString() + "," + omodel.HDepartment.ToString() + ", " + omodel.HEmployee.ToString() + ",'" + SqlText(omodel.HExplanation) + "') ");
                // An empty DetailColl is allowed and leaves a header with no lines.
                foreach (ClsYF_PayMentBillSub_K3 oModel in DetailColl)
                {
                    oK3Cn.RunProc("Insert into t_rp_ARBillOfSH  (FBillID,FContractNo,FItemID,FAuxPropID,funitid,FQuantity,FTaxPrice,FAccountID,FReceiveCyID,FReceiveCyName,FReceiveExchangeRate,FReceiveAmount,FReceiveAmountFor,FSettleCyID,FSettleCyName,FSettleExchangeRate,FSettleQuantity,FSettleAmount,FSettleAmountFor,FDiscount,FDiscountFor) values(" + omodel.HInterID.ToString() + ",'" + SqlText(oModel.HContractNo) + "', " + oModel.HMaterID.ToString() + "," + oModel.HPropertyID.ToString() + "," + oModel.HUnitID.ToString() + "," + oModel.HQuantity.ToString() + "," + oModel.HTaxPrice.ToString() + ", " + oModel.HAccountID.ToString() + "," + oModel.HReceiveCyID.ToString() + ",'" + SqlText(oModel.HReceiveCyName) + "'," + oModel.HReceiveExchangeRate.ToString() + "," + oModel.HReceiveAmount.ToString() + ", " + oModel.HReceiveAmountFor.ToString() + "," + oModel.HSettleCyID.ToString() + ",'" + SqlText(oModel.HSettleCyName) + "'," + oModel.HSettleExchangeRate.ToString() + "," + oModel.HSettleQuantity.ToString() + ", " + oModel.HSettleAmount.ToString() + "," + oModel.HSettleAmountFor.ToString() + "," + oModel.HDiscount.ToString() + "," + oModel.HDiscountFor.ToString() + ") ");
                }
                sReturn = "新增单据成功！";
                oK3Cn.Commit();
                return true;
            }
            catch (Exception ex)
            {
                // On failure both inserts are rolled back and the exception is rethrown after
                // sReturn is set. omodel.HInterID still holds the number fetched above.
                sReturn = ex.Message;
                oK3Cn.RollBack();
                throw ex;
            }
        }
        /// <summary>
        /// 显示单据
        /// </summary>
        /// <param name="lngBillKey"></param>
        /// <param name="sReturn"></param>
        /// <returns></returns>
        public override Boolean ShowBill(long lngBillKey, ref string sReturn)
        {
            try
            {
                // Reads the header by FBillID. Only the first row is used.
                DataSet oDs = oK3Cn.RunProcReturn("Select * from t_RP_NewReceiveBill Where FBillID=" + lngBillKey.ToString() + "", "t_RP_NewReceiveBill");
                if (oDs.Tables[0].Rows.Count == 0)
                {
                    // When the key is not found, the method returns false before touching omodel
                    // or DetailColl, so they keep whatever they held before.
                    sReturn = "单据未找到！";
                    return false;
                }
                omodel.HInterID = ClsPub.isLong(oDs.Tables[0].Rows[0]["FBillID"]);
                omodel.HBillNo = oDs.Tables[0].Rows[0]["FNumber"].ToString().Trim();
                // FDate goes through Convert.ToDateTime on its trimmed text, so a null or empty
                // value throws. The catch below then rethrows that exception. FFincDate goes
                // through ClsPub.isDate instead.
                omodel.HDate = Convert.ToDateTime(oDs.Tables[0].Rows[0]["FDate"].ToString().Trim());
                omodel.HFincDate = ClsPub.isDate(oDs.Tables[0].Rows[0]["FFincDate"]);
                omodel.HItemClassID = ClsPub.isLong(oDs.Tables[0].Rows[0]["FItemClassID"]);
                omodel.HRPBank_Pay = ClsPub.isStrNull(oDs.Tables[0].Rows[0]["FRPBank_Pay"]);
                omodel.HBankAcct_Pay = ClsPub.isStrNull(oDs.Tables[0].Rows[0]["FBankAcct_Pay"]);
                // The column is read as Faccountid. DataRow column lookup by name ignores case, so
                // this matches the faccountid column that the inserts write.
                omodel.HAccountid = ClsPub.isLong(oDs.Tables[0].Rows[0]["Faccountid"]);
                omodel.HRPBank = ClsPub.isStrNull(oDs.Tables[0].Rows[0]["FRPBank"]);
                omodel.HBankAcct = ClsPub.isStrNull(oDs.Tables[0].Rows[0]["FBankAcct"]);
                omodel.HCurrencyID = ClsPub.isLong(oDs.Tables[0].Rows[0]["FCurrencyID"]);
                omodel.HExchangeRate = ClsPub.isDoule(oDs.Tables[0].Rows[0]["FExchangeRate"]);
                omodel.HReceiveCyID = ClsPub.isLong(oDs.Tables[0].Rows[0]["FReceiveCyID"]);
                omodel.HAmount = ClsPub.isDoule(oDs.Tables[0].Rows[0]["FAmount"]);
                omodel.HAmountFor = ClsPub.isDoule(oDs.Tables[0].Rows[0]["FAmountFor"]);
                omodel.HReceiveAmount = ClsPub.isDoule(oDs.Tables[0].Rows[0]["FReceiveAmount"]);
                omodel.HReceiveAmountFor = ClsPub.isDoule(oDs.Tables[0].Rows[0]["FReceiveAmountFor"]);
                omodel.HDiscountAmount = ClsPub.isDoule(oDs.Tables[0].Rows[0]["FDiscountAmount"]);
                omodel.HDiscountAmountFor = ClsPub.isDoule(oDs.Tables[0].Rows[0]["FDiscountAmountFor"]);
                omodel.HContractID = ClsPub.isLong(oDs.Tables[0].Rows[0]["FContractID"]);
                omodel.HContractNo = ClsPub.isStrNull(oDs.Tables[0].Rows[0]["FContractNo"]);
                omodel.HCustomer = ClsPub.isLong(oDs.Tables[0].Rows[0]["FCustomer"]);
                omodel.HDepartment = ClsPub.isLong(oDs.Tables[0].Rows[0]["FDepartment"]);
                omodel.HEmployee = ClsPub.isLong(oDs.Tables[0].Rows[0]["FEmployee"]);
                omodel.HExplanation = ClsPub.isStrNull(oDs.Tables[0].Rows[0]["FExplanation"]);
                // Lines are loaded only after the header has been filled. A failure here leaves
                // omodel holding the new bill while DetailColl still holds the old lines.
                DataSet oDs1 = oK3Cn.RunProcReturn("Select * from t_rp_ARBillOfSH Where FBillID=" + lngBillKey.ToString() + "", "t_rp_ARBillOfSH");
                // Clearing first makes DetailColl hold exactly this bill's lines; a bill with no
                // lines leaves it empty.
                DetailColl.Clear();
                for (int i = 0; i < oDs1.Tables[0].Rows.Count; i++)
                {
                    ClsYF_PayMentBillSub_K3 oModel = new ClsYF_PayMentBillSub_K3();
                    // Each detail value is turned into a string before conversion, so a DBNull
                    // reaches the ClsPub helpers as an empty string rather than as DBNull.
                    oModel.HInterID = ClsPub.isLong(oDs1.Tables[0].Rows[i]["FBillID"].ToString());
                    // HEntryID is read back here even though the inserts never write it, so its
                    // value is whatever the table assigned.
                    oModel.HEntryID = ClsPub.isLong(oDs1.Tables[0].Rows[i]["FEntryID"].ToString());
                    oModel.HContractNo = ClsPub.isStrNull(oDs1.Tables[0].Rows[i]["FContractNo"].ToString());
                    oModel.HMaterID = ClsPub.isLong(oDs1.Tables[0].Rows[i]["FItemID"].ToString());
                    oModel.HPropertyID = ClsPub.isLong(oDs1.Tables[0].Rows[i]["FAuxPropID"].ToString());
                    oModel.HUnitID = ClsPub.isLong(oDs1.Tables[0].Rows[i]["FUnitID"].ToString());
                    oModel.HQuantity = ClsPub.isDoule(oDs1.Tables[0].Rows[i]["FQuantity"].ToString());
                    oModel.HTaxPrice = ClsPub.isDoule(oDs1.Tables[0].Rows[i]["FTaxPrice"].ToString());
                    oModel.HAccountID = ClsPub.isLong(oDs1.Tables[0].Rows[i]["FAccountID"].ToString());
                    oModel.HReceiveCyID = ClsPub.isLong(oDs1.Tables[0].Rows[i]["FReceiveCyID"].ToString());
                    oModel.HReceiveCyName = ClsPub.isStrNull(oDs1.Tables[0].Rows[i]["FReceiveCyName"].ToString());
                    oModel.HReceiveExchangeRate = ClsPub.isDoule(oDs1.Tables[0].Rows[i]["FReceiveExchangeRate"].ToString());
                    oModel.HReceiveAmount = ClsPub.isDoule(oDs1.Tables[0].Rows[i]["FReceiveAmount"].ToString());
                    oModel.HReceiveAmountFor = ClsPub.isDoule(oDs1.Tables[0].Rows[i]["FReceiveAmountFor"].ToString());
                    oModel.HSettleCyID = ClsPub.isLong(oDs1.Tables[0].Rows[i]["FSettleCyID"].ToString());
                    oModel.HSettleCyName = ClsPub.isStrNull(oDs1.Tables[0].Rows[i]["FSettleCyName"].ToString());
                    oModel.HSettleExchangeRate = ClsPub.isDoule(oDs1.Tables[0].Rows[i]["FSettleExchangeRate"].ToString());
                    oModel.HSettleQuantity = ClsPub.isDoule(oDs1.Tables[0].Rows[i]["FSettleQuantity"].ToString());
                    oModel.HSettleAmount = ClsPub.isDoule(oDs1.Tables[0].Rows[i]["FSettleAmount"].ToString());
                    oModel.HSettleAmountFor = ClsPub.isDoule(oDs1.Tables[0].Rows[i]["FSettleAmountFor"].ToString());
                    oModel.HDiscount = ClsPub.isDoule(oDs1.Tables[0].Rows[i]["FDiscount"].ToString());
                    oModel.HDiscountFor = ClsPub.isDoule(oDs1.Tables[0].Rows[i]["FDiscountFor"].ToString());


                    // Lines are appended in the order the query returned them. The SELECT has no
                    // ORDER BY, so that order is not fixed by this code.
                    DetailColl.Add(oModel);
                }
                sReturn = "显示单据成功！";
                return true;
            }
            catch (Exception ex)
            {
                // As in AddBill and ModifyBill, sReturn gets the message and the exception is
                // rethrown. There is no transaction to roll back because this method only reads.
                sReturn = ex.Message;
                throw ex;
            }
        }
        #endregion
    }
}
