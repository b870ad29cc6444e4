/*
 * Saves and loads one bill as a header row in ICSTJGBill and entry rows in ICSTJGBillEntry, using
 * the omodel header and the DetailColl lines as shared state. ShowBill fills that state from the
 * database, and AddBill and ModifyBill write it back. Each write runs on oCnK3 inside one
 * transaction that commits at the end or rolls back when any step throws. The PDA variants write
 * the header themselves and pass the key and bill number to stored procedures for the rest. The
 * WMS methods and ShowBill_Scheme use the oCn connection and the staging table
 * Kf_ICSTJGBillSub_WMS, whose rows go into DetailSubColl.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Pub_Class;
using Pub_Control;

namespace DAL
{
    public class ClsKf_STJGInBill_K3 : DBUtility.ClsXt_BaseBill
    {
        /// <summary>
        /// Header state shared by every method. ShowBill fills it. AddBill and ModifyBill read it.
        /// The PDA and WMS methods need the caller to set HInterID, HBillNo and the other header
        /// fields first, because nothing here looks them up for those methods.
        /// </summary>
        public Model.ClsKf_STJGInBillMain_K3 omodel = new Model.ClsKf_STJGInBillMain_K3();
        /// <summary>
        /// Entry lines. Each item becomes one ICSTJGBillEntry row keyed by the header's FInterID
        /// and the line's own HEntryID. ShowBill clears the list and refills it.
        /// </summary>
        public List<Model.ClsKf_STJGInBillSub_K3> DetailColl = new List<Model.ClsKf_STJGInBillSub_K3>();
        /// <summary>
        /// Staging lines that only ShowBill_Scheme fills; no write method here reads them.
        /// </summary>
        public List<Model.ClsKf_STJGInBillScheme_K3> DetailSubColl = new List<Model.ClsKf_STJGInBillScheme_K3>();

        /// <summary>
        /// Connection that carries the transaction for the ICSTJGBill tables; the WMS methods use
        /// oCn instead.
        /// </summary>
        public SQLHelper.ClsCNK3 oCnK3 = new SQLHelper.ClsCNK3();
		/// <summary>
		///  存储过程列名称定义
		/// </summary>
        public ClsKf_STJGInBill_K3()
		{
            // These key names match the table names written literally in the SQL below.
            MvarItemKeySub = "ICSTJGBillEntry";
            MvarItemKeySub2 = "";
            MvarItemKeySub3 = "";
            MvarItemKeySub4 = "";
            MvarItemKey = "ICSTJGBill";
			MvarReportTitle = "金蝶受托加工入库单";
            // The bill type goes into FTranType and is the first argument to
            // p_UpdateBillRelateData. It also filters the duplicate-number check and the WMS
            // staging query, so bills of other types are never matched.
            BillType = "92";
		}
		/// <summary>
		///  类的析构函数
		/// </summary>
        ~ClsKf_STJGInBill_K3()
        {
            DetailColl = null;
        }
		/// <summary>
		///  修改单据函数，生成修改的SQL语句，如有批次控制或序列号控制则返回该部分的语句
		/// </summary>
		/// <param name="lngBillKey">当前单据的内码</param>
		/// <param name="sReturn">返回参数，如有库存即时判为只读的单据，此处返回True SQL语句</param>
		/// <returns>修改是否成功</returns>
		public override bool ModifyBill(Int64 lngBillKey, ref string sReturn)
		{
			try
			{
                // Finds the biller by matching t_User.fname to the current user name and keeps the
                // first fuserid. SqlText doubles any quote, so a name such as a'b is sent as a''b.
                DataSet odsUser = oK3Cn.RunProcReturn("select top 1 fuserid from t_User where fname='" + SqlText(ClsPub.CurUserName) + "'", "t_User");
                if (odsUser.Tables[0].Rows.Count > 0)
                {
                    omodel.HBillerID = ClsPub.isLong(odsUser.Tables[0].Rows[0][0]);
                }
                else
                {
                    //根据版本给值
                    omodel.HBillerID = 16394;
                }

                omodel.HBillType = BillType;
                // The transaction starts only after the user lookup, which runs on oK3Cn and is
                // not part of it.
                oCnK3.BeginTran();
                // The old header and every old line are removed and then rewritten under the same
                // key. A line dropped from DetailColl disappears, and the bill keeps its FInterID.
                oCnK3.RunProc("Delete From ICSTJGBill  where FInterID=" + lngBillKey.ToString());
                oCnK3.RunProc("Delete From ICSTJGBillEntry  where FInterID=" + lngBillKey.ToString());
                
                // The key is forced to lngBillKey so the header and all lines use the deleted
                // bill's ID even if omodel held another.
                omodel.HInterID = lngBillKey;
                // FBillerID takes the HBillerID found above. FUpStockWhenSave is written as 1, and
                // FROB takes HRedBlueFlag.
                oCnK3.RunProc("INSERT INTO ICSTJGBill(FInterID,FBillNo,FBrNo,FTranType,FCancellation,FStatus,FUpStockWhenSave,FROB,Fdate,FCheckDate,FBillerID,FMultiCheckDate1,FMultiCheckDate2,FMultiCheckDate3,FMultiCheckDate4,FMultiCheckDate5,FMultiCheckDate6,FSelTranType,FCustID,FDCStockID,FFManagerID,FSManagerID)VALUES (" + omodel.HInterID.ToString() + ",'" + SqlText(omodel.HBillNo) + "','0','" + BillType + "',0,0,1," + omodel.HRedBlueFlag.ToString() + ",'" + omodel.HDate.ToShortDateString() + "',Null," + omodel.HBillerID.ToString() + ",Null,Null,Null,Null,Null,Null,0," + omodel.HCustID.ToString() + "," + omodel.HWHID.ToString() + "," + omodel.HFManagerID.ToString() + "," + omodel.HSManagerID.ToString() + ") ");

                // Each line's HEntryID is written unchanged; no renumbering happens here, so the
                // caller's entry IDs are what the table gets.
                foreach (Model.ClsKf_STJGInBillSub_K3 omodel1 in DetailColl)
                {
                    // Setting the key on the line object keeps DetailColl in step with what was
                    // saved.
                    omodel1.HInterID = omodel.HInterID;
					// Fauxqty and FQty both receive HQty, so the two quantity columns always match
					// on saved lines; the source-bill columns are written again from the lines, so
					// a bill keeps the source links that ShowBill loaded.
					oCnK3.RunProc("INSERT INTO ICSTJGBillEntry (FInterID,FEntryID,FBrNo,FMapNumber,FMapName,FItemID,FAuxPropID,FUnitID,FBatchNo,FSecCoefficient,Fauxqty,FQty,FSecQty,FKFDate,FKFPeriod,FPeriodDate,FDCStockID,FDCSPID,Fnote,FSourceBillNo,FSourceTranType,FSourceInterId,FSourceEntryID)VALUES (" + omodel.HInterID.ToString() + "," + omodel1.HEntryID.ToString() + ",0,'','',"+omodel1.HMaterID.ToString()+","+omodel1.HPropertyID.ToString()+","+omodel1.HUnitID.ToString()+",'"+SqlText(omodel1.HBatchNo)+"',"+omodel1.HSecUnitRate.ToString()+","+omodel1.HQty.ToString()+","+omodel1.HQty.ToString()+","+omodel1.HSecQty.ToString()+",'"+omodel1.HKFDate.ToShortDateString()+"',"+omodel1.HKFPeriod.ToString()+",'"+omodel1.HPeriodDate.ToShortDateString()+"',"+omodel1.HWHID.ToString()+","+omodel1.HSPID.ToString()+",'"+SqlText(omodel1.HRemark)+ "','" + SqlText(omodel1.HSourceBillNo) + "','" + SqlText(omodel1.HSourceBillType) + "'," + omodel1.HSourceInterID.ToString() + "," + omodel1.HSourceEntryID.ToString() + ")");
                }

				// Runs after all lines exist and inside the same transaction, so a failure here
				// also rolls back the header and lines.
				oCnK3.RunProc("EXEC p_UpdateBillRelateData " + BillType + "," + omodel.HInterID.ToString() + ",'ICSTJGBill','ICSTJGBillEntry'");

				// The message is set before Commit. If Commit throws, the catch replaces it with
				// the error text.
				sReturn = "修改单据成功！";
				oCnK3.Commit();
				return true;
			}
			catch (Exception err)
			{
				// Any failure rolls back and returns false with the message. DeleteBill and the
				// PDA methods rethrow after rolling back instead.
				sReturn = err.Message;
				oCnK3.RollBack();
				return false;
			}
		}
		/// <summary>
		///  新增单据函数，使用指定的单据包生成数据
		/// </summary>
		/// <param name="sReturn">返回参数，如有库存即时判为只读的单据，此处返回True SQL语句</param>
		/// <returns>修改是否成功</returns>
		public override bool AddBill(ref string sReturn)
		{
            try
            {
                DataSet odsUser = oK3Cn.RunProcReturn("select top 1 fuserid from t_User where fname='" + SqlText(ClsPub.CurUserName) + "'", "t_User");
                if (odsUser.Tables[0].Rows.Count > 0)
                {
                    omodel.HBillerID = ClsPub.isLong(odsUser.Tables[0].Rows[0][0]);
                }
                else
                {
                    //根据版本给值
                   omodel.HBillerID = 16394;
                }

                omodel.HBillType = BillType;

                // Draws the next interior ID through GetICMaxNum. ltrim turns the output into
                // text, and isLong parses it. This call runs before BeginTran, so it is outside
                // the transaction.
                DataSet ods = oCnK3.RunProcReturn("declare @InterID int set @InterID=0 exec GetICMaxNum 'ICSTJGBill', @InterID output, 1  select ltrim(@InterID)","GetICMaxNum");
                omodel.HInterID = ClsPub.isLong(ods.Tables[0].Rows[0][0]);

                // Everything from the header insert through p_UpdateBillRelateData is one unit of
                // work.
                oCnK3.BeginTran();

                oCnK3.RunProc("INSERT INTO ICSTJGBill(FInterID,FBillNo,FBrNo,FTranType,FCancellation,FStatus,FUpStockWhenSave,FROB,Fdate,FCheckDate,FBillerID,FMultiCheckDate1,FMultiCheckDate2,FMultiCheckDate3,FMultiCheckDate4,FMultiCheckDate5,FMultiCheckDate6,FSelTranType,FCustID,FDCStockID,FFManagerID,FSManagerID)VALUES (" + omodel.HInterID.ToString() + ",'" + SqlText(omodel.HBillNo) + "','0','" + BillType + "',0,0,1," + omodel.HRedBlueFlag.ToString() + ",'" + omodel.HDate.ToShortDateString() + "',Null," + omodel.HBillerID.ToString() + ",Null,Null,Null,Null,Null,Null,0," + omodel.HCustID.ToString() + "," + omodel.HWHID.ToString() + "," + omodel.HFManagerID.ToString() + "," + omodel.HSManagerID.ToString() + ") ");

                foreach (Model.ClsKf_STJGInBillSub_K3 omodel1 in DetailColl)
                {
                    omodel1.HInterID = omodel.HInterID;
                    // A new bill's lines get an empty source bill number and zero source IDs and
                    // type. Unlike ModifyBill, AddBill records no link to any source bill.
                    oCnK3.RunProc("INSERT INTO ICSTJGBillEntry (FInterID,FEntryID,FBrNo,FMapNumber,FMapName,FItemID,FAuxPropID,FUnitID,FBatchNo,FSecCoefficient,Fauxqty,FQty,FSecQty,FKFDate,FKFPeriod,FPeriodDate,FDCStockID,FDCSPID,Fnote,FSourceBillNo,FSourceTranType,FSourceInterId,FSourceEntryID)VALUES (" + omodel.HInterID.ToString() + "," + omodel1.HEntryID.ToString() + ",0,'','',"+omodel1.HMaterID.ToString()+","+omodel1.HPropertyID.ToString()+","+omodel1.HUnitID.ToString()+",'"+SqlText(omodel1.HBatchNo)+"',"+omodel1.HSecUnitRate.ToString()+","+omodel1.HQty.ToString()+","+omodel1.HQty.ToString()+","+omodel1.HSecQty.ToString()+",'"+omodel1.HKFDate.ToShortDateString()+"',"+omodel1.HKFPeriod.ToString()+",'"+omodel1.HPeriodDate.ToShortDateString()+"',"+omodel1.HWHID.ToString()+","+omodel1.HSPID.ToString()+",'"+SqlText(omodel1.HRemark)+"','',0,0,0)");
                 
                }

                // Same follow-up procedure as ModifyBill, called with this bill type, the new key
                // and both table names.
                oCnK3.RunProc("EXEC p_UpdateBillRelateData " + BillType + "," + omodel.HInterID.ToString() + ",'ICSTJGBill','ICSTJGBillEntry'");


                // On success, omodel.HInterID holds the new key, so a caller can reload the bill
                // with ShowBill.
                sReturn = "新增单据成功！";
                oCnK3.Commit();
                return true;
            }
            catch (Exception err)
            {
                sReturn = err.Message;
                oCnK3.RollBack();
                return false;
            }
		}
		/// <summary>
		///  显示单据函数，使用指定的单据包显示数据
		/// </summary>
		/// <param name="lngBillKey">单据的内码</param>
		/// <param name="sReturn">返回参数，如有库存即时判为只读的单据，此处返回True SQL语句</param>
		/// <returns>显示是否成功</returns>
		public override bool ShowBill(Int64 lngBillKey, ref string sReturn)
		{
			try 
			{
                DataSet rsMain;
				DataSet rsDetail;
                string sSql;
                

				sSql = "Select * from ICSTJGBill Where FInterID=" + lngBillKey.ToString();
                // The header is read first. If it is missing, the method stops before omodel or
                // DetailColl change.
                rsMain = oCnK3.RunProcReturn(sSql, "ICSTJGBill");

				if (rsMain.Tables[0].Rows.Count == 0) 
				{
					sReturn = "单据未找到！";
					return false;
				}

				omodel.HInterID = ClsPub.isLong(rsMain.Tables[0].Rows[0]["FInterID"]);
                
				omodel.HBillNo = rsMain.Tables[0].Rows[0]["FBillNo"].ToString();
				// A null Fdate makes Convert.ToDateTime throw, which lands in the catch and
				// returns false.
				omodel.HDate = Convert.ToDateTime(rsMain.Tables[0].Rows[0]["Fdate"]);
				omodel.HCustID =ClsPub.isLong(rsMain.Tables[0].Rows[0]["FCustID"]);
				omodel.HWHID = ClsPub.isLong(rsMain.Tables[0].Rows[0]["FDCStockID"]);
				omodel.HFManagerID = ClsPub.isLong(rsMain.Tables[0].Rows[0]["FFManagerID"]);
				omodel.HSManagerID = ClsPub.isLong(rsMain.Tables[0].Rows[0]["FSManagerID"]);

				omodel.HRedBlueFlag = ClsPub.isLong(rsMain.Tables[0].Rows[0]["FROB"]);
				omodel.HCheckDate = rsMain.Tables[0].Rows[0]["FCheckDate"].ToString();
				
				// FBillerID is resolved to a user name; when no user row matches, HMaker is empty.
				omodel.HMaker = "";
				// Looks up the biller's name by its numeric ID taken from the header row.
				DataSet rsUser = oCnK3.RunProcReturn("select fname from t_User where fuserid=" + ClsPub.isLong(rsMain.Tables[0].Rows[0]["FBillerID"]), "t_User");
				if (rsUser.Tables[0].Rows.Count > 0)
				{
					omodel.HMaker = rsUser.Tables[0].Rows[0][0].ToString();
				}


                // FCheckDate is read as text; a null column turns into an empty string.
                omodel.HCheckDate = rsMain.Tables[0].Rows[0]["FCheckDate"].ToString().Trim();


                // A zero checker ID marks an unchecked bill and clears HChecker; so does a nonzero
                // ID whose user row is missing.
                if (ClsPub.isLong(rsMain.Tables[0].Rows[0]["FCheckerID"]) != 0)
                {
                    omodel.HChecker = "";
                    rsUser = oCnK3.RunProcReturn("select fname from t_User where fuserid=" + ClsPub.isLong(rsMain.Tables[0].Rows[0]["FCheckerID"]), "t_User");
                    if (rsUser.Tables[0].Rows.Count > 0)
                    {
                        omodel.HChecker = rsUser.Tables[0].Rows[0][0].ToString();
                    }
                }
                else
                {
                    omodel.HChecker = "";
                }
               

				sSql = "Select * from ICSTJGBillEntry Where FInterID=" + lngBillKey.ToString();
                // Lines are read only after the header, checker and biller are resolved. A failure
                // before this point leaves the previous DetailColl untouched.
                rsDetail = oCnK3.RunProcReturn(sSql, "ICSTJGBillEntry");

				// Clearing first means that only this bill's lines remain after the load.
				DetailColl.Clear();
				for (int i = 0; i < rsDetail.Tables[0].Rows.Count; i++)
				{
                    Model.ClsKf_STJGInBillSub_K3 omodel1 = new Model.ClsKf_STJGInBillSub_K3();
					
					omodel1.HInterID = ClsPub.isLong(rsDetail.Tables[0].Rows[i]["FInterID"].ToString());
					omodel1.HEntryID = ClsPub.isLong(rsDetail.Tables[0].Rows[i]["FEntryID"].ToString());
					omodel1.HMaterID = ClsPub.isLong(rsDetail.Tables[0].Rows[i]["FItemID"].ToString());
					omodel1.HPropertyID = ClsPub.isLong(rsDetail.Tables[0].Rows[i]["FAuxPropID"].ToString());
					omodel1.HUnitID = ClsPub.isLong(rsDetail.Tables[0].Rows[i]["FUnitID"].ToString());
					omodel1.HBatchNo = rsDetail.Tables[0].Rows[i]["FBatchNo"].ToString().Trim();
					omodel1.HSecUnitRate = ClsPub.isDoule(rsDetail.Tables[0].Rows[i]["FSecCoefficient"].ToString());
					// HQty comes from Fauxqty. FQty is not read, since saving writes both from the
					// same value.
					omodel1.HQty = ClsPub.isDoule(rsDetail.Tables[0].Rows[i]["Fauxqty"].ToString());
					omodel1.HSecQty = ClsPub.isDoule(rsDetail.Tables[0].Rows[i]["FSecQty"].ToString());
                    // Dates go through isDate on their text form rather than a direct cast.
                    omodel1.HKFDate = ClsPub.isDate(rsDetail.Tables[0].Rows[i]["FKFDate"].ToString());
					omodel1.HKFPeriod = ClsPub.isLong(rsDetail.Tables[0].Rows[i]["FKFPeriod"].ToString());
                    omodel1.HPeriodDate = ClsPub.isDate(rsDetail.Tables[0].Rows[i]["FPeriodDate"].ToString());
					omodel1.HWHID = ClsPub.isLong(rsDetail.Tables[0].Rows[i]["FDCStockID"].ToString());
					omodel1.HSPID = ClsPub.isLong(rsDetail.Tables[0].Rows[i]["FDCSPID"].ToString());
					omodel1.HRemark =rsDetail.Tables[0].Rows[i]["FNote"].ToString().Trim();

                    // Source links are kept on the line so that ModifyBill writes them back
                    // unchanged.
                    omodel1.HSourceInterID = ClsPub.isLong(rsDetail.Tables[0].Rows[i]["FSourceInterId"].ToString());
                    omodel1.HSourceEntryID = ClsPub.isLong(rsDetail.Tables[0].Rows[i]["FSourceEntryID"].ToString());
                    omodel1.HSourceBillType = rsDetail.Tables[0].Rows[i]["FSourceTranType"].ToString().Trim();
                    omodel1.HSourceBillNo = rsDetail.Tables[0].Rows[i]["FSourceBillNo"].ToString().Trim();

					DetailColl.Add(omodel1);
				}

				sReturn = "显示单据成功！";
				return true;
			}
			catch (Exception err)
			{
				sReturn = err.Message;
				return false;
			}
		}

        /// <summary>
        /// Returns true when the number is already used by a bill of this type. For a new bill it
        /// checks every bill. Otherwise it leaves out lngBillKey, so re-saving a bill under its own
        /// number is not reported. An error also returns false, with the message in sReturn.
        /// </summary>
        public virtual bool IsExistBillNo(ref String sReturn, String sBillNo, ClsPub.Enum_BillStatus oBillStatus, Int64 lngBillKey)
        {
            try
            {
                String sSql;
                if (oBillStatus == ClsPub.Enum_BillStatus.BillStatus_AddNew)
                {
                    sSql = "Select FInterID from ICSTJGBill where FTranType='" + BillType + "' and FBillNo ='" + SqlText(sBillNo) + "'";
                }
                else
                {
                    sSql = "Select FInterID from ICSTJGBill where FTranType='" + BillType + "' and FBillNo ='" + SqlText(sBillNo) + "' and FInterID<>" + lngBillKey;
                }

                // Any returned row counts as a duplicate; the row's contents are not used.
                DataSet rs = oCnK3.RunProcReturn(sSql, "ICSTJGBill");
                if (rs.Tables[0].Rows.Count != 0)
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
            catch (Exception err)
            {
                sReturn = err.Message;
                return false;
            }
        }
        		/// <summary>
		///  删除单据，生成删除的SQL语句
		/// </summary>
		/// <param name="lngBillKey">当前单据的内码</param>
		/// <param name="sReturn">返回参数，如有库存即时判为只读的单据，此处返回True SQL语句</param>
		/// <returns>修改是否成功</returns>
        public virtual bool DeleteBill(Int64 lngBillKey, ref string sReturn)
        {
            try
            {
                // Header and lines are removed in one transaction. The header uses a built string,
                // while the lines pass lngBillKey as the value for @p0.
                oCnK3.BeginTran();
                oCnK3.RunProc("Delete From  ICSTJGBill where FInterID=" + lngBillKey.ToString());
                oCnK3.RunProcReturn("Delete From ICSTJGBillEntry where FInterID=@p0", "ICSTJGBillEntry", lngBillKey);
               
                

                sReturn = "删除单据成功！";
                oCnK3.Commit();
                return true;
            }
            catch (Exception err)
            {
                sReturn = err.Message;
                oCnK3.RollBack();
                // Rethrows after the rollback, so callers get an exception rather than false.
                throw err;
            }
        }
        /// <summary>
        /// Does nothing for this bill type, so no related data is cleared when a bill is deleted.
        /// </summary>
        public override void DeleteRelation(ref string sReturn, long lngBillKey)
        {
        }

        /// <summary>
        /// Expects omodel to be filled by the caller, including HBillerID, which is not looked up
        /// here. Only the header is deleted before h_p_Kf_STJGInBillSub_Insert_K3 runs with the key
        /// and bill number. The header is then inserted again and p_UpdateBillRelateData runs, all
        /// in one transaction.
        /// </summary>
        public bool AddBill_PDA(ref string sReturn)
        {
            try
            {
                oCnK3.BeginTran();
                oCnK3.RunProc("Delete From ICSTJGBill  where FInterID=" + omodel.HInterID.ToString());
                oCnK3.RunProc("EXEC h_p_Kf_STJGInBillSub_Insert_K3 "+omodel.HInterID.ToString()+",'"+SqlText(omodel.HBillNo)+"'");
                oCnK3.RunProc("Insert Into ICSTJGBill (FInterID,FBillNo,FBrNo,FTranType,FCancellation,FStatus,FUpStockWhenSave,FROB,Fdate,FCheckDate,FBillerID,FMultiCheckDate1,FMultiCheckDate2,FMultiCheckDate3,FMultiCheckDate4,FMultiCheckDate5,FMultiCheckDate6,FSelTranType,FCustID,FDCStockID,FFManagerID,FSManagerID)VALUES (" + omodel.HInterID.ToString() + ",'" + SqlText(omodel.HBillNo) + "','0','" + BillType + "',0,0,1," + omodel.HRedBlueFlag.ToString() + ",'" + omodel.HDate.ToShortDateString() + "',Null," + omodel.HBillerID.ToString() + ",Null,Null,Null,Null,Null,Null,0," + omodel.HCustID.ToString() + "," + omodel.HWHID.ToString() + "," + omodel.HFManagerID.ToString() + "," + omodel.HSManagerID.ToString() + ") ");
                               
                oCnK3.RunProc("EXEC p_UpdateBillRelateData " + BillType + "," + omodel.HInterID.ToString() + ",'ICSTJGBill','ICSTJGBillEntry'");
                
                sReturn = "新增单据成功！";
                oCnK3.Commit();
                return true;
            }
            catch (Exception err)
            {
                sReturn = err.Message;
                oCnK3.RollBack();
                throw err;
            }
        }

        /// <summary>
        /// Starts like AddBill_PDA. After the header insert it runs
        /// h_p_K3_UpdateBillRelateData_STJGIn_Back_New and then h_p_Kf_STJGInBill_Check_K3, in that
        /// order, instead of p_UpdateBillRelateData. An error in either procedure undoes the header
        /// too.
        /// </summary>
        public bool AddBill_PDA_Back(ref string sReturn)
        {
            try
            {
                oCnK3.BeginTran();
                oCnK3.RunProc("Delete From ICSTJGBill  where FInterID=" + omodel.HInterID.ToString());
                oCnK3.RunProc("EXEC h_p_Kf_STJGInBillSub_Insert_K3 " + omodel.HInterID.ToString() + ",'" + SqlText(omodel.HBillNo) + "'");
                oCnK3.RunProc("INSERT INTO ICSTJGBill (FInterID,FBillNo,FBrNo,FTranType,FCancellation,FStatus,FUpStockWhenSave,FROB,Fdate,FCheckDate,FBillerID,FMultiCheckDate1,FMultiCheckDate2,FMultiCheckDate3,FMultiCheckDate4,FMultiCheckDate5,FMultiCheckDate6,FSelTranType,FCustID,FDCStockID,FFManagerID,FSManagerID)VALUES (" + omodel.HInterID.ToString() + ",'" + SqlText(omodel.HBillNo) + "','0','" + BillType + "',0,0,1," + omodel.HRedBlueFlag.ToString() + ",'" + omodel.HDate.ToShortDateString() + "',Null," + omodel.HBillerID.ToString() + ",Null,Null,Null,Null,Null,Null,0," + omodel.HCustID.ToString() + "," + omodel.HWHID.ToString() + "," + omodel.HFManagerID.ToString() + "," + omodel.HSManagerID.ToString() + ") ");

                oCnK3.RunProc("EXEC h_p_K3_UpdateBillRelateData_STJGIn_Back_New "+omodel.HInterID.ToString());
                oCnK3.RunProc("EXEC h_p_Kf_STJGInBill_Check_K3 "+omodel.HInterID.ToString());
                sReturn = "新增单据成功！";
                oCnK3.Commit();
                return true;
            }
            catch (Exception err)
            {
                sReturn = err.Message;
                oCnK3.RollBack();
                throw err;
            }
        }

        /// <summary>
        /// Hands the whole job to one procedure on oCn, passing the header key, bill type and bill
        /// number. This method sends no SQL of its own to the ICSTJGBill tables.
        /// </summary>
        public bool AddBill_WMS_PDA(ref string sReturn)
        {
            try
            {
                oCn.BeginTran();
                oCn.RunProc("EXEC h_p_Kf_ICSTJGBillSub_WMS_Insert " + omodel.HInterID.ToString() + ",'" + BillType + "','" + SqlText(omodel.HBillNo) + "'");
              
                sReturn = "新增成功！";
                oCn.Commit();
                return true;
            }
            catch (Exception err)
            {
                sReturn = err.Message;
                oCn.RollBack();
                throw err;
            }
        }
        /// <summary>
        /// Works on one source line, given by its source interior and entry IDs. The row insert
        /// runs first and the status update second. Both share the oCn transaction, so a failed
        /// status update also removes the inserted row.
        /// </summary>
        public bool AddBill_WMS_PDA(Int64 sHSourceInterID, Int64 sHSourceEntryID, ref string sReturn)
        {
            try
            {
                oCn.BeginTran();
                oCn.RunProc("EXEC h_p_Kf_ICSTJGBillSub_WMS_RowInsert " + sHSourceInterID.ToString() + "," + sHSourceEntryID.ToString() + ",'" + BillType + "'");
                oCn.RunProc("EXEC h_p_K3_STJGIn_Status_UPDate " + sHSourceInterID.ToString() + "," + sHSourceEntryID.ToString() + ",'" + BillType + "'");

                sReturn = "新增成功！";
                oCn.Commit();
                return true;
            }
            catch (Exception err)
            {
                sReturn = err.Message;
                oCn.RollBack();
                throw err;
            }
        }
        /// <summary>
        /// Loads staging rows for this key and bill type into DetailSubColl. with (nolock) can
        /// return rows another transaction has not yet committed. Errors are rethrown, unlike
        /// ShowBill, which returns false.
        /// </summary>
        public bool ShowBill_Scheme(Int64 lngBillKey, ref string sReturn)
        {
            try
            {
                DataSet rs = oCn.RunProcReturn("Select * from Kf_ICSTJGBillSub_WMS   with (nolock) Where HInterID=" + lngBillKey.ToString() + " and HBillType='" + BillType + "'", "Kf_ICSTJGBillSub_WMS");

                // The list is cleared only after the query succeeds, so a failed read leaves the
                // earlier rows in place.
                DetailSubColl.Clear();
                for (int i = 0; i < rs.Tables[0].Rows.Count; i++)
                {
                    Model.ClsKf_STJGInBillScheme_K3 omodel1 = new Model.ClsKf_STJGInBillScheme_K3();

                    omodel1.HInterID = ClsPub.isLong(rs.Tables[0].Rows[i]["HInterID"].ToString());
                    omodel1.HEntryID = ClsPub.isLong(rs.Tables[0].Rows[i]["HEntryID"].ToString());
                    omodel1.HItemID = ClsPub.isLong(rs.Tables[0].Rows[i]["HItemID"].ToString());
                    omodel1.HBillType = rs.Tables[0].Rows[i]["HBillType"].ToString();
                    omodel1.HMaterID = ClsPub.isLong(rs.Tables[0].Rows[i]["HMaterID"].ToString());
                    omodel1.HProcID = ClsPub.isLong(rs.Tables[0].Rows[i]["HProcID"].ToString());
                    omodel1.HWhID = ClsPub.isLong(rs.Tables[0].Rows[i]["HWhID"].ToString());
                    omodel1.HGroupID = ClsPub.isLong(rs.Tables[0].Rows[i]["HGroupID"].ToString());
                    omodel1.HQty = ClsPub.isDoule(rs.Tables[0].Rows[i]["HQty"].ToString());
                    omodel1.HBarCode = rs.Tables[0].Rows[i]["HBarCode"].ToString();
                    omodel1.HAddr = rs.Tables[0].Rows[i]["HAddr"].ToString();
                    omodel1.HMaker = rs.Tables[0].Rows[i]["HMaker"].ToString();
                    omodel1.HMakeDate = ClsPub.isDate(rs.Tables[0].Rows[i]["HMakeDate"].ToString());
                    omodel1.HSourceInterID = ClsPub.isLong(rs.Tables[0].Rows[i]["HSourceInterID"].ToString());
                    omodel1.HSourceEntryID = ClsPub.isLong(rs.Tables[0].Rows[i]["HSourceEntryID"].ToString());
                    omodel1.HSourceBillType = rs.Tables[0].Rows[i]["HSourceBillType"].ToString();
                    omodel1.HSourceBillNo = rs.Tables[0].Rows[i]["HSourceBillNo"].ToString();
                    omodel1.HSourceItemID = ClsPub.isLong(rs.Tables[0].Rows[i]["HSourceItemID"].ToString());

                    DetailSubColl.Add(omodel1);
                }

                sReturn = "显示单据成功！";
                return true;
            }
            catch (Exception err)
            {
                sReturn = err.Message;
                throw err;
            }
        }

        /// <summary>
        ///  转义SQL字符串中的单引号
        /// </summary>
        private static string SqlText(string sValue)
        {
            // Doubles each single quote so a value stays inside its SQL string literal, for
            // example a'b becomes a''b. A null value becomes an empty string.
            return sValue == null ? "" : sValue.Replace("'", "''");
        }
	}

}
