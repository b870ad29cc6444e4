/*
 * Loads and saves stock-out bills whose header rows live in ZPStockBill and line rows in
 * ZPStockBillEntry, with the current bill held in omodel and its lines in DetailColl. ShowBill
 * fills both from the database, and AddBill and ModifyBill write them back inside one oCnK3
 * transaction that ends with p_UpdateBillRelateData. The PDA methods write only the header from
 * omodel and leave line creation, related-data updates and checking to stored procedures. The WMS
 * methods work through oCn instead, and ShowBill_Scheme reads their Kf_ZPStockBillSub_WMS rows
 * into DetailSubColl. Text values pass through SqlStr before they are built into SQL.
 */
using System;
using System.Data;
using System.Collections.Generic;

using System.Windows.Forms;
namespace DAL
{
    /// <summary>
    /// 文件名：ClsKf_VirtualStockOutBill_K3.cs
    /// 文件功能描述：虚拟仓出库单
    /// 程序特殊说明：无
    /// </summary>
    public class ClsKf_VirtualStockOutBill_K3:DBUtility.ClsXt_BaseBill
    {
        /// <summary>
        /// Header of the bill being shown or saved. ShowBill overwrites its fields and the save
        /// methods read them, so it has to be filled before any save.
        /// </summary>
        public Model.ClsKf_VirtualStockOutBillMain_K3 omodel = new Model.ClsKf_VirtualStockOutBillMain_K3();
        /// <summary>
        /// Line rows of the header. ShowBill clears and refills this list, and AddBill and
        /// ModifyBill insert one ZPStockBillEntry row per element. The PDA and WMS methods do not
        /// read it.
        /// </summary>
        public List<Model.ClsKf_VirtualStockOutBillSub_K3> DetailColl = new List<Model.ClsKf_VirtualStockOutBillSub_K3>();

        /// <summary>
        /// Rows read from Kf_ZPStockBillSub_WMS by ShowBill_Scheme. No method in this class writes
        /// them back.
        /// </summary>
        public List<Model.ClsKf_VirtualStockOutBillScheme_K3> DetailSubColl = new List<Model.ClsKf_VirtualStockOutBillScheme_K3>();

        /// <summary>
        /// Connection for every ZPStockBill and ZPStockBillEntry read and write in this class, and
        /// for the transactions around them. The user-name lookups go through oK3Cn and the WMS
        /// methods go through oCn.
        /// </summary>
        public SQLHelper.ClsCNK3 oCnK3 = new SQLHelper.ClsCNK3();

        #region 初始化类
        /// <summary>
        /// 初始化类  2010-10-05 修改
        /// </summary>
        public ClsKf_VirtualStockOutBill_K3()
        {
            // Table names handed to the base class: ZPStockBillEntry is the line table, and the
            // other three line keys are left empty.
            MvarItemKeySub = "ZPStockBillEntry";
            MvarItemKeySub2 = "";
            MvarItemKeySub3 = "";
            MvarItemKeySub4 = "";
            // Header table name for the base class. The same name is also written out literally in
            // the SQL below.
            MvarItemKey = "ZPStockBill";
            MvarReportTitle = "金蝶虚仓出库单";  
            // BillType is written into FTranType on save. It also filters the duplicate
            // bill-number check and the WMS rows, and it is passed to p_UpdateBillRelateData and
            // the WMS procedures.
            BillType = "26";
        }
        /// <summary>
        /// 释放资源  2010-10-05 修改
        /// </summary>
        ~ClsKf_VirtualStockOutBill_K3()
        {
            DetailColl = null;
        }
        #endregion

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlStr(string sValue)
        {
            // Doubles every single quote so the value can sit inside a quoted SQL literal, and
            // turns null into an empty string. For example ab'c becomes ab''c, which the server
            // reads back as ab'c.
            return sValue == null ? "" : sValue.Replace("'", "''");
        }

