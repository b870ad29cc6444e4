/*
 * Saves, loads and marks as checked one stop-work bill, whose header lives in
 * Sc_MESStopWorkBillMain and whose lines live in Sc_MESStopWorkBillSub, keyed by HInterID. AddBill
 * and ModifyBill build SQL text from omodel and escape string fields through SqlStr. They run
 * inside a transaction on oCn that commits on success, or rolls back and rethrows on an exception.
 * ShowBill reads the header back into omodel and rebuilds DetailColl with one entry per line row.
 * CheckBill stamps the checker and check date without a transaction, and each method passes a
 * status or error message back through sReturn.
 */
using System;
using System.Collections.Generic;

using System.Data;
using System.Windows.Forms;

using SQLHelper;
using Pub_Class;
using Model;
using DBUtility;

namespace DAL
{
    public class ClsSc_MESStopWorkBill : ClsXt_BaseBill
    {
        /// <summary>
        /// Header values shared by every method: AddBill and ModifyBill read from it, ShowBill
        /// overwrites it field by field, and both AddBill and ModifyBill write the bill key into
        /// HInterID.
        /// </summary>
        public Model.ClsSc_MESStopWorkBillMain omodel = new ClsSc_MESStopWorkBillMain();
        /// <summary>
        /// Line items of the bill; ShowBill clears and refills it, while both save methods iterate
        /// over it.
        /// </summary>
        public List<Model.ClsSc_MESStopWorkBillSub> DetailColl = new List<Model.ClsSc_MESStopWorkBillSub>();

        public ClsSc_MESStopWorkBill()
        {
            //属性赋值
            MvarItemKeySub = "Sc_MESStopWorkBillSub";
            MvarItemKeySub2 = "";
            MvarItemKeySub3 = "";
            MvarItemKeySub4 = "";
            MvarItemKey = "Sc_MESStopWorkBillMain";
            MvarReportTitle = "停工单";

            // Written into both HBillType and HBillSubType on insert, and passed to CreateBillID
            // when a new key is drawn.
            BillType = "3789";
            HBillSubType = "3789";

        }

        /// <summary>
        /// Runs at garbage collection and only drops the reference to the line list.
        /// </summary>
        ~ClsSc_MESStopWorkBill()
        {

            DetailColl = null;
        }

        /// <summary>
        /// Escapes text for a single-quoted SQL literal: null becomes an empty string and each
        /// quote is doubled, so a'b becomes a''b.
        /// </summary>
        private static string SqlStr(string sValue)
        {
            return sValue == null ? "" : sValue.Replace("'", "''");
        }
      

        #region 单据修改
        /// <summary>
        /// Overwrites the header row whose HInterID equals lngBillKey. The key, HBillType, HMaker
        /// and HMakeDate are not in the SET list, so they keep their stored values. HUpDater and
        /// HUpDateDate record the current user and the server time.
        /// </summary>
        public override bool ModifyBill(long lngBillKey, ref string sReturn)
        {
            try
            {
                // Opening the transaction first means the header update and the calls that follow
                // it are committed or rolled back as one unit on oCn.
                oCn.BeginTran();

                oCn.RunProc("UpDate Sc_MESStopWorkBillMain set   HBillNo='" + SqlStr(omodel.HBillNo) + "'," +
                     "HDate='" + omodel.HDate + "',HYear='" + omodel.HYear.ToString() + "'" +
                    ",HPeriod='" + omodel.HPeriod.ToString() + "',HBillStatus='" + omodel.HBillStatus + "'" +
                    ",HRemark='" + SqlStr(omodel.HRemark) + "',HUpDater='" + SqlStr(ClsPub.CurUserName) + "',HUpDateDate=getdate(),HPrintQty=" + omodel.HPrintQty.ToString() +
                    ",HICMOInterID=" + omodel.HICMOInterID.ToString() + ",HICMOBillNo='" + SqlStr(omodel.HICMOBillNo) + "',HProcPlanInterID=" + omodel.HProcPlanInterID.ToString() +
                    ",HProcPlanEntryID=" + omodel.HProcPlanEntryID.ToString() + ",HProcPlanBillNo='" + SqlStr(omodel.HProcPlanBillNo) + "',HProcExchInterID=" + omodel.HProcExchInterID.ToString() +
                    ",HProcExchEntryID=" + omodel.HProcExchEntryID.ToString() + ",HProcExchBillNo='" + SqlStr(omodel.HProcExchBillNo) + "',HMaterID=" + omodel.HMaterID.ToString() +
                    ",HProcID=" + omodel.HProcID.ToString() + ",HICMOQty=" + omodel.HICMOQty.ToString() + ",HPlanQty=" + omodel.HPlanQty.ToString() +
                    ",HStopBeginWorkTime='" + omodel.HStopBeginWorkTime + "',HStopEndWorkTime='" + omodel.HStopEndWorkTime + "',HSourceID=" + omodel.HSourceID.ToString() +
                    ",HGroupID=" + omodel.HGroupID.ToString() + ",HDeptID=" + omodel.HDeptID.ToString() + ",HEmpID=" + omodel.HEmpID.ToString() +
                    ",HStopReason='" + SqlStr(omodel.HStopReason) + "',HReportType='" + SqlStr(omodel.HReportType) + "',HBarCode='" + SqlStr(omodel.HBarCode) +
                    "',HAddr='" + SqlStr(omodel.HAddr) + "',HBarCodeMaker='" + SqlStr(omodel.HBarCodeMaker) + "',HBarCodeMakeDate='" + omodel.HBarCodeMakeDate + "' where HInterID=" +
                    lngBillKey.ToString());


                 
                // These two base-class calls run between the header update and Commit, both
                // receiving the same lngBillKey.
                DeleteRelation(ref sReturn, lngBillKey);


                DeleteBillSub(lngBillKey);
                // Keeps omodel in step with the row just updated, since the UPDATE took its key
                // from lngBillKey rather than from the model.
                omodel.HInterID = lngBillKey;
                foreach (Model.ClsSc_MESStopWorkBillSub oSub in DetailColl)
                {
                }

               

                sReturn = "修改单据成功！";
                oCn.Commit();
                return true;
            }
            catch (Exception err)
            {
                sReturn = err.Message;
                // Undoes the open transaction before rethrowing, so the caller gets both the
                // exception and sReturn holding its message.
                oCn.RollBack();
                throw err;
            }
        }
        #endregion

