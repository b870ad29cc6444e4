/*
 * Maps one station-in record between the in-memory model omodel and the table
 * Sc_StationInBillMain, building each SQL statement as text through the shared connection oCn.
 * AddBill obtains a new key and inserts the header row, while ModifyBill rewrites the row for an
 * existing key and then clears its relation and sub-table data. AddBill and ModifyBill each run
 * inside a transaction that is committed on success and rolled back before the exception is
 * rethrown. ShowBill fills omodel from the stored row, so it is the usual step before editing.
 * CheckBill stamps the checker and check time on a row.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using Pub_Class;
using DBUtility;
using Model;


namespace DAL
{
    /// <summary>
    /// 生产模块 - 进站记录表单据类
    /// </summary>
    public class ClsSc_StationInBill : DBUtility.ClsXt_BaseBill
    {
        /// <summary>
        /// 单据主表实例
        /// </summary>
        public ClsSc_StationInBillMain omodel = new ClsSc_StationInBillMain();

        /// <summary>
        /// 单据子表集合实例
        /// </summary>
        public List<ClsSc_StationInBillSub> DetailColl = new List<ClsSc_StationInBillSub>();

        #region 构造及析构函数
        /// <summary>
        /// 类构造函数
        /// </summary>
        public ClsSc_StationInBill()
        {
            // These keys are read by the base bill class; MvarItemKey also serves as the table
            // name in CheckBill, so the main and sub table names must match the tables used in the
            // SQL below.
            MvarItemKeySub = "Sc_StationInBillSub";
            MvarItemKeySub2 = "";
            MvarItemKeySub3 = "";
            MvarItemKeySub4 = "";
            MvarItemKey = "Sc_StationInBillMain";
            MvarReportTitle = "进站记录表";
            // BillType is passed to CreateBillID in AddBill and stored in HBillType with
            // HBillSubType, so every row this class inserts carries this same type code.
            BillType = "3792";
            HBillSubType = "3792";
        }

        /// <summary>
        /// 类析构函数
        /// </summary>
        ~ClsSc_StationInBill()
        {
            // Runs only when the object is finalized and only drops the reference to the detail
            // list.
            DetailColl = null;
        }
        #endregion

        /// <summary>
        /// SQL 字符串转义
        /// </summary>
        private static string SqlStr(string s)
        {
            // Doubles every single quote so a value can sit inside a quoted SQL literal, so O'Neil
            // becomes O''Neil. A null input returns null, and string concatenation then writes it
            // as an empty string between the quotes.
            return s == null ? null : s.Replace("'", "''");
        }

        #region 保存类
        /// <summary>
        /// 修改单据
        /// </summary>
        /// <param name="sReturn">返回信息</param>
        /// <returns></returns>
        public override bool ModifyBill(long lngBillKey, ref string sReturn)
        {
            try
            {
                // The transaction opens before the header update, so the update and the two
                // deletions below are committed or rolled back as one unit.
                oCn.BeginTran();

                // Rewrites every editable header column for the row whose HInterID equals
                // lngBillKey. Dates and times are concatenated in their text form inside quotes,
                // and numeric IDs and quantities are written unquoted. HUpDater is set to the
                // current user and HUpDateDate to server time. HBillType, HMaker and HMakeDate are
                // not in the SET list, so the values from creation are kept.
                oCn.RunProc("UpDate Sc_StationInBillMain set   HBillNo='" + SqlStr(omodel.HBillNo) +
                    "',HDate='" + omodel.HDate + "',HYear='" + omodel.HYear.ToString() + "',HPeriod='" + omodel.HPeriod.ToString() +
                    "',HBillStatus='" + omodel.HBillStatus + "',HRemark='" + SqlStr(omodel.HRemark) +
                    "',HUpDater='" + SqlStr(ClsPub.CurUserName) + "',HUpDateDate=getdate(),HPrintQty=" + this.omodel.HPrintQty.ToString() +
                    ",HICMOInterID=" + this.omodel.HICMOInterID.ToString()      +
                    ",HICMOBillNo='" + SqlStr(this.omodel.HICMOBillNo) + 
                    "',HProcPlanInterID=" + this.omodel.HProcPlanInterID.ToString()      +
                    ",HProcPlanEntryID=" + this.omodel.HProcPlanEntryID.ToString()      +
                    ",HProcPlanBillNo='" + SqlStr(this.omodel.HProcPlanBillNo) + 
                    "',HProcExchInterID=" + this.omodel.HProcExchInterID.ToString()      +
                    ",HProcExchEntryID=" + this.omodel.HProcExchEntryID.ToString()      +
                    ",HProcExchBillNo='" + SqlStr(this.omodel.HProcExchBillNo) + 
                    "',HMaterID=" + this.omodel.HMaterID.ToString()      +
                    ",HProcID=" + this.omodel.HProcID.ToString()      +
                    ",HICMOQty=" + this.omodel.HICMOQty.ToString()      +
                    ",HPlanQty=" + this.omodel.HPlanQty.ToString()      +
                    ",HStationInTime='" + this.omodel.HStationInTime + 
                    "',HSourceID=" + this.omodel.HSourceID.ToString()      +
                    ",HGroupID=" + this.omodel.HGroupID.ToString()      +
                    ",HDeptID=" + this.omodel.HDeptID.ToString()      +
                    ",HEmpID=" + this.omodel.HEmpID.ToString()      +
                    ",HReportType='" + SqlStr(this.omodel.HReportType) + 
                    "',HBarCode='" + SqlStr(this.omodel.HBarCode) + 
                    "',HAddr='" + SqlStr(this.omodel.HAddr) + 
                    "',HBarCodeMaker='" + SqlStr(this.omodel.HBarCodeMaker) + 
                    "',HBarCodeMakeDate='" + this.omodel.HBarCodeMakeDate + 
                    "' where HInterID=" + lngBillKey.ToString());

                // Base-class cleanup for this key runs after the header update and inside the same
                // transaction, so a failure here also undoes the header change.
                DeleteRelation(ref sReturn, lngBillKey);

                // Sub-table rows for the key are removed while the transaction is still open.
                DeleteBillSub(lngBillKey);

                // Sets the model's key to the key that was updated, so omodel matches the stored
                // row after the call.
                this.omodel.HInterID = lngBillKey;
                foreach (ClsSc_StationInBillSub oSub in DetailColl)
                {
                }                sReturn = "修改单据成功！";

                // The changes become permanent only at this point. Any exception before it goes to
                // the catch block.
                oCn.Commit();

                return true;
            }
            catch (Exception error)
            {
                // The error text is handed back through sReturn, the open transaction is rolled
                // back, and the exception is rethrown, so the caller sees both the message and the
                // exception.
                sReturn = error.Message;
                oCn.RollBack();
                throw error;
            }
        }

        /// <summary>
        /// 新增单据
        /// </summary>
        /// <param name="sReturn">返回信息</param>
        /// <returns></returns>
        public override bool AddBill(ref string sReturn)
        {
            try
            {
                // The new key is created before the transaction starts and stored in omodel, so
                // the insert below and the caller both see the same HInterID.
                omodel.HInterID = ClsPub.CreateBillID(BillType, ref ClsPub.sExeReturnInfo);
                oCn.BeginTran();
                // HDate, HMakeDate, HStationInTime and HBarCodeMakeDate are all set by getdate()
                // on insert, so the values held in the model for those fields are not stored.
                oCn.RunProc("Insert Into Sc_StationInBillMain " +
                    "(HBillType,HBillSubType,HInterID,HBillNo,HBillStatus,HDate,HMaker,HMakeDate,HYear,HPeriod,HRemark,HICMOInterID,HICMOBillNo,HProcPlanInterID,HProcPlanEntryID,HProcPlanBillNo,HProcExchInterID,HProcExchEntryID,HProcExchBillNo,HMaterID,HProcID,HICMOQty,HPlanQty,HStationInTime,HSourceID,HGroupID,HDeptID,HEmpID,HReportType,HBarCode,HAddr,HBarCodeMaker,HBarCodeMakeDate) " +
                    " values('" + BillType + "','" + HBillSubType + "'," +
                    this.omodel.HInterID.ToString() + ",'" + SqlStr(this.omodel.HBillNo) + "'," +
                    this.omodel.HBillStatus.ToString() + ",getdate(),'" + SqlStr(ClsPub.CurUserName) + "',getdate()," +
                    this.omodel.HYear.ToString() + "," + this.omodel.HPeriod.ToString() + ",'" + SqlStr(this.omodel.HRemark) + "'," +
                    this.omodel.HICMOInterID.ToString() + ",'" + SqlStr(this.omodel.HICMOBillNo) + "'," +
                    this.omodel.HProcPlanInterID.ToString() + "," + this.omodel.HProcPlanEntryID.ToString() + ",'" + SqlStr(this.omodel.HProcPlanBillNo) + "'," +
                    this.omodel.HProcExchInterID.ToString() + "," + this.omodel.HProcExchEntryID.ToString() + ",'" + SqlStr(this.omodel.HProcExchBillNo) + "'," +
                    this.omodel.HMaterID.ToString() + "," + this.omodel.HProcID.ToString() + "," +
                    this.omodel.HICMOQty.ToString() + "," + this.omodel.HPlanQty.ToString() + ",getdate()," +
                    this.omodel.HSourceID.ToString() + "," + this.omodel.HGroupID.ToString() +
                    "," + this.omodel.HDeptID.ToString() + "," + this.omodel.HEmpID.ToString() +
                    ",'" + SqlStr(this.omodel.HReportType) + "','" + SqlStr(this.omodel.HBarCode) + "','" + SqlStr(this.omodel.HAddr) + "','" + SqlStr(this.omodel.HBarCodeMaker) + "',getdate()) ");

                foreach (ClsSc_StationInBillSub oSub in DetailColl)
                {
                }
                // The success text is set before Commit. If Commit throws, the catch block
                // replaces it with the error message.
                sReturn = "新增单据成功！";

                oCn.Commit();
                return true;
            }
            catch (Exception error)
            {
                // Rolls back the open insert and passes the error to the caller both as text and
                // as the rethrown exception.
                sReturn = error.Message;
                oCn.RollBack();
                throw error;
            }
        }
        #endregion

        #region 显示类
        /// <summary>
        /// 显示单据
        /// </summary>
        /// <param name="lngBillKey">单据内码</param>
        /// <param name="sReturn">返回信息</param>
        /// <returns></returns>
        public override bool ShowBill(long lngBillKey, ref string sReturn)
        {
            try
            {
                // Reads the single header row by key into a DataSet whose table is named after the
                // main table.
                DataSet rsMain = oCn.RunProcReturn("Select * from Sc_StationInBillMain Where HInterID=" +
                    lngBillKey.ToString(), "Sc_StationInBillMain");
                // If no row has the key, the method returns false with a message and omodel is
                // left as it was.
                if (rsMain.Tables[0].Rows.Count == 0)
                {
                    sReturn = "单据未找到！";
                    return false;
                }

                // Each column is copied into omodel through the ClsPub conversion helpers. Text
                // columns read with ToString are trimmed of surrounding whitespace, and audit
                // dates such as HMakeDate and HCheckDate stay as text.
                omodel.HInterID = ClsPub.isLong(rsMain.Tables[0].Rows[0]["HInterID"]);
                omodel.HBillNo = rsMain.Tables[0].Rows[0]["HBillNo"].ToString().Trim();
                omodel.HDate = ClsPub.isDate(rsMain.Tables[0].Rows[0]["HDate"]);
                omodel.HYear = ClsPub.isLong(rsMain.Tables[0].Rows[0]["HYear"]);
                omodel.HPeriod = ClsPub.isLong(rsMain.Tables[0].Rows[0]["HPeriod"]);
                // The check-flow columns are loaded here, but AddBill and ModifyBill never write
                // them, so they are filled only by other code.
                omodel.HCheckItemNowID = ClsPub.isLong(rsMain.Tables[0].Rows[0]["HCheckItemNowID"]);
                omodel.HCheckItemNextID = ClsPub.isLong(rsMain.Tables[0].Rows[0]["HCheckItemNextID"]);
                omodel.HCheckFlowID = ClsPub.isLong(rsMain.Tables[0].Rows[0]["HCheckFlowID"]);
                omodel.HRemark = rsMain.Tables[0].Rows[0]["HRemark"].ToString().Trim();
                omodel.HBillStatus = ClsPub.isInt(rsMain.Tables[0].Rows[0]["HBillStatus"]);
                omodel.HBillType = ClsPub.isStrNull(rsMain.Tables[0].Rows[0]["HBillType"]);
                omodel.HBillSubType = ClsPub.isStrNull(rsMain.Tables[0].Rows[0]["HBillSubType"]);
                omodel.HMaker = rsMain.Tables[0].Rows[0]["HMaker"].ToString().Trim();
                omodel.HMakeDate = rsMain.Tables[0].Rows[0]["HMakeDate"].ToString().Trim();
                omodel.HUpDateDate = rsMain.Tables[0].Rows[0]["HUpDateDate"].ToString().Trim();
                omodel.HUpDater = rsMain.Tables[0].Rows[0]["HUpDater"].ToString().Trim();
                omodel.HBackDate = rsMain.Tables[0].Rows[0]["HBackDate"].ToString().Trim();
                omodel.HBacker = rsMain.Tables[0].Rows[0]["HBacker"].ToString().Trim();
                omodel.HCheckDate = rsMain.Tables[0].Rows[0]["HCheckDate"].ToString().Trim();
                omodel.HChecker = rsMain.Tables[0].Rows[0]["HChecker"].ToString().Trim();
                omodel.HCloseDate = rsMain.Tables[0].Rows[0]["HCloseDate"].ToString().Trim();
                omodel.HCloseMan = rsMain.Tables[0].Rows[0]["HCloseMan"].ToString().Trim();
                omodel.HDeleteDate = rsMain.Tables[0].Rows[0]["HDeleteDate"].ToString().Trim();
                omodel.HDeleteMan = rsMain.Tables[0].Rows[0]["HDeleteMan"].ToString().Trim();
                this.omodel.HICMOInterID = ClsPub.isLong(rsMain.Tables[0].Rows[0]["HICMOInterID"]);
                this.omodel.HICMOBillNo = ClsPub.isStrNull(rsMain.Tables[0].Rows[0]["HICMOBillNo"]);
                this.omodel.HProcPlanInterID = ClsPub.isLong(rsMain.Tables[0].Rows[0]["HProcPlanInterID"]);
                this.omodel.HProcPlanEntryID = ClsPub.isLong(rsMain.Tables[0].Rows[0]["HProcPlanEntryID"]);
                this.omodel.HProcPlanBillNo = ClsPub.isStrNull(rsMain.Tables[0].Rows[0]["HProcPlanBillNo"]);
                this.omodel.HProcExchInterID = ClsPub.isLong(rsMain.Tables[0].Rows[0]["HProcExchInterID"]);
                this.omodel.HProcExchEntryID = ClsPub.isLong(rsMain.Tables[0].Rows[0]["HProcExchEntryID"]);
                this.omodel.HProcExchBillNo = ClsPub.isStrNull(rsMain.Tables[0].Rows[0]["HProcExchBillNo"]);
                this.omodel.HMaterID = ClsPub.isLong(rsMain.Tables[0].Rows[0]["HMaterID"]);
                this.omodel.HProcID = ClsPub.isLong(rsMain.Tables[0].Rows[0]["HProcID"]);
                this.omodel.HICMOQty = ClsPub.isLong(rsMain.Tables[0].Rows[0]["HICMOQty"]);
                this.omodel.HPlanQty = ClsPub.isLong(rsMain.Tables[0].Rows[0]["HPlanQty"]);
                // HStationInTime and HBarCodeMakeDate are read back as dates. On insert the
                // database set them to server time, so they can differ from what the model held
                // before AddBill.
                this.omodel.HStationInTime = ClsPub.isDate(rsMain.Tables[0].Rows[0]["HStationInTime"]);
                this.omodel.HSourceID = ClsPub.isLong(rsMain.Tables[0].Rows[0]["HSourceID"]);
                this.omodel.HGroupID = ClsPub.isLong(rsMain.Tables[0].Rows[0]["HGroupID"]);
                this.omodel.HDeptID = ClsPub.isLong(rsMain.Tables[0].Rows[0]["HDeptID"]);
                this.omodel.HEmpID = ClsPub.isLong(rsMain.Tables[0].Rows[0]["HEmpID"]);
                this.omodel.HReportType = ClsPub.isStrNull(rsMain.Tables[0].Rows[0]["HReportType"]);
                this.omodel.HBarCode = ClsPub.isStrNull(rsMain.Tables[0].Rows[0]["HBarCode"]);
                this.omodel.HAddr = ClsPub.isStrNull(rsMain.Tables[0].Rows[0]["HAddr"]);
                this.omodel.HBarCodeMaker = ClsPub.isStrNull(rsMain.Tables[0].Rows[0]["HBarCodeMaker"]);
                this.omodel.HBarCodeMakeDate = ClsPub.isDate(rsMain.Tables[0].Rows[0]["HBarCodeMakeDate"]);
                // No transaction is opened for this read, so the catch block only reports the
                // error and rethrows it.
                sReturn = "显示单据成功！";
                return true;
            }
            catch (Exception error)
            {
                sReturn = error.Message;
                throw error;
            }
        }

        /// <summary>
        /// 审核单据
        /// </summary>
        /// <param name="lngBillKey">单据主键</param>
        /// <param name="sReturn">返回信息</param>
        /// <returns>是否成功</returns>
        public bool CheckBill(long lngBillKey, ref string sReturn)
        {
            try
            {
                // The checker is the current user name, and the check time comes from the server
                // through GetServerDate rather than from the local clock.
                string sCheckMan = ClsPub.CurUserName;
                string sCheckDate = ClsPub.GetServerDate(-1);
                // A single UPDATE on the table named by MvarItemKey, without a transaction. Only
                // HChecker and HCheckDate change, so the status and the other fields are left as
                // they are.
                oCn.RunProc(" Update " + this.MvarItemKey + " set HChecker='" + SqlStr(sCheckMan) + "',HCheckDate='" + sCheckDate + "' Where HInterID=" + lngBillKey.ToString());
                // On success sReturn is set to empty, not to a success message as in the other
                // methods, so callers that show sReturn display nothing here.
                sReturn = "";
                return true;
            }
            catch (Exception error)
            {
                sReturn = error.Message;
                throw error;
            }
        }
        #endregion
    }
}
