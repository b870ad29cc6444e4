/*
 * Reads and writes a purchase order in the K3 tables POOrder (header) and POOrderEntry (lines),
 * using omodel for the header and DetailColl for the lines as the shared state. ShowBill loads
 * both from the database, while AddBill and ModifyBill write both back inside one transaction on
 * oK3Cn, so callers must fill omodel and DetailColl before calling them. DeleteBill removes lines
 * and then the header in one transaction. IsExistBillNo checks bill number uniqueness within
 * BillType. WebAccept and WebRefuse only pass a key and type to stored procedures on oCn.
 */
using System;
using System.Data;
using Pub_Class;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Collections.Generic;
using Model;
using DBUtility;

namespace DAL
{
    //采购订单
    public class ClsCg_POOrderBill_K3 : ClsXt_BaseBill
    {
        /// <summary>
        /// Header model: ShowBill fills it, AddBill and ModifyBill read from it, and AddBill also
        /// stores the newly allocated FInterID into HInterID.
        /// </summary>
        public ClsCg_POOrderBillMain_K3 omodel = new ClsCg_POOrderBillMain_K3();
        /// <summary>
        /// One item per POOrderEntry row; ShowBill clears and refills it, the insert methods write
        /// one row per item in list order, and an empty list leaves a header with no lines.
        /// </summary>
        public List<ClsCg_POOrderBillSub_K3> DetailColl = new List<ClsCg_POOrderBillSub_K3>();
        public ClsCg_POOrderBill_K3()
        {
            // BillType "71" is both the FTranType filter in IsExistBillNo and the FTranType value
            // inserted into POOrder.
            MvarItemKeyForWeb = "h_v_K3_POOrderBillMain_ForWeb";
            MvarItemKeySubForWeb = "h_v_K3_POOrderBillSub_ForWeb";
            MvarItemKeySub = "POOrderEntry";
            MvarItemKeySub2 = "";
            MvarItemKeySub3 = "";
            MvarItemKeySub4 = "";
            MvarItemKey = "POOrder";
            MvarReportTitle = "采购订单";
            BillType = "71";
        }
        /// <summary>
        /// The finalizer only drops the reference to the line list.
        /// </summary>
        ~ClsCg_POOrderBill_K3()
        {
            DetailColl = null;
        }

        /// <summary>
        /// Doubles single quotes so the value can sit inside a quoted SQL literal, e.g. a'b becomes
        /// a''b; null becomes an empty string.
        /// </summary>
        private static string SqlText(string sValue)
        {
            return sValue == null ? "" : sValue.Replace("'", "''");
        }

        // K3
        #region
        public bool IsExistBillNo(ref string sReturn, string sBillNo, ClsPub.Enum_BillStatus oBillStatus, long lngBillKey)
        {
            // Add mode matches any row with the same FTranType and FBillNo; other modes exclude
            // the bill itself with FInterID<>lngBillKey. A failed query also returns false, with
            // the error text in sReturn, so false alone does not prove the number is free.
            try
            {
                string strSql = "";
                if (oBillStatus == ClsPub.Enum_BillStatus.BillStatus_AddNew)
                {
                    strSql = "Select FInterID from POOrder where FTranType='" + BillType + "' and FBillNo ='" + SqlText(sBillNo) + "'";
                }
                else
                {
                    strSql = "Select FInterID from POOrder where FTranType='" + BillType + "' and FBillNo ='" + SqlText(sBillNo) + "' and FInterID<>" + lngBillKey.ToString();
                }
                DataSet ds = oK3Cn.RunProcReturn(strSql, "POOrder");
                if (ds.Tables[0].Rows.Count > 0)
                {
                    sReturn = "单号重复";
                    return true;
                }
                sReturn = "单号未重复";
                return false;
            }
            catch (Exception E)
            {
                sReturn = E.Message;
                return false;
            }
        }

        /// <summary>
        /// Runs without its own transaction; DeleteBill and ModifyBill supply one.
        /// </summary>
        public void DeleteBillSub(long lngBillKey)
        {
            oK3Cn.RunProc("Delete From POOrderEntry where FInterID=" + lngBillKey.ToString());
        }

        public void DeleteBillMain(long lngBillKey)
        {
            oK3Cn.RunProc("Delete From POOrder where FInterID=" + lngBillKey.ToString());
        }

