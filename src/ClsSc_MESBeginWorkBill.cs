/*
 * Saves, loads and checks production start-work bills, stored as a main row in
 * Sc_MESBeginWorkBillMain keyed by HInterID, with detail rows in Sc_MESBeginWorkBillSub. Callers
 * fill omodel and DetailColl, then call AddBill or ModifyBill. Each builds its SQL by string
 * concatenation and runs it through the shared oCn inside a transaction, with text values passed
 * through SqlQuote. ShowBill works the other way, loading a key's rows back into omodel and
 * DetailColl. CheckBill writes the checker fields without a transaction. Failures set sReturn to
 * the message and rethrow, so callers see an exception rather than false.
 */
using System;
using System.Collections.Generic;
using System.Data;
using SQLHelper;
using System.Windows.Forms;

using Model;
using Pub_Class;
using Pub_Control;


namespace DAL
{
    /// <summary>
    /// 生 产  -  开工单
    /// </summary>
    public class ClsSc_MESBeginWorkBill : DBUtility.ClsXt_BaseBill
    {
        #region 构造方法
        /// <summary>
        /// 开工单
        /// </summary>		
        public ClsSc_MESBeginWorkBill()
        {
            // Only MvarItemKeySub names a detail table; the other three sub keys are left blank.
            // BillType is also the value AddBill passes to CreateBillID.
            MvarItemKeySub = "Sc_MESBeginWorkBillSub";
            MvarItemKeySub2 = "";
            MvarItemKeySub3 = "";
            MvarItemKeySub4 = "";
            MvarItemKey = "Sc_MESBeginWorkBillMain";
            MvarReportTitle = "开工单";
            BillType = "3787";
            HBillSubType = "3787";
        }
        #endregion

        #region 类的变量定义
        /// <summary>
        /// 体现单据头信息的Mode
        /// </summary>
        public Model.ClsSc_MESBeginWorkBillMain omodel = new Model.ClsSc_MESBeginWorkBillMain();
        /// <summary>
        /// 体现单据体信息的Model
        /// </summary>
        public List<Model.ClsSc_MESBeginWorkBillSub> DetailColl = new List<Model.ClsSc_MESBeginWorkBillSub>();
        #endregion

        /// <summary>
        /// Drops the reference to the detail list when the object is finalized.
        /// </summary>
        ~ClsSc_MESBeginWorkBill()
        {
            DetailColl = null;
        }

        /// <summary>
        /// Doubles each single quote so the value can sit between SQL quotes, e.g. A'B becomes
        /// A''B. Null is returned as null, and concatenating null into the SQL string yields an
        /// empty literal ''.
        /// </summary>
        private static string SqlQuote(string sValue)
        {
            return sValue == null ? sValue : sValue.Replace("'", "''");
        }