        #region 添加单据
        public override bool AddBill(ref string sReturn)
        {
            try
            {
                // Draws a new key for BillType before the transaction opens, stores it in
                // omodel.HInterID and uses it as the HInterID of the inserted header row.
                omodel.HInterID = ClsPub.CreateBillID(BillType, ref ClsPub.sExeReturnInfo);

                oCn.BeginTran();

                // The server clock fills HDate, HMakeDate, HStopBeginWorkTime and
                // HBarCodeMakeDate, so values set on those model fields are ignored on insert.
                oCn.RunProc("Insert Into Sc_MESStopWorkBillMain (HBillType,HBillSubType,HInterID,HBillNo,HBillStatus,HDate,HMaker,HMakeDate,HYear,HPeriod,HRemark,HICMOInterID,HICMOBillNo,HProcPlanInterID,HProcPlanEntryID,HProcPlanBillNo,HProcExchInterID,HProcExchEntryID,HProcExchBillNo,HMaterID,HProcID,HICMOQty,HPlanQty,HStopBeginWorkTime,HStopEndWorkTime,HSourceID,HGroupID,HDeptID,HEmpID,HStopReason,HReportType,HBarCode,HAddr,HBarCodeMaker,HBarCodeMakeDate)  values('" + BillType + "','" + HBillSubType + "'," + omodel.HInterID.ToString() + ",'" + SqlStr(omodel.HBillNo) + "'," + omodel.HBillStatus.ToString() + ",getdate(),'" + SqlStr(ClsPub.CurUserName) + "',getdate()," + omodel.HYear.ToString() + "," + omodel.HPeriod.ToString() + ",'" + SqlStr(omodel.HRemark) + "'," + omodel.HICMOInterID.ToString() + ",'" + SqlStr(omodel.HICMOBillNo) + "'," + omodel.HProcPlanInterID.ToString() + "," + omodel.HProcPlanEntryID.ToString() + ",'" + SqlStr(omodel.HProcPlanBillNo) + "'," + omodel.HProcExchInterID.ToString() + "," + omodel.HProcExchEntryID.ToString() + ",'" + SqlStr(omodel.HProcExchBillNo) + "'," + omodel.HMaterID.ToString() + "," + omodel.HProcID.ToString() + "," + omodel.HICMOQty.ToString() + "," + omodel.HPlanQty.ToString() + ",getdate(),'" + omodel.HStopEndWorkTime + "'," + omodel.HSourceID.ToString() + "," + omodel.HGroupID.ToString() + "," + omodel.HDeptID.ToString() + "," + omodel.HEmpID.ToString() + ",'" + SqlStr(omodel.HStopReason) + "','" + SqlStr(omodel.HReportType) + "','" + SqlStr(omodel.HBarCode) + "','" + SqlStr(omodel.HAddr) + "','" + SqlStr(omodel.HBarCodeMaker) + "',getdate()) ");


                foreach (Model.ClsSc_MESStopWorkBillSub oSub in DetailColl)
                {
                }

                sReturn = "新增单据成功！";
                oCn.Commit();
                return true;
            }
            catch (Exception err)
            {
                sReturn = err.Message;
                // Undoes the insert before rethrowing, with sReturn already holding the exception
                // message.
                oCn.RollBack();
                throw err;
            }
        }
        #endregion