        /// <summary>
        /// Lines are deleted before the header inside one transaction, and any exception rolls both
        /// back and returns false with the message in sReturn.
        /// </summary>
        public bool DeleteBill(long lngBillKey, ref string sReturn)
        {
            try
            {
                oK3Cn.BeginTran();
                DeleteBillSub(lngBillKey);
                DeleteBillMain(lngBillKey);
                sReturn = "删除单据成功！";
                oK3Cn.Commit();
                return true;
            }
            catch (Exception E)
            {
                sReturn = E.Message;
                oK3Cn.RollBack();
                return false;
            }
        }

        /// <summary>
        /// Replaces the stored bill instead of updating it: the header and lines for lngBillKey are
        /// deleted and then re-inserted from omodel and DetailColl under the same FInterID, all in
        /// one transaction. On failure it sets sReturn, rolls back and rethrows.
        /// </summary>
        public override bool ModifyBill(long lngBillKey, ref string sReturn)
        {
            try
            {
                oK3Cn.BeginTran();
                DeleteBillMain(lngBillKey);
                DeleteBillSub(lngBillKey);
                #region 主表
                string strSql;
                // Unlike AddBill, FExplanation comes from omodel.HExplanation, FSettleDate comes
                // from ClsPub.GetServerDate(-1) and FSysStatus is 0; the other literal column
                // values are the same fixed values. Dates are written with ToShortDateString, so
                // their text follows the current culture.
                strSql = "Insert Into POOrder (FInterID,FBillNo,FBrNo,FTranType,FCancellation,FStatus,FSupplyID,Fdate,FCurrencyID,FCheckDate,FMangerID,FDeptID,FEmpID,FBillerID,FExchangeRate,FPOStyle,FRelateBrID,FMultiCheckDate1,FMultiCheckDate2,FMultiCheckDate3,FMultiCheckDate4,FMultiCheckDate5,FMultiCheckDate6,FSelTranType,FBrID,FExplanation,FSettleID,FSettleDate,FAreaPS,FPOOrdBillNo,FManageType,FSysStatus,FValidaterName,FConsignee,FVersionNo,FChangeDate,FChangeUser,FChangeCauses,FChangeMark,FPrintCount)  values(" + lngBillKey.ToString() + ",'" + SqlText(omodel.HBillNo) + "','0'," + BillType + ",0,0," + omodel.HCusID + ",'" + omodel.HDate.ToShortDateString() + "'," + omodel.HCurID + @",null," + omodel.HMangerID + "," + omodel.HDeptID + "," + omodel.HEmpID + ",16394," + omodel.HExRate + @",252,0,null,null,null,null,null,null,70,0,'" + SqlText(omodel.HExplanation) + "',0,'" + ClsPub.GetServerDate(-1) + "',20302,'',0,0,'',0,'000',Null,0,'','',0) ";
                oK3Cn.RunProc(strSql);

                // HEntryID is written as given and not renumbered, and HQty goes into both FQty
                // and Fauxqty.
                foreach (ClsCg_POOrderBillSub_K3 oclssub in DetailColl)
                {
                    strSql = "Insert into POOrderEntry  (FInterID,FEntryID,FBrNo,FMapNumber,FMapName,FItemID,FAuxPropID,FQty,FUnitID,Fauxqty,FSecCoefficient,FSecQty,Fauxprice,FAuxTaxPrice,Famount,FTaxRate,FAuxPriceDiscount,FDescount,FCess,FTaxAmount,FAllAmount,Fdate,Fnote,FSourceBillNo,FSourceTranType,FSourceInterId,FSourceEntryID,FContractBillNo,FContractInterID,FContractEntryID,FAuxQtyInvoice,FSecInvoiceQty,FQtyInvoice,FMrpLockFlag,FReceiveAmountFor_Commit,FPlanMode,FMTONo) values(" + lngBillKey.ToString() + "," + oclssub.HEntryID.ToString() + ",'0','','',"
                              + oclssub.HMaterID.ToString() + ",0," + oclssub.HQty.ToString() + ","
                              + oclssub.HUnitID.ToString() + "," + oclssub.HQty.ToString() + @",0,0,"
                              + oclssub.HPrice.ToString() + "," + oclssub.HTaxPrice.ToString() + "," + oclssub.HMoney.ToString() + ","
                              + oclssub.HTaxRate.ToString() + @",0,0,17," + oclssub.HTaxMoney.ToString() + "," + oclssub.HlineTotal.ToString() + ",'" + oclssub.HDate.ToShortDateString()
                              + "','" + SqlText(oclssub.HRemark) + "','" + SqlText(oclssub.HSourceBillNo) + "','" + SqlText(oclssub.HSourceBillType) + "'," + oclssub.HSourceInterID.ToString() + "," + oclssub.HSourceEntryID.ToString() + ",'',0,0,0,0,0,0,0,14036,'') ";
                    oK3Cn.RunProc(strSql);
                }
                #endregion
                sReturn = "修改单据成功！";
                oK3Cn.Commit();
                return true;
            }
            catch (Exception E)
            {
                sReturn = E.Message;
                oK3Cn.RollBack();
                throw E;
            }
        }