        #region 父类方法重载
        /// <summary>
        /// 修改单据
        /// </summary>
        public override bool ModifyBill(Int64 lngBillKey, ref string sReturn)
        {
            try
            {
                // Resolves the current user's name to a t_User id for FBillerID. This lookup runs
                // on oK3Cn, before the transaction starts.
                System.Data.DataSet oDataSetUser = oK3Cn.RunProcReturn(
                 "select top 1 fuserid from t_User where fname='" + SqlStr(Pub_Class.ClsPub.CurUserName) + "'", "t_User");
                // Only the first matching row is used. If there is none, the fallback below
                // applies.
                if (oDataSetUser.Tables[0].Rows.Count != 0)
                {
                    omodel.HBillerID = Pub_Class.ClsPub.isLong(oDataSetUser.Tables[0].Rows[0][0]);
                }
                else
                {
                    // When no user has that name, the bill is saved with this fixed biller id
                    // instead of failing.
                    omodel.HBillerID = 16394;
                }
                omodel.HBillType = this.BillType;

                // Everything from here to Commit is one transaction, so the RollBack in the catch
                // block covers the deletes and inserts below.
                this.oCnK3.BeginTran();
                // The change is made by deleting and reinserting under the same FInterID. The bill
                // keeps its key while every header and line column is rewritten from omodel and
                // DetailColl.
                this.oCnK3.RunProc("Delete From ZPStockBill  where FInterID=" + lngBillKey.ToString());
                // Line rows are removed as well, so any line that is not in DetailColl is gone
                // after the save.
                this.oCnK3.RunProc("Delete From ZPStockBillEntry  where FInterID=" + lngBillKey.ToString());
                // The model takes its key from the argument, so later writes and callers see the
                // key that was actually saved.
                omodel.HInterID = lngBillKey;

                // The header insert uses fixed values: branch '0', cancellation and status 0,
                // FUpStockWhenSave and FROB 1, no check date or multi-check dates, and
                // FSelTranType 0. The date is inserted as ToShortDateString, so its text follows
                // the current culture.
                this.oCnK3.RunProc("INSERT INTO ZPStockBill(FInterID,FBillNo,FBrNo,FTranType,FCancellation,FStatus,FUpStockWhenSave,"
                    +@"FROB,Fdate,FRelateBillInterID,FCheckDate,FBillerID,FMultiCheckDate1,FMultiCheckDate2,FMultiCheckDate3,"
                    +@"FMultiCheckDate4,FMultiCheckDate5,FMultiCheckDate6,FSelTranType,FSupplyID,FCustID,FDeptID,FEmpID,FDCStockID" 
                    + ",FManagerID,FFManagerID,FSManagerID,FExplanation)VALUES ("
                    + omodel.HInterID.ToString() + ",'" + SqlStr(omodel.HBillNo) + "','0'"
                    + ",'" + BillType + "',0,0,1,1,'" + omodel.HDate.ToShortDateString() + "',0,"
                    + "Null," + omodel.HBillerID.ToString() + ",Null,Null,Null,Null,Null,Null,0," + omodel.HSupplyID.ToString() + "," + omodel.HCustID.ToString() + ","
                    + omodel.HDeptID.ToString() + "," + omodel.HEmpID.ToString() + "," + omodel.HWHID.ToString() + ","
                    + omodel.HManagerID.ToString() + "," + omodel.HFManagerID.ToString() + "," + omodel.HSManagerID.ToString() + ",'" + SqlStr(omodel.HExplanation) + "') ");

                // Each line keeps its own HEntryID as FEntryID. Nothing here numbers the lines, so
                // the entry ids come from the caller.
                foreach (Model.ClsKf_VirtualStockOutBillSub_K3 osubmodel in DetailColl)
                {
                    // Stamps the header key onto each line so DetailColl matches what was stored.
                    osubmodel.HInterID = omodel.HInterID;
                    // Fauxqty and FQty both receive HQty, so the two columns hold the same value.
                    // The source columns (FSourceBillNo, FSourceTranType, FSourceInterId,
                    // FSourceEntryID) are written again from the lines that ShowBill read them into.
                    this.oCnK3.RunProc("INSERT INTO ZPStockBillEntry (FInterID,FEntryID,FBrNo,FMapNumber,FMapName,FItemID,"
                        +"FAuxPropID,FUnitID,FBatchNo,FSecCoefficient,Fauxqty,FQty,FSecQty,FKFDate,FKFPeriod,FPeriodDate,FDCStockID," 
                            + "FDCSPID,Fnote,FSourceBillNo" +
		                    ",FSourceTranType,FSourceInterId,FSourceEntryID)VALUES (" + omodel.HInterID.ToString()
                            + "," + osubmodel.HEntryID.ToString() + ",0,'','',"
                            + osubmodel.HMaterID.ToString() + "," + osubmodel.HPropertyID.ToString() + ","
                            + osubmodel.HUnitID.ToString() + ",'" + SqlStr(osubmodel.HBatchNo) + "'," + osubmodel.HSecUnitRate.ToString() + "," +
                            osubmodel.HQty.ToString() + "," + osubmodel.HQty.ToString() + "," + osubmodel.HSecQty.ToString() + ",'"
                            + osubmodel.HKFDate.ToShortDateString() + "'," + osubmodel.HKFPeriod.ToString() + ",'"
                            + osubmodel.HPeriodDate.ToShortDateString() + "'," + osubmodel.HWHID.ToString() + ","
                            + osubmodel.HSPID.ToString() + ",'" + SqlStr(osubmodel.HRemark) + "','" + SqlStr(osubmodel.HSourceBillNo) + "','" + SqlStr(osubmodel.HSourceBillType) + "'," + osubmodel.HSourceInterID.ToString() + "," + osubmodel.HSourceEntryID.ToString() + ")");
                }

                // Runs after all rows exist, so the procedure sees the complete header and line
                // set for this bill type and key. It runs inside the transaction, so a failure in
                // it undoes the save too.
                this.oCnK3.RunProc("EXEC p_UpdateBillRelateData " + BillType + "," + omodel.HInterID.ToString() + ",'ZPStockBill','ZPStockBillEntry'");

                sReturn = "修改单据成功！";

                // Commit comes after sReturn is set. If Commit throws, the catch replaces the
                // message with the error text and returns false.
                this.oCnK3.Commit();
                return true;
            }
            catch (Exception ex)
            {
                // Any failure ends here, including a failure in the user lookup before BeginTran.
                // The message goes back in sReturn and the method returns false instead of
                // throwing.
                sReturn = ex.Message;
                this.oCnK3.RollBack();
                return false;
            }
        }
        /// <summary>
        /// 新增单据
        /// </summary>
        public override bool AddBill(ref string sReturn)
        {
            try
            {
                // Same user lookup and fallback biller id as ModifyBill.
                System.Data.DataSet oDataSetUser = oK3Cn.RunProcReturn(
                        "select top 1 fuserid from t_User where fname='" + SqlStr(Pub_Class.ClsPub.CurUserName) + "'", "t_User");
                if (oDataSetUser.Tables[0].Rows.Count != 0)
                {
                    omodel.HBillerID = Pub_Class.ClsPub.isLong(oDataSetUser.Tables[0].Rows[0][0]);
                }
                else
                {
                    omodel.HBillerID = 16394;
                }
                omodel.HBillType = this.BillType;

                // Asks GetICMaxNum for the next FInterID of ZPStockBill through an output
                // parameter. The value is selected back as text and parsed by isLong. This call
                // runs before BeginTran.
                System.Data.DataSet oDataSet = this.oCnK3.RunProcReturn(
                        "declare @InterID int set @InterID=0 exec GetICMaxNum 'ZPStockBill', @InterID output, 1  select ltrim(@InterID)", "GetICMaxNum");
                //新的单据表头Int类型主键
                omodel.HInterID = Pub_Class.ClsPub.isLong(oDataSet.Tables[0].Rows[0][0]);

                // The transaction covers only the inserts and the related-data procedure. The key
                // fetched above is outside it.
                this.oCnK3.BeginTran();
                // Same fixed header values as in ModifyBill, with the newly generated key.
                this.oCnK3.RunProc("INSERT INTO ZPStockBill(FInterID,FBillNo,FBrNo,FTranType,FCancellation,FStatus,FUpStockWhenSave," +
		                    "FROB,Fdate,FRelateBillInterID,FCheckDate,FBillerID,FMultiCheckDate1,FMultiCheckDate2,FMultiCheckDate3,FMultiCheckDate4," +
		                    "FMultiCheckDate5,FMultiCheckDate6,FSelTranType,FSupplyID,FCustID,FDeptID,FEmpID,FDCStockID,FManagerID,FFManagerID,"
                             + "FSManagerID,FExplanation)VALUES (" + omodel.HInterID.ToString() + ",'" + SqlStr(omodel.HBillNo) + "','0'"
                             + ",'" + BillType + "',0,0,1,1,'" + omodel.HDate.ToShortDateString() + "',0,"
                             + "Null," + omodel.HBillerID.ToString() + ",Null,Null,Null,Null,Null,Null,0," + omodel.HSupplyID.ToString() + ","
                             + omodel.HCustID.ToString() + "," + omodel.HDeptID.ToString() + "," + omodel.HEmpID.ToString() + "," + omodel.HWHID.ToString() + ","
                             + omodel.HManagerID.ToString() + "," + omodel.HFManagerID.ToString() + "," + omodel.HSManagerID.ToString() + ",'" + SqlStr(omodel.HExplanation) + "') ");

                // Lines take the generated key, and their HEntryID values are written as given.
                foreach (Model.ClsKf_VirtualStockOutBillSub_K3 osubmodel in DetailColl)
                {
                    osubmodel.HInterID = omodel.HInterID;
                    // Unlike ModifyBill, a new bill writes an empty FSourceBillNo and zero for
                    // FSourceTranType, FSourceInterId and FSourceEntryID. Lines added here
                    // therefore carry no source link, whatever the line objects hold.
                    this.oCnK3.RunProc("INSERT INTO ZPStockBillEntry (FInterID,FEntryID,FBrNo,FMapNumber,FMapName,FItemID,"
                        +"FAuxPropID,FUnitID,FBatchNo,FSecCoefficient,Fauxqty,FQty,FSecQty,FKFDate,FKFPeriod,FPeriodDate,FDCStockID," 
                           + "FDCSPID,Fnote,FSourceBillNo" +
		                   ",FSourceTranType,FSourceInterId,FSourceEntryID)VALUES (" + omodel.HInterID.ToString()
                           + "," + osubmodel.HEntryID.ToString() + ",0,'','',"
                           + osubmodel.HMaterID.ToString() + "," + osubmodel.HPropertyID.ToString() + ","
                           + osubmodel.HUnitID.ToString() + ",'" + SqlStr(osubmodel.HBatchNo) + "'," + osubmodel.HSecUnitRate.ToString() + "," +
                           osubmodel.HQty.ToString() + "," + osubmodel.HQty.ToString() + "," + osubmodel.HSecQty.ToString() + ",'"
                           + osubmodel.HKFDate.ToShortDateString() + "'," + osubmodel.HKFPeriod.ToString() + ",'"
                           + osubmodel.HPeriodDate.ToShortDateString() + "'," + osubmodel.HWHID.ToString() + ","
                           + osubmodel.HSPID.ToString() + ",'" + SqlStr(osubmodel.HRemark) + "','',0,0,0)");
                }

                // Same post-save procedure as ModifyBill, again inside the transaction.
                this.oCnK3.RunProc("EXEC p_UpdateBillRelateData " + BillType + "," + omodel.HInterID.ToString() + ",'ZPStockBill','ZPStockBillEntry'");

                sReturn = "新增单据成功！";

                this.oCnK3.Commit();
                return true;
            }
            catch (Exception ex)
            {
                // Errors come back as false with the message. The key already obtained from
                // GetICMaxNum is not returned here.
                sReturn = ex.Message;
                this.oCnK3.RollBack();
                return false;
            }
        }
        /// <summary>
        /// 显示单据
        /// </summary>
        public override bool ShowBill(Int64 lngBillKey, ref string sReturn)
        {
            try
            {
                // Loads the header by key. An unknown key returns false with a not-found message
                // and leaves omodel and DetailColl untouched.
                DataSet oDataSet1 = this.oCnK3.RunProcReturn("Select * from ZPStockBill Where FInterID=" + lngBillKey.ToString(), "ZPStockBill");
                if (oDataSet1.Tables[0].Rows.Count == 0)
                {
                    sReturn = "单据未找到！";
                    return false;
                }
                else
                {
                    // Copies the header columns into omodel. Ids go through isLong and
                    // FExplanation through isStrNull. Fdate uses Convert.ToDateTime, which throws
                    // on a DBNull date and sends the method to the catch.
                    omodel.HInterID=Pub_Class.ClsPub.isLong (oDataSet1.Tables[0].Rows[0]["FInterID"]);
                    omodel.HBillNo = oDataSet1.Tables[0].Rows[0]["FBillNo"].ToString();
                    omodel.HDate = Convert.ToDateTime(oDataSet1.Tables[0].Rows[0]["Fdate"]);
                    omodel.HSupplyID = Pub_Class.ClsPub.isLong(oDataSet1.Tables[0].Rows[0]["FSupplyID"]);
                    omodel.HCustID = Pub_Class.ClsPub.isLong(oDataSet1.Tables[0].Rows[0]["FCustID"]);
                    omodel.HDeptID = Pub_Class.ClsPub.isLong(oDataSet1.Tables[0].Rows[0]["FDeptID"]);
                    omodel.HEmpID = Pub_Class.ClsPub.isLong(oDataSet1.Tables[0].Rows[0]["FEmpID"]);
                    omodel.HWHID = Pub_Class.ClsPub.isLong(oDataSet1.Tables[0].Rows[0]["FDCStockID"]);
                    omodel.HManagerID = Pub_Class.ClsPub.isLong(oDataSet1.Tables[0].Rows[0]["FManagerID"]);
                    omodel.HFManagerID = Pub_Class.ClsPub.isLong(oDataSet1.Tables[0].Rows[0]["FFManagerID"]);
                    omodel.HSManagerID = Pub_Class.ClsPub.isLong(oDataSet1.Tables[0].Rows[0]["FSManagerID"]);
                    omodel.HExplanation = Pub_Class.ClsPub.isStrNull(oDataSet1.Tables[0].Rows[0]["FExplanation"]);
                    omodel.HCheckDate = oDataSet1.Tables[0].Rows[0]["FCheckDate"].ToString();

                    // FBillerID goes through isLong here. If the stored value is not numeric, the
                    // lookup finds no user, and HMaker is empty.
                    omodel.HMaker = "";
                    // Turns the stored biller id back into a user name for display.
                    DataSet oDataSet2 = this.oCnK3.RunProcReturn("select fname from t_User where fuserid=" +
                        Pub_Class.ClsPub.isLong(oDataSet1.Tables[0].Rows[0]["FBillerID"]), "t_User");
                    if (oDataSet2.Tables[0].Rows.Count != 0)
                    {
                        omodel.HMaker = oDataSet2.Tables[0].Rows[0][0].ToString();
                    }
                    // The trimmed check date set here is the value omodel keeps, replacing the
                    // untrimmed one set above.
                    omodel.HCheckDate = oDataSet1.Tables[0].Rows[0]["FCheckDate"].ToString().Trim();
                    
                    // When FCheckerID is non-zero but no user matches it, HChecker is cleared too.
                    if (Pub_Class.ClsPub.isLong(oDataSet1.Tables[0].Rows[0]["FCheckerID"]) != 0)
                    {
                        omodel.HChecker = "";
                        DataSet oDataSet4 = this.oCnK3.RunProcReturn("select fname from t_User where fuserid=" +
                            Pub_Class.ClsPub.isLong(oDataSet1.Tables[0].Rows[0]["FCheckerID"]), "t_User");
                        if (oDataSet4.Tables[0].Rows.Count != 0)
                        {
                            omodel.HChecker = oDataSet4.Tables[0].Rows[0][0].ToString();
                        }
                    }
                    else
                    {
                        // A zero FCheckerID means no checker, so the name is left empty and no
                        // query runs.
                        omodel.HChecker = "";
                    }

                    // Lines are read only after the header is found. Their order is whatever the
                    // query returns, because no ORDER BY is given.
                    DataSet oDataSet5 = this.oCnK3.RunProcReturn("Select * from ZPStockBillEntry Where FInterID=" + lngBillKey.ToString(), "ZPStockBillEntry");
                    // Clearing first means DetailColl holds exactly this bill's lines. An empty
                    // result leaves the list empty instead of keeping lines from a bill shown
                    // earlier.
                    DetailColl.Clear();
                    for (int i = 0; i < oDataSet5.Tables[0].Rows.Count; i++)
                    {
                        Model.ClsKf_VirtualStockOutBillSub_K3 oSub = new Model.ClsKf_VirtualStockOutBillSub_K3();
                        // Each column is read through its text form, so a DBNull becomes an empty
                        // string before isLong, isDoule or isDate converts it.
                        oSub.HInterID = Pub_Class.ClsPub.isLong(oDataSet5.Tables[0].Rows[i]["FInterID"].ToString());
                        oSub.HEntryID = Pub_Class.ClsPub.isLong(oDataSet5.Tables[0].Rows[i]["FEntryID"].ToString());
                        oSub.HMaterID = Pub_Class.ClsPub.isLong(oDataSet5.Tables[0].Rows[i]["FItemID"].ToString());
                        oSub.HPropertyID = Pub_Class.ClsPub.isLong(oDataSet5.Tables[0].Rows[i]["FAuxPropID"].ToString());
                        oSub.HUnitID = Pub_Class.ClsPub.isLong(oDataSet5.Tables[0].Rows[i]["FUnitID"].ToString());
                        // Batch number and note are trimmed on load.
                        oSub.HBatchNo = oDataSet5.Tables[0].Rows[i]["FBatchNo"].ToString().Trim();
                        oSub.HSecUnitRate = Pub_Class.ClsPub.isDoule(oDataSet5.Tables[0].Rows[i]["FSecCoefficient"].ToString());
                        // HQty comes from Fauxqty. The save methods write HQty into both Fauxqty
                        // and FQty, so FQty is not read back.
                        oSub.HQty = Pub_Class.ClsPub.isDoule(oDataSet5.Tables[0].Rows[i]["Fauxqty"].ToString());
                        oSub.HSecQty = Pub_Class.ClsPub.isDoule(oDataSet5.Tables[0].Rows[i]["FSecQty"].ToString());
                        oSub.HKFDate = Pub_Class.ClsPub.isDate(oDataSet5.Tables[0].Rows[i]["FKFDate"].ToString());
                        oSub.HKFPeriod = Pub_Class.ClsPub.isLong(oDataSet5.Tables[0].Rows[i]["FKFPeriod"].ToString());
                        oSub.HPeriodDate = Pub_Class.ClsPub.isDate(oDataSet5.Tables[0].Rows[i]["FPeriodDate"].ToString());
                        oSub.HWHID = Pub_Class.ClsPub.isLong(oDataSet5.Tables[0].Rows[i]["FDCStockID"].ToString());
                        oSub.HSPID = Pub_Class.ClsPub.isLong(oDataSet5.Tables[0].Rows[i]["FDCSPID"].ToString());
                        oSub.HRemark = oDataSet5.Tables[0].Rows[i]["FNote"].ToString().Trim();
                        // Source fields are kept on the line so ModifyBill can write them back.
                        oSub.HSourceInterID = Pub_Class.ClsPub.isLong(oDataSet5.Tables[0].Rows[i]["FSourceInterId"].ToString());
                        oSub.HSourceEntryID = Pub_Class.ClsPub.isLong(oDataSet5.Tables[0].Rows[i]["FSourceEntryID"].ToString());
                        // The source tran type is held as trimmed text, and ModifyBill quotes it
                        // back into FSourceTranType.
                        oSub.HSourceBillType = oDataSet5.Tables[0].Rows[i]["FSourceTranType"].ToString().Trim();
                        oSub.HSourceBillNo = oDataSet5.Tables[0].Rows[i]["FSourceBillNo"].ToString().Trim();
                        DetailColl.Add(oSub);
                    }
                    sReturn = "显示单据成功！";
                    return true;
                }
            }
            catch (Exception ex)
            {
                // No transaction is open in this method, so an error only sets the message and
                // returns false.
                sReturn = ex.Message;
                return false;
            }
        }
        /// <summary>
        /// 判断单号是否重复
        /// </summary>
        /// <param name="sReturn">返回消息</param>
        /// <param name="sBillNo">单号</param>
        /// <param name="oBillStatus">单据状态</param>
        /// <param name="lngBillKey">单据内码</param>
        /// <returns>是否重复</returns>
        public virtual bool IsExistBillNo(ref string sReturn, string sBillNo, Pub_Class.ClsPub.Enum_BillStatus oBillStatus, Int64 lngBillKey)
        {
            try
            {
                string sSqlCmd = "";
                // A new bill counts as a duplicate if any bill of this type already has the
                // number. An existing bill excludes its own FInterID, so saving it unchanged is
                // not a duplicate. For example, number 100 stored under key 5 matches itself, and
                // the FInterID<>5 filter drops that row.
                if (oBillStatus == Pub_Class.ClsPub.Enum_BillStatus.BillStatus_AddNew)
                {
                    sSqlCmd = "Select FInterID from ZPStockBill where FTranType='" + BillType + "' and FBillNo ='" + SqlStr(sBillNo) + "'";
                }
                else
                {
                    sSqlCmd = "Select FInterID from ZPStockBill where FTranType='" + BillType + "' and FBillNo ='" + SqlStr(sBillNo) + "' and FInterID<>" + lngBillKey.ToString();
                }
                DataSet oDataSet = this.oCnK3.RunProcReturn(sSqlCmd, "ZPStockBill");

                // True means at least one other row already uses the number.
                if (oDataSet.Tables[0].Rows.Count != 0)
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
                // On a query error the method returns false, the same value as "not duplicate";
                // only sReturn holds the error text.
                sReturn = ex.Message;
                return false;
            }
        }
        /// <summary>
        /// 删除单据
        /// </summary>
        public virtual bool DeleteBill(Int64 lngBillKey, ref string sReturn)
        {
            try
            {
                // Header and lines are removed in one transaction.
                this.oCnK3.BeginTran();
                this.oCnK3.RunProc("Delete From  ZPStockBill where FInterID=" + lngBillKey.ToString());
                // The line delete passes the key as the @p0 argument of RunProcReturn, while the
                // header delete builds the key into the SQL text.
                this.oCnK3.RunProcReturn("Delete From ZPStockBillEntry where FInterID=@p0", "ZPStockBillEntry", lngBillKey);
                sReturn = "删除单据成功！";
                this.oCnK3.Commit();
                return true;
            }
            catch (Exception ex)
            {
                sReturn = ex.Message;
                this.oCnK3.RollBack();
                // Unlike AddBill and ModifyBill, a failure here is rethrown after the rollback, so
                // callers get an exception instead of a false return.
                throw ex;
            }
        }
        /// <summary>
        /// 删除关联（无操作）
        /// </summary>
        /// <param name="sReturn">返回消息</param>
        /// <param name="lngBillKey">单据内码</param>
        public override void DeleteRelation(ref string sReturn, Int64 lngBillKey) { }

