/*
 * Loads one process-transfer-card report bill, header from Sc_ProcExchReportMain and lines from
 * Sc_ProcExchReportSub, through the oCn connection inherited from ClsXt_BaseBill rather than the
 * K3 connection. The constructor sets the table keys, title, and both BillType and HBillSubType to
 * "3773". ShowBill, the one method here, fills omodel from the header row and replaces DetailColl
 * with one model per line row, so both public fields hold the bill shown last. Each object copies
 * columns in two groups: properties shared with the base bill model, then ones specific to this
 * report.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Pub_Class;
using DBUtility;

namespace DAL
{
    public class ClsSc_ProcExchReport : ClsXt_BaseBill
    {
        /// <summary>
        /// Header of the last bill loaded; a not-found lookup leaves it holding the previous bill.
        /// </summary>
        public Model.ClsSc_ProcExchReportMain omodel = new Model.ClsSc_ProcExchReportMain();
        /// <summary>
        /// Lines of the last bill loaded, cleared and refilled by each ShowBill call that finds a
        /// header.
        /// </summary>
        public List<Model.ClsSc_ProcExchReportSub> DetailColl = new List<Model.ClsSc_ProcExchReportSub>();

        /// <summary>
        /// MvarItemKey and MvarItemKeySub name the header and line tables the ShowBill queries
        /// read.
        /// </summary>
        public ClsSc_ProcExchReport()
        {
            MvarItemKeySub = "Sc_ProcExchReportSub";
            MvarItemKeySub2 = "";
            MvarItemKeySub3 = "";
            MvarItemKeySub4 = "";
            MvarItemKey = "Sc_ProcExchReportMain";
            MvarReportTitle = "工序流转卡汇报单";
            BillType = "3773";
            // Set to the same value as BillType.
            HBillSubType = "3773";
        }
        ~ClsSc_ProcExchReport()
        {
            DetailColl = null;
        }


        /// <summary>
        /// 显示单据
        /// </summary>
        /// <param name="lngBillKey"></param>
        /// <param name="sReturn"></param>
        /// <returns></returns>

        public override bool ShowBill(long lngBillKey, ref string sReturn)
        {
            try
            {
                // Queries oCn by HInterID; lngBillKey is a long, so the concatenated text is
                // always a plain number.
                DataSet rs = oCn.RunProcReturn("Select * from Sc_ProcExchReportMain Where HInterID=" + lngBillKey.ToString(), "Sc_ProcExchReportMain");

                // No header row means false with sReturn set; nothing is loaded and DetailColl is
                // not cleared.
                if (rs.Tables[0].Rows.Count == 0)
                {
                    sReturn = "单据未找到！";
                    return false;
                }
                //表头栏位

                //基类属性
                omodel.HInterID = ClsPub.isLong(rs.Tables[0].Rows[0]["HInterID"]);
                omodel.HBillNo = rs.Tables[0].Rows[0]["HBillNo"].ToString().Trim();
                // Goes through ClsPub.isDate, so null handling is left to that helper.
                omodel.HDate = ClsPub.isDate(rs.Tables[0].Rows[0]["HDate"]);
                omodel.HYear = ClsPub.isLong(rs.Tables[0].Rows[0]["HYear"]);
                omodel.HPeriod = ClsPub.isLong(rs.Tables[0].Rows[0]["HPeriod"]);
                omodel.HCheckItemNowID = ClsPub.isLong(rs.Tables[0].Rows[0]["HCheckItemNowID"]);
                omodel.HCheckItemNextID = ClsPub.isLong(rs.Tables[0].Rows[0]["HCheckItemNextID"]);
                omodel.HCheckFlowID = ClsPub.isLong(rs.Tables[0].Rows[0]["HCheckFlowID"]);
                omodel.HRemark = rs.Tables[0].Rows[0]["HRemark"].ToString().Trim();
                // Status is read as an int through ClsPub.isInt, while HYear and HPeriod use
                // isLong.
                omodel.HBillStatus = ClsPub.isInt(rs.Tables[0].Rows[0]["HBillStatus"]);
                omodel.HBillType = ClsPub.isStrNull(rs.Tables[0].Rows[0]["HBillType"]);
                omodel.HBillSubType = ClsPub.isStrNull(rs.Tables[0].Rows[0]["HBillSubType"]);
                omodel.HMaker = rs.Tables[0].Rows[0]["HMaker"].ToString().Trim();
                // Audit dates are kept as trimmed text, not parsed; a null column yields an empty
                // string because DBNull.ToString() returns "".
                omodel.HMakeDate = rs.Tables[0].Rows[0]["HMakeDate"].ToString().Trim();
                omodel.HUpDateDate = rs.Tables[0].Rows[0]["HUpDateDate"].ToString().Trim();
                omodel.HUpDater = rs.Tables[0].Rows[0]["HUpDater"].ToString().Trim();
                omodel.HBackDate = rs.Tables[0].Rows[0]["HBackDate"].ToString().Trim();
                omodel.HBacker = rs.Tables[0].Rows[0]["HBacker"].ToString().Trim();
                omodel.HCheckDate = rs.Tables[0].Rows[0]["HCheckDate"].ToString().Trim();
                omodel.HChecker = rs.Tables[0].Rows[0]["HChecker"].ToString().Trim();
                omodel.HCloseDate = rs.Tables[0].Rows[0]["HCloseDate"].ToString().Trim();
                omodel.HCloseMan = rs.Tables[0].Rows[0]["HCloseMan"].ToString().Trim();
                omodel.HDeleteDate = rs.Tables[0].Rows[0]["HDeleteDate"].ToString().Trim();
                omodel.HDeleteMan = rs.Tables[0].Rows[0]["HDeleteMan"].ToString().Trim();

                //子类属性
                omodel.HICMOInterID = ClsPub.isLong(rs.Tables[0].Rows[0]["HICMOInterID"]);
                omodel.HICMOBillNo = rs.Tables[0].Rows[0]["HICMOBillNo"].ToString().Trim();
                omodel.HDeptID = ClsPub.isLong(rs.Tables[0].Rows[0]["HDeptID"]);
                omodel.HDeptNumber = rs.Tables[0].Rows[0]["HDeptNumber"].ToString().Trim();
                omodel.HGroupID = ClsPub.isLong(rs.Tables[0].Rows[0]["HGroupID"]);
                omodel.HGroupNumber = rs.Tables[0].Rows[0]["HGroupNumber"].ToString().Trim();
                omodel.HMaterID = ClsPub.isLong(rs.Tables[0].Rows[0]["HMaterID"]);
                omodel.HMaterNumber = rs.Tables[0].Rows[0]["HMaterNumber"].ToString().Trim();
                omodel.HUnitID = ClsPub.isLong(rs.Tables[0].Rows[0]["HUnitID"]);
                omodel.HUnitNumber = rs.Tables[0].Rows[0]["HUnitNumber"].ToString().Trim();
                omodel.HPlanQty = ClsPub.isDoule(rs.Tables[0].Rows[0]["HPlanQty"]);
                omodel.HInStockQty = ClsPub.isDoule(rs.Tables[0].Rows[0]["HInStockQty"]);
                // Read through isSingle, while the plan and in-stock quantities above use isDoule.
                omodel.HSumTimes = ClsPub.isSingle(rs.Tables[0].Rows[0]["HSumTimes"]);
                omodel.HExplanation = rs.Tables[0].Rows[0]["HExplanation"].ToString().Trim();
                omodel.HInnerBillNo = rs.Tables[0].Rows[0]["HInnerBillNo"].ToString().Trim();

                //表身信息

                DataSet rsSub = oCn.RunProcReturn("Select * from Sc_ProcExchReportSub Where HInterID=" + lngBillKey.ToString(), "Sc_ProcExchReportSub");

                // Cleared only after the header row was found, so repeated calls never append to
                // the earlier bill's lines.
                DetailColl.Clear();

                // Zero line rows still counts as success and leaves DetailColl empty.
                for (int i = 0; i < rsSub.Tables[0].Rows.Count; i++)
                {
                    Model.ClsSc_ProcExchReportSub iomodel = new Model.ClsSc_ProcExchReportSub();

                    //基类属性
                    iomodel.HInterID = ClsPub.isLong(rsSub.Tables[0].Rows[i]["HInterID"]);
                    iomodel.HBillNo_bak = rsSub.Tables[0].Rows[i]["HBillNo_bak"].ToString().Trim();
                    iomodel.HEntryID = ClsPub.isLong(rsSub.Tables[0].Rows[i]["HEntryID"]);
                    iomodel.HSourceInterID = ClsPub.isLong(rsSub.Tables[0].Rows[i]["HSourceInterID"]);
                    iomodel.HSourceEntryID = ClsPub.isLong(rsSub.Tables[0].Rows[i]["HSourceEntryID"]);
                    iomodel.HSourceBillType = rsSub.Tables[0].Rows[i]["HSourceBillType"].ToString().Trim();
                    iomodel.HSourceBillNo = rsSub.Tables[0].Rows[i]["HSourceBillNo"].ToString().Trim();
                    iomodel.HRelationQty = ClsPub.isDoule(rsSub.Tables[0].Rows[i]["HRelationQty"]);
                    iomodel.HRelationMoney = ClsPub.isDoule(rsSub.Tables[0].Rows[i]["HRelationMoney"]);
                    iomodel.HCloseMan = ClsPub.isStrNull(rsSub.Tables[0].Rows[i]["HCloseMan"]);
                    // The close type is converted to a bool by ClsPub.isBool.
                    iomodel.HCloseType = ClsPub.isBool(rsSub.Tables[0].Rows[i]["HCloseType"]);
                    iomodel.HEntryCloseDate = ClsPub.isDate(rsSub.Tables[0].Rows[i]["HEntryCloseDate"]);
                    iomodel.HRemark = rsSub.Tables[0].Rows[i]["HRemark"].ToString().Trim();


                    //子类属性
                    iomodel.HProcID = ClsPub.isLong(rsSub.Tables[0].Rows[i]["HProcID"]);
                    iomodel.HProcNumber = rsSub.Tables[0].Rows[i]["HProcNumber"].ToString().Trim();
                    iomodel.HMaterID = ClsPub.isLong(rsSub.Tables[0].Rows[i]["HMaterID"]);
                    iomodel.HMaterNumber = rsSub.Tables[0].Rows[i]["HMaterNumber"].ToString().Trim();
                    iomodel.HEmpID = ClsPub.isLong(rsSub.Tables[0].Rows[i]["HEmpID"]);
                    iomodel.HEmpNumber = rsSub.Tables[0].Rows[i]["HEmpNumber"].ToString().Trim();
                    iomodel.HSourceID = ClsPub.isLong(rsSub.Tables[0].Rows[i]["HSourceID"]);
                    iomodel.HRelBeginDate = ClsPub.isDate(rsSub.Tables[0].Rows[i]["HRelBeginDate"]);
                    iomodel.HRelEndDate = ClsPub.isDate(rsSub.Tables[0].Rows[i]["HRelEndDate"]);
                    // Timing, bad and waste counts and most money fields use isSingle, while HQty,
                    // HCheckQty, HWeight and HPrice use isDoule; the model property types are set
                    // by which helper each column goes through.
                    iomodel.HTimes = ClsPub.isSingle(rsSub.Tables[0].Rows[i]["HTimes"]);
                    iomodel.HQty = ClsPub.isDoule(rsSub.Tables[0].Rows[i]["HQty"]);
                    iomodel.HCheckQty = ClsPub.isDoule(rsSub.Tables[0].Rows[i]["HCheckQty"]);
                    iomodel.HBadCount = ClsPub.isSingle(rsSub.Tables[0].Rows[i]["HBadCount"]);
                    iomodel.HWasterQty = ClsPub.isSingle(rsSub.Tables[0].Rows[i]["HWasterQty"]);
                    iomodel.HWasterQty2 = ClsPub.isSingle(rsSub.Tables[0].Rows[i]["HWasterQty2"]);
                    iomodel.HWeight = ClsPub.isDoule(rsSub.Tables[0].Rows[i]["HWeight"]);
                    iomodel.HPrice = ClsPub.isDoule(rsSub.Tables[0].Rows[i]["HPrice"]);
                    iomodel.HMoney = ClsPub.isSingle(rsSub.Tables[0].Rows[i]["HMoney"]);
                    // The column and property name are used as spelled here.
                    iomodel.HBadPrirce = ClsPub.isSingle(rsSub.Tables[0].Rows[i]["HBadPrirce"]);
                    iomodel.HBadMoney = ClsPub.isSingle(rsSub.Tables[0].Rows[i]["HBadMoney"]);
                    iomodel.HWasterPrice = ClsPub.isSingle(rsSub.Tables[0].Rows[i]["HWasterPrice"]);
                    iomodel.HWasterMoney = ClsPub.isSingle(rsSub.Tables[0].Rows[i]["HWasterMoney"]);
                    iomodel.HQualityRate = ClsPub.isSingle(rsSub.Tables[0].Rows[i]["HQualityRate"]);
                    iomodel.HSecUnitQty1 = ClsPub.isDoule(rsSub.Tables[0].Rows[i]["HSecUnitQty1"]);
                    iomodel.HSecUnitRate1 = ClsPub.isSingle(rsSub.Tables[0].Rows[i]["HSecUnitRate1"]);
                    iomodel.HSecUnitQty2 = ClsPub.isDoule(rsSub.Tables[0].Rows[i]["HSecUnitQty2"]);
                    iomodel.HSecUnitRate2 = ClsPub.isSingle(rsSub.Tables[0].Rows[i]["HSecUnitRate2"]);
                    iomodel.HUsingQty = ClsPub.isSingle(rsSub.Tables[0].Rows[i]["HUsingQty"]);
                    iomodel.HSelfBadCount = ClsPub.isSingle(rsSub.Tables[0].Rows[i]["HSelfBadCount"]);
                    iomodel.HPreBadCount = ClsPub.isSingle(rsSub.Tables[0].Rows[i]["HPreBadCount"]);
                    iomodel.HPayMentQty = ClsPub.isSingle(rsSub.Tables[0].Rows[i]["HPayMentQty"]);
                    iomodel.HOtherDeduct = ClsPub.isSingle(rsSub.Tables[0].Rows[i]["HOtherDeduct"]);
                    iomodel.HRelPay = ClsPub.isSingle(rsSub.Tables[0].Rows[i]["HRelPay"]);
                    // The five HOtherItem columns are copied as trimmed text with no conversion.
                    iomodel.HOtherItem1 = rsSub.Tables[0].Rows[i]["HOtherItem1"].ToString().Trim();
                    iomodel.HOtherItem2 = rsSub.Tables[0].Rows[i]["HOtherItem2"].ToString().Trim();
                    iomodel.HOtherItem3 = rsSub.Tables[0].Rows[i]["HOtherItem3"].ToString().Trim();
                    iomodel.HOtherItem4 = rsSub.Tables[0].Rows[i]["HOtherItem4"].ToString().Trim();
                    iomodel.HOtherItem5 = rsSub.Tables[0].Rows[i]["HOtherItem5"].ToString().Trim();
                    iomodel.HPackType = rsSub.Tables[0].Rows[i]["HPackType"].ToString().Trim();
                    iomodel.HCheckEmpID = ClsPub.isLong(rsSub.Tables[0].Rows[i]["HCheckEmpID"]);
                    // Each line can point at its process plan line by inter ID, entry ID and bill
                    // number.
                    iomodel.HProcPlanInterID = ClsPub.isLong(rsSub.Tables[0].Rows[i]["HProcPlanInterID"]);
                    iomodel.HProcPlanEntryID = ClsPub.isLong(rsSub.Tables[0].Rows[i]["HProcPlanEntryID"]);
                    iomodel.HProcPlanBillNo = rsSub.Tables[0].Rows[i]["HProcPlanBillNo"].ToString().Trim();
                    // Each line carries its own production order ID and number, separate from the
                    // header's HICMOInterID.
                    iomodel.HICMOInterID = ClsPub.isLong(rsSub.Tables[0].Rows[i]["HICMOInterID"]);
                    iomodel.HICMOBillNo = rsSub.Tables[0].Rows[i]["HICMOBillNo"].ToString().Trim();
                    iomodel.HWWOrderInterID = ClsPub.isLong(rsSub.Tables[0].Rows[i]["HWWOrderInterID"]);
                    iomodel.HWWOrderEntryID = ClsPub.isLong(rsSub.Tables[0].Rows[i]["HWWOrderEntryID"]);
                    iomodel.HWWOrderBillNo = rsSub.Tables[0].Rows[i]["HWWOrderBillNo"].ToString().Trim();
                    iomodel.HSeOrderInterID = ClsPub.isLong(rsSub.Tables[0].Rows[i]["HSeOrderInterID"]);
                    iomodel.HSeOrderEntryID = ClsPub.isLong(rsSub.Tables[0].Rows[i]["HSeOrderEntryID"]);
                    iomodel.HSeOrderBillNo = rsSub.Tables[0].Rows[i]["HSeOrderBillNo"].ToString().Trim();
                    // Links the line back to a process transfer card line by inter ID, entry ID
                    // and bill number.
                    iomodel.HProcExchInterID = ClsPub.isLong(rsSub.Tables[0].Rows[i]["HProcExchInterID"]);
                    iomodel.HProcExchEntryID = ClsPub.isLong(rsSub.Tables[0].Rows[i]["HProcExchEntryID"]);
                    iomodel.HProcExchBillNo = rsSub.Tables[0].Rows[i]["HProcExchBillNo"].ToString().Trim();

                    DetailColl.Add(iomodel);
                }


                // Reached only after the header and all lines were copied without error.
                sReturn = "显示单据成功！";
                return true;
            }
            catch (Exception err)
            {
                sReturn = err.Message;
                // Sets sReturn and rethrows, so callers see an exception rather than a false
                // return, and DetailColl may hold only part of the lines.
                throw err;
            }
        }
    }
}
