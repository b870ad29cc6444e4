/*
 * Keeps the review record of a sales order in K3_SeOrderBill_CheckExtend, one row per order keyed
 * by HInterID, and moves it through five numbered review steps. AddBill inserts the row from the
 * public omodel inside a transaction. It then asks the stored procedure h_p_GetNextChecker_Order
 * to set up the review flow, and keeps the insert only if the procedure answers 99. ShowBill loads
 * a row back into omodel. CheckBill stamps the current user, server date and a note into the
 * column set picked by the step number, and CloseBill records who returned the review and when.
 */
using System;
using Model;
using DBUtility;
using System.Data;
using Pub_Class;

namespace DAL
{
    public class ClsK3_SeOrderBill_CheckExtend_Ctl : DBUtility.ClsXt_BaseBill//扩展销售订单评审
    {
        /// <summary>
        /// Connection shared by every method. AddBill and DeleteBill wrap their statements in
        /// BeginTran/Commit/RollBack on it, while ShowBill, CheckBill and CloseBill run their
        /// statements on it without opening a transaction.
        /// </summary>
        SQLHelper.ClsCN oCn = new SQLHelper.ClsCN();

        /// <summary>
        /// Two-way buffer: callers fill it before AddBill and read it after ShowBill returns true.
        /// </summary>
        public ClsK3_SeOrderBill_CheckExtend_Model omodel = new ClsK3_SeOrderBill_CheckExtend_Model();

        public ClsK3_SeOrderBill_CheckExtend_Ctl()
        {
            this.MvarItemKeySub = "";
            this.MvarItemKeySub2 = "";
            this.MvarItemKeySub3 = "";
            this.MvarItemKeySub4 = "";

            // Only the item key and report title are set; the sub keys and both bill types stay
            // empty for this bill.
            this.MvarItemKey = "K3_SeOrderBill_CheckExtend";
            this.MvarReportTitle = "销售订单评审";

            this.BillType = "";
            this.HBillSubType = "";
        }

        /// <summary>
        /// Doubles each single quote so a value can sit inside a quoted SQL literal, e.g. a'b
        /// becomes a''b. Null stays null, and C# string concatenation turns it into nothing, so a
        /// null field is written as ''.
        /// </summary>
        private static string SqlStr(string sValue)
        {
            return sValue == null ? null : sValue.Replace("'", "''");
        }


        public override bool ModifyBill(long lngBillKey, ref string sReturn)
        {
            return true;
        }


        public override bool AddBill(ref string sReturn)
        {
            try
            {
                this.oCn.BeginTran();
                // Numeric fields are written unquoted through ToString, and text fields are quoted
                // through SqlStr. HDataCheckDate is a string on the model and goes in as text, so
                // its format must be one the database can parse.
                oCn.RunProc("Insert Into K3_SeOrderBill_CheckExtend "
                            + "(HBillNo,HInterID,HCusID,HCusNumber,HDataChecker,HDataCheckDate,HDataCheckNote,HStatus)"
                            + " values('" + SqlStr(omodel.HBillNo) + "'," + omodel.HInterID.ToString() + "," + omodel.HCusID.ToString() + ",'" + SqlStr(omodel.HCusNumber) + "'"
                            + ",'" + SqlStr(omodel.HDataChecker) + "','" + SqlStr(omodel.HDataCheckDate) + "','" + SqlStr(omodel.HDataCheckNote) + "'"
                            + "," + omodel.HStatus.ToString() + ") "
                            );

                // Runs after the insert but before commit, so its answer decides whether the
                // inserted row is kept. The new order's HInterID is its only argument.
                DataSet dsCheck = oCn.RunProcReturn("exec h_p_GetNextChecker_Order " + omodel.HInterID.ToString(), "Gy_Czygl");
                // Getting no row back counts as failure: the insert is rolled back and the caller
                // is told the review flow could not be created.
                if (dsCheck.Tables[0].Rows.Count == 0)
                {
                    sReturn = "创建审核流失败！";
                    this.oCn.RollBack();
                    return false;
                }
                else
                    if (ClsPub.isLong(dsCheck.Tables[0].Rows[0][0]) != 99) //如果状态不为99说明有问题
                    {
                        sReturn = ClsPub.isStrNull(dsCheck.Tables[0].Rows[0][1]);

                        this.oCn.RollBack();


                        return false;
                    }

                sReturn = "新增单据成功！";
                this.oCn.Commit();
                return true;
            }
            catch (Exception e)
            {
                // The message is stored and the transaction rolled back, but the exception is
                // rethrown, so callers receive it instead of a false return.
                sReturn = e.Message;
                this.oCn.RollBack();
                throw (e);
            }
        }