        /// <summary>
        /// Overwrites the editable main-row columns of bill lngBillKey from omodel, then calls
        /// DeleteRelation and DeleteBillSub for that key. The transaction on oCn is committed only
        /// after all these steps return.
        /// </summary>
        public override bool ModifyBill(long lngBillKey, ref string sReturn)
        {
            try
            {
                // The transaction is opened before the update, so RollBack in the catch undoes the
                // UPDATE if a later step throws.
                oCn.BeginTran();

                // HUpDater is always the current user and HUpDateDate the server's getdate().
                // Numeric and id fields go in unquoted, e.g. HPrintQty=3. Dates use the default
                // string form of the model value inside quotes, which the database must parse.
                // Unlike AddBill, HBillStatus is quoted here, e.g. HBillStatus='1'.
                oCn.RunProc("UpDate Sc_MESBeginWorkBillMain set   HBillNo='" + SqlQuote(omodel.HBillNo) + "'" + ",HDate='" + omodel.HDate + "'"
                            + ",HYear='" + omodel.HYear.ToString() + "'" + ",HPeriod='" + omodel.HPeriod.ToString() + "'"
                            + ",HBillStatus='" + omodel.HBillStatus + "'" + ",HRemark='" + SqlQuote(omodel.HRemark) + "'"
                            + ",HUpDater='" + SqlQuote(ClsPub.CurUserName) + "'" + ",HUpDateDate=" + "getdate()"
                            + ",HPrintQty=" + omodel.HPrintQty
                            + ",HICMOInterID=" + omodel.HICMOInterID
                            + ",HICMOBillNo='" + SqlQuote(omodel.HICMOBillNo) + "'"
                            + ",HProcPlanInterID=" + omodel.HProcPlanInterID
                            + ",HProcPlanEntryID=" + omodel.HProcPlanEntryID
                            + ",HProcPlanBillNo='" + SqlQuote(omodel.HProcPlanBillNo) + "'"
                            + ",HProcExchInterID=" + omodel.HProcExchInterID
                            + ",HProcExchEntryID=" + omodel.HProcExchEntryID
                            + ",HProcExchBillNo='" + SqlQuote(omodel.HProcExchBillNo) + "'"
                            + ",HMaterID=" + omodel.HMaterID
                            + ",HProcID=" + omodel.HProcID
                            + ",HICMOQty=" + omodel.HICMOQty
                            + ",HPlanQty=" + omodel.HPlanQty
                            + ",HBeginWorkTime='" + omodel.HBeginWorkTime + "'"
                            + ",HSourceID=" + omodel.HSourceID
                            + ",HGroupID=" + omodel.HGroupID
                            + ",HDeptID=" + omodel.HDeptID
                            + ",HEmpID=" + omodel.HEmpID
                            + ",HReportType='" + SqlQuote(omodel.HReportType) + "'"
                            + ",HBarCode='" + SqlQuote(omodel.HBarCode) + "'"
                            + ",HAddr='" + SqlQuote(omodel.HAddr) + "'"
                            + ",HBarCodeMaker='" + SqlQuote(omodel.HBarCodeMaker) + "'"
                            + ",HBarCodeMakeDate='" + omodel.HBarCodeMakeDate + "'"
                            + " where HInterID=" + lngBillKey);

                // Both calls run inside the open transaction with the same key; if either throws,
                // the catch rolls back the main update too.
                DeleteRelation(ref sReturn, lngBillKey);
                DeleteBillSub(lngBillKey);

                // The UPDATE used lngBillKey directly; setting it here keeps omodel matching the
                // saved row for later callers.
                omodel.HInterID = lngBillKey;

                foreach (Model.ClsSc_MESBeginWorkBillSub oModelSub in DetailColl)
                {

                }

                // The message is set before Commit; if Commit throws, the catch overwrites it with
                // the error text.
                sReturn = "修改单据成功！";
                oCn.Commit();
                return true;
            }
            catch (Exception Err)
            {
                // Reports the error, rolls back and rethrows, so this method never returns false.
                sReturn = Err.Message;
                oCn.RollBack();
                throw Err;
            }
        }

