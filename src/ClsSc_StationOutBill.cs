/*
 * Reads and writes station-out records: a header row in Sc_StationOutBillMain keyed by HInterID,
 * with detail rows in Sc_StationOutBillSub. AddBill obtains a new ID, then inserts the header from
 * omodel inside a transaction. ModifyBill updates the header for a given key and calls the base
 * class's DeleteRelation and DeleteBillSub before committing. ShowBill fills omodel and DetailColl
 * from both tables, and CheckBill stamps the current user and server date as checker. omodel and
 * DetailColl are the shared state callers fill or read around each call, and all SQL runs through
 * the inherited oCn.
 */
using DBUtility;
using System.Collections.Generic;
using System.Data;
using Model;
using Pub_Class;
using System;

namespace DAL
{
    public class ClsSc_StationOutBill : ClsXt_BaseBill
    {
       /// <summary>
       /// Header buffer: filled by the caller before AddBill or ModifyBill, and filled by ShowBill
       /// for the caller to read.
       /// </summary>
       public Model.ClsSc_StationOutBillMain omodel = new Model.ClsSc_StationOutBillMain();
       /// <summary>
       /// Detail lines of the current header. ShowBill clears the list and adds one entry for each
       /// Sc_StationOutBillSub row of the bill.
       /// </summary>
       public List<Model.ClsSc_StationOutBillSub> DetailColl = new List<Model.ClsSc_StationOutBillSub>();
        public ClsSc_StationOutBill()
        {
            // MvarItemKeySub names the detail table. MvarItemKey below names the header table and
            // is reused as the table name in CheckBill's UPDATE.
            this.MvarItemKeySub = "Sc_StationOutBillSub";
            this.MvarItemKeySub2 = "";
            this.MvarItemKeySub3 = "";
            this.MvarItemKeySub4 = "";

            this.MvarItemKey = "Sc_StationOutBillMain";
            this.MvarReportTitle = "出站记录表";

            // Both values are written into HBillType and HBillSubType on insert, and BillType is
            // also passed to CreateBillID when a new ID is requested.
            this.BillType = "3791";
            this.HBillSubType = "3791";
            
        }
       ~ ClsSc_StationOutBill()
       {
       	    DetailColl=null;
       }

        /// <summary>
        /// Doubles single quotes so text can sit inside a quoted SQL literal, e.g. a'b becomes
        /// a''b. Null stays null and is concatenated as an empty string.
        /// </summary>
        private static string SqlStr(string sValue)
        {
            return sValue == null ? null : sValue.Replace("'", "''");
        }

        public override bool ModifyBill(long lngBillKey, ref string sReturn)
        {
            try
            {
                this.oCn.BeginTran();
                // HDate, HStationOutTime and HBarCodeMakeDate are embedded through default
                // DateTime-to-string conversion, which follows the current culture, so the
                // database must accept that format. HYear, HPeriod and HBillStatus are quoted
                // while the other numbers are not. HMaker and HMakeDate are left alone, and
                // HUpDater/HUpDateDate are replaced by the current user and server time.
                oCn.RunProc(" UpDate Sc_StationOutBillMain set "
                                            + " HBillNo='" + SqlStr(omodel.HBillNo) + "'"
                                            + ",HDate='" + omodel.HDate + "'"
                                            + ",HYear='" + omodel.HYear.ToString() + "'"
                                            + ",HPeriod='" + omodel.HPeriod.ToString() + "'"
                                            + ",HBillStatus='" + omodel.HBillStatus + "'"
                                            + ",HRemark='" + SqlStr(omodel.HRemark) + "'"
                                            + ",HUpDater='" + SqlStr(ClsPub.CurUserName) + "',HUpDateDate=getdate()"
                                            + ",HPrintQty=" + omodel.HPrintQty.ToString()
                                              
                                              + ", HICMOInterID=" + omodel.HICMOInterID.ToString()
                                            + ", HICMOBillNo='" + SqlStr(omodel.HICMOBillNo) + "'"
                                            + ", HProcPlanInterID=" + omodel.HProcPlanInterID.ToString()
                                            + ", HProcPlanEntryID=" + omodel.HProcPlanEntryID.ToString()
                                            + ", HProcPlanBillNo='" + SqlStr(omodel.HProcPlanBillNo) + "'"
                                            + ", HProcExchInterID=" + omodel.HProcExchInterID.ToString()
                                            + ", HProcExchEntryID=" + omodel.HProcExchEntryID.ToString()
                                            + ", HProcExchBillNo='" + SqlStr(omodel.HProcExchBillNo) + "'"
                                            + ", HMaterID=" + omodel.HMaterID.ToString()
                                            + ", HProcID=" + omodel.HProcID.ToString()
                                            + ", HICMOQty=" + omodel.HICMOQty.ToString()
                                            + ", HPlanQty=" + omodel.HPlanQty.ToString()
                                            + ", HStationOutTime='" + omodel.HStationOutTime + "'"
                                            + ", HSourceID=" + omodel.HSourceID.ToString()
                                            + ", HGroupID=" + omodel.HGroupID.ToString()
                                            + ", HDeptID=" + omodel.HDeptID.ToString()
                                            + ", HEmpID=" + omodel.HEmpID.ToString()
                                            + ", HReportType='" + SqlStr(omodel.HReportType) + "'"
                                            + ", HBarCode='" + SqlStr(omodel.HBarCode) + "'"
                                            + ", HAddr='" + SqlStr(omodel.HAddr) + "'"
                                            + ", HBarCodeMaker='" + SqlStr(omodel.HBarCodeMaker) + "'"
                                            + ", HBarCodeMakeDate='" + omodel.HBarCodeMakeDate + "'"
                                            +" where HInterID=" + lngBillKey.ToString()
                                            );
                // Called with the same key after the header update and before commit, so a failure
                // in either ends in the catch below and rolls back.
                this.DeleteRelation(ref sReturn, lngBillKey);
                this.DeleteBillSub(lngBillKey);
                // Writes the key back into omodel so the caller can read the edited bill's ID
                // after success.
                omodel.HInterID = lngBillKey;

                sReturn = "修改单据成功！";
                this.oCn.Commit();
                return true;
            }
            catch (Exception e)
            {
                // Any failure records the message, rolls back the transaction and rethrows the
                // exception to the caller.
                sReturn = e.Message;
                this.oCn.RollBack();
                throw e;
            }
        }