        #endregion
        /// <summary>
        /// 新增单据
        /// </summary>
        public bool AddBill_PDA(ref string sReturn)
        {
            try
            {
                // Uses the HInterID and HBillerID already in omodel. No key is generated and no
                // user lookup is done, so the caller has to set both.
                this.oCnK3.BeginTran();
                // Clears any earlier header under this key before it is written again.
                // ZPStockBillEntry is not touched at this step.
                this.oCnK3.RunProc("Delete From ZPStockBill  where FInterID=" + omodel.HInterID.ToString());
                // Line rows come from this stored procedure, called with the key and bill number,
                // not from DetailColl. It runs before the header insert.
                oCnK3.RunProc("EXEC h_p_Kf_VirtualStockOutBillSub_Insert_K3 " + omodel.HInterID.ToString()
                                     + ",'" + SqlStr(omodel.HBillNo) + "'");

                // Same fixed header values as AddBill.
                this.oCnK3.RunProc("INSERT INTO ZPStockBill (FInterID,FBillNo,FBrNo,FTranType,FCancellation,FStatus,FUpStockWhenSave,"
                                                 + "FROB,Fdate,FRelateBillInterID,FCheckDate,FBillerID,FMultiCheckDate1,FMultiCheckDate2,"
                                                 + "FMultiCheckDate3,FMultiCheckDate4,FMultiCheckDate5,FMultiCheckDate6,FSelTranType,"
                                                 + "FSupplyID,FCustID,FDeptID,FEmpID,FDCStockID,FManagerID,FFManagerID,FSManagerID,FExplanation)"

                                                 + "VALUES (" + omodel.HInterID.ToString() + ",'" + SqlStr(omodel.HBillNo) + "','0'"
                                                 + ",'" + BillType + "',0,0,1,1,'" + omodel.HDate.ToShortDateString() + "',0,"
                                                 + "Null," + omodel.HBillerID.ToString() + ",Null,Null,Null,Null,Null,Null,0,"
                                                 + omodel.HSupplyID.ToString() + "," + omodel.HCustID.ToString()
                                                 + "," + omodel.HDeptID.ToString() + "," + omodel.HEmpID.ToString()
                                                 + "," + omodel.HWHID.ToString() + "," + omodel.HManagerID.ToString() + ","
                                                 + omodel.HFManagerID.ToString() + "," + omodel.HSManagerID.ToString()
                                                 + ",'" + SqlStr(omodel.HExplanation) + "') ");

                // The related-data update runs once both the procedure's lines and the header are
                // in place. This method calls h_p_K3_UpdateBillRelateData_MoveStock_New, while
                // AddBill_PDA_Back calls the _Back_New procedure.
                this.oCnK3.RunProc("EXEC h_p_K3_UpdateBillRelateData_MoveStock_New " + omodel.HInterID.ToString());

                // The check procedure runs last and still inside the transaction, so a failure in
                // it rolls back the whole save.
                this.oCnK3.RunProc("EXEC h_p_Kf_VirtualStockOutBill_Check_K3 " + omodel.HInterID.ToString());

                sReturn = "新增单据成功！";
                this.oCnK3.Commit();
                return true;
            }
            catch (Exception ex)
            {
                sReturn = ex.Message;
                this.oCnK3.RollBack();
                // Errors are rethrown after the rollback, and the message is also left in sReturn.
                throw ex;
            }
        }