        /// <summary>
        /// Gets a new HInterID for BillType, then inserts the main row inside a transaction; the
        /// new key is left in omodel.HInterID for the caller.
        /// </summary>
        public override bool AddBill(ref string sReturn)
        {
            try
            {
                // This call runs before BeginTran, outside the transaction opened here, so a
                // rollback below does not cover it.
                omodel.HInterID = ClsPub.CreateBillID(BillType, ref ClsPub.sExeReturnInfo);
                oCn.BeginTran();

                // HDate, HMakeDate, HBeginWorkTime and HBarCodeMakeDate all take the server's
                // getdate(), so the model's values for those fields are not stored, and HMaker is
                // the current user. HBillStatus goes in unquoted, e.g. ,1,. BillType and
                // HBillSubType fill HBillType and HBillSubType; the constructor sets both to the
                // same code.
                oCn.RunProc("Insert Into Sc_MESBeginWorkBillMain "
                + "(HBillType,HBillSubType,HInterID,HBillNo,HBillStatus,HDate,HMaker,HMakeDate,HYear,HPeriod,HRemark"
                + ",HICMOInterID,HICMOBillNo,HProcPlanInterID,HProcPlanEntryID,HProcPlanBillNo"
                + ",HProcExchInterID,HProcExchEntryID,HProcExchBillNo"
                + ",HMaterID,HProcID,HICMOQty,HPlanQty"
                + ",HBeginWorkTime"
                + ",HSourceID,HGroupID,HDeptID,HEmpID"
                + ",HReportType,HBarCode,HAddr,HBarCodeMaker,HBarCodeMakeDate)"
                + "  values('" + BillType + "','" + HBillSubType + "'," + omodel.HInterID + ",'" + SqlQuote(omodel.HBillNo) + "'" + "," + omodel.HBillStatus
                + "," + "getdate()" + ",'" + SqlQuote(ClsPub.CurUserName) + "'" + "," + "getdate()" + "," + omodel.HYear.ToString()
                + "," + omodel.HPeriod.ToString() + ",'" + SqlQuote(omodel.HRemark) + "'" + "," + omodel.HICMOInterID
                + ",'" + SqlQuote(omodel.HICMOBillNo) + "'" + "," + omodel.HProcPlanInterID + "," + omodel.HProcPlanEntryID + ",'" + SqlQuote(omodel.HProcPlanBillNo) + "'"
                + "," + omodel.HProcExchInterID + "," + omodel.HProcExchEntryID + ",'" + SqlQuote(omodel.HProcExchBillNo) + "'"
                + "," + omodel.HMaterID + "," + omodel.HProcID + "," + omodel.HICMOQty + "," + omodel.HPlanQty + "," + "getdate()"
                + "," + omodel.HSourceID + "," + omodel.HGroupID + "," + omodel.HDeptID + "," + omodel.HEmpID
                + ",'" + SqlQuote(omodel.HReportType) + "'"
                + ",'" + SqlQuote(omodel.HBarCode) + "'"
                + ",'" + SqlQuote(omodel.HAddr) + "'"
                + ",'" + SqlQuote(omodel.HBarCodeMaker) + "'"
                + "," + "getdate()" + ") ");

                foreach (Model.ClsSc_MESBeginWorkBillSub oModelSub in DetailColl)
                {
                }

                sReturn = "新增单据成功！";
                oCn.Commit();
                return true;
            }
            catch (Exception Err)
            {
                sReturn = Err.Message;
                oCn.RollBack();
                throw Err;
            }
        }

