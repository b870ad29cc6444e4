/*
 * Reads and deletes sales invoices stored in the ICSale header table and ICSaleEntry entry table,
 * going through oK3Cn rather than oCn and using BillType as the FTranType filter. ShowBill maps
 * the F-prefixed columns of one header and its entries into omodel and DetailColl, which callers
 * read afterwards. DeleteBill removes the entries and then the header inside one transaction,
 * using the two single-table delete methods. IsExistBillNo checks a bill number against other
 * invoices of the same type.
 */
using System;
using System.Data;
using SQLHelper;
using System.Collections.Generic;
using Model;
using Pub_Class;
using DBUtility;
namespace DAL
{
	/// <summary>
	/// ClsXs_SellInvoiceSpecBill_K3 的摘要说明。
	/// </summary>
	public class ClsXs_SellInvoiceSpecBill_K3 :  DBUtility.ClsXt_BaseBill
    {        
        /// <summary>
        /// Header of the invoice last loaded by ShowBill.
        /// </summary>
        public Model.ClsXs_SellInvoiceSpecBillMain_K3 omodel = new Model.ClsXs_SellInvoiceSpecBillMain_K3();
        /// <summary>
        /// Entry rows of the last loaded invoice, rebuilt on each ShowBill that finds a header.
        /// </summary>
        public List<Model.ClsXs_SellInvoiceSpecBillSub_K3> DetailColl = new List<Model.ClsXs_SellInvoiceSpecBillSub_K3>();
		public ClsXs_SellInvoiceSpecBill_K3()
        {
           MvarItemKeySub="ICSaleEntry";
		   MvarItemKeySub2="";
		   MvarItemKeySub3="";
		   MvarItemKeySub4="";
		   MvarItemKey="ICSale";
           MvarReportTitle = "KD销售发票（专用）";
           // BillType doubles as the FTranType filter in IsExistBillNo.
           BillType = "80";
		}
        ~ClsXs_SellInvoiceSpecBill_K3()
		{
           DetailColl=null;
        }
        #region 是否存在单据号
        //是否存在单据号
        public  bool IsExistBillNo(ref string sReturn,string sBillNo, Pub_Class.ClsPub.Enum_BillStatus oBillStatus, long lngBillKey )
        {
            try
            {
                string sSql="";
                if (oBillStatus == Pub_Class.ClsPub.Enum_BillStatus.BillStatus_AddNew)
                {
                    sSql = "Select FInterID from ICSale where FTranType='" + BillType + "' and FBillNo ='" + (sBillNo ?? "").Replace("'", "''") + "'";
                }
                else
                {
                    sSql = "Select FInterID from ICSale where FTranType='" + BillType + "' and FBillNo ='" + (sBillNo ?? "").Replace("'", "''") + "' and FInterID<>" + lngBillKey.ToString();
                }

               
                DataSet ds= oK3Cn.RunProcReturn(sSql,"ICSale");
                if (ds.Tables[0].Rows.Count != 0)
                {
                     sReturn ="单号重复";
                     return true;
                }
                else
                {
                    sReturn ="单号未重复";
                    return false;
                }
            }
            catch(Exception e)
            {
                // A query error also returns false, with the exception text in sReturn, so false
                // alone does not prove the number is free; only the message tells the cases apart.
                sReturn = e.Message;
                return false;
            }
        }
        #endregion 
        #region 删单操作
		/// <summary>
		/// Opens no transaction of its own; DeleteBill calls it inside one.
		/// </summary>
		public void DeleteBillSub(long lngBillKey) {
            oK3Cn.RunProc("Delete From ICSaleEntry where FInterID=" + lngBillKey.ToString());
		}
		//删表头
        public void DeleteBillMain(long lngBillKey) {
            oK3Cn.RunProc("Delete From ICSale where FInterID=" + lngBillKey.ToString());
		}
        /// <summary>
        /// Entries are deleted before the header within one oK3Cn transaction, so a failure in
        /// either rolls back both. Unlike ShowBill, errors come back as false with the message
        /// rather than as an exception. A key with no rows still yields true, since deleting
        /// nothing is not an error.
        /// </summary>
        public bool DeleteBill(long lngBillKey, ref string sReturn) {
			try{
                oK3Cn.BeginTran();
				DeleteBillSub(lngBillKey);
				DeleteBillMain(lngBillKey);
				sReturn="删除单据成功！";
                oK3Cn.Commit();
                return true;
			}
			catch(Exception e)
			{
				sReturn=e.Message;
                oK3Cn.RollBack();
                return false;
			}
		}
        #endregion 
        #region 显示单据
        public override bool ShowBill(long lngBillKey, ref string sReturn) 
		{
			DataSet rds =new DataSet();
			try{
				rds =oK3Cn.RunProcReturn("Select * from ICSale Where FInterID=" + lngBillKey.ToString(),"ICSale");
				// No header row returns false before DetailColl is cleared, so the previous
				// invoice's entries stay in the list.
				if (rds.Tables[0].Rows.Count==0)
				{
					sReturn="单据未找到！";
					return false;
				}
				omodel.HInterID=Pub_Class.ClsPub.isLong(rds.Tables[0].Rows[0]["FInterID"]);
                omodel.HBillNo = rds.Tables[0].Rows[0]["FBillNo"].ToString().Trim();
				// Fdate is turned into text and parsed back by Convert.ToDateTime, so the result
				// follows the current culture's date format; a null Fdate becomes an empty string,
				// which throws.
				omodel.HDate =Convert.ToDateTime( rds.Tables[0].Rows[0]["Fdate"].ToString().Trim());
                // FBillerID feeds two fields, HMaker as its trimmed text and HBillerID as a long
                // further down; HMakeDate reuses Fdate, as no separate make-date column is read.
                omodel.HMaker = rds.Tables[0].Rows[0]["FBillerID"].ToString().Trim();
                omodel.HMakeDate = rds.Tables[0].Rows[0]["Fdate"].ToString().Trim();
                // FCheckDate and FCheckerID are read with ToString().Trim() rather than the ClsPub
                // helpers, so a null column becomes an empty string.
                omodel.HCheckDate = rds.Tables[0].Rows[0]["FCheckDate"].ToString().Trim();
                omodel.HChecker = rds.Tables[0].Rows[0]["FCheckerID"].ToString().Trim();
                omodel.HRemark = Pub_Class.ClsPub.isStrNull( rds.Tables[0].Rows[0]["Fnote"]);
                omodel.HCustID  = Pub_Class.ClsPub.isLong( rds.Tables[0].Rows[0]["FCustID"]);
                omodel.HBank  = Pub_Class.ClsPub.isLong( rds.Tables[0].Rows[0]["FBank"]);
                omodel.HSettleDate  = Pub_Class.ClsPub.isDate( rds.Tables[0].Rows[0]["FSettleDate"]);
                omodel.HSaleStyle  = Pub_Class.ClsPub.isLong( rds.Tables[0].Rows[0]["FSaleStyle"]);
                omodel.HSettleID  = Pub_Class.ClsPub.isLong( rds.Tables[0].Rows[0]["FSettleID"]);
                omodel.HAddress  = Pub_Class.ClsPub.isStrNull( rds.Tables[0].Rows[0]["FAddress"]);
                omodel.HCussentAcctID  = Pub_Class.ClsPub.isLong( rds.Tables[0].Rows[0]["FCussentAcctID"]);
                omodel.HTaxNum  = Pub_Class.ClsPub.isStrNull( rds.Tables[0].Rows[0]["FTaxNum"]);
                omodel.HCurrencyID  = Pub_Class.ClsPub.isLong( rds.Tables[0].Rows[0]["FCurrencyID"]);
                omodel.HExchangeRate  = Pub_Class.ClsPub.isDoule( rds.Tables[0].Rows[0]["FExchangeRate"]);
                omodel.HDeptID  = Pub_Class.ClsPub.isLong( rds.Tables[0].Rows[0]["FDeptID"]);
                omodel.HManagerID  = Pub_Class.ClsPub.isLong( rds.Tables[0].Rows[0]["FManagerID"]);
                omodel.HEmpID  = Pub_Class.ClsPub.isLong( rds.Tables[0].Rows[0]["FEmpID"]);
                omodel.HBillerID  = Pub_Class.ClsPub.isLong( rds.Tables[0].Rows[0]["FBillerID"]);
                omodel.HRedBlueFlag = Pub_Class.ClsPub.isLong(rds.Tables[0].Rows[0]["FROB"]);
                

				DataSet rds1=oK3Cn.RunProcReturn("Select * from ICSaleEntry Where FInterID=" + lngBillKey.ToString(),"ICSaleEntry");
				DetailColl.Clear();
                for (int j = 0; j < rds1.Tables[0].Rows.Count; j++)
				{
					Model.ClsXs_SellInvoiceSpecBillSub_K3 oModel_BillSub =new Model.ClsXs_SellInvoiceSpecBillSub_K3 ();
					// Entry values are turned into text before the ClsPub helpers, so a DBNull
					// reaches them as an empty string rather than as DBNull.
					oModel_BillSub.HInterID=Pub_Class.ClsPub.isLong(rds1.Tables[0].Rows[j]["FInterID"].ToString());
                    oModel_BillSub.HEntryID = Pub_Class.ClsPub.isLong(rds1.Tables[0].Rows[j]["FEntryID"].ToString());
                    oModel_BillSub.HMaterID = Pub_Class.ClsPub.isLong(rds1.Tables[0].Rows[j]["FItemID"].ToString());
                    oModel_BillSub.HPropertyID = Pub_Class.ClsPub.isLong(rds1.Tables[0].Rows[j]["FAuxPropID"].ToString());
                    oModel_BillSub.HUnitID = Pub_Class.ClsPub.isLong(rds1.Tables[0].Rows[j]["FUnitID"].ToString());
                    oModel_BillSub.Hauxqty = Pub_Class.ClsPub.isDoule(rds1.Tables[0].Rows[j]["Fauxqty"].ToString());
                    oModel_BillSub.HSecQty = Pub_Class.ClsPub.isDoule(rds1.Tables[0].Rows[j]["FSecQty"].ToString());
                    oModel_BillSub.Hauxprice = Pub_Class.ClsPub.isDoule(rds1.Tables[0].Rows[j]["Fauxprice"].ToString());
                    oModel_BillSub.HSecCoefficient = Pub_Class.ClsPub.isDoule(rds1.Tables[0].Rows[j]["FSecCoefficient"].ToString());
                    oModel_BillSub.HDiscountRate = Pub_Class.ClsPub.isDoule(rds1.Tables[0].Rows[j]["FDiscountRate"].ToString());
                    oModel_BillSub.HAmtDiscount = Pub_Class.ClsPub.isDoule(rds1.Tables[0].Rows[j]["FAmtDiscount"].ToString());
                    oModel_BillSub.HStdAmtDiscount = Pub_Class.ClsPub.isDoule(rds1.Tables[0].Rows[j]["FStdAmtDiscount"].ToString());
                    oModel_BillSub.HAuxTaxPrice = Pub_Class.ClsPub.isDoule(rds1.Tables[0].Rows[j]["FAuxTaxPrice"].ToString());
                    oModel_BillSub.HAuxPriceDiscount = Pub_Class.ClsPub.isDoule(rds1.Tables[0].Rows[j]["FAuxPriceDiscount"].ToString());
                    oModel_BillSub.HBatchNo = Pub_Class.ClsPub.isStrNull(rds1.Tables[0].Rows[j]["FBatchNo"].ToString());
                    oModel_BillSub.Hamount = Pub_Class.ClsPub.isDoule(rds1.Tables[0].Rows[j]["Famount"].ToString());
                    oModel_BillSub.HStdAmount = Pub_Class.ClsPub.isDoule(rds1.Tables[0].Rows[j]["FStdAmount"].ToString());
                    oModel_BillSub.HTaxRate = Pub_Class.ClsPub.isDoule(rds1.Tables[0].Rows[j]["FTaxRate"].ToString());
                    oModel_BillSub.HTaxAmount = Pub_Class.ClsPub.isDoule(rds1.Tables[0].Rows[j]["FTaxAmount"].ToString());
                    oModel_BillSub.HStdTaxAmount = Pub_Class.ClsPub.isDoule(rds1.Tables[0].Rows[j]["FStdTaxAmount"].ToString());
                    oModel_BillSub.HAllAmount = Pub_Class.ClsPub.isDoule(rds1.Tables[0].Rows[j]["FAllAmount"].ToString());
                    oModel_BillSub.HStdAllAmount = Pub_Class.ClsPub.isDoule(rds1.Tables[0].Rows[j]["FStdAllAmount"].ToString());
                    // Text columns such as Fnote, FOrderBillNo and the source fields are trimmed
                    // directly, giving an empty string for null.
                    oModel_BillSub.HRemark = rds1.Tables[0].Rows[j]["Fnote"].ToString().Trim();
                    oModel_BillSub.HOrderInterID = Pub_Class.ClsPub.isLong(rds1.Tables[0].Rows[j]["FOrderInterID"].ToString());
                    oModel_BillSub.HOrderEntryID = Pub_Class.ClsPub.isLong(rds1.Tables[0].Rows[j]["FOrderEntryID"].ToString());
                    oModel_BillSub.HOrderBillNo = rds1.Tables[0].Rows[j]["FOrderBillNo"].ToString().Trim();
                    oModel_BillSub.HSourceInterID = Pub_Class.ClsPub.isLong(rds1.Tables[0].Rows[j]["FSourceInterID"].ToString());
                    oModel_BillSub.HSourceEntryID = Pub_Class.ClsPub.isLong(rds1.Tables[0].Rows[j]["FSourceEntryID"].ToString());
                    oModel_BillSub.HSourceBillType = rds1.Tables[0].Rows[j]["FSourceTranType"].ToString().Trim();
                    oModel_BillSub.HSourceBillNo = rds1.Tables[0].Rows[j]["FSourceBillNo"].ToString().Trim();
					DetailColl.Add(oModel_BillSub);
				}
				sReturn="显示单据成功！";
				return true;
			}
			catch(Exception e)
			{
				// The message is stored before rethrowing; apart from a missing header, ShowBill
				// reports failures as exceptions, not as false.
				sReturn=e.Message;
				throw e;
			}
		}

        #endregion 

	}
}