        /// <summary>
        /// 新增单据
        /// </summary>
        public bool AddBill_PDA_Back(ref string sReturn)
        {
            try
            {
                // Same steps in the same order as AddBill_PDA; only the related-data procedure
                // differs.
                this.oCnK3.BeginTran();
                this.oCnK3.RunProc("Delete From ZPStockBill  where FInterID=" + omodel.HInterID.ToString());
                oCnK3.RunProc("EXEC h_p_Kf_VirtualStockOutBillSub_Insert_K3 " + omodel.HInterID.ToString()
                                     + ",'" + SqlStr(omodel.HBillNo) + "'");

                // Same header insert as AddBill_PDA.
                this.oCnK3.RunProc("INSERT INTO ZPStockBill (FInterID,FBillNo,FBrNo,FTranType,FCancellation,FStatus,FUpStockWhenSave,"
                                                 + "FROB,Fdate,FRelateBillInterID,FCheckDate,FBillerID,FMultiCheckDate1,FMultiCheckDate2,"
                                                 + "FMultiCheckDate3,FMultiCheckDate4,FMultiCheckDate5,FMultiCheckDate6,FSelTranType,"
                                                 + "FSupplyID,FCustID,FDeptID,FEmpID,FDCStockID,FManagerID,FFManagerID,FSManagerID,FExplanation)"

                                                 + "VALUES (" + omodel.HInterID.ToString() + ",'" + SqlStr(omodel.HBillNo) + "','0'"
                                                 + ",'" + BillType + "',0,0,1,1,'" + omodel.HDate.ToShortDateString() + "',0,"
                                                 + "Null," + omodel.HBillerID.ToString() + ",Null,Null,Null,Null,Null,Null,0,"
                                                 + omodel.HSupplyID.ToString() + "," + omodel.HCustID.ToString()
                                                 + "," + omodel.HDeptID.ToString() + "," + omodel.HEmpID.ToString()
                                                 + "," + omodel.HWHID.ToString() + "," + omodel.HManagerID.ToString() + ","
                                                 + omodel.HFManagerID.ToString() + "," + omodel.HSManagerID.ToString()
                                                 + ",'" + SqlStr(omodel.HExplanation) + "') ");

                // This is the one step that differs from AddBill_PDA.
                this.oCnK3.RunProc("EXEC h_p_K3_UpdateBillRelateData_MoveStock_Back_New " + omodel.HInterID.ToString());

                this.oCnK3.RunProc("EXEC h_p_Kf_VirtualStockOutBill_Check_K3 " + omodel.HInterID.ToString());

                sReturn = "新增单据成功！";
                this.oCnK3.Commit();
                return true;
            }
            catch (Exception ex)
            {
                sReturn = ex.Message;
                this.oCnK3.RollBack();
                throw ex;
            }
        }


