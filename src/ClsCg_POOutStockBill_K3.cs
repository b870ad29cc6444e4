/*
 * Reads and deletes a bill kept in the POInStock header table and its POInStockEntry detail table,
 * using the base class's oK3Cn connection. ShowBill fills omodel from the header row and rebuilds
 * DetailColl from the entry rows that share its FInterID. DeleteBill removes the entries and then
 * the header inside one transaction. IsExistBillNo checks a bill number against other POInStock
 * rows of this class's BillType. The constructor sets the table keys, title and BillType that
 * these queries and the base class read.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Model;
using DBUtility;
using Pub_Class;
namespace DAL
{
   public class ClsCg_POOutStockBill_K3 : ClsXt_BaseBill
    {
        /// <summary>
        /// Header model reused across loads: each successful ShowBill overwrites only the fields it
        /// assigns, so any other field keeps its earlier value.
        /// </summary>
        public Model.ClsCg_POOutStockBillMain_K3 omodel = new Model.ClsCg_POOutStockBillMain_K3();
        /// <summary>
        /// Detail lines of the loaded bill, cleared and refilled by ShowBill with one item per
        /// entry row, in the order the query returns them.
        /// </summary>
        public System.Collections.Generic.List<Model.ClsCg_POOutStockBillSub_K3> DetailColl = new System.Collections.Generic.List<Model.ClsCg_POOutStockBillSub_K3>();
        public ClsCg_POOutStockBill_K3()
            : base()
        {
            MvarItemKeyForWeb = "h_v_K3_POOutStockBillMain_ForWeb";
            MvarItemKeySubForWeb = "h_v_K3_POOutStockBillSub_ForWeb";
            // Matches the detail table that ShowBill and DeleteBillSub query.
            MvarItemKeySub = "POInStockEntry";
            MvarItemKeySub2 = "";
            MvarItemKeySub3 = "";
            MvarItemKeySub4 = "";
            // Matches the header table that ShowBill, DeleteBillMain and IsExistBillNo query.
            MvarItemKey = "POInStock";
            MvarReportTitle = "退料通知单";
            // Spliced into IsExistBillNo's FTranType filter, so the duplicate check sees only
            // bills with this type; ShowBill and the deletes do not filter on it.
            BillType = "73";
        }
        ~ClsCg_POOutStockBill_K3()
        {
            DetailColl = null;
        }
        /// <summary>
        /// Returns true only when a matching row exists. It returns false both for a free number
        /// and for a failed query, with the exception text in sReturn, so callers must read sReturn
        /// to tell the two apart.
        /// </summary>
        public bool IsExistBillNo(ref string sReturn, string sBillNo, ClsPub.Enum_BillStatus oBillStatus, Int64 lngBillKey)
        {
            try
            {
                string sSql = "";
                // A null number becomes empty, and each quote is doubled so it stays inside the
                // literal, e.g. O'1 becomes O''1.
                string sSafeBillNo = (sBillNo ?? "").Replace("'", "''");
                // For a new bill any row with this number counts; otherwise the bill's own row
                // (FInterID = lngBillKey) is excluded, so re-saving an unchanged number is not
                // reported.
                if (oBillStatus == ClsPub.Enum_BillStatus.BillStatus_AddNew)
                {
                    sSql = "Select FInterID from POInStock where FTranType='" + BillType + "' and FBillNo ='" + sSafeBillNo + "'";
                }
                else
                {
                    sSql = "Select FInterID from POInStock where FTranType='" + BillType + "' and FBillNo ='" + sSafeBillNo + "' and FInterID<>" + lngBillKey.ToString();
                }

                DataSet ods = oK3Cn.RunProcReturn(sSql, "POInStock");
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
            catch (Exception e)
            {
                sReturn = e.Message;
                return false;
            }

        }
        /// <summary>
        /// Opens no transaction of its own; DeleteBill supplies one.
        /// </summary>
        public void DeleteBillSub(long lngBillKey)
        {
            oK3Cn.RunProc("Delete From POInStockEntry where FInterID=" + lngBillKey.ToString());
        }
        public void DeleteBillMain(long lngBillKey)
        {
            oK3Cn.RunProc("Delete From POInStock where FInterID=" + lngBillKey.ToString());
        }
        /// <summary>
        /// Entries are deleted before the header, and both deletes share one transaction, so a
        /// failure in either rolls back both and returns false with the exception message.
        /// </summary>
        public bool DeleteBill(long lngBillKey, ref string sReturn)
        {
            try
            {
                oK3Cn.BeginTran();

                DeleteBillSub(lngBillKey);
                DeleteBillMain(lngBillKey);

                sReturn = "删除单据成功！";
                // sReturn is set before Commit; if Commit throws, the catch replaces it with the
                // error text.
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
        /// Returns false and leaves omodel and DetailColl untouched when no header row has this
        /// FInterID. On any exception it puts the message in sReturn and rethrows, so the caller
        /// gets both.
        /// </summary>
        public override bool ShowBill(long lngBillKey, ref string sReturn)
        {
            try
            {
                DataSet odsM = oK3Cn.RunProcReturn("Select * from POInStock Where FInterID=" + lngBillKey.ToString(), "POInStock");

                if (odsM.Tables[0].Rows.Count == 0)
                {
                    sReturn = "单据未找到！";
                    return false;
                }
                omodel.HInterID = ClsPub.isLong(odsM.Tables[0].Rows[0]["FInterID"]);
                omodel.HBillNo = odsM.Tables[0].Rows[0]["FBillNo"].ToString().Trim();
                // Convert.ToDateTime on the trimmed text throws on an empty or unparsable value,
                // which ends the load through the catch.
                omodel.HDate = Convert.ToDateTime(odsM.Tables[0].Rows[0]["Fdate"].ToString().Trim());
                // HMaker and HChecker receive the ID column text as it is, not a name.
                omodel.HMaker =odsM.Tables[0].Rows[0]["FBillerID"].ToString().Trim();
                // The make date comes from Fdate, the same column as HDate, kept as text.
                omodel.HMakeDate = odsM.Tables[0].Rows[0]["Fdate"].ToString().Trim();
                omodel.HCheckDate=odsM.Tables[0].Rows[0]["FCheckDate"].ToString().Trim();
                omodel.HChecker = odsM.Tables[0].Rows[0]["FCheckerID"].ToString().Trim();

                omodel.HPrintQty = ClsPub.isLong(odsM.Tables[0].Rows[0]["FPrintCount"]);
                omodel.HRemark =  ClsPub.isStrNull(odsM.Tables[0].Rows[0]["Fnote"]);
                omodel.HSupID = ClsPub.isLong(odsM.Tables[0].Rows[0]["FSupplyID"]);
                omodel.HAddress = ClsPub.isStrNull(odsM.Tables[0].Rows[0]["FFetchAdd"]);

                omodel.HPSStyleID = ClsPub.isLong(odsM.Tables[0].Rows[0]["FPOStyle"]);
                omodel.HCurID = ClsPub.isLong(odsM.Tables[0].Rows[0]["FCurrencyID"]);
                omodel.HExRate = ClsPub.isDoule(odsM.Tables[0].Rows[0]["FExchangeRate"]);
                omodel.HWHID = ClsPub.isLong(odsM.Tables[0].Rows[0]["FStockID"]);
                omodel.HEmpID = ClsPub.isLong(odsM.Tables[0].Rows[0]["FEmpID"]);
                omodel.HMangerID = ClsPub.isLong(odsM.Tables[0].Rows[0]["FFManagerID"]);
                omodel.HDeptID = ClsPub.isLong(odsM.Tables[0].Rows[0]["FDeptID"]);
                omodel.HExplanation = ClsPub.isStrNull(odsM.Tables[0].Rows[0]["FExplanation"]);
              
                DataSet odsS = oK3Cn.RunProcReturn("Select * from POInStockEntry Where FInterID=" + lngBillKey.ToString(), "POInStockEntry");
                // Runs only after the entry query succeeds; if that query throws, omodel already
                // holds the new header while DetailColl still holds the previous bill's lines.
                DetailColl.Clear();
                for (int r = 0; r < odsS.Tables[0].Rows.Count; r++)
                {
                    Model.ClsCg_POOutStockBillSub_K3 oSub = new Model.ClsCg_POOutStockBillSub_K3();
                    oSub.HInterID = ClsPub.isLong(odsS.Tables[0].Rows[r]["FInterID"].ToString());
                    oSub.HEntryID = ClsPub.isLong(odsS.Tables[0].Rows[r]["FEntryID"].ToString());
                    oSub.HMaterID = ClsPub.isLong(odsS.Tables[0].Rows[r]["FItemID"].ToString());
                    oSub.HPropertyID = ClsPub.isLong(odsS.Tables[0].Rows[r]["FAuxPropID"].ToString());
                    oSub.HUnitID = ClsPub.isLong(odsS.Tables[0].Rows[r]["FUnitID"].ToString());
                    oSub.HDate = ClsPub.isDate(odsS.Tables[0].Rows[r]["FKFDate"]);
                    oSub.HSecUnitRate = ClsPub.isDoule(odsS.Tables[0].Rows[r]["FSecCoefficient"].ToString());
                    oSub.HQty = ClsPub.isDoule(odsS.Tables[0].Rows[r]["FQty"].ToString());
                    oSub.HPrice = ClsPub.isDoule(odsS.Tables[0].Rows[r]["Fauxprice"].ToString());
                    oSub.HMoney = ClsPub.isDoule(odsS.Tables[0].Rows[r]["Famount"].ToString());
                    oSub.HWHID = ClsPub.isLong(odsS.Tables[0].Rows[r]["FStockID"].ToString());
                    oSub.HSPID = ClsPub.isLong(odsS.Tables[0].Rows[r]["FDCSPID"].ToString());
                    oSub.HRemark = odsS.Tables[0].Rows[r]["Fnote"].ToString().Trim();
                    oSub.HSourceInterID = ClsPub.isLong(odsS.Tables[0].Rows[r]["FSourceInterID"].ToString());
                    oSub.HSourceEntryID = ClsPub.isLong(odsS.Tables[0].Rows[r]["FSourceEntryID"].ToString());
                    oSub.HSourceBillType = odsS.Tables[0].Rows[r]["FSourceTranType"].ToString().Trim();
                    oSub.HSourceBillNo = odsS.Tables[0].Rows[r]["FSourceBillNo"].ToString().Trim();
                    DetailColl.Add(oSub);
                }

                sReturn = "显示单据成功！";
                return true;
            }
            catch (Exception e)
            {
                sReturn = e.Message;
                // Rethrows after setting sReturn, so callers must catch as well as check the
                // return value.
                throw e;
            }

        } 
    }
}