        /// <summary>
        /// Loads bill lngBillKey into omodel and rebuilds DetailColl from its detail rows. When no
        /// main row exists, it returns false with 单据未找到！.
        /// </summary>
        public override bool ShowBill(long lngBillKey, ref string sReturn)
        {
            try
            {
                string sqlMain = "Select * from Sc_MESBeginWorkBillMain Where HInterID=" + lngBillKey;
                DataSet Dsmain = oCn.RunProcReturn(sqlMain, "Sc_MESBeginWorkBillMain");
                // A missing bill returns false before omodel is touched, so omodel keeps whatever
                // it held.
                if (Dsmain.Tables[0].Rows.Count == 0)
                {
                    sReturn = "单据未找到！";
                    return false;
                }

                // Only row 0 is read. Ids, quantities and periods go through ClsPub.isLong, isInt
                // or isDate, while the audit fields use ToString().Trim(), so a DBNull becomes an
                // empty string.
                omodel.HInterID = ClsPub.isLong(Dsmain.Tables[0].Rows[0]["HInterID"]);
                omodel.HBillNo = Dsmain.Tables[0].Rows[0]["HBillNo"].ToString().Trim();
                omodel.HDate = ClsPub.isDate(Dsmain.Tables[0].Rows[0]["HDate"]);
                omodel.HYear = ClsPub.isLong(Dsmain.Tables[0].Rows[0]["HYear"]);
                omodel.HPeriod = ClsPub.isLong(Dsmain.Tables[0].Rows[0]["HPeriod"]);
                // HCheckItemNowID, HCheckItemNextID and HCheckFlowID are read here, though neither
                // AddBill nor ModifyBill writes them.
                omodel.HCheckItemNowID = ClsPub.isLong(Dsmain.Tables[0].Rows[0]["HCheckItemNowID"]);
                omodel.HCheckItemNextID = ClsPub.isLong(Dsmain.Tables[0].Rows[0]["HCheckItemNextID"]);
                omodel.HCheckFlowID = ClsPub.isLong(Dsmain.Tables[0].Rows[0]["HCheckFlowID"]);
                omodel.HRemark = Dsmain.Tables[0].Rows[0]["HRemark"].ToString().Trim();
                omodel.HBillStatus = ClsPub.isInt(Dsmain.Tables[0].Rows[0]["HBillStatus"]);
                omodel.HBillType = ClsPub.isStrNull(Dsmain.Tables[0].Rows[0]["HBillType"]);
                omodel.HBillSubType = ClsPub.isStrNull(Dsmain.Tables[0].Rows[0]["HBillSubType"]);
                omodel.HMaker = Dsmain.Tables[0].Rows[0]["HMaker"].ToString().Trim();
                omodel.HMakeDate = Dsmain.Tables[0].Rows[0]["HMakeDate"].ToString().Trim();
                omodel.HUpDateDate = Dsmain.Tables[0].Rows[0]["HUpDateDate"].ToString().Trim();
                omodel.HUpDater = Dsmain.Tables[0].Rows[0]["HUpDater"].ToString().Trim();
                omodel.HBackDate = Dsmain.Tables[0].Rows[0]["HBackDate"].ToString().Trim();
                omodel.HBacker = Dsmain.Tables[0].Rows[0]["HBacker"].ToString().Trim();
                omodel.HCheckDate = Dsmain.Tables[0].Rows[0]["HCheckDate"].ToString().Trim();
                omodel.HChecker = Dsmain.Tables[0].Rows[0]["HChecker"].ToString().Trim();
                omodel.HCloseDate = Dsmain.Tables[0].Rows[0]["HCloseDate"].ToString().Trim();
                omodel.HCloseMan = Dsmain.Tables[0].Rows[0]["HCloseMan"].ToString().Trim();
                omodel.HDeleteDate = Dsmain.Tables[0].Rows[0]["HDeleteDate"].ToString().Trim();
                omodel.HDeleteMan = Dsmain.Tables[0].Rows[0]["HDeleteMan"].ToString().Trim();
                omodel.HICMOInterID = ClsPub.isLong(Dsmain.Tables[0].Rows[0]["HICMOInterID"]);
                omodel.HICMOBillNo = ClsPub.isStrNull(Dsmain.Tables[0].Rows[0]["HICMOBillNo"]);
                omodel.HProcPlanInterID = ClsPub.isLong(Dsmain.Tables[0].Rows[0]["HProcPlanInterID"]);
                omodel.HProcPlanEntryID = ClsPub.isLong(Dsmain.Tables[0].Rows[0]["HProcPlanEntryID"]);
                omodel.HProcPlanBillNo = ClsPub.isStrNull(Dsmain.Tables[0].Rows[0]["HProcPlanBillNo"]);
                omodel.HProcExchInterID = ClsPub.isLong(Dsmain.Tables[0].Rows[0]["HProcExchInterID"]);
                omodel.HProcExchEntryID = ClsPub.isLong(Dsmain.Tables[0].Rows[0]["HProcExchEntryID"]);
                omodel.HProcExchBillNo = ClsPub.isStrNull(Dsmain.Tables[0].Rows[0]["HProcExchBillNo"]);
                omodel.HMaterID = ClsPub.isLong(Dsmain.Tables[0].Rows[0]["HMaterID"]);
                omodel.HProcID = ClsPub.isLong(Dsmain.Tables[0].Rows[0]["HProcID"]);
                omodel.HICMOQty = ClsPub.isLong(Dsmain.Tables[0].Rows[0]["HICMOQty"]);
                omodel.HPlanQty = ClsPub.isLong(Dsmain.Tables[0].Rows[0]["HPlanQty"]);
                omodel.HBeginWorkTime = ClsPub.isDate(Dsmain.Tables[0].Rows[0]["HBeginWorkTime"]);
                omodel.HSourceID = ClsPub.isLong(Dsmain.Tables[0].Rows[0]["HSourceID"]);
                omodel.HGroupID = ClsPub.isLong(Dsmain.Tables[0].Rows[0]["HGroupID"]);
                omodel.HDeptID = ClsPub.isLong(Dsmain.Tables[0].Rows[0]["HDeptID"]);
                omodel.HEmpID = ClsPub.isLong(Dsmain.Tables[0].Rows[0]["HEmpID"]);
                omodel.HReportType = ClsPub.isStrNull(Dsmain.Tables[0].Rows[0]["HReportType"]);
                omodel.HBarCode = ClsPub.isStrNull(Dsmain.Tables[0].Rows[0]["HBarCode"]);
                omodel.HAddr = ClsPub.isStrNull(Dsmain.Tables[0].Rows[0]["HAddr"]);
                omodel.HBarCodeMaker = ClsPub.isStrNull(Dsmain.Tables[0].Rows[0]["HBarCodeMaker"]);
                omodel.HBarCodeMakeDate = ClsPub.isDate(Dsmain.Tables[0].Rows[0]["HBarCodeMakeDate"]);


                // Detail rows share the main row's HInterID.
                string sqlSub = "Select * from Sc_MESBeginWorkBillSub Where HInterID=" + lngBillKey;
                DataSet DsSub = oCn.RunProcReturn(sqlSub, "Sc_MESBeginWorkBillSub");
                // Cleared first so loading a second bill does not append to the first bill's
                // details; one entry is added per detail row, so DetailColl.Count equals the
                // number of detail rows.
                DetailColl.Clear();
                for (int i = 0; i < DsSub.Tables[0].Rows.Count; i++)
                {
                    Model.ClsSc_MESBeginWorkBillSub SubModel = new Model.ClsSc_MESBeginWorkBillSub();

                    DetailColl.Add(SubModel);
                }

                sReturn = "显示单据成功！";
                return true;
            }
            catch (Exception Err)
            {
                sReturn = Err.Message;
                throw Err;
            }
        }



        /// <summary>
        /// 审核单据
        /// </summary>
        /// <param name="lngBillKey">单据主键内码</param>
        /// <param name="sReturn">错误提示信息</param>
        /// <returns>成功true 失败false</returns>
        public bool CheckBill(long lngBillKey, ref string sReturn)
        {
            try
            {
                // Writes the current user and ClsPub.GetServerDate(-1) into HChecker and
                // HCheckDate. This runs outside any transaction and checks no row count, so an
                // unknown key updates nothing and still returns true with an empty sReturn.
                string sCheckman = ClsPub.CurUserName;
                string sCheckDate = ClsPub.GetServerDate(-1);
                // MvarItemKey is Sc_MESBeginWorkBillMain, as set in the constructor.
                oCn.RunProc(" Update " + MvarItemKey + " set HChecker='" + SqlQuote(sCheckman) + "',HCheckDate='" + SqlQuote(sCheckDate) + "' Where HInterID=" + lngBillKey);
                sReturn = "";
                return true;

            }
            catch (Exception Err)
            {
                sReturn = Err.Message;
                throw Err;
            }
        }


    }
}
