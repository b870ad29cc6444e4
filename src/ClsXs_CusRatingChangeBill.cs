/*
 * Saves and loads customer credit-rating change bills stored in Xs_CusRatingChangeBillMain, keyed
 * by HInterID. Callers fill omodel and call AddBill to insert a new main row under a freshly
 * created ID, or ModifyBill to overwrite an existing one. ShowBill reads a row back into omodel.
 * Each write builds a single SQL statement through the shared oCn inside a transaction, with text
 * values passed through SqlQuote. On failure it sets sReturn, rolls back and rethrows.
 */
using System;
using System.Collections.Generic;


using System.Windows.Forms;
using SQLHelper;
using Pub_Class;
using System.Data;
using Model;
using Pub_Control;

namespace DAL
{
    public class ClsXs_CusRatingChangeBill:DBUtility.ClsXt_BaseBill 
    {
        public Model.ClsXs_CusRatingChangeBillMain omodel = new Model.ClsXs_CusRatingChangeBillMain();
        public List<Model.ClsXs_CusRatingChangeBillSub> DetailColl = new List<Model.ClsXs_CusRatingChangeBillSub>();

        public ClsXs_CusRatingChangeBill()
        {
            MvarItemKeySub = "Xs_CusRatingChangeBillSub";
            MvarItemKeySub2 = "";
            MvarItemKeySub3 = "";
            MvarItemKeySub4 = "";
            MvarItemKey = "Xs_CusRatingChangeBillMain";
            MvarReportTitle = "客户信用额度申请单";
            // No HBillSubType is set here, and AddBill inserts none.
            BillType = "1112";
        }

        ~ClsXs_CusRatingChangeBill()
        {
            DetailColl = null;
        }

        #region 类变量

        #endregion

        /// <summary>
        /// Each ' becomes '', e.g. A'B gives A''B. Null passes through and becomes an empty literal
        /// when concatenated.
        /// </summary>
        private static string SqlQuote(string sValue)
        {
            return sValue == null ? sValue : sValue.Replace("'", "''");
        }

