/*
 * Maintains a sales return notice (退货通知单) stored directly in the K3 tables SEOutStock and
 * SEOutStockEntry, with every query going through the oK3Cn connection. The constructor sets the
 * table keys, the title and BillType 82, which IsExistBillNo uses as the FTranType filter when it
 * checks whether a bill number is taken. DeleteBill removes a bill in one transaction by calling
 * DeleteBillSub and then DeleteBillMain. ShowBill loads a bill's header into omodel and its entry
 * rows into DetailColl, mapping the K3 F-prefixed columns onto H-prefixed model fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Model;
using DBUtility;
using Pub_Class;
using System.Data.SqlClient;
using System.Data;
namespace DAL
{
    //销售退货单(更新K3)
    public class ClsXs_SeOutStockBackBill_K3 : ClsXt_BaseBill
    {
        //当前单据主表
        public ClsXs_SeOutStockBackBillMain_K3 omodel = new ClsXs_SeOutStockBackBillMain_K3();

        //当前单据子表
        public List<ClsXs_SeOutStockBackBillSub_K3> DetailColl = new List<ClsXs_SeOutStockBackBillSub_K3>();

        /// <summary>
        /// MvarItemKey and MvarItemKeySub name the K3 header and entry tables. BillType is a string
        /// because it is spliced into SQL as a quoted FTranType value. HBillSubType is not set
        /// here.
        /// </summary>
        public ClsXs_SeOutStockBackBill_K3()
        {
            MvarItemKeySub = "SEOutStockEntry";
            MvarItemKeySub2 = "";
            MvarItemKeySub3 = "";
            MvarItemKeySub4 = "";
            MvarItemKey = "SEOutStock";
            MvarReportTitle = "退货通知单";
            BillType = "82";
        }

        ~ClsXs_SeOutStockBackBill_K3()
        {

            DetailColl = null;
        }


        /// <summary>
        /// 判断是否是重复单号，如果是修改则排除本身
        /// </summary>
        /// <param name="sBillNo"></param>
        /// <param name="oBillStatus">新增时不排除本身，修改时排除本身</param>
        /// <param name="lngBillKey">单据内码</param>
        /// <returns></returns>
        public bool IsExistBillNo(ref string sReturn, string sBillNo, ClsPub.Enum_BillStatus oBillStatus, long lngBillKey)
        {
            // An exception also returns false, the same value as a free number, so callers must
            // check sReturn to tell an error apart from "单号未重复".
            try
            {
                DataSet rsDBTemp = new DataSet();

                string SqlStr = "";
                // Doubling single quotes keeps the bill number inside its SQL string literal, and
                // a null number becomes an empty string. For example, AB'12 is sent as AB''12.
                string sSafeBillNo = (sBillNo ?? "").Replace("'", "''");
                // For a new bill, any row with this number and type counts as a duplicate. When
                // editing, the bill's own FInterID is excluded so that it does not clash with
                // itself.
                if (oBillStatus == ClsPub.Enum_BillStatus.BillStatus_AddNew)
                {
                    SqlStr = "Select FInterID from SEOutStock where FTranType='" + this.BillType + "' and FBillNo ='" + sSafeBillNo + "'";
                }
                else
                {
                    SqlStr = "Select FInterID from SEOutStock where FTranType='" + this.BillType + "' and FBillNo ='" + sSafeBillNo + "' and FInterID<>" + lngBillKey;
                }
                rsDBTemp = oK3Cn.RunProcReturn(SqlStr, "SEOutStock");
                // Any matching row means the number is already used, which is reported as true.
                if (rsDBTemp.Tables[0].Rows.Count != 0)
                {
                    sReturn = "单号重复";
                    return true;
                }

                sReturn = "单号未重复";
                return false;
            }
            catch (Exception e)
            {
                sReturn = e.Message;
                return false;
            }
        }


        /// <summary>
        /// Deletes every entry row of the bill. It has no transaction of its own, so DeleteBill
        /// provides one.
        /// </summary>
        public void DeleteBillSub(long lngBillKey)
        {
            string SqlStr = "";
            SqlStr = "Delete From SEOutStockEntry where FInterID=" + lngBillKey;
            oK3Cn.RunProc(SqlStr);
        }

        /// <summary>
        /// Deletes the header row. Called after DeleteBillSub, so the entry rows are already gone.
        /// </summary>
        public void DeleteBillMain(long lngBillKey)
        {
            string SqlStr = "";
            SqlStr = "Delete From SEOutStock where FInterID=" + lngBillKey;
            oK3Cn.RunProc(SqlStr);
        }
        /// <summary>
        /// Entries are deleted before the header, and both deletes run in one K3 transaction. A
        /// failure in either rolls both back and returns false with the error message.
        /// </summary>
        public bool DeleteBill(long lngBillKey, ref string sReturn)
        {
            try
            {
                oK3Cn.BeginTran();

                //删除单据
                DeleteBillSub(lngBillKey);
                DeleteBillMain(lngBillKey);
                sReturn = "删除单据成功！";
                oK3Cn.Commit();
                return true;
            }
            catch (Exception e)
            {
                sReturn = e.Message;
                oK3Cn.RollBack();
                return false;
            }
        }


        /// <summary>
        /// 读取单据
        /// </summary>
        /// <param name="lngBillKey">单据内码</param>
        public override bool ShowBill(long lngBillKey, ref string sReturn)
        {
            DataSet rsDBTemp = new DataSet();
            DataSet rsDBTemp2 = new DataSet();

            try
            {
                // Unlike IsExistBillNo, this lookup uses FInterID alone, with no FTranType filter,
                // and any exception below sets sReturn and is rethrown.
                rsDBTemp = oK3Cn.RunProcReturn("Select * from SEOutStock Where FInterID=" + Convert.ToString(lngBillKey), "SEOutStock");
                // A missing bill returns false before anything is assigned, leaving omodel and
                // DetailColl as an earlier load left them.
                if (rsDBTemp.Tables[0].Rows.Count == 0)
                {
                    sReturn = "单据未找到！";
                    return false;
                }

                //显示单据主表内容
                omodel.HInterID = ClsPub.isLong(rsDBTemp.Tables[0].Rows[0]["FInterID"]);
                omodel.HBillNo = rsDBTemp.Tables[0].Rows[0]["FBillNo"].ToString().Trim();
                // Convert.ToDateTime parses the text of Fdate, so an empty or unparseable value
                // throws and aborts the load. Fdate also fills HMakeDate, kept as text.
                omodel.HDate = Convert.ToDateTime(rsDBTemp.Tables[0].Rows[0]["Fdate"].ToString().Trim());
                // HMaker and HChecker receive the K3 ID columns FBillerID and FCheckerID as text,
                // not user names.
                omodel.HMaker = rsDBTemp.Tables[0].Rows[0]["FBillerID"].ToString().Trim();
                omodel.HMakeDate = rsDBTemp.Tables[0].Rows[0]["Fdate"].ToString().Trim();
                omodel.HCheckDate = rsDBTemp.Tables[0].Rows[0]["FCheckDate"].ToString().Trim();
                omodel.HChecker = rsDBTemp.Tables[0].Rows[0]["FCheckerID"].ToString().Trim();
                omodel.HPrintQty = ClsPub.isLong(rsDBTemp.Tables[0].Rows[0]["FPrintCount"]);
                omodel.HRemark = ClsPub.isStrNull(rsDBTemp.Tables[0].Rows[0]["Fnote"]);
                omodel.HCusID = ClsPub.isLong(rsDBTemp.Tables[0].Rows[0]["FCustID"]);
                omodel.HAddress = ClsPub.isStrNull(rsDBTemp.Tables[0].Rows[0]["FFetchAdd"]);
                // Several model fields differ in name from their K3 columns: FCustID goes to
                // HCusID, FFetchAdd to HAddress, FSalType to HSellSID, FStockID to HWHID and
                // FManagerID to HMangerID.
                omodel.HSellSID = ClsPub.isLong(rsDBTemp.Tables[0].Rows[0]["FSalType"]);
                omodel.HCurID = ClsPub.isLong(rsDBTemp.Tables[0].Rows[0]["FCurrencyID"]);
                omodel.HExRate = ClsPub.isDoule(rsDBTemp.Tables[0].Rows[0]["FExchangeRate"]);
                omodel.HWHID = ClsPub.isLong(rsDBTemp.Tables[0].Rows[0]["FStockID"]);
                omodel.HEmpID = ClsPub.isLong(rsDBTemp.Tables[0].Rows[0]["FEmpID"]);
                omodel.HMangerID = ClsPub.isLong(rsDBTemp.Tables[0].Rows[0]["FManagerID"]);
                omodel.HDeptID = ClsPub.isLong(rsDBTemp.Tables[0].Rows[0]["FDeptID"]);
                omodel.HExplanation = ClsPub.isStrNull(rsDBTemp.Tables[0].Rows[0]["FExplanation"]);




                // Entries are fetched with the same FInterID, so a bill without entries loads with
                // an empty DetailColl.
                rsDBTemp2 = oK3Cn.RunProcReturn("Select * from SEOutStockEntry Where FInterID=" + Convert.ToString(lngBillKey), "SEOutStockEntry");

                //显示单据子表内容
                DetailColl.Clear();
                // DetailColl is cleared and then rebuilt with one object per row, in the order the
                // query returns them, since there is no ORDER BY.
                for (int i = 0; i < rsDBTemp2.Tables[0].Rows.Count; i++)
                {
                    ClsXs_SeOutStockBackBillSub_K3 Cls = new ClsXs_SeOutStockBackBillSub_K3();
                    // Each column is first turned into text with Convert.ToString, which yields an
                    // empty string for DBNull, and then passed to the ClsPub converter.
                    Cls.HInterID = ClsPub.isLong(Convert.ToString(rsDBTemp2.Tables[0].Rows[i]["FInterID"]));
                    Cls.HEntryID = ClsPub.isLong(Convert.ToString(rsDBTemp2.Tables[0].Rows[i]["FEntryID"]));
                    Cls.HMaterID = ClsPub.isLong(Convert.ToString(rsDBTemp2.Tables[0].Rows[i]["FItemID"]));
                    Cls.HPropertyID = ClsPub.isLong(Convert.ToString(rsDBTemp2.Tables[0].Rows[i]["FAuxPropID"]));
                    Cls.HUnitID = ClsPub.isLong(Convert.ToString(rsDBTemp2.Tables[0].Rows[i]["FUnitID"]));
                    // FFetchDate is parsed the same way as the header date, so an empty fetch date
                    // on any single entry aborts the whole load.
                    Cls.HDate = Convert.ToDateTime(rsDBTemp2.Tables[0].Rows[i]["FFetchDate"].ToString().Trim());
                    Cls.HSecUnitRate = ClsPub.isDoule(Convert.ToString(rsDBTemp2.Tables[0].Rows[i]["FSecCoefficient"]));
                    Cls.HQty = ClsPub.isDoule(Convert.ToString(rsDBTemp2.Tables[0].Rows[i]["FQty"]));
                    // Fauxprice and Famount are taken as stored, so HMoney is not recomputed from
                    // HPrice and HQty.
                    Cls.HPrice = ClsPub.isDoule(Convert.ToString(rsDBTemp2.Tables[0].Rows[i]["Fauxprice"]));
                    Cls.HMoney = ClsPub.isDoule(Convert.ToString(rsDBTemp2.Tables[0].Rows[i]["Famount"]));
                    Cls.HWHID = ClsPub.isLong(Convert.ToString(rsDBTemp2.Tables[0].Rows[i]["FStockID"]));
                    Cls.HRemark = rsDBTemp2.Tables[0].Rows[i]["Fnote"].ToString().Trim();
                    // The source keys, the source transaction type and the source bill number are
                    // copied as stored; the source bill is not read.
                    Cls.HSourceInterID = ClsPub.isLong(Convert.ToString(rsDBTemp2.Tables[0].Rows[i]["FSourceInterID"]));
                    Cls.HSourceEntryID = ClsPub.isLong(Convert.ToString(rsDBTemp2.Tables[0].Rows[i]["FSourceEntryID"]));
                    Cls.HSourceBillType = rsDBTemp2.Tables[0].Rows[i]["FSourceTranType"].ToString().Trim();
                    Cls.HSourceBillNo = rsDBTemp2.Tables[0].Rows[i]["FSourceBillNo"].ToString().Trim();

                    DetailColl.Add(Cls);
                }
                sReturn = "显示单据成功！";
                return true;
            }
            catch (Exception e)
            {
                sReturn = e.Message;
                throw e;
                
            }
        }
     }
}