        public bool ShowBill(long lngBillKey, ref string sReturn)
        {
            try
            {
                // Looks up by HInterID. Zero rows returns false with a message and leaves omodel
                // untouched.
                DataSet dsMain = oCn.RunProcReturn(" Select * from K3_SeOrderBill_CheckExtend Where HInterID=" + lngBillKey.ToString(), "K3_SeOrderBill_CheckExtend");
                if (dsMain.Tables[0].Rows.Count == 0)
                {
                    sReturn = "单据未找到！";
                    return false;
                }

                // HItemID loaded here is the key DeleteBill expects.
                omodel.HItemID = ClsPub.isLong(dsMain.Tables[0].Rows[0]["HItemID"]);
                omodel.HInterID = ClsPub.isLong(dsMain.Tables[0].Rows[0]["HInterID"]);
                omodel.HBillNo = ClsPub.isStrNull(dsMain.Tables[0].Rows[0]["HBillNo"]);
                omodel.HCusID = ClsPub.isLong(dsMain.Tables[0].Rows[0]["HCusID"]);
                omodel.HCusNumber = ClsPub.isStrNull(dsMain.Tables[0].Rows[0]["HCusNumber"]);
                omodel.HBacker = ClsPub.isStrNull(dsMain.Tables[0].Rows[0]["HBacker"]);
                omodel.HBackDate = ClsPub.isDate(dsMain.Tables[0].Rows[0]["HBackDate"]);
                omodel.HDataChecker = ClsPub.isStrNull(dsMain.Tables[0].Rows[0]["HDataChecker"]);
                // Check dates become short date strings formatted by the current culture, while
                // HBackDate is kept as a date value.
                omodel.HDataCheckDate = ClsPub.isDate(dsMain.Tables[0].Rows[0]["HDataCheckDate"]).ToShortDateString();
                omodel.HDataCheckNote = ClsPub.isStrNull(dsMain.Tables[0].Rows[0]["HDataCheckNote"]);
                omodel.HOverRateChecker = ClsPub.isStrNull(dsMain.Tables[0].Rows[0]["HOverRateChecker"]);
                omodel.HOverRateCheckDate = ClsPub.isDate(dsMain.Tables[0].Rows[0]["HOverRateCheckDate"]).ToShortDateString();
                omodel.HOverRateCheckNote = ClsPub.isStrNull(dsMain.Tables[0].Rows[0]["HOverRateCheckNote"]);
                omodel.HProdAbilityChecker = ClsPub.isStrNull(dsMain.Tables[0].Rows[0]["HProdAbilityChecker"]);
                omodel.HProdAbilityCheckDate = ClsPub.isDate(dsMain.Tables[0].Rows[0]["HProdAbilityCheckDate"]).ToShortDateString();
                omodel.HProdAbilityCheckNote = ClsPub.isStrNull(dsMain.Tables[0].Rows[0]["HProdAbilityCheckNote"]);
                omodel.HCostChecker = ClsPub.isStrNull(dsMain.Tables[0].Rows[0]["HCostChecker"]);
                omodel.HCostCheckDate = ClsPub.isDate(dsMain.Tables[0].Rows[0]["HCostCheckDate"]).ToShortDateString();
                omodel.HCostCheckNote = ClsPub.isStrNull(dsMain.Tables[0].Rows[0]["HCostCheckNote"]);
                omodel.HAccAgeChecker = ClsPub.isStrNull(dsMain.Tables[0].Rows[0]["HAccAgeChecker"]);
                omodel.HAccAgeCheckDate = ClsPub.isDate(dsMain.Tables[0].Rows[0]["HAccAgeCheckDate"]).ToShortDateString();
                omodel.HAccAgeCheckNote = ClsPub.isStrNull(dsMain.Tables[0].Rows[0]["HAccAgeCheckNote"]);
                omodel.HStatus = ClsPub.isLong(dsMain.Tables[0].Rows[0]["HStatus"]);

                sReturn = "显示单据成功！";
                return true;
            }
            catch (Exception e)
            {
                sReturn = e.Message;
                throw (e);
            }
        }


