/*
 * Loads one bill by internal ID, which the constructor registers with bill type 7823. The header
 * row from OF_EmpTempRoomQuitBillMain goes into omodel, and every entry row from
 * OF_EmpTempRoomQuitBillSub goes into DetailColl. The constructor sets the table keys and bill
 * type used by the base bill class. ShowBill is the only data access here. Both of its queries use
 * the same HInterID, so header and entries are tied by that key.
 */
using System;
using System.Windows;
using System.Data;
using System.Collections.Generic;

using SQLHelper;
using DBUtility;
using Pub_Class;
using Model;

namespace DAL
{
    public class ClsOF_EmpTempRoomQuitBill : ClsXt_BaseBill
    {
        /// <summary>
        /// ShowBill reuses this instance and overwrites its fields one by one. A model field that
        /// ShowBill does not assign keeps its value from a previously shown bill.
        /// </summary>
        public ClsOF_EmpTempRoomQuitBillMain omodel = new ClsOF_EmpTempRoomQuitBillMain();
        /// <summary>
        /// ShowBill clears and refills this list. The entry query has no ORDER BY, so the order is
        /// whatever the database returns, not necessarily HEntryID order.
        /// </summary>
        public List<ClsOF_EmpTempRoomQuitBillSub> DetailColl = new List<ClsOF_EmpTempRoomQuitBillSub>();