        public override bool AddBill(ref string sReturn)
        {
            try
            {
                // The ID is requested before the transaction opens and kept in omodel.HInterID,
                // where the caller can read it after a successful save. ClsPub.sExeReturnInfo
                // receives the call's message by reference.
                omodel.HInterID = ClsPub.CreateBillID(this.BillType, ref ClsPub.sExeReturnInfo);
                this.oCn.BeginTran();
                // HDate, HMakeDate, HStationOutTime and HBarCodeMakeDate all take the server's
                // getdate(), so the matching omodel values are not used on insert. HMaker is the
                // current user, and the bill types come from the constructor.
                oCn.RunProc("Insert Into Sc_StationOutBillMain "
                            + "(HBillType,HBillSubType,HInterID,HBillNo,HBillStatus,HDate,HMaker,HMakeDate,HYear,HPeriod,HRemark"
                            + ", HICMOInterID, HICMOBillNo, HProcPlanInterID, HProcPlanEntryID, HProcPlanBillNo, HProcExchInterID, HProcExchEntryID, HProcExchBillNo, HMaterID, HProcID, HICMOQty, HPlanQty, HStationOutTime, HSourceID, HGroupID, HDeptID, HEmpID, HReportType, HBarCode, HAddr, HBarCodeMaker, HBarCodeMakeDate"
                            + ") "
                            + " values('" + this.BillType + "','" + this.HBillSubType + "'," + omodel.HInterID.ToString()
                            + ",'" + SqlStr(omodel.HBillNo) + "'," + omodel.HBillStatus.ToString() + ",getdate(),'" + SqlStr(ClsPub.CurUserName)
                            + "',getdate()," + omodel.HYear.ToString() + "," + omodel.HPeriod.ToString() + ",'" + SqlStr(omodel.HRemark) + "'"
                            + "," + omodel.HICMOInterID.ToString() + ",'" + SqlStr(omodel.HICMOBillNo) + "'"
                            + "," + omodel.HProcPlanInterID.ToString()
                            + "," + omodel.HProcPlanEntryID.ToString()
                            + ",'" + SqlStr(omodel.HProcPlanBillNo) + "'"
                            + "," + omodel.HProcExchInterID.ToString()
                            + "," + omodel.HProcExchEntryID.ToString()
                            + ",'" + SqlStr(omodel.HProcExchBillNo) + "'"
                            + "," + omodel.HMaterID.ToString() + "," + omodel.HProcID.ToString()
                            + "," + omodel.HICMOQty.ToString() + "," + omodel.HPlanQty.ToString()
                            + ",getdate()"
                            + "," + omodel.HSourceID.ToString()
                            + "," + omodel.HGroupID.ToString()
                            + "," + omodel.HDeptID.ToString()
                            + "," + omodel.HEmpID.ToString()
                            + ",'" + SqlStr(omodel.HReportType) + "'"
                            + ",'" + SqlStr(omodel.HBarCode) + "'"
                            + ",'" + SqlStr(omodel.HAddr) + "'"
                            + ",'" + SqlStr(omodel.HBarCodeMaker) + "'"
                            + ",getdate()"
                            + ") "
                            );

                sReturn = "新增单据成功！";
                this.oCn.Commit();
                return true;
            }
            catch (Exception e)
            {
                sReturn = e.Message;
                this.oCn.RollBack();
                throw e;
            }
        }