        /// <summary>
        /// Allocates a new FInterID with GetICMaxNum before the transaction begins and keeps it in
        /// omodel.HInterID. Inside the transaction it inserts the header, inserts each line, runs
        /// the relate-data procedure and closes the matching request line for each line, then runs
        /// the final update procedure once. Any error rolls back, sets sReturn and rethrows.
        /// </summary>
        public override bool AddBill(ref string sReturn)
        {
            try
            {
                //单据内码
                DataSet BillKey = oK3Cn.RunProcReturn("declare @InterID int set @InterID=0 exec GetICMaxNum 'POOrder', @InterID output, 1, 16394 select ltrim(@InterID)", "GetICMaxNum");
                omodel.HInterID = ClsPub.isLong(BillKey.Tables[0].Rows[0][0]);
                oK3Cn.BeginTran();
                #region 主表
                string strSql;
                // New bills get the fixed explanation text, a settle date equal to the bill date,
                // and FSysStatus 2, unlike ModifyBill.
                strSql = "Insert Into POOrder (FInterID,FBillNo,FBrNo,FTranType,FCancellation,FStatus,FSupplyID,Fdate,FCurrencyID,FCheckDate,FMangerID,FDeptID,FEmpID,FBillerID,FExchangeRate,FPOStyle,FRelateBrID,FMultiCheckDate1,FMultiCheckDate2,FMultiCheckDate3,FMultiCheckDate4,FMultiCheckDate5,FMultiCheckDate6,FSelTranType,FBrID,FExplanation,FSettleID,FSettleDate,FAreaPS,FPOOrdBillNo,FManageType,FSysStatus,FValidaterName,FConsignee,FVersionNo,FChangeDate,FChangeUser,FChangeCauses,FChangeMark,FPrintCount)  values(" + omodel.HInterID.ToString() + ",'" + SqlText(omodel.HBillNo) + "','0'," + BillType + ",0,0," + omodel.HCusID + ",'" + omodel.HDate.ToShortDateString() + "'," + omodel.HCurID + @",null," + omodel.HMangerID + "," + omodel.HDeptID + "," + omodel.HEmpID + ",16394," + omodel.HExRate + @",252,0,null,null,null,null,null,null,70,0,'自动导入',0,'" + omodel.HDate.ToShortDateString() + "',20302,'',0,2,'',0,'000',Null,0,'','',0) ";
                oK3Cn.RunProc(strSql);

                foreach (ClsCg_POOrderBillSub_K3 oclssub in DetailColl)
                {
                    strSql = "Insert into POOrderEntry  (FInterID,FEntryID,FBrNo,FMapNumber,FMapName,FItemID,FAuxPropID,FQty,FUnitID,Fauxqty,FSecCoefficient,FSecQty,Fauxprice,FAuxTaxPrice,Famount,FTaxRate,FAuxPriceDiscount,FDescount,FCess,FTaxAmount,FAllAmount,Fdate,Fnote,FSourceBillNo,FSourceTranType,FSourceInterId,FSourceEntryID,FContractBillNo,FContractInterID,FContractEntryID,FAuxQtyInvoice,FSecInvoiceQty,FQtyInvoice,FMrpLockFlag,FReceiveAmountFor_Commit,FPlanMode,FMTONo) values(" + omodel.HInterID.ToString() + "," + oclssub.HEntryID.ToString() + ",'0','','',"
                              + oclssub.HMaterID.ToString() + ",0," + oclssub.HQty.ToString() + ","
                              + oclssub.HUnitID.ToString() + "," + oclssub.HQty.ToString() + @",0,0,"
                              + oclssub.HPrice.ToString() + "," + oclssub.HTaxPrice.ToString() + "," + oclssub.HMoney.ToString() + ","
                              + oclssub.HTaxRate.ToString() + @",0,0,17," + oclssub.HTaxMoney.ToString() + "," + oclssub.HlineTotal.ToString() + ",'" + oclssub.HDate.ToShortDateString()
                              + "','" + SqlText(oclssub.HRemark) + "','" + SqlText(oclssub.HSourceBillNo) + "','" + SqlText(oclssub.HSourceBillType) + "'," + oclssub.HSourceInterID.ToString() + "," + oclssub.HSourceEntryID.ToString() + ",'',0,0,0,0,0,0,0,14036,'') ";
                    oK3Cn.RunProc(strSql);

                    // Runs once per line with the same bill-level arguments, so a bill with N
                    // lines calls it N times and an empty DetailColl never calls it.
                    strSql = "EXEC p_UpdateBillRelateData " + BillType + "," + omodel.HInterID.ToString() + ",'POOrder','POOrderEntry'";
                    oK3Cn.RunProc(strSql);

                    //更新请购单
                    oK3Cn.RunProc("update porequestentry set fcommitqty=Fqty,fauxcommitqty=Fauxqty,FMRPClosed=1 where FMRPClosed<>1 and Fitemid=" + oclssub.HMaterID + " and FInterID=" + oclssub.HSourceInterID + " and FEntryID=" + oclssub.HSourceEntryID);
                }
                // Runs once for the whole bill after every line is written, still inside the same
                // transaction.
                oK3Cn.RunProc("EXEC h_p_Cg_POOrderToUpdate_K3 " + omodel.HInterID.ToString());
                #endregion
                sReturn = "新增单据成功！";
                oK3Cn.Commit();
                return true;
            }
            catch (Exception E)
            {
                sReturn = E.Message;
                oK3Cn.RollBack();
                throw E;
            }
        }

