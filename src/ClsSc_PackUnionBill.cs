/*
 * Loads and writes a production packing bill kept as one header row in Sc_PackUnionBillMain and
 * detail rows in Sc_PackUnionBillSub, both keyed by HInterID. ShowBill fills the omodel field and
 * rebuilds DetailColl from the two tables, so callers read those fields after it returns true.
 * AddBill_PDA takes its own header model, marks the bill's stored detail rows and inserts the
 * header, all in one transaction on oCn. GetInfoByID_View and IsBarCode only read detail rows, the
 * first through the h_v_Sc_PackUnionBillSub view.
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
	/// ClsSc_PackUnionBill 的摘要说明。
	/// </summary>
	public class ClsSc_PackUnionBill :  DBUtility.ClsXt_BaseBill
    {        
        /// <summary>
        /// Header of the bill last loaded by ShowBill; AddBill_PDA's parameter of the same name
        /// hides this field and leaves it untouched.
        /// </summary>
        public Model.ClsSc_PackUnionBillMain omodel = new Model.ClsSc_PackUnionBillMain();
        /// <summary>
        /// Detail rows of the last loaded bill, in the order the detail query returns them.
        /// </summary>
        public List<Model.ClsSc_PackUnionBillSub> DetailColl = new List<Model.ClsSc_PackUnionBillSub>();
		public ClsSc_PackUnionBill()
        {
           MvarItemKeySub="Sc_PackUnionBillSub";
		   MvarItemKeySub2="";
		   MvarItemKeySub3="";
		   MvarItemKeySub4="";
		   MvarItemKey="Sc_PackUnionBillMain";
           MvarReportTitle = "生产包装单";
           // BillType is later written into the HBillType column by AddBill_PDA.
           BillType = "3783";
		}
        ~ClsSc_PackUnionBill()
		{
           DetailColl=null;
        }

        #region 显示单据
        public override bool ShowBill(long lngBillKey, ref string sReturn) 
		{
			DataSet rds =new DataSet();
			try{
				rds =oCn.RunProcReturn("Select * from Sc_PackUnionBillMain Where HInterID=" + lngBillKey.ToString(),"Sc_PackUnionBillMain");
				// With no header row the method returns false before DetailColl is cleared, so
				// omodel and the list still hold the previously loaded bill.
				if (rds.Tables[0].Rows.Count==0)
				{
					sReturn="单据未找到！";
					return false;
				}
				omodel.HYear=Pub_Class.ClsPub.isLong(rds.Tables[0].Rows[0]["HYear"]);
                omodel.HPeriod = Pub_Class.ClsPub.isLong(rds.Tables[0].Rows[0]["HPeriod"]);
                omodel.HInterID = Pub_Class.ClsPub.isLong(rds.Tables[0].Rows[0]["HInterID"]);
				// HDate goes through Convert.ToDateTime, so a DBNull in this column throws and the
				// catch rethrows; the other header fields go through the ClsPub helpers instead.
				omodel.HDate =Convert.ToDateTime( rds.Tables[0].Rows[0]["HDate"]);
                omodel.HBillNo = Pub_Class.ClsPub.isStrNull(rds.Tables[0].Rows[0]["HBillNo"]);
                omodel.HRemark = Pub_Class.ClsPub.isStrNull( rds.Tables[0].Rows[0]["HRemark"]);
                omodel.HICMOInterID = Pub_Class.ClsPub.isLong(rds.Tables[0].Rows[0]["HICMOInterID"]);
                omodel.HICMOBillNo = Pub_Class.ClsPub.isStrNull(rds.Tables[0].Rows[0]["HICMOBillNo"]);
                omodel.HBarCode_Pack = Pub_Class.ClsPub.isStrNull(rds.Tables[0].Rows[0]["HBarCode_Pack"]);
                omodel.HMaterID = Pub_Class.ClsPub.isLong(rds.Tables[0].Rows[0]["HMaterID"]);
                omodel.HUnitID = Pub_Class.ClsPub.isLong(rds.Tables[0].Rows[0]["HUnitID"]);
                omodel.HBacker  = Pub_Class.ClsPub.isStrNull( rds.Tables[0].Rows[0]["HBacker"]);
                omodel.HBackDate  = Pub_Class.ClsPub.isStrNull(rds.Tables[0].Rows[0]["HBackDate"]);
                omodel.HChecker  = Pub_Class.ClsPub.isStrNull(rds.Tables[0].Rows[0]["HChecker"]);
                omodel.HCheckDate  = Pub_Class.ClsPub.isStrNull(rds.Tables[0].Rows[0]["HCheckDate"]);
                omodel.HMaker  = Pub_Class.ClsPub.isStrNull(rds.Tables[0].Rows[0]["HMaker"]);
                omodel.HMakeDate  = Pub_Class.ClsPub.isStrNull(rds.Tables[0].Rows[0]["HMakeDate"]);
                omodel.HUpDateDate  = Pub_Class.ClsPub.isStrNull(rds.Tables[0].Rows[0]["HUpDateDate"]);
                omodel.HUpDater  = Pub_Class.ClsPub.isStrNull(rds.Tables[0].Rows[0]["HUpDater"]);
                omodel.HCloseDate  = Pub_Class.ClsPub.isStrNull(rds.Tables[0].Rows[0]["HCloseDate"]);
                omodel.HCloseMan  = Pub_Class.ClsPub.isStrNull(rds.Tables[0].Rows[0]["HCloseMan"]);
                omodel.HDeleteDate  = Pub_Class.ClsPub.isStrNull(rds.Tables[0].Rows[0]["HDeleteDate"]);
                omodel.HDeleteMan  = Pub_Class.ClsPub.isStrNull(rds.Tables[0].Rows[0]["HDeleteMan"]);


				// Details are read only once the header was found, and the list is cleared just
				// before refilling so a reloaded bill never carries rows from an earlier one.
				DataSet rds1=oCn.RunProcReturn("Select * from Sc_PackUnionBillSub Where HInterID=" + lngBillKey.ToString(),"Sc_PackUnionBillSub");
				DetailColl.Clear();
                for (int j = 0; j < rds1.Tables[0].Rows.Count; j++)
				{
					Model.ClsSc_PackUnionBillSub oModel_BillSub =new Model.ClsSc_PackUnionBillSub ();
                    oModel_BillSub.HInterID = Pub_Class.ClsPub.isLong(rds1.Tables[0].Rows[j]["HInterID"]);
                    oModel_BillSub.HEntryID = Pub_Class.ClsPub.isLong(rds1.Tables[0].Rows[j]["HEntryID"]);
                    oModel_BillSub.HMaterID = Pub_Class.ClsPub.isLong(rds1.Tables[0].Rows[j]["HMaterID"]);
                    oModel_BillSub.HUnitID = Pub_Class.ClsPub.isLong(rds1.Tables[0].Rows[j]["HUnitID"]);
                    oModel_BillSub.HQty = Pub_Class.ClsPub.isDoule(rds1.Tables[0].Rows[j]["HQty"]);
                    oModel_BillSub.HSourceID = Pub_Class.ClsPub.isLong(rds1.Tables[0].Rows[j]["HSourceID"]);
                    oModel_BillSub.HEquipID = Pub_Class.ClsPub.isLong(rds1.Tables[0].Rows[j]["HEquipID"]);
                    oModel_BillSub.HGroupID = Pub_Class.ClsPub.isLong(rds1.Tables[0].Rows[j]["HGroupID"]);
                    oModel_BillSub.HWorkerID = Pub_Class.ClsPub.isLong(rds1.Tables[0].Rows[j]["HWorkerID"]);
                    // HScanDate also uses Convert.ToDateTime, so one detail row with a null scan
                    // date aborts the whole load.
                    oModel_BillSub.HScanDate = Convert.ToDateTime(rds1.Tables[0].Rows[j]["HScanDate"]);
                    oModel_BillSub.HBarCode = Pub_Class.ClsPub.isStrNull(rds1.Tables[0].Rows[j]["HBarCode"]);
                    oModel_BillSub.HBarCode_Pack = Pub_Class.ClsPub.isStrNull(rds1.Tables[0].Rows[j]["HBarCode_Pack"]);
                    oModel_BillSub.HRemark = Pub_Class.ClsPub.isStrNull(rds1.Tables[0].Rows[j]["HRemark"]);
                    oModel_BillSub.HCloseMan = Pub_Class.ClsPub.isStrNull(rds1.Tables[0].Rows[j]["HCloseMan"]);
                    oModel_BillSub.HCloseType = Pub_Class.ClsPub.isBool(rds1.Tables[0].Rows[j]["HCloseType"]);
                    oModel_BillSub.HSourceInterID = Pub_Class.ClsPub.isLong(rds1.Tables[0].Rows[j]["HSourceInterID"]);
                    oModel_BillSub.HSourceEntryID = Pub_Class.ClsPub.isLong(rds1.Tables[0].Rows[j]["HSourceEntryID"]);
                    oModel_BillSub.HSourceBillType = Pub_Class.ClsPub.isStrNull(rds1.Tables[0].Rows[j]["HSourceBillType"]);
                    oModel_BillSub.HSourceBillNo = Pub_Class.ClsPub.isStrNull(rds1.Tables[0].Rows[j]["HSourceBillNo"]);
                    oModel_BillSub.HRelationQty = Pub_Class.ClsPub.isDoule(rds1.Tables[0].Rows[j]["HRelationQty"]);
                    oModel_BillSub.HRelationMoney = Pub_Class.ClsPub.isDoule(rds1.Tables[0].Rows[j]["HRelationMoney"]);
					DetailColl.Add(oModel_BillSub);
				}
				sReturn="显示单据成功！";
				return true;
			}
			catch(Exception e)
			{
				// sReturn gets the message before the rethrow, so a caller catching the exception
				// can still read it; a database error never comes back as false.
				sReturn=e.Message;
				throw e;
			}
		}
        #endregion


        #region 新增单据
        /// <summary>
        /// Both statements run in one oCn transaction: any failure, including a null HBillNo,
        /// HICMOBillNo or HBarCode_Pack (only HRemark and HMaker are null-coalesced), rolls both
        /// back and rethrows.
        /// </summary>
        public bool AddBill_PDA(Model.ClsSc_PackUnionBillMain omodel,ref string sReturn) 
        {
	        try{
                oCn.BeginTran();
                // Sets HStatus to 1 on every detail row already stored under this HInterID before
                // the header exists; with no such rows nothing changes.
                oCn.RunProc("update Sc_PackUnionBillSub set HStatus=1 where HInterID=" + omodel.HInterID.ToString());
                // Text values have single quotes doubled, so a bill number A'1 is written as
                // 'A''1'. HDate and HMakeDate take the server's getdate() instead of omodel.HDate,
                // and HBillType comes from the constructor's BillType, not from the model.
                oCn.RunProc("Insert Into Sc_PackUnionBillMain   (HYear,HPeriod,HBillType,HInterID,HDate,HBillNo,HBillStatus,HRemark,HICMOInterID,HICMOBillNo,HBarCode_Pack,HMaterID,HUnitID,HMaker,HMakeDate)  values(" 
		        +omodel.HYear +"," 
		        +omodel.HPeriod +",'" 
		        +BillType +"'," 
		        +omodel.HInterID +",getdate(),'" 
		        +omodel.HBillNo.Replace("'", "''")+"'," 
		        +omodel.HBillStatus +",'" 
		        +(omodel.HRemark ?? "").Replace("'", "''") +"'," 
		        +omodel.HICMOInterID +",'" 
		        +omodel.HICMOBillNo.Replace("'", "''")+"','" 
		        +omodel.HBarCode_Pack.Replace("'", "''")+"'," 
		        +omodel.HMaterID +"," 
		        +omodel.HUnitID +",'" 
		        +(omodel.HMaker ?? "").Replace("'", "''") +"',getdate()) ");

   	
		        // The message is set before Commit; if Commit throws, the catch replaces it with
		        // the exception text.
		        sReturn="新增单据成功！";
                oCn.Commit();
		        return true;
	        }
	        catch(Exception e)
	        {
		        sReturn=e.Message;
                oCn.RollBack();
                throw e;
	        }

        }
        /// <summary>
        /// sWhere is appended after a single space, so it must be empty or start with a connective
        /// such as "and". Returns null, not an empty DataSet, when nothing matches, so callers must
        /// test for null.
        /// </summary>
        public DataSet GetInfoByID_View(long HInterID, string sWhere)
        {
            try
            {
                DataSet oDataSet = oCn.RunProcReturn("Select * from h_v_Sc_PackUnionBillSub Where HInterID=" + HInterID.ToString() + " " + sWhere, "h_v_Sc_PackUnionBillSub", ref Pub_Class.ClsPub.sExeReturnInfo);
                if (oDataSet.Tables[0].Rows.Count == 0)
                    return null;
                return oDataSet;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Returns true when the barcode is not yet on bill HInterID, meaning it is free to add,
        /// and false when any detail row already has it. A null barcode is matched as an empty
        /// string.
        /// </summary>
        public bool IsBarCode(string sBarCode, long HInterID)
        {
            try
            {
                DataSet oDataSet = oCn.RunProcReturn("Select * from Sc_PackUnionBillSub Where HInterID=" + HInterID.ToString() + " and HBarCode='" + (sBarCode ?? "").Replace("'", "''") + "'", "Sc_PackUnionBillSub", ref Pub_Class.ClsPub.sExeReturnInfo);
                if (oDataSet.Tables[0].Rows.Count == 0)
                    return true;
                return false;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        #endregion


    }
}