        public override bool ShowBill(long lngBillKey, ref string sReturn)
        {
            try
            {
                // A missing header returns false with a message and leaves omodel and DetailColl
                // as they were.
                DataSet dsMain = oCn.RunProcReturn(" Select * from Sc_StationOutBillMain Where HInterId=" + lngBillKey.ToString(), "Sc_StationOutBillMain");
                if (dsMain.Tables[0].Rows.Count == 0)
                {
                    sReturn = "单据未找到！";
                    return false;
                }

                omodel.HInterID = ClsPub.isLong(dsMain.Tables[0].Rows[0]["HInterID"]);
                // Columns read with ToString().Trim() become an empty string when the value is
                // DBNull, since DBNull.ToString() returns an empty string. The audit dates below,
                // such as HMakeDate, are kept as text this way.
                omodel.HBillNo = dsMain.Tables[0].Rows[0]["HBillNo"].ToString().Trim();
                omodel.HDate = ClsPub.isDate(dsMain.Tables[0].Rows[0]["HDate"]);
                omodel.HYear = ClsPub.isLong(dsMain.Tables[0].Rows[0]["HYear"]);
                omodel.HPeriod = ClsPub.isLong(dsMain.Tables[0].Rows[0]["HPeriod"]);
                omodel.HCheckItemNowID = ClsPub.isLong(dsMain.Tables[0].Rows[0]["HCheckItemNowID"]);
                omodel.HCheckItemNextID = ClsPub.isLong(dsMain.Tables[0].Rows[0]["HCheckItemNextID"]);
                omodel.HCheckFlowID = ClsPub.isLong(dsMain.Tables[0].Rows[0]["HCheckFlowID"]);
                omodel.HRemark = dsMain.Tables[0].Rows[0]["HRemark"].ToString().Trim();
                omodel.HBillStatus = ClsPub.isInt(dsMain.Tables[0].Rows[0]["HBillStatus"]);


                omodel.HBillType = ClsPub.isStrNull(dsMain.Tables[0].Rows[0]["HBillType"]);
                omodel.HBillSubType = ClsPub.isStrNull(dsMain.Tables[0].Rows[0]["HBillSubType"]);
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
                omodel.HStationOutTime = ClsPub.isDate(dsMain.Tables[0].Rows[0]["HStationOutTime"]);
                omodel.HSourceID = ClsPub.isLong(dsMain.Tables[0].Rows[0]["HSourceID"]);
                omodel.HGroupID = ClsPub.isLong(dsMain.Tables[0].Rows[0]["HGroupID"]);
                omodel.HDeptID = ClsPub.isLong(dsMain.Tables[0].Rows[0]["HDeptID"]);
                omodel.HEmpID = ClsPub.isLong(dsMain.Tables[0].Rows[0]["HEmpID"]);
                omodel.HReportType = ClsPub.isStrNull(dsMain.Tables[0].Rows[0]["HReportType"]);
                omodel.HBarCode = ClsPub.isStrNull(dsMain.Tables[0].Rows[0]["HBarCode"]);
                omodel.HAddr = ClsPub.isStrNull(dsMain.Tables[0].Rows[0]["HAddr"]);
                omodel.HBarCodeMaker = ClsPub.isStrNull(dsMain.Tables[0].Rows[0]["HBarCodeMaker"]);
                omodel.HBarCodeMakeDate = ClsPub.isDate(dsMain.Tables[0].Rows[0]["HBarCodeMakeDate"]);

                // Detail rows are matched on the same HInterID as the header.
                DataSet dsSub = oCn.RunProcReturn(" Select * from Sc_StationOutBillSub Where HInterID=" + lngBillKey.ToString(), "Sc_StationOutBillSub");
                // Clearing first keeps lines from a previously shown bill out of the list.
                this.DetailColl.Clear();
                for (int i = 0; i < dsSub.Tables[0].Rows.Count; i++)
                {
                    Model.ClsSc_StationOutBillSub omodelSub = new Model.ClsSc_StationOutBillSub();
                   
                    this.DetailColl.Add(omodelSub);
                }
              
                sReturn = "显示单据成功！";
                return true;
            }
            catch (Exception e)
            {
                sReturn = e.Message;
                throw (e);
            }
        }

       
        /// <summary>
        /// Sets HChecker and HCheckDate on the header row with this HInterID, taking the table name
        /// from MvarItemKey. No transaction is opened, and success leaves sReturn empty.
        /// </summary>
        public bool CheckBill(long lngBillKey,  ref string sReturn)
        {
            try
            {
                string sChecker = SqlStr(ClsPub.CurUserName);
                string sCheckDate = ClsPub.GetServerDate(-1);

                oCn.RunProc(" Update " + this.MvarItemKey + " set HChecker='" + sChecker + "',HCheckDate='" + sCheckDate + "' Where HInterID=" + lngBillKey.ToString());

                sReturn = "";
                return true;
            }
            catch (Exception e)
            {
                // The message is kept for the caller and the exception rethrown; there is no
                // transaction to roll back.
                sReturn = e.Message;
                throw (e);
            }
        }
    
    }
}
