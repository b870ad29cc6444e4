/*
 * Loads one customs-clearance invoice (清关发票) by its internal key into a header model and a list of
 * detail rows. The constructor sets the table keys, report title and bill type codes that the base
 * bill class works with. ShowBill reads the header row from Xs_ClearCustInvoiceBillMain into
 * omodel, then reads every Xs_ClearCustInvoiceBillSub row with the same HInterID and rebuilds
 * DetailColl from them. omodel and DetailColl are public and are refilled on each successful load,
 * so callers should read them only after ShowBill returns true.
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
    //清关发票维护
    public class ClsXs_ClearCustInvoiceBill : ClsXt_BaseBill
    {

        //当前单据主表
        public ClsXs_ClearCustInvoiceBillMain omodel = new ClsXs_ClearCustInvoiceBillMain();

        //当前单据子表
        public List<ClsXs_ClearCustInvoiceBillSub> DetailColl = new List<ClsXs_ClearCustInvoiceBillSub>();
        /// <summary>
        /// Sets the bill's identity for the base class. MvarItemKey and MvarItemKeySub name the
        /// header and detail tables that ShowBill queries, the other detail keys are left empty,
        /// and BillType and HBillSubType carry the same code.
        /// </summary>
        public ClsXs_ClearCustInvoiceBill()
        {
            MvarItemKeySub = "Xs_ClearCustInvoiceBillSub";
            MvarItemKeySub2 = "";
            MvarItemKeySub3 = "";
            MvarItemKeySub4 = "";
            MvarItemKey = "Xs_ClearCustInvoiceBillMain";
            MvarReportTitle = "清关发票";
            BillType = "1473";
            HBillSubType = "1473";
        }

        ~ClsXs_ClearCustInvoiceBill()
        {
            DetailColl = null;
        }


        /// <summary>
        /// 读取单据
        /// </summary>
        /// <param name="lngBillKey">单据内码</param>
        public override bool ShowBill(long lngBillKey, ref string sReturn)
        {
            DataSet rsDBTemp = new DataSet();
            DataSet rsDBTemp2 = new DataSet();
            // Any exception, whether from a query, a missing column or a conversion, puts its
            // message in sReturn and is then rethrown, so callers get the message and the
            // exception rather than a false return.
            try
            {
                // Reads go through the Local database connection oCn, not the K3 connection.
                rsDBTemp = oCn.RunProcReturn("Select * from Xs_ClearCustInvoiceBillMain Where HInterID=" + lngBillKey.ToString(), "Xs_ClearCustInvoiceBillMain");
                // The key is a long, so concatenating it puts a plain number into the SQL. A
                // missing header row returns false before anything is assigned, so omodel and
                // DetailColl keep whatever an earlier load left in them.
                if (rsDBTemp.Tables[0].Rows.Count == 0)
                {
                    sReturn = "单据未找到！";
                    return false;
                }

                //显示单据主表内容
                omodel.HYear = ClsPub.isLong(rsDBTemp.Tables[0].Rows[0]["HYear"]);
                // Only the first returned row is read; if more than one header row shared the key,
                // the rest would be ignored.
                omodel.HPeriod = ClsPub.isLong(rsDBTemp.Tables[0].Rows[0]["HPeriod"]);
                omodel.HBillType = ClsPub.isStrNull(rsDBTemp.Tables[0].Rows[0]["HBillType"]);
                omodel.HBillSubType = ClsPub.isStrNull(rsDBTemp.Tables[0].Rows[0]["HBillSubType"]);
                omodel.HInterID = ClsPub.isLong(rsDBTemp.Tables[0].Rows[0]["HInterID"]);
                omodel.HDate = ClsPub.isDate(rsDBTemp.Tables[0].Rows[0]["HDate"]);
                // Fields read with ToString().Trim() become an empty string when the column is
                // NULL, because DBNull converts to an empty string; the other fields go through
                // the ClsPub converters instead.
                omodel.HBillNo = rsDBTemp.Tables[0].Rows[0]["HBillNo"].ToString().Trim();
                omodel.HBillStatus = ClsPub.isInt(rsDBTemp.Tables[0].Rows[0]["HBillStatus"]);
                omodel.HCheckItemNowID = ClsPub.isLong(rsDBTemp.Tables[0].Rows[0]["HCheckItemNowID"]);
                omodel.HCheckItemNextID = ClsPub.isLong(rsDBTemp.Tables[0].Rows[0]["HCheckItemNextID"]);
                omodel.HCheckFlowID = ClsPub.isLong(rsDBTemp.Tables[0].Rows[0]["HCheckFlowID"]);
                omodel.HRemark = rsDBTemp.Tables[0].Rows[0]["HRemark"].ToString().Trim();
                // The back, check, make, update, close and delete dates are kept as text here,
                // unlike HDate, which goes through ClsPub.isDate.
                omodel.HBackDate = rsDBTemp.Tables[0].Rows[0]["HBackDate"].ToString().Trim();
                omodel.HBacker = rsDBTemp.Tables[0].Rows[0]["HBacker"].ToString().Trim();
                omodel.HCheckDate = rsDBTemp.Tables[0].Rows[0]["HCheckDate"].ToString().Trim();
                omodel.HChecker = rsDBTemp.Tables[0].Rows[0]["HChecker"].ToString().Trim();
                omodel.HMaker = rsDBTemp.Tables[0].Rows[0]["HMaker"].ToString().Trim();
                omodel.HMakeDate = rsDBTemp.Tables[0].Rows[0]["HMakeDate"].ToString().Trim();
                omodel.HUpDateDate = rsDBTemp.Tables[0].Rows[0]["HUpDateDate"].ToString().Trim();
                omodel.HUpDater = rsDBTemp.Tables[0].Rows[0]["HUpDater"].ToString().Trim();
                omodel.HCloseDate = rsDBTemp.Tables[0].Rows[0]["HCloseDate"].ToString().Trim();
                omodel.HCloseMan = rsDBTemp.Tables[0].Rows[0]["HCloseMan"].ToString().Trim();
                omodel.HCloseType = ClsPub.isBool(rsDBTemp.Tables[0].Rows[0]["HCloseType"]);
                omodel.HDeleteDate = rsDBTemp.Tables[0].Rows[0]["HDeleteDate"].ToString().Trim();
                omodel.HDeleteMan = rsDBTemp.Tables[0].Rows[0]["HDeleteMan"].ToString().Trim();

                //主表
                omodel.HTO = ClsPub.isStrNull(rsDBTemp.Tables[0].Rows[0]["HTO"]);
                omodel.HCommercialInvoiceNo = ClsPub.isStrNull(rsDBTemp.Tables[0].Rows[0]["HCommercialInvoiceNo"]);
                // HDate2 is the only value among the invoice-specific header fields that is
                // converted as a date. The rest, including HETD, HDateOfIssue, HTotal,
                // HGrossWeight and HMeasurement, are stored as strings.
                omodel.HDate2 = ClsPub.isDate(rsDBTemp.Tables[0].Rows[0]["HDate2"]);
                omodel.HPortOfLoad = ClsPub.isStrNull(rsDBTemp.Tables[0].Rows[0]["HPortOfLoad"]);
                omodel.HPortOfDischarge = ClsPub.isStrNull(rsDBTemp.Tables[0].Rows[0]["HPortOfDischarge"]);
                omodel.HETD = ClsPub.isStrNull(rsDBTemp.Tables[0].Rows[0]["HETD"]);
                omodel.HLCNo = ClsPub.isStrNull(rsDBTemp.Tables[0].Rows[0]["HLCNo"]);
                omodel.HDateOfIssue = ClsPub.isStrNull(rsDBTemp.Tables[0].Rows[0]["HDateOfIssue"]);
                omodel.HFOBPort = ClsPub.isStrNull(rsDBTemp.Tables[0].Rows[0]["HFOBPort"]);
                omodel.HVesselName = ClsPub.isStrNull(rsDBTemp.Tables[0].Rows[0]["HVesselName"]);
                omodel.HContainerNo = ClsPub.isStrNull(rsDBTemp.Tables[0].Rows[0]["HContainerNo"]);
                omodel.HBLNo = ClsPub.isStrNull(rsDBTemp.Tables[0].Rows[0]["HBLNo"]);
                omodel.HTotal = ClsPub.isStrNull(rsDBTemp.Tables[0].Rows[0]["HTotal"]);
                omodel.HContainer = ClsPub.isStrNull(rsDBTemp.Tables[0].Rows[0]["HContainer"]);
                omodel.HGrossWeight = ClsPub.isStrNull(rsDBTemp.Tables[0].Rows[0]["HGrossWeight"]);
                omodel.HMeasurement = ClsPub.isStrNull(rsDBTemp.Tables[0].Rows[0]["HMeasurement"]);
                omodel.HShipMark = ClsPub.isStrNull(rsDBTemp.Tables[0].Rows[0]["HShipMark"]);

                // The detail query uses the same key, so an invoice with no detail rows still
                // loads successfully, with an empty DetailColl.
                rsDBTemp2 = oCn.RunProcReturn("Select * from Xs_ClearCustInvoiceBillSub Where HInterID=" + lngBillKey.ToString(), "Xs_ClearCustInvoiceBillSub");

                //显示单据子表内容
                DetailColl.Clear();
                // Clearing first and then adding one object per row leaves DetailColl in the order
                // the rows come back; the query has no ORDER BY, so that order is whatever the
                // database returns.
                for (int i = 0; i < rsDBTemp2.Tables[0].Rows.Count; i++)
                {
                    ClsXs_ClearCustInvoiceBillSub Cls = new ClsXs_ClearCustInvoiceBillSub();
                    Cls.HInterID = ClsPub.isLong(rsDBTemp2.Tables[0].Rows[i]["HInterID"]);
                    Cls.HBillNo_bak = ClsPub.isStrNull(rsDBTemp2.Tables[0].Rows[i]["HBillNo_bak"]);
                    Cls.HEntryID = ClsPub.isLong(rsDBTemp2.Tables[0].Rows[i]["HEntryID"]);
                    // The source keys, source bill type and number, and the relation quantity and
                    // money are copied as stored; this load does not read the source bill itself.
                    Cls.HSourceInterID = ClsPub.isLong(rsDBTemp2.Tables[0].Rows[i]["HSourceInterID"]);
                    Cls.HSourceEntryID = ClsPub.isLong(rsDBTemp2.Tables[0].Rows[i]["HSourceEntryID"]);
                    Cls.HSourceBillType = rsDBTemp2.Tables[0].Rows[i]["HSourceBillType"].ToString().Trim();
                    Cls.HSourceBillNo = rsDBTemp2.Tables[0].Rows[i]["HSourceBillNo"].ToString().Trim();
                    Cls.HRelationQty = ClsPub.isDoule(rsDBTemp2.Tables[0].Rows[i]["HRelationQty"]);
                    Cls.HRelationMoney = ClsPub.isDoule(rsDBTemp2.Tables[0].Rows[i]["HRelationMoney"]);
                    Cls.HCloseMan = ClsPub.isStrNull(rsDBTemp2.Tables[0].Rows[i]["HCloseMan"]);
                    Cls.HCloseType = ClsPub.isBool(rsDBTemp2.Tables[0].Rows[i]["HCloseType"]);
                    Cls.HEntryCloseDate = ClsPub.isDate(rsDBTemp2.Tables[0].Rows[i]["HEntryCloseDate"]);
                    Cls.HRemark = rsDBTemp2.Tables[0].Rows[i]["HRemark"].ToString().Trim();
                    //子表
                    Cls.HMaterID = ClsPub.isLong(rsDBTemp2.Tables[0].Rows[i]["HMaterID"]);
                    Cls.HUnitID = ClsPub.isLong(rsDBTemp2.Tables[0].Rows[i]["HUnitID"]);
                    Cls.HSPEC = ClsPub.isStrNull(rsDBTemp2.Tables[0].Rows[i]["HSPEC"]);
                    Cls.HDescription = ClsPub.isStrNull(rsDBTemp2.Tables[0].Rows[i]["HDescription"]);
                    // Weights, price and money are converted with ClsPub.isDoule, and HMoney is
                    // taken as stored, not recomputed from HPrice.
                    Cls.HNetWeight = ClsPub.isDoule(rsDBTemp2.Tables[0].Rows[i]["HNetWeight"]);
                    Cls.HGrossWeight = ClsPub.isDoule(rsDBTemp2.Tables[0].Rows[i]["HGrossWeight"]);
                    Cls.HPrice = ClsPub.isDoule(rsDBTemp2.Tables[0].Rows[i]["HPrice"]);
                    Cls.HMoney = ClsPub.isDoule(rsDBTemp2.Tables[0].Rows[i]["HMoney"]);

                    DetailColl.Add(Cls);
                }
                // sReturn gets the success text only after every detail row has been added.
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