        public ClsOF_EmpTempRoomQuitBill()
            : base()
        {
            // One entry table only; the other sub keys are left blank.
            MvarItemKeySub = "OF_EmpTempRoomQuitBillSub";
            MvarItemKeySub2 = "";
            MvarItemKeySub3 = "";
            MvarItemKeySub4 = "";

            MvarItemKey = "OF_EmpTempRoomQuitBillMain";
            MvarReportTitle = "临时入住退房表";
            // BillType and HBillSubType are both set to 7823.
            BillType = "7823";
            HBillSubType = "7823";
        }
        /// <summary>
        /// The finalizer only drops the reference to the entry list.
        /// </summary>
        ~ClsOF_EmpTempRoomQuitBill()
        {
            DetailColl = null;
        } 
        public override bool ShowBill(long lngBillKey, ref string sReturn)
        {
            try
            {
                // Read through oCn, the Local connection.
                DataSet DS1 = oCn.RunProcReturn("Select * from OF_EmpTempRoomQuitBillMain" + " Where HInterID=" + lngBillKey.ToString(), "OF_EmpTempRoomQuitBillMain");
                // When the header is missing, ShowBill returns before any field is assigned, so
                // omodel and DetailColl keep whatever an earlier call loaded.
                if (DS1.Tables[0].Rows.Count == 0)
                {
                    sReturn = "单据未找到！";
                    return false;
                }

                // Typed columns go through the ClsPub converters. Text columns use
                // ToString().Trim(), which turns DBNull into an empty string.
                omodel.HYear = ClsPub.isLong(DS1.Tables[0].Rows[0]["HYear"]);
                omodel.HPeriod = ClsPub.isLong(DS1.Tables[0].Rows[0]["HPeriod"]);
                omodel.HBillType = ClsPub.isStrNull(DS1.Tables[0].Rows[0]["HBillType"]);
                omodel.HBillSubType = ClsPub.isStrNull(DS1.Tables[0].Rows[0]["HBillSubType"]);
                omodel.HInterID = ClsPub.isLong(DS1.Tables[0].Rows[0]["HInterID"]);
                omodel.HDate = ClsPub.isDate(DS1.Tables[0].Rows[0]["HDate"]);
                omodel.HBillNo = DS1.Tables[0].Rows[0]["HBillNo"].ToString().Trim();
                omodel.HBillStatus = ClsPub.isInt(DS1.Tables[0].Rows[0]["HBillStatus"]);
                omodel.HCheckItemNowID = ClsPub.isLong(DS1.Tables[0].Rows[0]["HCheckItemNowID"]);
                omodel.HCheckItemNextID = ClsPub.isLong(DS1.Tables[0].Rows[0]["HCheckItemNextID"]);
                omodel.HCheckFlowID = ClsPub.isLong(DS1.Tables[0].Rows[0]["HCheckFlowID"]);
                omodel.HRemark = DS1.Tables[0].Rows[0]["HRemark"].ToString().Trim();
                // Apart from HDate, the date-like columns (back, check, make, update, close,
                // delete) are kept as trimmed strings and are not parsed.
                omodel.HBackDate = DS1.Tables[0].Rows[0]["HBackDate"].ToString().Trim();
                omodel.HBacker = DS1.Tables[0].Rows[0]["HBacker"].ToString().Trim();
                omodel.HCheckDate = DS1.Tables[0].Rows[0]["HCheckDate"].ToString().Trim();
                omodel.HChecker = DS1.Tables[0].Rows[0]["HChecker"].ToString().Trim();
                omodel.HMaker = DS1.Tables[0].Rows[0]["HMaker"].ToString().Trim();
                omodel.HMakeDate = DS1.Tables[0].Rows[0]["HMakeDate"].ToString().Trim();
                omodel.HUpDateDate = DS1.Tables[0].Rows[0]["HUpDateDate"].ToString().Trim();
                omodel.HUpDater = DS1.Tables[0].Rows[0]["HUpDater"].ToString().Trim();
                omodel.HCloseDate = DS1.Tables[0].Rows[0]["HCloseDate"].ToString().Trim();
                omodel.HCloseMan = DS1.Tables[0].Rows[0]["HCloseMan"].ToString().Trim();
                omodel.HCloseType = ClsPub.isBool(DS1.Tables[0].Rows[0]["HCloseType"]);
                omodel.HDeleteDate = DS1.Tables[0].Rows[0]["HDeleteDate"].ToString().Trim();
                omodel.HDeleteMan = DS1.Tables[0].Rows[0]["HDeleteMan"].ToString().Trim();
                omodel.HManagerID = ClsPub.isLong(DS1.Tables[0].Rows[0]["HManagerID"]);
                omodel.HKeepID = ClsPub.isLong(DS1.Tables[0].Rows[0]["HKeepID"]);
                omodel.HRequestNote = DS1.Tables[0].Rows[0]["HRequestNote"].ToString().Trim();
                omodel.HMainSourceBillType = ClsPub.isStrNull(DS1.Tables[0].Rows[0]["HMainSourceBillType"]);
                omodel.HMainSourceInterID = ClsPub.isLong(DS1.Tables[0].Rows[0]["HMainSourceInterID"]);
                omodel.HMainSourceEntryID = ClsPub.isLong(DS1.Tables[0].Rows[0]["HMainSourceEntryID"]);
                omodel.HMainSourceBillNo = ClsPub.isStrNull(DS1.Tables[0].Rows[0]["HMainSourceBillNo"]);


                // The key is a long inserted unquoted. If the bill has no entry rows, DetailColl
                // ends up empty and ShowBill still reports success.
                DataSet DS2 = oCn.RunProcReturn("Select * from OF_EmpTempRoomQuitBillSub" + " Where HInterID=" + lngBillKey.ToString(), "OF_EmpTempRoomQuitBillSub");
                DetailColl.Clear();
                for (Int32 i = 0; i < DS2.Tables[0].Rows.Count; i++)
                {
                    ClsOF_EmpTempRoomQuitBillSub oSubModel = new ClsOF_EmpTempRoomQuitBillSub();
                    oSubModel.HInterID = ClsPub.isLong(DS2.Tables[0].Rows[i]["HInterID"]);
                    oSubModel.HEntryID = ClsPub.isLong(DS2.Tables[0].Rows[i]["HEntryID"]);
                    oSubModel.HSourceInterID = ClsPub.isLong(DS2.Tables[0].Rows[i]["HSourceInterID"]);
                    oSubModel.HSourceEntryID = ClsPub.isLong(DS2.Tables[0].Rows[i]["HSourceEntryID"]);
                    oSubModel.HSourceBillType = DS2.Tables[0].Rows[i]["HSourceBillType"].ToString().Trim();
                    oSubModel.HSourceBillNo = DS2.Tables[0].Rows[i]["HSourceBillNo"].ToString().Trim();
                    oSubModel.HRelationQty = ClsPub.isDoule(DS2.Tables[0].Rows[i]["HRelationQty"]);
                    oSubModel.HRelationMoney = ClsPub.isDoule(DS2.Tables[0].Rows[i]["HRelationMoney"]);
                    oSubModel.HCloseMan = ClsPub.isStrNull(DS2.Tables[0].Rows[i]["HCloseMan"]);
                    oSubModel.HCloseType = ClsPub.isBool(DS2.Tables[0].Rows[i]["HCloseType"]);
                    oSubModel.HEntryCloseDate = ClsPub.isDate(DS2.Tables[0].Rows[i]["HEntryCloseDate"]);
                    oSubModel.HRemark = DS2.Tables[0].Rows[i]["HRemark"].ToString().Trim();

                    // These entry fields are read with the same converters as the header, by
                    // column name.
                    oSubModel.HEmpName = DS2.Tables[0].Rows[i]["HEmpName"].ToString().Trim();
                    oSubModel.HCompName = DS2.Tables[0].Rows[i]["HCompName"].ToString().Trim();
                    oSubModel.HLinkPhone = DS2.Tables[0].Rows[i]["HLinkPhone"].ToString().Trim();
                    oSubModel.HDeptID = ClsPub.isLong(DS2.Tables[0].Rows[i]["HDeptID"]);
                    oSubModel.HBuildingID = ClsPub.isLong(DS2.Tables[0].Rows[i]["HBuildingID"]);
                    oSubModel.HHouseTypeID = ClsPub.isLong(DS2.Tables[0].Rows[i]["HHouseTypeID"]);
                    oSubModel.HDormID = ClsPub.isLong(DS2.Tables[0].Rows[i]["HDormID"]); 
                    DetailColl.Add(oSubModel);
                }
                sReturn = "显示单据成功！";
                return true;
            }
            catch (Exception er)
            {
                // The message is stored in sReturn before rethrowing, so the caller gets both the
                // text and the exception.
                sReturn = er.Message;
                throw er;
            }
        }
       


    }
}