        /// <summary>
        /// Overwrites the main row of lngBillKey from omodel and calls DeleteRelation for that key
        /// within one transaction; no detail table is rewritten here.
        /// </summary>
        public override bool ModifyBill(long lngBillKey, ref string sReturn)
        {
            try
            {
                oCn.BeginTran();
                // HUpDater and HUpDateDate come from omodel, not from the current user or the
                // server clock, so the caller must set them first. HOldRating and HNewRating go in
                // unquoted, e.g. HNewRating=50000, and HDate uses the default string form of the
                // date inside quotes.
                oCn.RunProc("UpDate Xs_CusRatingChangeBillMain set   HBillNo='" + SqlQuote(omodel.HBillNo) + "'"
                    + ",HDeptID=" + omodel.HDeptID
                    + ",HEmpID=" + omodel.HEmpID
                    + ",HCusID=" + omodel.HCusID
                    + ",HDate='" + omodel.HDate + "'"
                    + ",HOldRating=" + omodel.HOldRating
                    + ",HNewRating=" + omodel.HNewRating
                    + ",HReason='" + SqlQuote(omodel.HReason) + "'"
                    + ",HFinanceCheck='" + SqlQuote(omodel.HFinanceCheck) + "'"
                    + ",HFinanceCheckStatus='" + SqlQuote(omodel.HFinanceCheckStatus) + "'"
                    + ",HGeneralManager='" + SqlQuote(omodel.HGeneralManager) + "'"
                    + ",HGeneralManagerStatus='" + SqlQuote(omodel.HGeneralManagerStatus) + "'"
                    + ",HUpDater='" + SqlQuote(omodel.HUpDater) + "'"
                    + ",HUpDateDate='" + SqlQuote(omodel.HUpDateDate) + "'"
                    + " where HInterID=" + lngBillKey);
                // Runs after the update inside the same try, so if it throws, the catch rolls the
                // update back.
                DeleteRelation(ref sReturn, lngBillKey);

                sReturn = "修改单据成功！";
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
        /// The new ID from CreateBillID is obtained before BeginTran and stays in omodel.HInterID
        /// after the insert.
        /// </summary>
        public override bool AddBill(ref string sReturn)
        {
            try
            {
                omodel.HInterID = ClsPub.CreateBillID(BillType, ref ClsPub.sExeReturnInfo);
                oCn.BeginTran();
                // HDate is written with ToShortDateString, so its time part is dropped, while
                // HMakeDate takes the server's getdate() and HMaker is the current user. HYear,
                // HPeriod, the ids and the ratings go in as bare numbers.
                oCn.RunProc("Insert Into Xs_CusRatingChangeBillMain   " +
                        "(HBillType,HInterID,HBillNo,HDate,HYear,HPeriod,HMaker,HMakeDate,HEmpID,HDeptID,HCusID" +
                        ",HReason,HFinanceCheck,HFinanceCheckStatus,HGeneralManager,HGeneralManagerStatus,HOldRating,HNewRating)  " +
                        "values('" + BillType + "'," + omodel.HInterID + ",'" + SqlQuote(omodel.HBillNo)
                        + "','" + omodel.HDate.ToShortDateString() + "'," + omodel.HYear + "," + omodel.HPeriod + ",'" + SqlQuote(ClsPub.CurUserName)
                        + "'," + "getdate(),"
                            + omodel.HEmpID + "," + omodel.HDeptID + "," + omodel.HCusID
                        + ",'" + SqlQuote(omodel.HReason) + "','" + SqlQuote(omodel.HFinanceCheck) + "','" + SqlQuote(omodel.HFinanceCheckStatus) + "','" + SqlQuote(omodel.HGeneralManager) + "','" + SqlQuote(omodel.HGeneralManagerStatus)
                        + "'," + omodel.HOldRating + "," + omodel.HNewRating + ") ");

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
        /// Fills omodel from the main row of lngBillKey. When the row is missing, it returns false
        /// with 单据未找到！ and leaves omodel unchanged.
        /// </summary>
        public override bool ShowBill(long lngBillKey, ref string sReturn)
        {
            try
            {
                DataSet Dsmain = oCn.RunProcReturn("Select * from Xs_CusRatingChangeBillMain Where HInterID="
                    + lngBillKey, "Xs_CusRatingChangeBillMain");
                if (Dsmain.Tables[0].Rows.Count == 0)
                {
                    sReturn = "单据未找到！";
                    return false;
                }

                omodel.HInterID = ClsPub.isLong(Dsmain.Tables[0].Rows[0]["HInterID"]);
                omodel.HBillNo = Dsmain.Tables[0].Rows[0]["HBillNo"].ToString().Trim();
                omodel.HDate = ClsPub.isDate(Dsmain.Tables[0].Rows[0]["HDate"]);
                omodel.HYear = ClsPub.isLong(Dsmain.Tables[0].Rows[0]["HYear"]);
                omodel.HPeriod = ClsPub.isLong(Dsmain.Tables[0].Rows[0]["HPeriod"]);


                omodel.HEmpID = ClsPub.isLong(Dsmain.Tables[0].Rows[0]["HEmpID"]);
                omodel.HCusID = ClsPub.isLong(Dsmain.Tables[0].Rows[0]["HCusID"]);
                omodel.HDeptID = ClsPub.isLong(Dsmain.Tables[0].Rows[0]["HDeptID"]);
                // Ratings are read as doubles through ClsPub.isDoule, matching the unquoted
                // numbers written by AddBill and ModifyBill.
                omodel.HOldRating = ClsPub.isDoule(Dsmain.Tables[0].Rows[0]["HOldRating"]);
                omodel.HNewRating = ClsPub.isDoule(Dsmain.Tables[0].Rows[0]["HNewRating"]);
                omodel.HReason = Dsmain.Tables[0].Rows[0]["HReason"].ToString().Trim();

                // Approval columns are read as trimmed text, so a DBNull yields an empty string.
                omodel.HFinanceCheck = Dsmain.Tables[0].Rows[0]["HFinanceCheck"].ToString().Trim();
                omodel.HFinanceCheckStatus = Dsmain.Tables[0].Rows[0]["HFinanceCheckStatus"].ToString().Trim();
                omodel.HGeneralManager = Dsmain.Tables[0].Rows[0]["HGeneralManager"].ToString().Trim();
                omodel.HGeneralManagerStatus = Dsmain.Tables[0].Rows[0]["HGeneralManagerStatus"].ToString().Trim();




                // Audit fields are kept as trimmed strings, not parsed as dates.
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


                sReturn = "显示单据成功！";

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
