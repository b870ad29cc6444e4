/*
 * Reads, checks and deletes subcontract order bills stored as an ICSubContract header row plus
 * ICSubContractEntry line rows, going through the oK3Cn connection. ShowBill loads one header into
 * omodel and its lines into DetailColl, and callers read the result from those two fields.
 * DeleteBill removes lines and header inside one transaction. IsExistBillNo tests a bill number
 * for uniqueness within this bill type. WebAccept and WebRefuse pass the key and type to stored
 * procedures on the separate oCn connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SQLHelper;
using System.Data;
using Pub_Class;
using Model;
namespace DAL
{
    public class ClsKf_EntrustOrderBill_K3 : DBUtility.ClsXt_BaseBill
    {   
        /// <summary>
        /// Header of the bill last loaded by ShowBill; a failed or not-found load does not reset
        /// it, so it can still hold an earlier bill.
        /// </summary>
        public ClsKf_EntrustOrderBillMain_K3 omodel = new ClsKf_EntrustOrderBillMain_K3();
        /// <summary>
        /// Line items of the bill last loaded by ShowBill, which clears the list before refilling
        /// it.
        /// </summary>
        public List<ClsKf_EntrustOrderBillSub_K3> DetailColl = new List<ClsKf_EntrustOrderBillSub_K3>();
        public ClsKf_EntrustOrderBill_K3()
        {
            // The table and view names set here describe this bill to the base class; BillType is
            // also used by IsExistBillNo as the FTranType filter.
            MvarItemKeyForWeb = "h_v_K3_ICSubContractBillMain_ForWeb";
            MvarItemKeySubForWeb = "h_v_K3_ICSubContractBillSub_ForWeb";
            MvarItemKeySub = "ICSubContractEntry";
            MvarItemKeySub2 = "";
            MvarItemKeySub3 = "";
            MvarItemKeySub4 = "";
            MvarItemKey = "ICSubContract";
            MvarReportTitle = "委外订单";
            BillType = "1007105";

        }
            
        ~ClsKf_EntrustOrderBill_K3()
        {   
            // The finalizer only drops the list reference and releases nothing else.
            DetailColl = null;
        }
        #region 判断指定单据号是否重复权
        /// <summary>
        /// 判断单据号是否重复,是否更新权
        /// </summary>
        /// <param name="sReturn"></param>
        /// <param name="sBillNo"></param>
        /// <param name="lngBillKey"></param>
        /// <returns></returns>
        public bool IsExistBillNo(ref string sReturn, string sBillNo, ClsPub.Enum_BillStatus oBillStatus, Int64 lngBillKey)
        {
            try
            { 
                string strSql = "";
                // Single quotes are doubled so the number stays inside the SQL literal, and a null
                // number is searched as an empty string.
                string sSafeBillNo = (sBillNo ?? "").Replace("'", "''");
                // A new bill clashes with any row of the same type and number. An edited bill
                // excludes its own row: editing key 120 with number A01 ignores row 120 and counts
                // only other rows numbered A01.
                if (oBillStatus == ClsPub.Enum_BillStatus.BillStatus_AddNew)
                {
                    strSql = "Select FInterID from ICSubContract where FTranType='" + BillType + "' and FBillNo ='" +
                        sSafeBillNo + "'";
                }
                else
                {
                    strSql = "Select FInterID from ICSubContract where FTranType='" + BillType + "' and FBillNo ='" +
                        sSafeBillNo + "' and FInterID<>" + lngBillKey.ToString();
                }
                DataSet ods = this.oK3Cn.RunProcReturn(strSql, "ICSubContract");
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
            catch (Exception er)
            {
                // A query error also returns false, the same result as "not duplicate", so only
                // the message in sReturn tells the two apart.
                sReturn = er.Message;
                return false;
            }
        }
        #endregion
        #region 删除指定单据权
        /// <summary>
        /// 删除指定单据子
        /// </summary>
        /// <param name="lngBillKey"></param>
        public void DeleteBillSub(Int64 lngBillKey)
        {
            // Runs without its own transaction; DeleteBill supplies one.
            this.oK3Cn.RunProc("Delete From ICSubContractEntry where FInterID=" + lngBillKey.ToString());
        }
        /// <summary>
        /// 删除指定单据主
        /// </summary>
        /// <param name="lngBillKey"></param>
        public void DeleteBillMain(Int64 lngBillKey)
        {
            this.oK3Cn.RunProc("Delete From ICSubContract where FInterID=" + lngBillKey.ToString());
        }
        /// <summary>
        /// 删除指定单据权
        /// </summary>
        /// <param name="lngBillKey"></param>
        /// <param name="sReturn"></param>
        /// <returns></returns>
        public bool DeleteBill(Int64 lngBillKey, ref string sReturn)
        {
            try
            {
                // Lines are deleted before the header, and both deletes share one transaction, so
                // a failure rolls back both and leaves the bill whole.
                this.oK3Cn.BeginTran();
                DeleteBillSub(lngBillKey);
                DeleteBillMain(lngBillKey);
                sReturn = "删除单据成功！";
                this.oK3Cn.Commit();
                return true;
            }
            catch (Exception er)
            {
                sReturn = er.Message;
                this.oK3Cn.RollBack();
                return false;
            }
        }
        #endregion

        public void WebAccept(Int64 lngBillKey, Int64 HBillType, ref string sReturn)
        {
            try
            {
                // This uses oCn, not the oK3Cn connection used elsewhere in the class; on error
                // the message is stored in sReturn and the exception is still rethrown to the
                // caller.
                this.oCn.RunProc(" exec h_p_Web_WebAccept " + lngBillKey + "," + HBillType);
                sReturn = "";
            }
            catch (Exception er)
            {
                sReturn = er.Message;
                throw er;                
            }
        }

        public void WebRefuse(Int64 lngBillKey, Int64 HBillType, ref string sReturn)
        {
            try
            {
                this.oCn.RunProc(" exec h_p_Web_WebRefuse " + lngBillKey + "," +  HBillType);
                sReturn = "";
            }
            catch (Exception er)
            {
                sReturn = er.Message;
                throw er;
            }
        }

        #region 显示单据权

        public override bool ShowBill(Int64 lngBillKey, ref string sReturn)
        {   
            try
            {
                // A missing header returns false before any lines are read, so DetailColl keeps
                // whatever an earlier call loaded.
                DataSet ods = this.oK3Cn.RunProcReturn("Select * from ICSubContract Where FInterID=" + lngBillKey.ToString(), "ICSubContract");
                if (ods.Tables[0].Rows.Count == 0)
                {
                    sReturn = "单据未找到！";
                    return false;
                }
                omodel.HInterID = ClsPub.isLong(ods.Tables[0].Rows[0]["FInterID"]);
                omodel.HBillNo = ods.Tables[0].Rows[0]["FBillNo"].ToString().Trim();
                // Convert.ToDateTime on an empty or null Fdate throws, which the catch block
                // rethrows after storing the message.
                omodel.HDate = Convert.ToDateTime(ods.Tables[0].Rows[0]["Fdate"].ToString().Trim());
                // HMaker and HChecker first receive the raw user id text, and the t_User lookups
                // below swap in the user name when a matching row exists.
                omodel.HMaker = ods.Tables[0].Rows[0]["FBillerID"].ToString().Trim();
                omodel.HMakeDate = ods.Tables[0].Rows[0]["Fdate"].ToString().Trim();
                omodel.HCheckDate = ods.Tables[0].Rows[0]["FCheckDate"].ToString().Trim();
                omodel.HChecker = ods.Tables[0].Rows[0]["FCheckerID"].ToString().Trim();
                omodel.HSupID = ClsPub.isLong(ods.Tables[0].Rows[0]["FSupplyID"]);
                omodel.HCurID = ClsPub.isLong(ods.Tables[0].Rows[0]["FCurrencyID"]);
                omodel.HExRate = ClsPub.isDoule(ods.Tables[0].Rows[0]["FExchangeRate"]);
                omodel.HEmpID = ClsPub.isLong(ods.Tables[0].Rows[0]["FEmployee"]);
                omodel.HMangerID = ClsPub.isLong(ods.Tables[0].Rows[0]["FMangerID"]);
                omodel.HDeptID = ClsPub.isLong(ods.Tables[0].Rows[0]["FDepartment"]);
                omodel.HPOOrderBillNo = ClsPub.isStrNull(ods.Tables[0].Rows[0]["FPOOrdBillNo"]);
                omodel.HStopflag = ClsPub.isBool(ods.Tables[0].Rows[0]["FCancellation"]);
                omodel.HClosedflag = ClsPub.isBool(ods.Tables[0].Rows[0]["FClosed"]);
                //制单人
                DataSet ods1 = this.oK3Cn.RunProcReturn("select fname from t_User where fuserid=" + ClsPub.isLong(ods.Tables[0].Rows[0]["FBillerID"]), "t_User");
                if (ods1.Tables[0].Rows.Count > 0)
                {

                    omodel.HMaker = ods1.Tables[0].Rows[0][0].ToString();
                }
                omodel.HCheckDate = ods.Tables[0].Rows[0]["FCheckDate"].ToString().Trim();
                //审核人
                if (ClsPub.isLong(ods.Tables[0].Rows[0]["FCheckerID"])!=0)
                {
                    DataSet ods2 = this.oK3Cn.RunProcReturn("select fname from t_User where fuserid=" + ClsPub.isLong(ods.Tables[0].Rows[0]["FCheckerID"]), "t_User");
                    if (ods2.Tables[0].Rows.Count > 0)
                    {

                        omodel.HChecker = ods2.Tables[0].Rows[0][0].ToString();
                    }
                }
                else 
                {
                    omodel.HChecker = "";
                }
               
                DataSet odsSub = this.oK3Cn.RunProcReturn("Select * from ICSubContractEntry Where FInterID=" + lngBillKey.ToString(), "ICSubContractEntry");
                // Clearing first stops repeated ShowBill calls from stacking lines of several
                // bills in one list.
                DetailColl.Clear();
                for (int i = 0; i < odsSub.Tables[0].Rows.Count; i++)
                {
                    ClsKf_EntrustOrderBillSub_K3 odetail = new ClsKf_EntrustOrderBillSub_K3();
                    // Each line column is turned into text and then converted by the ClsPub
                    // helpers into the numeric fields of the detail object.
                    odetail.HInterID = ClsPub.isLong(odsSub.Tables[0].Rows[i]["FInterID"].ToString());
                    odetail.HEntryID = ClsPub.isLong(odsSub.Tables[0].Rows[i]["FEntryID"].ToString());
                    odetail.HMaterID = ClsPub.isLong(odsSub.Tables[0].Rows[i]["FItemID"].ToString());
                    odetail.HUnitID = ClsPub.isLong(odsSub.Tables[0].Rows[i]["FUnitID"].ToString());
                    odetail.HAuxQty = ClsPub.isDoule(odsSub.Tables[0].Rows[i]["FAuxQty"].ToString());
                    odetail.HSecQty = ClsPub.isDoule(odsSub.Tables[0].Rows[i]["FSecQty"].ToString());
                    odetail.HQty = ClsPub.isDoule(odsSub.Tables[0].Rows[i]["FQty"].ToString());
                    odetail.HPrice = ClsPub.isDoule(odsSub.Tables[0].Rows[i]["Fauxprice"].ToString());
                    odetail.HTaxPrice = ClsPub.isDoule(odsSub.Tables[0].Rows[i]["FAuxTaxPrice"].ToString());
                    odetail.HMoney = ClsPub.isDoule(odsSub.Tables[0].Rows[i]["Famount"].ToString());
                    odetail.HDiscountRate = ClsPub.isDoule(odsSub.Tables[0].Rows[i]["FDiscountRate"].ToString());
                    odetail.HTaxRate = ClsPub.isDoule(odsSub.Tables[0].Rows[i]["FTaxRate"].ToString());
                    odetail.HTaxMoney = ClsPub.isDoule(odsSub.Tables[0].Rows[i]["FTaxAmount"].ToString());
                    odetail.HlineTotal = ClsPub.isDoule(odsSub.Tables[0].Rows[i]["FAllAmount"].ToString());
                    odetail.HRemark = odsSub.Tables[0].Rows[i]["Fnote"].ToString().Trim();
                    DetailColl.Add(odetail);
                }
                sReturn = "显示单据成功！";
                return true;
            }
            catch (Exception er)
            {
                sReturn = er.Message;
                throw er;
            }
        }
        #endregion
    }
}
