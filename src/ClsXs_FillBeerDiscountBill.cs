/*
 * Loads a bill from the Xs_FillBeerDiscountBillMain header table and its
 * Xs_FillBeerDiscountBillSub detail table through the base class's oCn connection. ShowBill copies
 * the header row into omodel and rebuilds DetailColl from the entry rows sharing its HInterID. The
 * constructor sets the table keys, report title, BillType and HBillSubType on the base class.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Model;
using DBUtility;
using Pub_Class;
namespace DAL
{
    /// <summary>
    /// 对象名称:ClsXs_FillBeerDiscountBill
    /// </summary>
    public class ClsXs_FillBeerDiscountBill : ClsXt_BaseBill
    {
        /// <summary>
        /// Header model reused across loads; a successful ShowBill overwrites only the fields it
        /// assigns.
        /// </summary>
        public Model.ClsXs_FillBeerDiscountBillMain omodel = new Model.ClsXs_FillBeerDiscountBillMain();
        /// <summary>
        /// Detail lines of the loaded bill, cleared and refilled by each successful ShowBill, one
        /// per entry row, in query order.
        /// </summary>
        public System.Collections.Generic.List<Model.ClsXs_FillBeerDiscountBillSub> DetailColl = new System.Collections.Generic.List<Model.ClsXs_FillBeerDiscountBillSub>();
        public ClsXs_FillBeerDiscountBill():base()
        {
            // Matches the detail table ShowBill queries.
            MvarItemKeySub = "Xs_FillBeerDiscountBillSub";
            MvarItemKeySub2 = "";
            MvarItemKeySub3 = "";
            MvarItemKeySub4 = "";
            
            // Matches the header table ShowBill queries.
            MvarItemKey = "Xs_FillBeerDiscountBillMain";
            MvarReportTitle = "补折让酒单";
            // BillType and HBillSubType get the same value here; ShowBill does not filter on
            // either, so it loads any HInterID it is given.
            BillType = "1452";
            HBillSubType = "1452";
        }
        /// <summary>
        /// Finalizer that only drops the reference to the detail list.
        /// </summary>
        ~ClsXs_FillBeerDiscountBill()
        {
            DetailColl = null;
        }

        /// <summary>
        /// Returns false and leaves omodel and DetailColl untouched when no header row has this
        /// HInterID. Any exception puts its message in sReturn and is rethrown, so callers see
        /// both.
        /// </summary>
        public override bool ShowBill(long lngBillKey, ref string sReturn)
        {
            try
            {
                DataSet odsM = oCn.RunProcReturn("Select * from Xs_FillBeerDiscountBillMain Where HInterID=" + lngBillKey.ToString(), "Xs_FillBeerDiscountBillMain");

                if (odsM.Tables[0].Rows.Count == 0)
                {
                    sReturn = "单据未找到！";
                    return false;
                }
                // Header fields are copied one column at a time; each column named here must exist
                // in the result set, or indexing the row throws and the load ends in the catch.
                omodel.HYear = ClsPub.isLong(odsM.Tables[0].Rows[0]["HYear"]);
                omodel.HPeriod = ClsPub.isLong(odsM.Tables[0].Rows[0]["HPeriod"]);
                omodel.HBillType = ClsPub.isStrNull(odsM.Tables[0].Rows[0]["HBillType"]);
                omodel.HBillSubType = ClsPub.isStrNull(odsM.Tables[0].Rows[0]["HBillSubType"]);
                omodel.HInterID = ClsPub.isLong(odsM.Tables[0].Rows[0]["HInterID"]);
                // HDate goes through ClsPub.isDate, while the audit dates below (back, check,
                // make, update, close, delete) are kept as trimmed text.
                omodel.HDate = ClsPub.isDate(odsM.Tables[0].Rows[0]["HDate"]);
                omodel.HBillNo = odsM.Tables[0].Rows[0]["HBillNo"].ToString().Trim();
                omodel.HBillStatus = ClsPub.isInt(odsM.Tables[0].Rows[0]["HBillStatus"]);
                omodel.HCheckItemNowID = ClsPub.isLong(odsM.Tables[0].Rows[0]["HCheckItemNowID"]);
                omodel.HCheckItemNextID = ClsPub.isLong(odsM.Tables[0].Rows[0]["HCheckItemNextID"]);
                omodel.HCheckFlowID = ClsPub.isLong(odsM.Tables[0].Rows[0]["HCheckFlowID"]);
                omodel.HRemark = odsM.Tables[0].Rows[0]["HRemark"].ToString().Trim();
                omodel.HBackRemark = ClsPub.isStrNull(odsM.Tables[0].Rows[0]["HBackRemark"]);
                omodel.HBackDate = odsM.Tables[0].Rows[0]["HBackDate"].ToString().Trim();
                omodel.HBacker = odsM.Tables[0].Rows[0]["HBacker"].ToString().Trim();
                omodel.HCheckDate = odsM.Tables[0].Rows[0]["HCheckDate"].ToString().Trim();
                omodel.HChecker = odsM.Tables[0].Rows[0]["HChecker"].ToString().Trim();
                omodel.HMaker = odsM.Tables[0].Rows[0]["HMaker"].ToString().Trim();
                omodel.HMakeDate = odsM.Tables[0].Rows[0]["HMakeDate"].ToString().Trim();
                omodel.HUpDateDate = odsM.Tables[0].Rows[0]["HUpDateDate"].ToString().Trim();
                omodel.HUpDater = odsM.Tables[0].Rows[0]["HUpDater"].ToString().Trim();
                omodel.HCloseDate = odsM.Tables[0].Rows[0]["HCloseDate"].ToString().Trim();
                omodel.HCloseMan = odsM.Tables[0].Rows[0]["HCloseMan"].ToString().Trim();
                // The close flag is read with ClsPub.isBool; the closing man and date remain text.
                omodel.HCloseType = ClsPub.isBool(odsM.Tables[0].Rows[0]["HCloseType"]);
                omodel.HDeleteDate = odsM.Tables[0].Rows[0]["HDeleteDate"].ToString().Trim();
                omodel.HDeleteMan = odsM.Tables[0].Rows[0]["HDeleteMan"].ToString().Trim();
                // These four fields carry the header's source-bill link: type, ID, entry and
                // number.
                omodel.HMainSourceBillType = ClsPub.isStrNull(odsM.Tables[0].Rows[0]["HMainSourceBillType"]);
                omodel.HMainSourceInterID = ClsPub.isLong(odsM.Tables[0].Rows[0]["HMainSourceInterID"]);
                omodel.HMainSourceEntryID = ClsPub.isLong(odsM.Tables[0].Rows[0]["HMainSourceEntryID"]);
                omodel.HMainSourceBillNo = ClsPub.isStrNull(odsM.Tables[0].Rows[0]["HMainSourceBillNo"]);
                omodel.HPrintQty = ClsPub.isLong(odsM.Tables[0].Rows[0]["HPrintQty"]);

                omodel.HType = ClsPub.isStrNull(odsM.Tables[0].Rows[0]["HType"]);
                omodel.HCusID = ClsPub.isLong(odsM.Tables[0].Rows[0]["HCusID"]);
                omodel.HCusTypeID = ClsPub.isLong(odsM.Tables[0].Rows[0]["HCusTypeID"]);
                omodel.HDeptID = ClsPub.isLong(odsM.Tables[0].Rows[0]["HDeptID"]);
                omodel.HEmpID = ClsPub.isLong(odsM.Tables[0].Rows[0]["HEmpID"]);
                omodel.HManagerID = ClsPub.isLong(odsM.Tables[0].Rows[0]["HManagerID"]);
                omodel.HExplanation = ClsPub.isStrNull(odsM.Tables[0].Rows[0]["HExplanation"]);
                omodel.HInnerBillNo = ClsPub.isStrNull(odsM.Tables[0].Rows[0]["HInnerBillNo"]);
 
                // Entries are selected by the same HInterID, with no ordering, so DetailColl
                // follows the order the database returns.
                DataSet odsS = oCn.RunProcReturn("Select * from Xs_FillBeerDiscountBillSub Where HInterID=" + lngBillKey.ToString(), "Xs_FillBeerDiscountBillSub");
                // Cleared only after the header is read and the entry query succeeds; if that
                // query throws, omodel holds the new header while DetailColl keeps the old lines.
                DetailColl.Clear();
                for (int r = 0; r < odsS.Tables[0].Rows.Count; r++)
                {
                    Model.ClsXs_FillBeerDiscountBillSub oSub = new Model.ClsXs_FillBeerDiscountBillSub();
                    oSub.HInterID = ClsPub.isLong(odsS.Tables[0].Rows[r]["HInterID"]);
                    oSub.HBillNo_bak = ClsPub.isStrNull(odsS.Tables[0].Rows[r]["HBillNo_bak"]);
                    oSub.HEntryID = ClsPub.isLong(odsS.Tables[0].Rows[r]["HEntryID"]);
                    // Each entry also carries its own source-bill link, separate from the
                    // header's.
                    oSub.HSourceInterID = ClsPub.isLong(odsS.Tables[0].Rows[r]["HSourceInterID"]);
                    oSub.HSourceEntryID = ClsPub.isLong(odsS.Tables[0].Rows[r]["HSourceEntryID"]);
                    oSub.HSourceBillType = odsS.Tables[0].Rows[r]["HSourceBillType"].ToString().Trim();
                    oSub.HSourceBillNo = odsS.Tables[0].Rows[r]["HSourceBillNo"].ToString().Trim();
                    // The relation quantity and money are read alongside the line's own HQty and
                    // HMoney.
                    oSub.HRelationQty = ClsPub.isDoule(odsS.Tables[0].Rows[r]["HRelationQty"]);
                    oSub.HRelationMoney = ClsPub.isDoule(odsS.Tables[0].Rows[r]["HRelationMoney"]);
                    oSub.HCloseMan = ClsPub.isStrNull(odsS.Tables[0].Rows[r]["HCloseMan"]);
                    oSub.HCloseType = ClsPub.isBool(odsS.Tables[0].Rows[r]["HCloseType"]);
                    oSub.HEntryCloseDate = ClsPub.isDate(odsS.Tables[0].Rows[r]["HEntryCloseDate"]);
                    oSub.HRemark = odsS.Tables[0].Rows[r]["HRemark"].ToString().Trim();

                    oSub.HMaterID = ClsPub.isLong(odsS.Tables[0].Rows[r]["HMaterID"]);
                    oSub.HUnitID = ClsPub.isLong(odsS.Tables[0].Rows[r]["HUnitID"]);
                    oSub.HQty = ClsPub.isDoule(odsS.Tables[0].Rows[r]["HQty"]);
                    oSub.HPrice = ClsPub.isDoule(odsS.Tables[0].Rows[r]["HPrice"]);
                    oSub.HMoney = ClsPub.isDoule(odsS.Tables[0].Rows[r]["HMoney"]);
                    // HReason is read per line through ClsPub.isStrNull.
                    oSub.HReason = ClsPub.isStrNull(odsS.Tables[0].Rows[r]["HReason"]);
                    DetailColl.Add(oSub);
                }

                // The success text is set only after every entry row has been added.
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
