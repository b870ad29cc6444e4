/*
 * Loads, saves, deletes and checks a receivable refund bill. Each bill is one header row in
 * t_RP_NewReceiveBill and any number of detail rows in t_rp_ARBillOfSH, both reached through the
 * inherited oK3Cn connection. The header is held in omodel and the lines in DetailColl. ShowBill
 * fills both from the database, and AddBill and ModifyBill write both back, so callers must fill
 * these fields before saving. Writes run inside a transaction on oK3Cn that is committed on
 * success and rolled back on an exception. All SQL is built by string concatenation, with text
 * fields passed through SqlText, and messages come back through the ref string sReturn.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Windows.Forms;
using SQLHelper;
using Pub_Class;
using Pub_Control;
using Model;
using DBUtility;
namespace DAL
{
    public class ClsYS_ReceiveBackBill_K3 : ClsXt_BaseBill
    {
        /// <summary>
        /// Header state shared by every method: ShowBill overwrites its fields, AddBill sets
        /// HInterID to a newly fetched key, and both save methods read all of its fields into the
        /// header insert.
        /// </summary>
        public ClsYS_ReceiveBackBillMain_K3 omodel = new ClsYS_ReceiveBackBillMain_K3();
        /// <summary>
        /// Bill lines: ShowBill clears and refills this list, and AddBill and ModifyBill insert one
        /// detail row per entry. An empty list saves a header with no lines.
        /// </summary>
        public List<ClsYS_ReceiveBackBillSub_K3> DetailColl = new List<ClsYS_ReceiveBackBillSub_K3>();

        #region  构造和析构函数

        /// <summary>
        /// MvarItemKey names the header table and MvarItemKeySub the detail table. BillType is used
        /// both as the FClassTypeID filter in IsExistBillNo and as the FClassTypeID written into
        /// inserted header rows.
        /// </summary>
        public ClsYS_ReceiveBackBill_K3()
        {
            MvarItemKeySub = "t_rp_ARBillOfSH";
            MvarItemKeySub2 = "";
            MvarItemKeySub3 = "";
            MvarItemKeySub4 = "";
            MvarItemKey = "t_RP_NewReceiveBill";
            MvarReportTitle = "KD应收退款单";
            BillType = "1000015";
        }
        ~ClsYS_ReceiveBackBill_K3()
        {
            DetailColl = null;
        }

        #endregion #region  构造和析构函数

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal, for example
        /// it's becomes it''s. A null input returns null, which concatenation turns into an empty
        /// literal ''.
        /// </summary>
        private static string SqlText(string sValue)
        {
            return sValue == null ? null : sValue.Replace("'", "''");
        }

        /// <summary>
        /// 判断是否是存在的单号
        /// </summary>
        /// <param name="sReturn"></param>
        /// <param name="sBillNo"></param>
        /// <param name="bBillStatus"></param>
        /// <param name="lngBillKey"></param>
        /// <returns></returns>
        public bool IsExistBillNo(ref string sReturn, string sBillNo, ClsPub.Enum_BillStatus oBillStatus, long lngBillKey)
        {
            try
            {
                string sSql = "";
                // A new bill has no key yet, so any bill of this type with the same number is a
                // duplicate. An edited bill excludes its own FBillID: when bill 12 is saved again
                // with its unchanged number, its own row is ignored and no duplicate is reported.
                if (oBillStatus == ClsPub.Enum_BillStatus.BillStatus_AddNew)
                {
                    sSql = "Select FBillID from t_RP_NewReceiveBill where FClassTypeID='" + BillType + "' and FNumber ='" + SqlText(sBillNo) + "'";
                }
                else
                {
                    sSql = "Select FBillID from t_RP_NewReceiveBill where FClassTypeID='" + BillType + "' and FNumber ='" + SqlText(sBillNo) + "' and FBillID<>" + lngBillKey + "";
                }

                DataSet rsCheck = oK3Cn.RunProcReturn(sSql, "t_RP_NewReceiveBill");
                // A true result means the number is taken. False is returned both when the number
                // is free and when the query throws, so callers must read sReturn to tell these
                // apart.
                if (rsCheck.Tables[0].Rows.Count > 0)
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

        /// <summary>
        /// 删除单据明细
        /// </summary>
        /// <param name="lngBillKey"></param>
        public void DeleteBillSub(long lngBillKey)
        {
            // Starts no transaction of its own. DeleteBill and ModifyBill call it after BeginTran,
            // so its work commits or rolls back together with theirs.
            oK3Cn.RunProc("Delete From t_rp_ARBillOfSH where FBillID=" + lngBillKey + "");

        }

        /// <summary>
        /// 删除单据主日记
        /// </summary>
        /// <param name="lngBillKey"></param>
        public void DeleteBillMain(long lngBillKey)
        {
            // Removes only the header row. Used on its own, it leaves the detail rows with the
            // same FBillID in place.
            oK3Cn.RunProc("Delete From t_RP_NewReceiveBill where FBillID=" + lngBillKey + "");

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
                // Lines are deleted before the header inside one transaction, so either both
                // deletes commit or neither does. Unlike the save methods, a failure is reported
                // by returning false with the message, not by throwing.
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
                oK3Cn.RollBack();
                return false;
            }
        }

        /// <summary>
        /// 修改单据
        /// </summary>
        /// <param name="lngBillKey"></param>
        /// <param name="sReturn"></param>
        /// <returns></returns>
        public override bool ModifyBill(long lngBillKey, ref string sReturn)
        {
            try
            {
                oK3Cn.BeginTran();
                // A modification is a full rewrite: the header and all lines for this key are
                // deleted, then rebuilt from omodel and DetailColl. Lines dropped from DetailColl
                // are therefore removed from the database.
                DeleteBillMain(lngBillKey);
                DeleteBillSub(lngBillKey);
                // The header is reinserted with lngBillKey as FBillID, so the bill keeps its key.
                // Dates are written with ToShortDateString, which follows the current culture's
                // short date format.
                oK3Cn.RunProc("Insert Into t_RP_NewReceiveBill (FBillID,FNumber,FBillType,FPre,FRP,FClassTypeID,FDate,FFincDate,FItemClassID,FRPBank_Pay,FBankAcct_Pay,faccountid,FRPBank,FBankAcct,FCurrencyID,FExchangeRate,FReceiveCyID,FAmount,FAmountFor,FReceiveAmount,FReceiveAmountFor,FDiscountAmount,FDiscountAmountFor,FContractID,FContractNo,FCustomer,FDepartment,FEmployee,FExplanation)  values(" + lngBillKey + ",'" + SqlText(omodel.HBillNo) + "',0,-1,1," + BillType + ",'" + omodel.HDate.ToShortDateString() + "','" + omodel.HFincDate.ToShortDateString() + "'," + omodel.HItemClassID + ",'" + SqlText(omodel.HRPBank_Pay) + "','" + SqlText(omodel.HBankAcct_Pay) + "'," + omodel.HAccountid + ",'" + SqlText(omodel.HRPBank) + "','" + SqlText(omodel.HBankAcct) + "'," + omodel.HCurrencyID + "," + omodel.HExchangeRate + "," + omodel.HReceiveCyID + ", " + omodel.HAmount + "," + omodel.HAmountFor + "," + omodel.HReceiveAmount + "," + omodel.HReceiveAmountFor + "," + omodel.HDiscountAmount + ", " + omodel.HDiscountAmountFor + "," + omodel.HContractID + ",'" + SqlText(omodel.HContractNo) + "'," + omodel.HCustomer + "," + omodel.HDepartment + ", " + omodel.HEmployee + ",'" + SqlText(omodel.HExplanation) + "') ");
                foreach (ClsYS_ReceiveBackBillSub_K3 omodelSub in DetailColl)
                {
                    // Detail rows take FBillID from omodel.HInterID rather than lngBillKey.
                    // ShowBill sets HInterID to the loaded key, so the lines attach to this header
                    // when the bill was loaded with the same key.
                    oK3Cn.RunProc("Insert into t_rp_ARBillOfSH  (FBillID,FContractNo,FItemID,FAuxPropID,funitid,FQuantity,FTaxPrice,FAccountID,FReceiveCyID,FReceiveCyName,FReceiveExchangeRate,FReceiveAmount,FReceiveAmountFor,FSettleCyID,FSettleCyName,FSettleExchangeRate,FSettleQuantity,FSettleAmount,FSettleAmountFor,FDiscount,FDiscountFor) values(" + omodel.HInterID + ",'" + SqlText(omodelSub.HContractNo) + "', " + omodelSub.HMaterID + "," + omodelSub.HPropertyID + "," + omodelSub.HUnitID + "," + omodelSub.HQuantity + "," + omodelSub.HTaxPrice + ", " + omodelSub.HAccountID + "," + omodelSub.HReceiveCyID + ",'" + SqlText(omodelSub.HReceiveCyName) + "'," + omodelSub.HReceiveExchangeRate + "," + omodelSub.HReceiveAmount + ", " + omodelSub.HReceiveAmountFor + "," + omodelSub.HSettleCyID + ",'" + SqlText(omodelSub.HSettleCyName) + "'," + omodelSub.HSettleExchangeRate + "," + omodelSub.HSettleQuantity + ", " + omodelSub.HSettleAmount + "," + omodelSub.HSettleAmountFor + "," + omodelSub.HDiscount + "," + omodelSub.HDiscountFor + ") ");
                }

                sReturn = "修改单据成功！";
                oK3Cn.Commit();
                return true;
            }
            catch (Exception ex)
            {
                // The transaction is rolled back and the exception is rethrown. The caller gets
                // the exception, while sReturn still holds the message.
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
        public override bool AddBill(ref string sReturn)
        {
            try
            {
                //===取数据库的最大单据号     
                DataSet rs = oK3Cn.RunProcReturn("declare @InterID int set @InterID=0 exec GetICMaxNum 't_RP_NewReceiveBill', @InterID output, 1, 16394 select ltrim(@InterID)", "GetICMaxNum");
                // The new key is written to the header's FBillID and to every line's FBillID,
                // which links the lines to the header. It stays in omodel, so a later ModifyBill
                // in the same instance writes lines under it.
                omodel.HInterID = ClsPub.isLong(rs.Tables[0].Rows[0][0]);
                oK3Cn.BeginTran();

                // Same header insert as in ModifyBill, but keyed by the fetched HInterID instead
                // of a caller-supplied key.
                oK3Cn.RunProc("Insert Into t_RP_NewReceiveBill (FBillID,FNumber,FBillType,FPre,FRP,FClassTypeID,FDate,FFincDate,FItemClassID,FRPBank_Pay,FBankAcct_Pay,faccountid,FRPBank,FBankAcct,FCurrencyID,FExchangeRate,FReceiveCyID,FAmount,FAmountFor,FReceiveAmount,FReceiveAmountFor,FDiscountAmount,FDiscountAmountFor,FContractID,FContractNo,FCustomer,FDepartment,FEmployee,FExplanation)  values(" + omodel.HInterID + ",'" + SqlText(omodel.HBillNo) + "',0,-1,1," + BillType + ",'" + omodel.HDate.ToShortDateString() + "','" + omodel.HFincDate.ToShortDateString() + "'," + omodel.HItemClassID + ",'" + SqlText(omodel.HRPBank_Pay) + "','" + SqlText(omodel.HBankAcct_Pay) + "'," + omodel.HAccountid + ",'" + SqlText(omodel.HRPBank) + "','" + SqlText(omodel.HBankAcct) + "'," + omodel.HCurrencyID + "," + omodel.HExchangeRate + "," + omodel.HReceiveCyID + ", " + omodel.HAmount + "," + omodel.HAmountFor + "," + omodel.HReceiveAmount + "," + omodel.HReceiveAmountFor + "," + omodel.HDiscountAmount + ", " + omodel.HDiscountAmountFor + "," + omodel.HContractID + ",'" + SqlText(omodel.HContractNo) + "'," + omodel.HCustomer + "," + omodel.HDepartment + ", " + omodel.HEmployee + ",'" + SqlText(omodel.HExplanation) + "') ");
                foreach (ClsYS_ReceiveBackBillSub_K3 omodelSub in DetailColl)
                {
                    oK3Cn.RunProc("Insert into t_rp_ARBillOfSH  (FBillID,FContractNo,FItemID,FAuxPropID,funitid,FQuantity,FTaxPrice,FAccountID,FReceiveCyID,FReceiveCyName,FReceiveExchangeRate,FReceiveAmount,FReceiveAmountFor,FSettleCyID,FSettleCyName,FSettleExchangeRate,FSettleQuantity,FSettleAmount,FSettleAmountFor,FDiscount,FDiscountFor) values(" + omodel.HInterID + ",'" + SqlText(omodelSub.HContractNo) + "', " + omodelSub.HMaterID + "," + omodelSub.HPropertyID + "," + omodelSub.HUnitID + "," + omodelSub.HQuantity + "," + omodelSub.HTaxPrice + ", " + omodelSub.HAccountID + "," + omodelSub.HReceiveCyID + ",'" + SqlText(omodelSub.HReceiveCyName) + "'," + omodelSub.HReceiveExchangeRate + "," + omodelSub.HReceiveAmount + ", " + omodelSub.HReceiveAmountFor + "," + omodelSub.HSettleCyID + ",'" + SqlText(omodelSub.HSettleCyName) + "'," + omodelSub.HSettleExchangeRate + "," + omodelSub.HSettleQuantity + ", " + omodelSub.HSettleAmount + "," + omodelSub.HSettleAmountFor + "," + omodelSub.HDiscount + "," + omodelSub.HDiscountFor + ") ");
                }
                // The message is set before Commit. If Commit throws, the catch block overwrites
                // it with the error.
                sReturn = "新增单据成功！";
                oK3Cn.Commit();
                return true;
            }
            catch (Exception ex)
            {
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
        public override bool ShowBill(long lngBillKey, ref string sReturn)
        {
            try
            {
                // When no header row exists, the method returns false before touching omodel or
                // DetailColl, so both keep whatever they held before.
                DataSet rs = oK3Cn.RunProcReturn("Select * from t_RP_NewReceiveBill Where FBillID=" + lngBillKey, "t_RP_NewReceiveBill");
                if (rs.Tables[0].Rows.Count == 0)
                {
                    sReturn = "单据未找到！";
                    return false;
                }
                omodel.HInterID = ClsPub.isLong(rs.Tables[0].Rows[0]["FBillID"]);
                omodel.HBillNo = rs.Tables[0].Rows[0]["FNumber"].ToString().Trim();
                // FDate goes through Convert.ToDateTime on its string form, so a null or empty
                // value throws. The exception is caught below and rethrown. The other fields use
                // the ClsPub converters instead.
                omodel.HDate = Convert.ToDateTime(rs.Tables[0].Rows[0]["FDate"].ToString().Trim());
                omodel.HFincDate = ClsPub.isDate(rs.Tables[0].Rows[0]["FFincDate"]);
                omodel.HItemClassID = ClsPub.isLong(rs.Tables[0].Rows[0]["FItemClassID"]);
                omodel.HRPBank_Pay = ClsPub.isStrNull(rs.Tables[0].Rows[0]["FRPBank_Pay"]);
                omodel.HBankAcct_Pay = ClsPub.isStrNull(rs.Tables[0].Rows[0]["FBankAcct_Pay"]);
                omodel.HAccountid = ClsPub.isLong(rs.Tables[0].Rows[0]["Faccountid"]);
                omodel.HRPBank = ClsPub.isStrNull(rs.Tables[0].Rows[0]["FRPBank"]);
                omodel.HBankAcct = ClsPub.isStrNull(rs.Tables[0].Rows[0]["FBankAcct"]);
                omodel.HCurrencyID = ClsPub.isLong(rs.Tables[0].Rows[0]["FCurrencyID"]);
                omodel.HExchangeRate = ClsPub.isDoule(rs.Tables[0].Rows[0]["FExchangeRate"]);
                omodel.HReceiveCyID = ClsPub.isLong(rs.Tables[0].Rows[0]["FReceiveCyID"]);
                omodel.HAmount = ClsPub.isDoule(rs.Tables[0].Rows[0]["FAmount"]);
                omodel.HAmountFor = ClsPub.isDoule(rs.Tables[0].Rows[0]["FAmountFor"]);
                omodel.HReceiveAmount = ClsPub.isDoule(rs.Tables[0].Rows[0]["FReceiveAmount"]);
                omodel.HReceiveAmountFor = ClsPub.isDoule(rs.Tables[0].Rows[0]["FReceiveAmountFor"]);
                omodel.HDiscountAmount = ClsPub.isDoule(rs.Tables[0].Rows[0]["FDiscountAmount"]);
                omodel.HDiscountAmountFor = ClsPub.isDoule(rs.Tables[0].Rows[0]["FDiscountAmountFor"]);
                omodel.HContractID = ClsPub.isLong(rs.Tables[0].Rows[0]["FContractID"]);
                omodel.HContractNo = ClsPub.isStrNull(rs.Tables[0].Rows[0]["FContractNo"]);
                omodel.HCustomer = ClsPub.isLong(rs.Tables[0].Rows[0]["FCustomer"]);
                omodel.HDepartment = ClsPub.isLong(rs.Tables[0].Rows[0]["FDepartment"]);
                omodel.HEmployee = ClsPub.isLong(rs.Tables[0].Rows[0]["FEmployee"]);
                omodel.HExplanation = ClsPub.isStrNull(rs.Tables[0].Rows[0]["FExplanation"]);

                // Lines are loaded by the same key, and DetailColl is cleared only after the
                // header has loaded. Zero detail rows leave an empty list.
                rs = oK3Cn.RunProcReturn("Select * from t_rp_ARBillOfSH Where FBillID=" + lngBillKey, "t_rp_ARBillOfSH");
                DetailColl.Clear();
                for (int i = 0; i < rs.Tables[0].Rows.Count; i++)
                {
                    ClsYS_ReceiveBackBillSub_K3 omodelSub = new ClsYS_ReceiveBackBillSub_K3();
                    omodelSub.HInterID = ClsPub.isLong(rs.Tables[0].Rows[i]["FBillID"].ToString());
                    // FEntryID is read here, but the inserts in AddBill and ModifyBill do not
                    // write it.
                    omodelSub.HEntryID = ClsPub.isLong(rs.Tables[0].Rows[i]["FEntryID"].ToString());
                    omodelSub.HContractNo = ClsPub.isStrNull(rs.Tables[0].Rows[i]["FContractNo"].ToString());
                    omodelSub.HMaterID = ClsPub.isLong(rs.Tables[0].Rows[i]["FItemID"].ToString());
                    omodelSub.HPropertyID = ClsPub.isLong(rs.Tables[0].Rows[i]["FAuxPropID"].ToString());
                    omodelSub.HUnitID = ClsPub.isLong(rs.Tables[0].Rows[i]["FUnitID"].ToString());
                    omodelSub.HQuantity = ClsPub.isDoule(rs.Tables[0].Rows[i]["FQuantity"].ToString());
                    omodelSub.HTaxPrice = ClsPub.isDoule(rs.Tables[0].Rows[i]["FTaxPrice"].ToString());
                    omodelSub.HAccountID = ClsPub.isLong(rs.Tables[0].Rows[i]["FAccountID"].ToString());
                    omodelSub.HReceiveCyID = ClsPub.isLong(rs.Tables[0].Rows[i]["FReceiveCyID"].ToString());
                    omodelSub.HReceiveCyName = ClsPub.isStrNull(rs.Tables[0].Rows[i]["FReceiveCyName"].ToString());
                    omodelSub.HReceiveExchangeRate = ClsPub.isDoule(rs.Tables[0].Rows[i]["FReceiveExchangeRate"].ToString());
                    omodelSub.HReceiveAmount = ClsPub.isDoule(rs.Tables[0].Rows[i]["FReceiveAmount"].ToString());
                    omodelSub.HReceiveAmountFor = ClsPub.isDoule(rs.Tables[0].Rows[i]["FReceiveAmountFor"].ToString());
                    omodelSub.HSettleCyID = ClsPub.isLong(rs.Tables[0].Rows[i]["FSettleCyID"].ToString());
                    omodelSub.HSettleCyName = ClsPub.isStrNull(rs.Tables[0].Rows[i]["FSettleCyName"].ToString());
                    omodelSub.HSettleExchangeRate = ClsPub.isDoule(rs.Tables[0].Rows[i]["FSettleExchangeRate"].ToString());
                    omodelSub.HSettleQuantity = ClsPub.isDoule(rs.Tables[0].Rows[i]["FSettleQuantity"].ToString());
                    omodelSub.HSettleAmount = ClsPub.isDoule(rs.Tables[0].Rows[i]["FSettleAmount"].ToString());
                    omodelSub.HSettleAmountFor = ClsPub.isDoule(rs.Tables[0].Rows[i]["FSettleAmountFor"].ToString());
                    omodelSub.HDiscount = ClsPub.isDoule(rs.Tables[0].Rows[i]["FDiscount"].ToString());
                    omodelSub.HDiscountFor = ClsPub.isDoule(rs.Tables[0].Rows[i]["FDiscountFor"].ToString());

                    DetailColl.Add(omodelSub);
                }

                sReturn = "显示单据成功！";
                return true;
            }
            catch (Exception ex)
            {
                // sReturn receives the message and the exception is still rethrown, so callers see
                // the failure both ways.
                sReturn = ex.Message;
                throw ex;
            }
        }
    }
}
