/*
 * Reads and writes one advance-payment bill, stored as a header row in t_RP_NewReceiveBill and
 * detail rows in t_rp_ARBillOfSH, both keyed by FBillID and filtered by the BillType class code.
 * ShowBill loads the header into omodel and replaces DetailColl with the stored detail lines.
 * AddBill and ModifyBill write omodel and DetailColl back, so callers fill or load these two
 * shared fields before saving. AddBill takes a fresh FBillID from the GetICMaxNum procedure, while
 * ModifyBill and DeleteBill remove the existing rows by key first. Every statement is built by
 * string concatenation, with text values passed through SqlEscape, and writes run inside a
 * transaction on oK3Cn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Model;
namespace DAL
{
    public class ClsYF_PayMentBeforeBill_K3 : DBUtility.ClsXt_BaseBill
    {
        #region 全局变量
        /// <summary>
        /// Header values for the current bill. ShowBill overwrites them from the database, and
        /// AddBill sets HInterID to the newly generated key before inserting.
        /// </summary>
        public ClsYF_PayMentBeforeBillMain_K3 omodel = new ClsYF_PayMentBeforeBillMain_K3();
        /// <summary>
        /// Detail lines written by AddBill and ModifyBill in list order, each insert using
        /// omodel.HInterID as FBillID. ShowBill clears and refills it. An empty list saves a header
        /// with no detail rows.
        /// </summary>
        public List<ClsYF_PayMentBeforeBillSub_K3> DetailColl = new List<ClsYF_PayMentBeforeBillSub_K3>();
        #endregion
        #region 构造函数
        /// <summary>
        /// Points the base bill at the detail table (MvarItemKeySub) and the header table
        /// (MvarItemKey). BillType is the FClassTypeID value used in every duplicate check and
        /// header insert; it is quoted in the lookups and written unquoted in the inserts.
        /// </summary>
        public ClsYF_PayMentBeforeBill_K3()
        {
            base.MvarItemKeySub = "t_rp_ARBillOfSH";
            base.MvarItemKeySub2 = "";
            base.MvarItemKeySub3 = "";
            base.MvarItemKeySub4 = "";
            base.MvarItemKey = "t_RP_NewReceiveBill";
            base.MvarReportTitle = "KD预付款单";
            base.BillType = "1000018";
            
        }
        /// <summary>
        /// Drops the reference to the detail list when the object is finalized; nothing else is
        /// released here.
        /// </summary>
        ~ClsYF_PayMentBeforeBill_K3()
        {
            DetailColl=null;
        }
        #endregion
        #region SQL字符转义
        /// <summary>
        /// Doubles each single quote so a text value can sit inside a quoted SQL literal; for
        /// example, O'Neil becomes O''Neil. Null is returned as is, and concatenating null in C#
        /// yields an empty string, so a null field is written as ''.
        /// </summary>
        private static string SqlEscape(string sValue)
        {
            return sValue == null ? sValue : sValue.Replace("'", "''");
        }
        #endregion
        #region 是否存在单据
        /// <summary>
        /// Returns true when another header with the same FNumber and this BillType exists. When
        /// adding, any match counts. When editing, the row whose FBillID equals lngBillKey is
        /// excluded so the bill does not clash with itself. An exception also returns false, with
        /// the exception message in sReturn instead of 单号未重复, so callers must check sReturn to tell
        /// the two cases apart.
        /// </summary>
        public Boolean IsExistBillNo(ref string sReturn, string sBillNo, Pub_Class.ClsPub.Enum_BillStatus oBillStatus, long lngBillKey)
        {
            try
            {
                string sql = "";     
                // 新增
                if (oBillStatus == Pub_Class.ClsPub.Enum_BillStatus.BillStatus_AddNew)
                {
                    sql = "Select FBillID from t_RP_NewReceiveBill where FClassTypeID='" + this.BillType + "' and FNumber ='" + SqlEscape(sBillNo) + "'";
                }
                else
                {
                    sql = "Select FBillID from t_RP_NewReceiveBill where FClassTypeID='" + this.BillType + "' and FNumber ='" + SqlEscape(sBillNo) + "' and FBillID<>" + lngBillKey;
                }

                System.Data.DataSet ods = this.oK3Cn.RunProcReturn(sql, "t_RP_NewReceiveBill");
                // Only the row count matters; the returned FBillID values are not read.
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
            catch (System.Exception er)
            {
                sReturn = er.Message;
                return false;
            }
        }
        #endregion
        #region 删除单据
        /// <summary>
        /// Opens no transaction of its own. DeleteBill and ModifyBill call it after BeginTran, so
        /// it joins their transaction.
        /// </summary>
        public void DeleteBillSub(long lngBillKey)
        {
            this.oK3Cn.RunProc("Delete From t_rp_ARBillOfSH where FBillID=" + lngBillKey.ToString());
        }
        public void DeleteBillMain(long lngBillKey)
        {
            this.oK3Cn.RunProc("Delete From t_RP_NewReceiveBill where FBillID=" + lngBillKey.ToString());
        }
        /// <summary>
        /// Removes the details before the header inside one transaction, so a failure in either
        /// delete rolls both back. Unlike AddBill and ModifyBill, an error is reported only through
        /// sReturn and a false result, not rethrown. Deleting a key with no rows still succeeds.
        /// </summary>
        public bool DeleteBill(long lngBillKey, ref string sReturn)
        {
          
            try
            {
                // 开启事务
                this.oK3Cn.BeginTran();
               
                //删除子业务
                this.DeleteBillSub(lngBillKey);

                //删除主业务
                this.DeleteBillMain(lngBillKey);                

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
        #region 修改单据
        /// <summary>
        /// Rewrites a bill by deleting its header and detail rows for lngBillKey, then inserting
        /// omodel as a header with FBillID = lngBillKey and each DetailColl line again, all in one
        /// transaction. The detail rows are keyed by omodel.HInterID rather than lngBillKey, so the
        /// two are expected to match, as they do after ShowBill on the same key.
        /// </summary>
        public override bool ModifyBill(long lngBillKey, ref string sReturn)
        {
            try
            {
                // 开启事务
                this.oK3Cn.BeginTran();               
                //删除主业务
                this.DeleteBillMain(lngBillKey);
                //删除子业务
                this.DeleteBillSub(lngBillKey); 

                //新增主表
                this.oK3Cn.RunProc("Insert Into t_RP_NewReceiveBill (FBillID,FNumber,FBillType,FPre,FRP,FClassTypeID,FDate,FFincDate,FItemClassID,FRPBank_Pay,FBankAcct_Pay,faccountid,FRPBank,FBankAcct,FCurrencyID,FExchangeRate,FReceiveCyID,FAmount,FAmountFor,FReceiveAmount,FReceiveAmountFor,FDiscountAmount,FDiscountAmountFor,FContractID,FContractNo,FCustomer,FDepartment,FEmployee,FExplanation)  values(" + lngBillKey.ToString() + ",'" + SqlEscape(this.omodel.HBillNo) + "',971,1,0," + this.BillType + ",'" + this.omodel.HDate.ToShortDateString() + "','" + this.omodel.HFincDate.ToShortDateString() + "'," + this.omodel.HItemClassID.ToString() + ",'" + SqlEscape(this.omodel.HRPBank_Pay) + "','" + SqlEscape(this.omodel.HBankAcct_Pay) + "'," + this.omodel.HAccountid.ToString() + ",'" + SqlEscape(this.omodel.HRPBank) + "','" + SqlEscape(this.omodel.HBankAcct) + "'," + this.omodel.HCurrencyID.ToString() + "," + this.omodel.HExchangeRate.ToString() + "," + this.omodel.HReceiveCyID.ToString() + ", " + this.omodel.HAmount.ToString() + "," + this.omodel.HAmountFor.ToString() + "," + this.omodel.HReceiveAmount.ToString() + "," + this.omodel.HReceiveAmountFor.ToString() + "," + this.omodel.HDiscountAmount.ToString() + ", " + this.omodel.HDiscountAmountFor.ToString() + "," + this.omodel.HContractID.ToString() + ",'" + SqlEscape(this.omodel.HContractNo) + "'," + this.omodel.HCustomer.ToString() + "," + this.omodel.HDepartment.ToString() + ", " + this.omodel.HEmployee.ToString() + ",'" + SqlEscape(this.omodel.HExplanation) + "') ");
                //子表循环
                foreach (ClsYF_PayMentBeforeBillSub_K3 oa in DetailColl)
                {

                    // FContractNo and the currency names are quoted and escaped. Numeric fields
                    // such as HQuantity and HTaxPrice are inserted through ToString(), which uses
                    // the current culture, so the decimal form written into the SQL depends on
                    // that culture.
                    this.oK3Cn.RunProc("Insert into t_rp_ARBillOfSH  (FBillID,FContractNo,FItemID,FAuxPropID,funitid,FQuantity,FTaxPrice,FAccountID,FReceiveCyID,FReceiveCyName,FReceiveExchangeRate,FReceiveAmount,FReceiveAmountFor,FSettleCyID,FSettleCyName,FSettleExchangeRate,FSettleQuantity,FSettleAmount,FSettleAmountFor,FDiscount,FDiscountFor) values(" + this.omodel.HInterID.ToString() + ",'" + SqlEscape(oa.HContractNo) + "', " + oa.HMaterID.ToString() + "," + oa.HPropertyID.ToString() + "," + oa.HUnitID.ToString() + "," + oa.HQuantity.ToString() + "," + oa.HTaxPrice.ToString() + ", " + oa.HAccountID.ToString() + "," + oa.HReceiveCyID.ToString() + ",'" + SqlEscape(oa.HReceiveCyName) + "'," + oa.HReceiveExchangeRate.ToString() + "," + oa.HReceiveAmount.ToString() + ", " + oa.HReceiveAmountFor.ToString() + "," + oa.HSettleCyID.ToString() + ",'" + SqlEscape(oa.HSettleCyName) + "'," + oa.HSettleExchangeRate.ToString() + "," + oa.HSettleQuantity.ToString() + ", " + oa.HSettleAmount.ToString() + "," + oa.HSettleAmountFor.ToString() + "," + oa.HDiscount.ToString() + "," + oa.HDiscountFor.ToString() + ") ");
                }
                   
                // The message is set before Commit; if Commit throws, the catch replaces it with
                // the error text.
                sReturn = "修改单据成功！";              
                this.oK3Cn.Commit();
          
                return true;
            }
            catch (Exception er)
            {
                // On any failure the transaction is rolled back and the exception is rethrown, so
                // callers get both sReturn and the exception.
                sReturn = er.Message;
                //事务回滚
                this.oK3Cn.RollBack();
                throw er;            
            }
        }
        #endregion
        #region 新增单据
        /// <summary>
        /// Creates a new bill. It gets the next FBillID, stores it in omodel.HInterID, then inserts
        /// the header and one detail row per DetailColl entry within a transaction. The key request
        /// runs before BeginTran, so it is not part of the transaction that the catch rolls back.
        /// </summary>
        public override bool AddBill(ref string sReturn)
        {

            try
            {    
                //获得主表信息
     
                System.Data.DataSet oPDS = this.oK3Cn.RunProcReturn("declare @InterID int set @InterID=0 exec GetICMaxNum 't_RP_NewReceiveBill', @InterID output, 1, 16394 select ltrim(@InterID)", "GetICMaxNum");
                // The procedure hands the new id back through an output parameter. The trailing
                // select returns it as text via ltrim, which is read from the first cell of the
                // first row.
                this.omodel.HInterID = Pub_Class.ClsPub.isLong(oPDS.Tables[0].Rows[0][0]);
                //开始事务
                this.oK3Cn.BeginTran();                          

                //新增主表
                this.oK3Cn.RunProc("Insert Into t_RP_NewReceiveBill (FBillID,FNumber,FBillType,FPre,FRP,FClassTypeID,FDate,FFincDate,FItemClassID,FRPBank_Pay,FBankAcct_Pay,faccountid,FRPBank,FBankAcct,FCurrencyID,FExchangeRate,FReceiveCyID,FAmount,FAmountFor,FReceiveAmount,FReceiveAmountFor,FDiscountAmount,FDiscountAmountFor,FContractID,FContractNo,FCustomer,FDepartment,FEmployee,FExplanation)  values(" + this.omodel.HInterID.ToString() + ",'" + SqlEscape(this.omodel.HBillNo) + "',971,1,0," + this.BillType + ",'" + this.omodel.HDate.ToShortDateString() + "','" + this.omodel.HFincDate.ToShortDateString() + "'," + this.omodel.HItemClassID.ToString() + ",'" + SqlEscape(this.omodel.HRPBank_Pay) + "','" + SqlEscape(this.omodel.HBankAcct_Pay) + "'," + this.omodel.HAccountid.ToString() + ",'" + SqlEscape(this.omodel.HRPBank) + "','" + SqlEscape(this.omodel.HBankAcct) + "'," + this.omodel.HCurrencyID.ToString() + "," + this.omodel.HExchangeRate.ToString() + "," + this.omodel.HReceiveCyID.ToString() + ", " + this.omodel.HAmount.ToString() + "," + this.omodel.HAmountFor.ToString() + "," + this.omodel.HReceiveAmount.ToString() + "," + this.omodel.HReceiveAmountFor.ToString() + "," + this.omodel.HDiscountAmount.ToString() + ", " + this.omodel.HDiscountAmountFor.ToString() + "," + this.omodel.HContractID.ToString() + ",'" + SqlEscape(this.omodel.HContractNo) + "'," + this.omodel.HCustomer.ToString() + "," + this.omodel.HDepartment.ToString() + ", " + this.omodel.HEmployee.ToString() + ",'" + SqlEscape(this.omodel.HExplanation) + "') ");
                //子表循环
                foreach (ClsYF_PayMentBeforeBillSub_K3 oa in DetailColl)
                {
                    // Each detail row takes the same FBillID as the header just inserted, so the
                    // lines belong to that bill.
                    this.oK3Cn.RunProc("Insert into t_rp_ARBillOfSH  (FBillID,FContractNo,FItemID,FAuxPropID,funitid,FQuantity,FTaxPrice,FAccountID,FReceiveCyID,FReceiveCyName,FReceiveExchangeRate,FReceiveAmount,FReceiveAmountFor,FSettleCyID,FSettleCyName,FSettleExchangeRate,FSettleQuantity,FSettleAmount,FSettleAmountFor,FDiscount,FDiscountFor) values(" + this.omodel.HInterID.ToString() + ",'" + SqlEscape(oa.HContractNo) + "', " + oa.HMaterID.ToString() + "," + oa.HPropertyID.ToString() + "," + oa.HUnitID.ToString() + "," + oa.HQuantity.ToString() + "," + oa.HTaxPrice.ToString() + ", " + oa.HAccountID.ToString() + "," + oa.HReceiveCyID.ToString() + ",'" + SqlEscape(oa.HReceiveCyName) + "'," + oa.HReceiveExchangeRate.ToString() + "," + oa.HReceiveAmount.ToString() + ", " + oa.HReceiveAmountFor.ToString() + "," + oa.HSettleCyID.ToString() + ",'" + SqlEscape(oa.HSettleCyName) + "'," + oa.HSettleExchangeRate.ToString() + "," + oa.HSettleQuantity.ToString() + ", " + oa.HSettleAmount.ToString() + "," + oa.HSettleAmountFor.ToString() + "," + oa.HDiscount.ToString() + "," + oa.HDiscountFor.ToString() + ") ");
                }
   
                sReturn = "新增单据成功！";  
                //执行事务                                   
                this.oK3Cn.Commit();
                return true;
            }
            catch (Exception er)
            {
                // The error text replaces the success message, then the rollback runs and the
                // exception propagates to the caller.
                sReturn = er.Message;
                //事务回滚
                this.oK3Cn.RollBack();
                throw er;            
            }       
        }
        #endregion
        #region 显示单据
        /// <summary>
        /// Loads the header with FBillID = lngBillKey into omodel and rebuilds DetailColl from its
        /// detail rows. When no header exists, it returns false with 单据未找到！ and leaves omodel and
        /// DetailColl untouched. Exceptions are rethrown after the message is stored.
        /// </summary>
        public override bool ShowBill(long lngBillKey, ref string sReturn)
        {

            try
            {
                #region 单据主表
                //通过单据主键显示单据
                System.Data.DataSet ods = this.oK3Cn.RunProcReturn("Select * from t_RP_NewReceiveBill Where FBillID=" + lngBillKey.ToString(), "t_RP_NewReceiveBill");
                if (ods.Tables[0].Rows.Count == 0)
                {
                    sReturn = "单据未找到！";
                    return false;
                }
                //将查询结果赋给实体类
                this.omodel.HInterID = Pub_Class.ClsPub.isLong(ods.Tables[0].Rows[0]["FBillID"]);
                this.omodel.HBillNo = ods.Tables[0].Rows[0]["FNumber"].ToString().Trim();
                // FDate goes through Convert.ToDateTime on its text. A NULL value becomes an empty
                // string and throws a FormatException that reaches the catch, unlike FFincDate,
                // which goes through the ClsPub helper.
                this.omodel.HDate = Convert.ToDateTime(ods.Tables[0].Rows[0]["FDate"].ToString().Trim());
                this.omodel.HFincDate =Pub_Class.ClsPub.isDate( ods.Tables[0].Rows[0]["FFincDate"]);
                this.omodel.HItemClassID = Pub_Class.ClsPub.isLong(ods.Tables[0].Rows[0]["FItemClassID"]);
                this.omodel.HRPBank_Pay = Pub_Class.ClsPub.isStrNull(ods.Tables[0].Rows[0]["FRPBank_Pay"]);
                this.omodel.HBankAcct_Pay = Pub_Class.ClsPub.isStrNull(ods.Tables[0].Rows[0]["FBankAcct_Pay"]);
                this.omodel.HAccountid = Pub_Class.ClsPub.isLong(ods.Tables[0].Rows[0]["Faccountid"]);
                this.omodel.HRPBank = Pub_Class.ClsPub.isStrNull(ods.Tables[0].Rows[0]["FRPBank"]);
                this.omodel.HBankAcct = Pub_Class.ClsPub.isStrNull(ods.Tables[0].Rows[0]["FBankAcct"]);
                this.omodel.HCurrencyID = Pub_Class.ClsPub.isLong(ods.Tables[0].Rows[0]["FCurrencyID"]);
                this.omodel.HExchangeRate = Pub_Class.ClsPub.isDoule(ods.Tables[0].Rows[0]["FExchangeRate"]);
                this.omodel.HReceiveCyID = Pub_Class.ClsPub.isLong(ods.Tables[0].Rows[0]["FReceiveCyID"]);
                this.omodel.HAmount = Pub_Class.ClsPub.isDoule(ods.Tables[0].Rows[0]["FAmount"]);
                this.omodel.HAmountFor = Pub_Class.ClsPub.isDoule(ods.Tables[0].Rows[0]["FAmountFor"]);
                this.omodel.HReceiveAmount = Pub_Class.ClsPub.isDoule(ods.Tables[0].Rows[0]["FReceiveAmount"]);
                this.omodel.HReceiveAmountFor = Pub_Class.ClsPub.isDoule(ods.Tables[0].Rows[0]["FReceiveAmountFor"]);
                this.omodel.HDiscountAmount = Pub_Class.ClsPub.isDoule(ods.Tables[0].Rows[0]["FDiscountAmount"]);
                this.omodel.HDiscountAmountFor = Pub_Class.ClsPub.isDoule(ods.Tables[0].Rows[0]["FDiscountAmountFor"]);
                this.omodel.HContractID = Pub_Class.ClsPub.isLong(ods.Tables[0].Rows[0]["FContractID"]);
                this.omodel.HContractNo = Pub_Class.ClsPub.isStrNull(ods.Tables[0].Rows[0]["FContractNo"]);
                this.omodel.HCustomer = Pub_Class.ClsPub.isLong(ods.Tables[0].Rows[0]["FCustomer"]);
                this.omodel.HDepartment = Pub_Class.ClsPub.isLong(ods.Tables[0].Rows[0]["FDepartment"]);
                this.omodel.HEmployee = Pub_Class.ClsPub.isLong(ods.Tables[0].Rows[0]["FEmployee"]);
                this.omodel.HExplanation = Pub_Class.ClsPub.isStrNull(ods.Tables[0].Rows[0]["FExplanation"]);
                #endregion

      
                #region 单据子表
                //子表赋值
                System.Data.DataSet ods_S = this.oK3Cn.RunProcReturn("Select * from t_rp_ARBillOfSH Where FBillID=" + lngBillKey.ToString(), "t_rp_ARBillOfSH");
                // Clearing first means that lines from a previously shown bill cannot remain when
                // this bill has fewer lines or none.
                this.DetailColl.Clear();
            

                // The query has no ORDER BY, so lines are added in whatever order the database
                // returns them.
                for (int i = 0; i < ods_S.Tables[0].Rows.Count; i++)
                {
                    ClsYF_PayMentBeforeBillSub_K3 oa = new ClsYF_PayMentBeforeBillSub_K3();
                    // Each column is turned into a string first and then parsed by the ClsPub
                    // helpers, so the detail fields are converted from text rather than from the
                    // raw database values.
                    oa.HInterID = Pub_Class.ClsPub.isLong(ods_S.Tables[0].Rows[i]["FBillID"].ToString());
                    oa.HEntryID = Pub_Class.ClsPub.isLong(ods_S.Tables[0].Rows[i]["FEntryID"].ToString());
                    oa.HContractNo = Pub_Class.ClsPub.isStrNull(ods_S.Tables[0].Rows[i]["FContractNo"].ToString());
                    oa.HMaterID = Pub_Class.ClsPub.isLong(ods_S.Tables[0].Rows[i]["FItemID"].ToString());
                    oa.HPropertyID = Pub_Class.ClsPub.isLong(ods_S.Tables[0].Rows[i]["FAuxPropID"].ToString());
                    oa.HUnitID = Pub_Class.ClsPub.isLong(ods_S.Tables[0].Rows[i]["FUnitID"].ToString());
                    oa.HQuantity = Pub_Class.ClsPub.isDoule(ods_S.Tables[0].Rows[i]["FQuantity"].ToString());
                    oa.HTaxPrice = Pub_Class.ClsPub.isDoule(ods_S.Tables[0].Rows[i]["FTaxPrice"].ToString());
                    oa.HAccountID = Pub_Class.ClsPub.isLong(ods_S.Tables[0].Rows[i]["FAccountID"].ToString());
                    oa.HReceiveCyID = Pub_Class.ClsPub.isLong(ods_S.Tables[0].Rows[i]["FReceiveCyID"].ToString());
                    oa.HReceiveCyName = Pub_Class.ClsPub.isStrNull(ods_S.Tables[0].Rows[i]["FReceiveCyName"].ToString());
                    oa.HReceiveExchangeRate = Pub_Class.ClsPub.isDoule(ods_S.Tables[0].Rows[i]["FReceiveExchangeRate"].ToString());
                    oa.HReceiveAmount = Pub_Class.ClsPub.isDoule(ods_S.Tables[0].Rows[i]["FReceiveAmount"].ToString());
                    oa.HReceiveAmountFor = Pub_Class.ClsPub.isDoule(ods_S.Tables[0].Rows[i]["FReceiveAmountFor"].ToString());
                    oa.HSettleCyID = Pub_Class.ClsPub.isLong(ods_S.Tables[0].Rows[i]["FSettleCyID"].ToString());
                    oa.HSettleCyName = Pub_Class.ClsPub.isStrNull(ods_S.Tables[0].Rows[i]["FSettleCyName"].ToString());
                    oa.HSettleExchangeRate = Pub_Class.ClsPub.isDoule(ods_S.Tables[0].Rows[i]["FSettleExchangeRate"].ToString());
                    oa.HSettleQuantity = Pub_Class.ClsPub.isDoule(ods_S.Tables[0].Rows[i]["FSettleQuantity"].ToString());
                    oa.HSettleAmount = Pub_Class.ClsPub.isDoule(ods_S.Tables[0].Rows[i]["FSettleAmount"].ToString());
                    oa.HSettleAmountFor = Pub_Class.ClsPub.isDoule(ods_S.Tables[0].Rows[i]["FSettleAmountFor"].ToString());
                    oa.HDiscount = Pub_Class.ClsPub.isDoule(ods_S.Tables[0].Rows[i]["FDiscount"].ToString());
                    oa.HDiscountFor = Pub_Class.ClsPub.isDoule(ods_S.Tables[0].Rows[i]["FDiscountFor"].ToString());
                    this.DetailColl.Add(oa);
                }
                #endregion
                sReturn = "显示单据成功！";            
                return true;
            }
            catch (Exception er)
            {
                // The message is stored before rethrowing, so a caller that catches the exception
                // can still read it from sReturn.
                sReturn = er.Message;
                throw er;                   
            }
        }
        #endregion
    }
}