        public override bool DeleteBill(long lngBillKey, ref string sReturn)
        {
            try
            {
                this.oCn.BeginTran();

                // Deletes by HItemID rather than HInterID, so pass the value ShowBill put in
                // omodel.HItemID. A key that matches nothing still commits and reports success.
                oCn.RunProc("Delete From K3_SeOrderBill_CheckExtend  where HItemID=" + lngBillKey.ToString());

                sReturn = "删除单据成功！";
                this.oCn.Commit();
                return true;
            }
            catch (Exception e)
            {
                sReturn = e.Message;
                this.oCn.RollBack();
                throw (e);
            }
        }

        //HStatus  1 -- 资料检查  2 -- 超额检查  3 -- 生产能力检查  4--- 成本检查  5 -- 账期检查  其他表示非法


        public bool CheckBill(long lngBillKey, long sStatus, string sNote, ref string sReturn)
        {
            try
            {
                // Checker name and server date are taken once and shared by whichever branch runs.
                string sChecker = SqlStr(ClsPub.CurUserName);
                string sCheckDate = ClsPub.GetServerDate(-1);

                // Each step number writes its own checker/date/note triple; for example, sStatus 3
                // fills HProdAbilityChecker, HProdAbilityCheckDate and HProdAbilityCheckNote. A
                // value outside 1 to 5 matches no branch, writes nothing, and still returns true
                // with the success message.
                if (sStatus == 1)//1 -- 资料检查
                {
                    oCn.RunProc(" Update K3_SeOrderBill_CheckExtend set HDataChecker='" + sChecker + "',HDataCheckDate='" + sCheckDate + "',HDataCheckNote='" + SqlStr(sNote)
                                    + "'  Where HInterID=" + lngBillKey.ToString());

                }
                else if (sStatus == 2)//2 -- 超额检查
                {
                    oCn.RunProc(" Update K3_SeOrderBill_CheckExtend set HOverRateChecker='" + sChecker + "',HOverRateCheckDate='" + sCheckDate + "',HOverRateCheckNote='" + SqlStr(sNote)
                                   + "'  Where HInterID=" + lngBillKey.ToString());

                }
                else if (sStatus == 3)//3 -- 生产能力检查
                {
                    oCn.RunProc(" Update K3_SeOrderBill_CheckExtend set HProdAbilityChecker='" + sChecker + "',HProdAbilityCheckDate='" + sCheckDate + "',HProdAbilityCheckNote='" + SqlStr(sNote)
                                   + "'  Where HInterID=" + lngBillKey.ToString());

                }
                else if (sStatus == 4)//4--- 成本检查
                {
                    oCn.RunProc(" Update K3_SeOrderBill_CheckExtend set HCostChecker='" + sChecker + "',HCostCheckDate='" + sCheckDate + "',HCostCheckNote='" + SqlStr(sNote)
                                + "'  Where HInterID=" + lngBillKey.ToString());

                }
                else if (sStatus == 5)//5 -- 账期检查
                {
                    oCn.RunProc(" Update K3_SeOrderBill_CheckExtend set HAccAgeChecker='" + sChecker + "',HAccAgeCheckDate='" + sCheckDate + "',HAccAgeCheckNote='" + SqlStr(sNote)
                               + "'  Where HInterID=" + lngBillKey.ToString());

                }

                sReturn = "审核成功！";
                return true;
            }
            catch (Exception ex)
            {
                // No transaction was opened here, so nothing is rolled back; the message is kept
                // and the exception rethrown.
                sReturn = ex.Message;
                throw (ex);
            }
        }


        /// <summary>
        /// Records the current user as HBacker and the server date as HBackDate on the row with
        /// this HInterID. On success sReturn is left empty rather than given a message.
        /// </summary>
        public bool CloseBill(long lngBillKey, ref string sReturn)
        {
            try
            {
                string sBacker = SqlStr(ClsPub.CurUserName);
                string sBackDate = ClsPub.GetServerDate(-1);

                oCn.RunProc(" Update K3_SeOrderBill_CheckExtend set HBacker='" + sBacker + "',HBackDate='" + sBackDate + "' Where HInterID=" + lngBillKey.ToString());

                sReturn = "";
                return true;
            }
            catch (Exception e)
            {
                sReturn = e.Message;
                throw (e);
            }
        }
    }
}