        /// <summary>
        /// 新增单据-WMS-PDA
        /// </summary>
        public bool AddBill_WMS_PDA(ref string sReturn)
        {
            try
            {
                // WMS saves use oCn, not oCnK3, so their transaction is separate from the one used
                // for ZPStockBill.
                this.oCn.BeginTran();

                // The whole save is this one procedure, given the header key, this bill type and
                // the bill number. DetailColl and the other header fields are not sent.
                oCn.RunProc("EXEC h_p_Kf_ZPStockBillSub_WMS_Insert " + omodel.HInterID.ToString() + ",'" + BillType + "','" + SqlStr(omodel.HBillNo) + "'");

                sReturn = "新增成功！";
                this.oCn.Commit();
                return true;
            }
            catch (Exception ex)
            {
                sReturn = ex.Message;
                this.oCn.RollBack();
                throw ex;
            }
        }

        /// <summary>
        /// 新增单据-WMS-PDA
        /// </summary>
        public bool AddBill_WMS_PDA(Int64 sHSourceInterID, Int64 sHSourceEntryID, ref string sReturn)
        {
            try
            {
                // As in the other WMS save, the transaction is on oCn.
                this.oCn.BeginTran();

                // Per-row variant, keyed by the source bill's interior id and entry id instead of
                // this bill's header.
                oCn.RunProc("EXEC h_p_Kf_ZPStockBillSub_WMS_RowInsert " + sHSourceInterID.ToString() + "," + sHSourceEntryID.ToString()
                    + ",'" + BillType + "'");

                // The status update runs after the row insert in the same oCn transaction. On an
                // error both steps go to RollBack and the exception is rethrown.
                oCn.RunProc("EXEC h_p_K3_MoveStock_Status_UPDate " + sHSourceInterID.ToString() + ","
                    + sHSourceEntryID.ToString() + ",'" + BillType + "'");

                sReturn = "新增成功！";
                this.oCn.Commit();
                return true;
            }
            catch (Exception ex)
            {
                sReturn = ex.Message;
                this.oCn.RollBack();
                throw ex;
            }
        }