        #region 单据显示，传入单据内码
        public override bool ShowBill(long lngBillKey, ref string sReturn)
        {
            try
            {

                DataSet dsMain = oCn.RunProcReturn("Select * from Sc_MESStopWorkBillMain Where HInterID=" + lngBillKey.ToString(), "Sc_MESStopWorkBillMain");
                if (dsMain.Tables[0].Rows.Count == 0)
                {
                    // A missing header row sets this message and returns false before omodel or
                    // DetailColl is touched, so both keep their previous contents.
                    sReturn = "单据未找到！";
                    return false;
                }

                omodel.HInterID = ClsPub.isLong(dsMain.Tables[0].Rows[0]["HInterID"]);
                // Columns read through ToString().Trim() come back as empty strings when the
                // database value is null, because DBNull converts to an empty string.
                omodel.HBillNo = dsMain.Tables[0].Rows[0]["HBillNo"].ToString().Trim();
                omodel.HDate = ClsPub.isDate(dsMain.Tables[0].Rows[0]["HDate"]);
                omodel.HYear = ClsPub.isLong(dsMain.Tables[0].Rows[0]["HYear"]);
                omodel.HPeriod = ClsPub.isLong(dsMain.Tables[0].Rows[0]["HPeriod"]);                
                // The approval-flow fields are loaded here although neither AddBill nor ModifyBill
                // writes them, so they hold whatever was stored in the row.
                omodel.HCheckItemNowID = ClsPub.isLong(dsMain.Tables[0].Rows[0]["HCheckItemNowID"]);
                omodel.HCheckItemNextID = ClsPub.isLong(dsMain.Tables[0].Rows[0]["HCheckItemNextID"]);
                omodel.HCheckFlowID = ClsPub.isLong(dsMain.Tables[0].Rows[0]["HCheckFlowID"]);
                omodel.HRemark = dsMain.Tables[0].Rows[0]["HRemark"].ToString().Trim();
                omodel.HBillStatus = ClsPub.isInt(dsMain.Tables[0].Rows[0]["HBillStatus"]);
                omodel.HBillType = ClsPub.isStrNull(dsMain.Tables[0].Rows[0]["HBillType"]);
                omodel.HBillSubType = ClsPub.isStrNull(dsMain.Tables[0].Rows[0]["HBillSubType"]);
                // Audit columns for maker, updater, backer, checker, closer and deleter are kept
                // as trimmed strings, dates included, rather than converted to date values.
                omodel.HMaker = dsMain.Tables[0].Rows[0]["HMaker"].ToString().Trim();
                omodel.HMakeDate = dsMain.Tables[0].Rows[0]["HMakeDate"].ToString().Trim();
                omodel.HUpDateDate = dsMain.Tables[0].Rows[0]["HUpDateDate"].ToString().Trim();
                omodel.HUpDater = dsMain.Tables[0].Rows[0]["HUpDater"].ToString().Trim();
                omodel.HBackDate = dsMain.Tables[0].Rows[0]["HBackDate"].ToString().Trim();
                omodel.HBacker = dsMain.Tables[0].Rows[0]["HBacker"].ToString().Trim();
                omodel.HCheckDate = dsMain.Tables[0].Rows[0]["HCheckDate"].ToString().Trim();
                omodel.HChecker = dsMain.Tables[0].Rows[0]["HChecker"].ToString().Trim();
                omodel.HCloseDate = dsMain.Tables[0].Rows[0]["HCloseDate"].ToString().Trim();
                omodel.HCloseMan = dsMain.Tables[0].Rows[0]["HCloseMan"].ToString().Trim();
                omodel.HDeleteDate = dsMain.Tables[0].Rows[0]["HDeleteDate"].ToString().Trim();
                omodel.HDeleteMan = dsMain.Tables[0].Rows[0]["HDeleteMan"].ToString().Trim();
                //主表
                   omodel.HICMOInterID = ClsPub.isLong(dsMain.Tables[0].Rows[0]["HICMOInterID"]);
                omodel.HICMOBillNo = ClsPub.isStrNull(dsMain.Tables[0].Rows[0]["HICMOBillNo"]);
                omodel.HProcPlanInterID = ClsPub.isLong(dsMain.Tables[0].Rows[0]["HProcPlanInterID"]);
                omodel.HProcPlanEntryID = ClsPub.isLong(dsMain.Tables[0].Rows[0]["HProcPlanEntryID"]);
                omodel.HProcPlanBillNo = ClsPub.isStrNull(dsMain.Tables[0].Rows[0]["HProcPlanBillNo"]);
                omodel.HProcExchInterID = ClsPub.isLong(dsMain.Tables[0].Rows[0]["HProcExchInterID"]);
                omodel.HProcExchEntryID = ClsPub.isLong(dsMain.Tables[0].Rows[0]["HProcExchEntryID"]);
                omodel.HProcExchBillNo = ClsPub.isStrNull(dsMain.Tables[0].Rows[0]["HProcExchBillNo"]);
                omodel.HMaterID = ClsPub.isLong(dsMain.Tables[0].Rows[0]["HMaterID"]);
                omodel.HProcID = ClsPub.isLong(dsMain.Tables[0].Rows[0]["HProcID"]);
                omodel.HICMOQty = ClsPub.isLong(dsMain.Tables[0].Rows[0]["HICMOQty"]);
                omodel.HPlanQty = ClsPub.isLong(dsMain.Tables[0].Rows[0]["HPlanQty"]);
                omodel.HStopBeginWorkTime = ClsPub.isDate(dsMain.Tables[0].Rows[0]["HStopBeginWorkTime"]);
                omodel.HStopEndWorkTime = ClsPub.isDate(dsMain.Tables[0].Rows[0]["HStopEndWorkTime"]);
                omodel.HSourceID = ClsPub.isLong(dsMain.Tables[0].Rows[0]["HSourceID"]);
                omodel.HGroupID = ClsPub.isLong(dsMain.Tables[0].Rows[0]["HGroupID"]);
                omodel.HDeptID = ClsPub.isLong(dsMain.Tables[0].Rows[0]["HDeptID"]);
                omodel.HEmpID = ClsPub.isLong(dsMain.Tables[0].Rows[0]["HEmpID"]);
                omodel.HStopReason = ClsPub.isStrNull(dsMain.Tables[0].Rows[0]["HStopReason"]);
                omodel.HReportType = ClsPub.isStrNull(dsMain.Tables[0].Rows[0]["HReportType"]);
                omodel.HBarCode = ClsPub.isStrNull(dsMain.Tables[0].Rows[0]["HBarCode"]);
                omodel.HAddr = ClsPub.isStrNull(dsMain.Tables[0].Rows[0]["HAddr"]);
                omodel.HBarCodeMaker = ClsPub.isStrNull(dsMain.Tables[0].Rows[0]["HBarCodeMaker"]);
                omodel.HBarCodeMakeDate = ClsPub.isDate(dsMain.Tables[0].Rows[0]["HBarCodeMakeDate"]);
               

                DataSet dsSub = oCn.RunProcReturn("Select * from Sc_MESStopWorkBillSub Where HInterID=" + lngBillKey.ToString(), "Sc_MESStopWorkBillSub");
                // Clearing first keeps a bill that is shown twice from piling up lines; afterwards
                // DetailColl holds exactly one entry per row returned for this HInterID.
                DetailColl.Clear();
                for (int i = 0; i < dsSub.Tables[0].Rows.Count; i++)
                {
                    ClsSc_MESStopWorkBillSub oSub = new ClsSc_MESStopWorkBillSub();

                    DetailColl.Add(oSub);
                }

                sReturn = "显示单据成功！";
                return true;
            }
            catch (Exception err)
            {
                sReturn = err.Message;
                throw err;
            }
        }
        #endregion

        #region 单据审核

        /// <summary>
        /// Marks the bill as checked by writing HChecker and HCheckDate on the header table named
        /// by MvarItemKey, outside any transaction, with the date taken as text from
        /// ClsPub.GetServerDate.
        /// </summary>
        public bool CheckBill(long lngBillKey, ref string sReturn)
        {
            try
            {

                string sUser = ClsPub.CurUserName;
                string sDate = ClsPub.GetServerDate(-1);


                oCn.RunProc(" Update " + MvarItemKey + " set HChecker='" + SqlStr(sUser) + "',HCheckDate='" + sDate + "' Where HInterID=" + lngBillKey.ToString());
                // An empty sReturn signals success here, whereas the save and show methods return
                // a message text.
                sReturn = "";
                return true;
            }
            catch (Exception err)
            {
                sReturn = err.Message;
                throw err;
            }
        }

        #endregion
    }
}
