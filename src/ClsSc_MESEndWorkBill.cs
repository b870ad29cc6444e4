/*
 * Saves, loads and checks one completion bill made of a header row in Sc_MESEndWorkBillMain and
 * detail rows in Sc_MESEndWorkBillSub. Values are built into SQL text by hand and run through the
 * inherited connection oCn. AddBill and ModifyBill write the header from omodel inside a
 * transaction that commits on success and rolls back on any exception. ShowBill reads the header
 * back into omodel and rebuilds DetailColl, while CheckBill stamps the checker and check date
 * without a transaction. Every method that catches an exception puts its message in sReturn and
 * then rethrows it, so callers see both the message and the exception.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Pub_Class;
using System.Windows.Forms;
using Model;
using SQLHelper;


namespace DAL
{
    /// <summary>
    /// The table keys, report title and bill type that this class sets are fields of
    /// ClsXt_BaseBill, and oCn comes from there as well.
    /// </summary>
    public class ClsSc_MESEndWorkBill : DBUtility.ClsXt_BaseBill
    {
        /// <summary>
        /// This is the header model that AddBill and ModifyBill write from and that ShowBill fills
        /// in.
        /// </summary>
        public ClsSc_MESEndWorkBillMain omodel = new ClsSc_MESEndWorkBillMain();
        /// <summary>
        /// ShowBill rebuilds this list with one entry per detail row it finds.
        /// </summary>
        public List<ClsSc_MESEndWorkBillSub> DetailColl = new List<ClsSc_MESEndWorkBillSub>();
        /// <summary>
        /// MvarItemKey names the header table that CheckBill updates, and BillType is passed to
        /// CreateBillID and stored in HBillType when a bill is added.
        /// </summary>
        public ClsSc_MESEndWorkBill()
        {
            MvarItemKeySub = "Sc_MESEndWorkBillSub";
            MvarItemKeySub2 = "";
            MvarItemKeySub3 = "";
            MvarItemKeySub4 = "";
            MvarItemKey = "Sc_MESEndWorkBillMain";
            MvarReportTitle = "完工单";

            BillType = "3788";
            HBillSubType = "3788";
        }
        ~ClsSc_MESEndWorkBill()
        {


            DetailColl = null;


        }

        /// <summary>
        /// Doubles each single quote so a value can sit inside a quoted SQL literal; for example,
        /// O'Neil becomes O''Neil. A null input stays null, and because C# concatenates null as
        /// empty text, the SQL gets ''. Only string fields go through this; numbers are written
        /// with ToString(), and the date fields are concatenated as they are.
        /// </summary>
        private static string SqlStr(string value)
        {
            if (value == null)
            {
                return null;
            }
            return value.Replace("'", "''");
        }

        /// <summary>
        /// Overwrites every header column for the row whose HInterID equals lngBillKey. HUpDater is
        /// set to the current user and HUpDateDate to the server time, while HMaker and HMakeDate
        /// are left as they are.
        /// </summary>
        public override bool ModifyBill(Int64 lngBillKey, ref string sReturn)
        {
            try
            {
                // The transaction is opened before the update and committed only after the delete
                // calls, so an exception at any of these steps rolls back the header update too.
                oCn.BeginTran();
                oCn.RunProc("UpDate Sc_MESEndWorkBillMain set   "
                + " HBillNo='" + SqlStr(omodel.HBillNo) + "',"
                + "HDate='" + omodel.HDate + "',"
                + "HYear='" + omodel.HYear.ToString() + "',"
                + "HPeriod='" + omodel.HPeriod.ToString() + "',"
                + "HBillStatus='" + omodel.HBillStatus + "',"
                + "HRemark='" + SqlStr(omodel.HRemark) + "',"
                + "HUpDater='" + SqlStr(ClsPub.CurUserName) + "',"
                + "HUpDateDate=getdate(),"
                + "HPrintQty=" + omodel.HPrintQty.ToString() + ","
                + "HICMOInterID=" + omodel.HICMOInterID.ToString() + ","
                + "HICMOBillNo='" + SqlStr(omodel.HICMOBillNo) + "',"
                + "HProcPlanInterID=" + omodel.HProcPlanInterID.ToString() + ","
                + "HProcPlanEntryID=" + omodel.HProcPlanEntryID.ToString() + ","
                + "HProcPlanBillNo='" + SqlStr(omodel.HProcPlanBillNo) + "',"
                + "HProcExchInterID=" + omodel.HProcExchInterID.ToString() + ","
                + "HProcExchEntryID=" + omodel.HProcExchEntryID.ToString() + ","
                + "HProcExchBillNo='" + SqlStr(omodel.HProcExchBillNo) + "',"
                + "HMaterID=" + omodel.HMaterID.ToString() + ","
                + "HProcID=" + omodel.HProcID.ToString() + ","
                + "HICMOQty=" + omodel.HICMOQty.ToString() + ","
                + "HPlanQty=" + omodel.HPlanQty.ToString() + ","
                + "HEndWorkTime='" + omodel.HEndWorkTime + "',"
                + "HSourceID=" + omodel.HSourceID.ToString() + ","
                + "HGroupID=" + omodel.HGroupID.ToString() + ","
                + "HDeptID=" + omodel.HDeptID.ToString() + ","
                + "HEmpID=" + omodel.HEmpID.ToString() + ","
                + "HQty=" + omodel.HQty.ToString() + ","
                + "HBadCount=" + omodel.HBadCount.ToString() + ","
                + "HWasterQty=" + omodel.HWasterQty.ToString() + ","
                + "HWasterQty2=" + omodel.HWasterQty2.ToString() + ","
                + "HSelfBadCount=" + omodel.HSelfBadCount.ToString() + ","
                + "HPieceQty=" + omodel.HPieceQty.ToString() + ","
                + "HReportType='" + SqlStr(omodel.HReportType) + "',"
                + "HBarCode='" + SqlStr(omodel.HBarCode) + "',"
                + "HAddr='" + SqlStr(omodel.HAddr) + "',"
                + "HBarCodeMaker='" + SqlStr(omodel.HBarCodeMaker) + "',"
                + "HBarCodeMakeDate='" + omodel.HBarCodeMakeDate + "'"
                + " where HInterID=" + lngBillKey.ToString());


                // DeleteRelation runs after the header update and before DeleteBillSub, and it
                // receives sReturn by reference.
                DeleteRelation(ref sReturn, lngBillKey);
                DeleteBillSub(lngBillKey);

                // This keeps omodel's key equal to the row that was just updated, whatever value
                // it held before.
                omodel.HInterID = lngBillKey;

                foreach (ClsSc_MESEndWorkBillSub subModel in DetailColl)
                {

                }

                sReturn = "修改单据成功！";


                oCn.Commit();
                return true;

            }
            catch (Exception E)
            {
                sReturn = E.Message;
                oCn.RollBack();

                // The bool result is therefore only ever true: a failure reaches the caller as an
                // exception, never as false.
                throw E;
            }
        }


        /// <summary>
        /// Inserts a new header row under a freshly created HInterID. HMaker is set to the current
        /// user and HMakeDate to the server time.
        /// </summary>
        public override bool AddBill(ref string sReturn)
        {
           
            try
            {

                // The new key is written into omodel before the insert, so after a successful call
                // omodel.HInterID identifies the stored row. CreateBillID is called before
                // BeginTran, so it runs outside the transaction.
                omodel.HInterID = ClsPub.CreateBillID(BillType, ref ClsPub.sExeReturnInfo);
                oCn.BeginTran();


                // HDate, HEndWorkTime and HBarCodeMakeDate are stamped with the server's
                // getdate(), not taken from omodel. HBillStatus is written as a bare number, while
                // ModifyBill quotes it.
                oCn.RunProc("Insert Into Sc_MESEndWorkBillMain (HBillType,HBillSubType,HInterID,HBillNo,HBillStatus,"
                + "HDate,HMaker,HMakeDate,HYear,HPeriod,HRemark,HICMOInterID,HICMOBillNo,"
                + "HProcPlanInterID,HProcPlanEntryID,HProcPlanBillNo,HProcExchInterID,HProcExchEntryID,"
                + "HProcExchBillNo,HMaterID,HProcID,HICMOQty,HPlanQty,HEndWorkTime,"
                + "HSourceID,HGroupID,HDeptID,HEmpID,HReportType,HBarCode,"
                + "HAddr,HBarCodeMaker,HBarCodeMakeDate,HQty,HBadCount,"
                + "HWasterQty,HWasterQty2,HSelfBadCount,HPieceQty) " +
                " values('" + BillType + "',"
                + "'" + this.HBillSubType + "',"
                + omodel.HInterID.ToString() + ","
                + "'" + SqlStr(omodel.HBillNo) + "',"
                + omodel.HBillStatus.ToString() + ","
                + "getdate(),"
                + "'" + SqlStr(ClsPub.CurUserName) + "',"
                + "getdate()," + omodel.HYear.ToString() + ","
                + omodel.HPeriod.ToString() + ","
                + "'" + SqlStr(omodel.HRemark) + "',"
                + omodel.HICMOInterID.ToString() + ","
                + "'" + SqlStr(omodel.HICMOBillNo) + "',"
                + omodel.HProcPlanInterID.ToString() + ","
                + omodel.HProcPlanEntryID.ToString() + ","
                + "'" + SqlStr(omodel.HProcPlanBillNo) + "',"
                + omodel.HProcExchInterID.ToString() + ","
                + omodel.HProcExchEntryID.ToString() + ","
                + "'" + SqlStr(omodel.HProcExchBillNo) + "',"
                + omodel.HMaterID.ToString() + ","
                + omodel.HProcID.ToString() + ","
                + omodel.HICMOQty.ToString() + ","
                + omodel.HPlanQty.ToString() + ","
                + "getdate()," + omodel.HSourceID.ToString() + ","
                + omodel.HGroupID.ToString() + ","
                + omodel.HDeptID.ToString() + ","
                + omodel.HEmpID.ToString() + ","
                + "'" + SqlStr(omodel.HReportType) + "',"
                + "'" + SqlStr(omodel.HBarCode) + "',"
                + "'" + SqlStr(omodel.HAddr) + "',"
                + "'" + SqlStr(omodel.HBarCodeMaker) + "',"
                + "getdate()," + omodel.HQty.ToString() + ","
                + omodel.HBadCount.ToString() + ","
                + omodel.HWasterQty.ToString() + ","
                + omodel.HWasterQty2.ToString() + ","
                + omodel.HSelfBadCount.ToString() + ","
                + omodel.HPieceQty.ToString() + ") ");


                foreach (ClsSc_MESEndWorkBillSub subModel in DetailColl)
                {


                }

                // On success sReturn carries a success message and the method returns true.
                sReturn = "新增单据成功！";


                oCn.Commit();
                return true;
            }
            catch (Exception E)
            {
                sReturn = E.Message;
                oCn.RollBack();

                throw E;
            }
        }



        /// <summary>
        /// Loads one header row by HInterID into omodel. If no row matches, it returns false with a
        /// not-found message and leaves omodel and DetailColl as they were.
        /// </summary>
        public override bool ShowBill(Int64 lngBillKey, ref string sReturn)
        {
            try
            {
                System.Data.DataSet tmpDs = oCn.RunProcReturn("Select * from Sc_MESEndWorkBillMain Where HInterID=" + lngBillKey.ToString(), "Sc_MESEndWorkBillMain");
                
                if (tmpDs.Tables[0].Rows.Count == 0)
                {
                    sReturn = "单据未找到！";
                    return false;
                }
                //主表

                omodel.HInterID = ClsPub.isLong(tmpDs.Tables[0].Rows[0]["HInterID"]);
                omodel.HBillNo = tmpDs.Tables[0].Rows[0]["HBillNo"].ToString().Trim();
                omodel.HDate = ClsPub.isDate(tmpDs.Tables[0].Rows[0]["HDate"]);
                omodel.HYear = ClsPub.isLong(tmpDs.Tables[0].Rows[0]["HYear"]);
                omodel.HPeriod = ClsPub.isLong(tmpDs.Tables[0].Rows[0]["HPeriod"]);

                // These check-flow columns are read here but never written by AddBill or
                // ModifyBill.
                omodel.HCheckItemNowID = ClsPub.isLong(tmpDs.Tables[0].Rows[0]["HCheckItemNowID"]);
                omodel.HCheckItemNextID = ClsPub.isLong(tmpDs.Tables[0].Rows[0]["HCheckItemNextID"]);
                omodel.HCheckFlowID = ClsPub.isLong(tmpDs.Tables[0].Rows[0]["HCheckFlowID"]);


                omodel.HRemark = tmpDs.Tables[0].Rows[0]["HRemark"].ToString().Trim();
                omodel.HBillStatus = ClsPub.isInt(tmpDs.Tables[0].Rows[0]["HBillStatus"]);
                omodel.HBillType = ClsPub.isStrNull(tmpDs.Tables[0].Rows[0]["HBillType"]);
                omodel.HBillSubType = ClsPub.isStrNull(tmpDs.Tables[0].Rows[0]["HBillSubType"]);

                omodel.HMaker = tmpDs.Tables[0].Rows[0]["HMaker"].ToString().Trim();
                // The audit dates from HMakeDate through HDeleteDate are kept as trimmed strings
                // rather than converted to dates.
                omodel.HMakeDate = tmpDs.Tables[0].Rows[0]["HMakeDate"].ToString().Trim();
                omodel.HUpDateDate = tmpDs.Tables[0].Rows[0]["HUpDateDate"].ToString().Trim();
                omodel.HUpDater = tmpDs.Tables[0].Rows[0]["HUpDater"].ToString().Trim();
                omodel.HBackDate = tmpDs.Tables[0].Rows[0]["HBackDate"].ToString().Trim();
                omodel.HBacker = tmpDs.Tables[0].Rows[0]["HBacker"].ToString().Trim();
                omodel.HCheckDate = tmpDs.Tables[0].Rows[0]["HCheckDate"].ToString().Trim();
                omodel.HChecker = tmpDs.Tables[0].Rows[0]["HChecker"].ToString().Trim();
                omodel.HCloseDate = tmpDs.Tables[0].Rows[0]["HCloseDate"].ToString().Trim();
                omodel.HCloseMan = tmpDs.Tables[0].Rows[0]["HCloseMan"].ToString().Trim();
                omodel.HDeleteDate = tmpDs.Tables[0].Rows[0]["HDeleteDate"].ToString().Trim();
                omodel.HDeleteMan = tmpDs.Tables[0].Rows[0]["HDeleteMan"].ToString().Trim();
                
                omodel.HICMOInterID = ClsPub.isLong(tmpDs.Tables[0].Rows[0]["HICMOInterID"]);
                omodel.HICMOBillNo = ClsPub.isStrNull(tmpDs.Tables[0].Rows[0]["HICMOBillNo"]);
                omodel.HProcPlanInterID = ClsPub.isLong(tmpDs.Tables[0].Rows[0]["HProcPlanInterID"]);
                omodel.HProcPlanEntryID = ClsPub.isLong(tmpDs.Tables[0].Rows[0]["HProcPlanEntryID"]);
                omodel.HProcPlanBillNo = ClsPub.isStrNull(tmpDs.Tables[0].Rows[0]["HProcPlanBillNo"]);
                omodel.HProcExchInterID = ClsPub.isLong(tmpDs.Tables[0].Rows[0]["HProcExchInterID"]);
                omodel.HProcExchEntryID = ClsPub.isLong(tmpDs.Tables[0].Rows[0]["HProcExchEntryID"]);
                omodel.HProcExchBillNo = ClsPub.isStrNull(tmpDs.Tables[0].Rows[0]["HProcExchBillNo"]);
                omodel.HMaterID = ClsPub.isLong(tmpDs.Tables[0].Rows[0]["HMaterID"]);
                omodel.HProcID = ClsPub.isLong(tmpDs.Tables[0].Rows[0]["HProcID"]);
                omodel.HICMOQty = ClsPub.isLong(tmpDs.Tables[0].Rows[0]["HICMOQty"]);
                omodel.HPlanQty = ClsPub.isLong(tmpDs.Tables[0].Rows[0]["HPlanQty"]);
                omodel.HEndWorkTime = ClsPub.isDate(tmpDs.Tables[0].Rows[0]["HEndWorkTime"]);
                omodel.HSourceID = ClsPub.isLong(tmpDs.Tables[0].Rows[0]["HSourceID"]);
                omodel.HGroupID = ClsPub.isLong(tmpDs.Tables[0].Rows[0]["HGroupID"]);
                omodel.HDeptID = ClsPub.isLong(tmpDs.Tables[0].Rows[0]["HDeptID"]);
                omodel.HEmpID = ClsPub.isLong(tmpDs.Tables[0].Rows[0]["HEmpID"]);
                omodel.HQty = ClsPub.isLong(tmpDs.Tables[0].Rows[0]["HQty"]);
                omodel.HBadCount = ClsPub.isLong(tmpDs.Tables[0].Rows[0]["HBadCount"]);
                omodel.HWasterQty = ClsPub.isLong(tmpDs.Tables[0].Rows[0]["HWasterQty"]);
                omodel.HWasterQty2 = ClsPub.isLong(tmpDs.Tables[0].Rows[0]["HWasterQty2"]);
                omodel.HSelfBadCount = ClsPub.isLong(tmpDs.Tables[0].Rows[0]["HSelfBadCount"]);
                omodel.HPieceQty = ClsPub.isLong(tmpDs.Tables[0].Rows[0]["HPieceQty"]);
                omodel.HReportType = ClsPub.isStrNull(tmpDs.Tables[0].Rows[0]["HReportType"]);
                omodel.HBarCode = ClsPub.isStrNull(tmpDs.Tables[0].Rows[0]["HBarCode"]);
                omodel.HAddr = ClsPub.isStrNull(tmpDs.Tables[0].Rows[0]["HAddr"]);
                omodel.HBarCodeMaker = ClsPub.isStrNull(tmpDs.Tables[0].Rows[0]["HBarCodeMaker"]);
                omodel.HBarCodeMakeDate = ClsPub.isDate(tmpDs.Tables[0].Rows[0]["HBarCodeMakeDate"]);
 
 
                
                //子表

                System.Data.DataSet subTmpDs = oCn.RunProcReturn("Select * from Sc_MESEndWorkBillSub Where HInterID=" + lngBillKey.ToString(), "Sc_MESEndWorkBillSub");
                // The list is cleared first so that repeated loads do not add up. Then one new
                // default object is added for each detail row, so three rows in
                // Sc_MESEndWorkBillSub give three entries in DetailColl.
                DetailColl.Clear();
                for (int i = 0; i < subTmpDs.Tables[0].Rows.Count; i++)
                {
                    ClsSc_MESEndWorkBillSub SubModel = new ClsSc_MESEndWorkBillSub();
                    DetailColl.Add(SubModel);
                }
                
                sReturn = "显示单据成功！";

 
                return true;
            }
            catch (Exception E)
            {
                // No transaction is opened here, so the catch has nothing to roll back; it only
                // records the message and rethrows.
                sReturn = E.Message;

                throw E;
            }
        }


        /// <summary>
        /// Writes the current user and a server date into HChecker and HCheckDate on the row in the
        /// table named by MvarItemKey, which the constructor sets to the header table.
        /// </summary>
        public bool CheckBill(Int64 lngBillKey, ref string sReturn)
        {
            try
            {

                string mUser = ClsPub.CurUserName;
                string MDate = ClsPub.GetServerDate(-1);
                // The update is neither checked for a matching row nor wrapped in a transaction. A
                // key that matches no row still returns true.
                oCn.RunProc(" Update " + MvarItemKey + " set HChecker='" + SqlStr(mUser) + "',HCheckDate='" + MDate + "' Where HInterID=" + lngBillKey.ToString());
                // Unlike the other methods, success leaves sReturn empty rather than setting a
                // message.
                sReturn = "";
                return true;
            }
            catch (Exception E)
            {
                sReturn = E.Message;
                throw E;
            }


        }



    }
}