        /// <summary>
        /// 显示单据
        /// </summary>
        public bool ShowBill_Scheme(Int64 lngBillKey, ref string sReturn)
        {
            try
            {
                // Filters on both HInterID and HBillType, so rows of other bill types under the
                // same key are skipped. WITH (NOLOCK) lets the read return rows that other
                // transactions have not yet committed.
                DataSet oDataSet = this.oCn.RunProcReturn("Select * from Kf_ZPStockBillSub_WMS   with (nolock) Where HInterID=" + lngBillKey.ToString() +
                    " and HBillType='" + BillType + "'", "Kf_ZPStockBillSub_WMS");
                // Cleared first, so an empty result leaves DetailSubColl empty.
                DetailSubColl.Clear();

                for (int i = 0; i < oDataSet.Tables[0].Rows.Count; i++)
                {
                    Model.ClsKf_VirtualStockOutBillScheme_K3 oScheme = new Model.ClsKf_VirtualStockOutBillScheme_K3();
                    oScheme.HInterID = Pub_Class.ClsPub.isLong(oDataSet.Tables[0].Rows[i]["HInterID"].ToString());
                    oScheme.HEntryID = Pub_Class.ClsPub.isLong(oDataSet.Tables[0].Rows[i]["HEntryID"].ToString());
                    oScheme.HItemID = Pub_Class.ClsPub.isLong(oDataSet.Tables[0].Rows[i]["HItemID"].ToString());
                    // Text columns are copied with ToString and not trimmed, unlike the line
                    // fields in ShowBill.
                    oScheme.HBillType = oDataSet.Tables[0].Rows[i]["HBillType"].ToString();
                    oScheme.HMaterID = Pub_Class.ClsPub.isLong(oDataSet.Tables[0].Rows[i]["HMaterID"].ToString());
                    oScheme.HProcID = Pub_Class.ClsPub.isLong(oDataSet.Tables[0].Rows[i]["HProcID"].ToString());
                    oScheme.HWhID = Pub_Class.ClsPub.isLong(oDataSet.Tables[0].Rows[i]["HWhID"].ToString());
                    oScheme.HGroupID = Pub_Class.ClsPub.isLong(oDataSet.Tables[0].Rows[i]["HGroupID"].ToString());
                    oScheme.HQty = Pub_Class.ClsPub.isDoule(oDataSet.Tables[0].Rows[i]["HQty"].ToString());
                    oScheme.HBarCode = oDataSet.Tables[0].Rows[i]["HBarCode"].ToString();
                    oScheme.HAddr = oDataSet.Tables[0].Rows[i]["HAddr"].ToString();
                    oScheme.HMaker = oDataSet.Tables[0].Rows[i]["HMaker"].ToString();
                    // The make date goes through isDate on its text form, like the line dates in
                    // ShowBill.
                    oScheme.HMakeDate = Pub_Class.ClsPub.isDate(oDataSet.Tables[0].Rows[i]["HMakeDate"].ToString());
                    oScheme.HSourceInterID = Pub_Class.ClsPub.isLong(oDataSet.Tables[0].Rows[i]["HSourceInterID"].ToString());
                    oScheme.HSourceEntryID = Pub_Class.ClsPub.isLong(oDataSet.Tables[0].Rows[i]["HSourceEntryID"].ToString());
                    oScheme.HSourceBillType = oDataSet.Tables[0].Rows[i]["HSourceBillType"].ToString();
                    oScheme.HSourceBillNo = oDataSet.Tables[0].Rows[i]["HSourceBillNo"].ToString();
                    oScheme.HSourceItemID = Pub_Class.ClsPub.isLong(oDataSet.Tables[0].Rows[i]["HSourceItemID"].ToString());
                    DetailSubColl.Add(oScheme);
                }
                sReturn = "显示单据成功！";
                return true;
            }
            catch (Exception ex)
            {
                sReturn = ex.Message;
                // Unlike ShowBill, errors are rethrown after the message is set.
                throw ex;
            }
        }
    }
}