        /// <summary>
        /// Uses oCn rather than oK3Cn and opens no transaction; success clears sReturn, and failure
        /// stores the message and rethrows.
        /// </summary>
        public void WebAccept(long lngBillKey, long HBillType, ref string sReturn)
        {
            try
            {
                oCn.RunProc(@" exec h_p_Web_WebAccept " + lngBillKey + "," + HBillType);
                sReturn = "";
            }
            catch (Exception E)
            {
                sReturn = E.Message;
                throw E;
            }
        }

        /// <summary>
        /// Same pattern as WebAccept, calling the refuse procedure instead.
        /// </summary>
        public void WebRefuse(long lngBillKey, long HBillType, ref string sReturn)
        {
            try
            {
                oCn.RunProc(@" exec h_p_Web_WebRefuse " + lngBillKey + "," + HBillType);
                sReturn = "";
            }
            catch (Exception E)
            {
                sReturn = E.Message;
                throw E;
            }
        }

        /// <summary>
        /// A missing header returns false and leaves both omodel and DetailColl untouched;
        /// otherwise the header fields are copied into omodel and DetailColl is rebuilt from
        /// POOrderEntry. Exceptions set sReturn and are rethrown.
        /// </summary>
        public override bool ShowBill(long lngBillKey, ref string sReturn)
        {
            try
            {
                DataSet BillData = oK3Cn.RunProcReturn("Select * from POOrder Where FInterID=" + lngBillKey.ToString(), "POOrder");
                if (BillData.Tables[0].Rows.Count <= 0)
                {
                    sReturn = "单据未找到！";
                    return false;
                }
                omodel.HInterID = ClsPub.isLong(BillData.Tables[0].Rows[0]["FInterID"]);
                omodel.HBillNo = BillData.Tables[0].Rows[0]["FBillNo"].ToString().Trim();
                // Parses the column's string form, so a null Fdate becomes an empty string,
                // Convert.ToDateTime throws FormatException, and the catch block rethrows it.
                omodel.HDate = System.Convert.ToDateTime(BillData.Tables[0].Rows[0]["Fdate"].ToString().Trim());
                omodel.HExplanation = BillData.Tables[0].Rows[0]["FExplanation"].ToString().Trim();
                omodel.HCusID = ClsPub.isLong(BillData.Tables[0].Rows[0]["FSupplyID"]);
                omodel.HCurID = ClsPub.isLong(BillData.Tables[0].Rows[0]["FCurrencyID"]);
                omodel.HDeptID = ClsPub.isLong(BillData.Tables[0].Rows[0]["FDeptID"]);
                omodel.HEmpID = ClsPub.isLong(BillData.Tables[0].Rows[0]["FEmpID"]);
                omodel.HMangerID = ClsPub.isLong(BillData.Tables[0].Rows[0]["FMangerID"]);
                omodel.HSSID = ClsPub.isLong(BillData.Tables[0].Rows[0]["FSettleID"]);
                omodel.HExRate = ClsPub.isDoule(BillData.Tables[0].Rows[0]["FExchangeRate"]);
                // FFetchAdd and FSettleID are read here, but neither insert method writes them
                // back; HMaker gets the raw FBillerID text and HMakeDate repeats Fdate as a
                // string.
                omodel.HAddress = BillData.Tables[0].Rows[0]["FFetchAdd"].ToString().Trim();
                omodel.HMaker = BillData.Tables[0].Rows[0]["FBillerID"].ToString().Trim();
                omodel.HMakeDate = BillData.Tables[0].Rows[0]["Fdate"].ToString().Trim();
                //明细表
                DataSet dsMoDetail = oK3Cn.RunProcReturn("Select * from POOrderEntry Where FInterID=" + lngBillKey.ToString(), "POOrderEntry");
                // Clearing first stops repeated calls from piling up lines from earlier loads.
                DetailColl.Clear();
                for (int i = 0; i <= dsMoDetail.Tables[0].Rows.Count - 1; i++)
                {
                    ClsCg_POOrderBillSub_K3 oSub = new ClsCg_POOrderBillSub_K3();
                    oSub.HInterID = ClsPub.isLong(dsMoDetail.Tables[0].Rows[i]["FInterID"].ToString());
                    oSub.HEntryID = ClsPub.isLong(dsMoDetail.Tables[0].Rows[i]["FEntryID"].ToString());
                    oSub.HMaterID = ClsPub.isLong(dsMoDetail.Tables[0].Rows[i]["FItemID"].ToString());
                    oSub.HUnitID = ClsPub.isLong(dsMoDetail.Tables[0].Rows[i]["FUnitID"].ToString());
                    // Quantity and prices come from the aux columns, matching the inserts, which
                    // write HQty into both FQty and Fauxqty.
                    oSub.HQty = ClsPub.isDoule(dsMoDetail.Tables[0].Rows[i]["Fauxqty"].ToString());
                    oSub.HPrice = ClsPub.isDoule(dsMoDetail.Tables[0].Rows[i]["Fauxprice"].ToString());
                    oSub.HTaxPrice = ClsPub.isDoule(dsMoDetail.Tables[0].Rows[i]["FAuxTaxPrice"].ToString());
                    oSub.HMoney = ClsPub.isDoule(dsMoDetail.Tables[0].Rows[i]["Famount"].ToString());
                    oSub.HTaxRate = ClsPub.isDoule(dsMoDetail.Tables[0].Rows[i]["FTaxRate"].ToString());
                    oSub.HTaxMoney = ClsPub.isDoule(dsMoDetail.Tables[0].Rows[i]["FTaxAmount"].ToString());
                    oSub.HlineTotal = ClsPub.isDoule(dsMoDetail.Tables[0].Rows[i]["FAllAmount"].ToString());
                    // A null FDate on a line throws in the same way as the header date.
                    oSub.HDate = System.Convert.ToDateTime(dsMoDetail.Tables[0].Rows[i]["FDate"].ToString().Trim());
                    oSub.HRemark = dsMoDetail.Tables[0].Rows[i]["Fnote"].ToString().Trim();
                    oSub.HSourceInterID = ClsPub.isLong(dsMoDetail.Tables[0].Rows[i]["FSourceInterID"].ToString());
                    oSub.HSourceEntryID = ClsPub.isLong(dsMoDetail.Tables[0].Rows[i]["FSourceEntryID"].ToString());
                    oSub.HSourceBillType = dsMoDetail.Tables[0].Rows[i]["FSourceTranType"].ToString().Trim();
                    oSub.HSourceBillNo = dsMoDetail.Tables[0].Rows[i]["FSourceBillNo"].ToString().Trim();
                    DetailColl.Add(oSub);
                }
                sReturn = "显示单据成功！";
                return true;
            }
            catch (Exception E)
            {
                sReturn = E.Message;
                throw E;
            }
        }
        #endregion
    }
}
