/*
 * Reads, writes and deletes one contracted-processing issue slip: a header row in ICSTJGBill and
 * its item rows in ICSTJGBillEntry, plus WMS scan rows kept in Kf_ICSTJGBillSub_WMS. The header
 * lives in omodel and the item rows in DetailColl; ShowBill fills both from the database, and
 * AddBill and ModifyBill write them back. Most writes go through oCnK3 inside one transaction that
 * is rolled back on any exception, and every save ends by running p_UpdateBillRelateData or its
 * back variant to link the slip to its upstream bills. The PDA and WMS methods pass ids to stored
 * procedures instead of writing DetailColl rows from this class.
 */
using System;
using System.Data;
using Model;
using SQLHelper;
using Pub_Class;
namespace DAL
{
	public class ClsKf_STJGOutBill_K3:DBUtility.ClsXt_BaseBill
	{
        /// <summary>
        /// Header values shared by every method: ShowBill fills it, and AddBill, ModifyBill and the
        /// PDA methods read it to build the header insert.
        /// </summary>
        public ClsKf_STJGOutBillMain_K3 omodel = new ClsKf_STJGOutBillMain_K3();
        /// <summary>
        /// Item rows that AddBill and ModifyBill insert one by one and that ShowBill clears and
        /// refills.
        /// </summary>
        public System.Collections.Generic.List<ClsKf_STJGOutBillSub_K3> DetailColl = new System.Collections.Generic.List<ClsKf_STJGOutBillSub_K3>();
        /// <summary>
        /// Scan rows loaded by ShowBill_Scheme; no other method here reads or writes this list.
        /// </summary>
        public System.Collections.Generic.List<ClsKf_STJGOutBillScheme_K3> DetailSubColl = new System.Collections.Generic.List<ClsKf_STJGOutBillScheme_K3>();

        /// <summary>
        /// Connection for the ICSTJGBill tables and their stored procedures; its BeginTran, Commit
        /// and RollBack bracket each save and delete.
        /// </summary>
        public ClsCNK3 oCnK3 = new ClsCNK3();
        /// <summary>
        /// Second connection, used only by the WMS methods and ShowBill_Scheme.
        /// </summary>
        public ClsCN oCn = new ClsCN();
		/// <summary>
		/// Sets the names and type code that the base bill class works with. The SQL in this class
		/// hard-codes ICSTJGBill and ICSTJGBillEntry, so changing MvarItemKey or MvarItemKeySub
		/// here does not change which tables are written.
		/// </summary>
		public ClsKf_STJGOutBill_K3()
		{
			MvarItemKeySub="ICSTJGBillEntry";//物料明细表格名称
            MvarItemKeySub2 = "";//其他明细表格名称
            MvarItemKeySub3 = "";//检验表格名称
            MvarItemKeySub4 = "";//序列号表格名称

            MvarItemKey = "ICSTJGBill";//单据名称
            MvarReportTitle = "受托加工领料单";//单据显示名称
            BillType = "137";//单据类型
		}

		/// <summary>
		/// On finalization only the DetailColl reference is dropped; omodel and DetailSubColl are
		/// left as they are.
		/// </summary>
		~ClsKf_STJGOutBill_K3()
		{
			DetailColl = null ;
		}

        /// <summary>
        /// Doubles each single quote so that text can sit inside a quoted SQL literal, and turns
        /// null into an empty string. For example, a'b becomes a''b, and the literal '" + "a''b" +
        /// "' is read back by SQL Server as a'b.
        /// </summary>
        private static string SqlText(string sValue)
        {
            return sValue == null ? "" : sValue.Replace("'", "''");
        }

        /// <summary>
        /// Replaces an existing slip by deleting its header and item rows and inserting them again
        /// from omodel and DetailColl. All of this runs in one transaction. On any exception it
        /// rolls back and returns false, with the exception message in sReturn.
        /// </summary>
        public override bool ModifyBill(long lngBillKey, ref string sReturn)
        {
            try
            {
                // The user lookup goes through oK3Cn and runs before the transaction starts, so it
                // is not part of the rollback.
                DataSet Ds = oK3Cn.RunProcReturn("select top 1 fuserid from t_User where fname='" + SqlText(ClsPub.CurUserName) + "'", "t_User");
                if (Ds.Tables[0].Rows.Count != 0)
                {
                    omodel.HBillerID = Pub_Class.ClsPub.isLong(Ds.Tables[0].Rows[0][0]);
                }
                else
                {
                    // When the current user name matches no t_User row, the biller falls back to
                    // the fixed id 16394.
                    omodel.HBillerID = 16394;
                }               

                omodel.HBillType = BillType;

                // The transaction opens only after the user lookup, so the deletes and inserts
                // below commit or roll back together.
                oCnK3.BeginTran();

                // Both the header and the entries are deleted before reinserting. Rows that were
                // removed from DetailColl therefore disappear from the database rather than
                // lingering.
                oCnK3.RunProc("Delete From ICSTJGBill  where FInterID=" + lngBillKey.ToString());
                oCnK3.RunProc("Delete From ICSTJGBillEntry  where FInterID=" + lngBillKey.ToString());

                // The key passed in overrides whatever id omodel held, so the rewritten rows keep
                // the slip's original FInterID.
                omodel.HInterID = lngBillKey;

                // FBillerID receives the HBillerID resolved above.
                oCnK3.RunProc("INSERT INTO ICSTJGBill(FInterID,FBillNo,FBrNo,FTranType,FCancellation,FStatus,FUpStockWhenSave,FROB,Fdate,FCheckDate,FBillerID,FMultiCheckDate1,FMultiCheckDate2,FMultiCheckDate3,FMultiCheckDate4,FMultiCheckDate5,FMultiCheckDate6,FSelTranType,FCustID,FDeptID,Fuse,FSCStockID,FFManagerID,FSManagerID)" +
                    "VALUES (" + omodel.HInterID.ToString() + ",'" + SqlText(omodel.HBillNo) + "','0','" + BillType + "',0,0,1," + omodel.HRedBlueFlag.ToString() + ",'" + omodel.HDate.ToShortDateString() + "',Null," + omodel.HBillerID.ToString() + ",Null,Null,Null,Null,Null,Null,0," + omodel.HCustID.ToString() +
                    "," + omodel.HDeptID.ToString() + ",'" + SqlText(omodel.Huse) + "'," + omodel.HWHID.ToString() + "," + omodel.HFManagerID.ToString() + "," + omodel.HSManagerID.ToString() + ") ");


                // With an empty DetailColl the slip is saved with a header and no item rows.
                foreach (ClsKf_STJGOutBillSub_K3 oItem in DetailColl)
                {
                    oItem.HInterID = omodel.HInterID;

                    // HQty is written to both Fauxqty and FQty. FEntryID is taken from each item's
                    // HEntryID as it stands, since nothing here renumbers entries. The source bill
                    // fields are copied from the item, which keeps the links that ShowBill loaded.
                    oCnK3.RunProc("INSERT INTO ICSTJGBillEntry (FInterID,FEntryID,FBrNo,FMapNumber,FMapName,FItemID,FAuxPropID,FUnitID,FBatchNo,FSecCoefficient,FAuxQtyMust,Fauxqty,FQty,FSecQty,FKFDate,FKFPeriod,FPeriodDate,FSCStockID,FDCSPID,FOperSN,FOperID,FNote,FICMOBillNo,FICMOInterID,FSourceBillNo,FSourceTranType,FSourceInterId,FSourceEntryID)" +
                        "VALUES (" + omodel.HInterID.ToString() + "," + oItem.HEntryID.ToString() + ",0,'','',"
                        + oItem.HMaterID.ToString() + "," + oItem.HPropertyID.ToString() + "," + oItem.HUnitID.ToString() + ",'" + SqlText(oItem.HBatchNo) + "'," + oItem.HSecUnitRate.ToString() + ","
                        + oItem.HAuxQtyMust.ToString() + "," + oItem.HQty.ToString() + "," + oItem.HQty.ToString() + "," + oItem.HSecQty.ToString() + ",'" + oItem.HKFDate.ToShortDateString() + "'," + oItem.HKFPeriod.ToString() + ",'"
                        + oItem.HPeriodDate.ToShortDateString() + "'," + oItem.HWHID.ToString() + "," + oItem.HSPID.ToString() + "," + oItem.HProcSN.ToString() + "," + oItem.HProcID.ToString() + ",'" + SqlText(oItem.HRemark) + "','" + SqlText(oItem.HICMOBillNo) + "'," + oItem.HICMOInterID.ToString() + ",'" + SqlText(oItem.HSourceBillNo) + "','" + SqlText(oItem.HSourceBillType) + "'," + oItem.HSourceInterID.ToString() + "," + oItem.HSourceEntryID.ToString() + ")");

                }


                //建立与上层单据的关联关系
                oCnK3.RunProc("EXEC p_UpdateBillRelateData " + BillType + "," + omodel.HInterID.ToString() + ",'ICSTJGBill','ICSTJGBillEntry'");
                sReturn = "修改单据成功！";
                // sReturn is set before Commit; if Commit throws, the catch overwrites it with the
                // error text.
                oCnK3.Commit();
                return true;
            }
            catch (Exception e)
            {
                sReturn = e.Message;
                oCnK3.RollBack();
                return false;
            }
        }


		/// <summary>
		/// Inserts a new slip under a freshly allocated FInterID and returns true on success. It
		/// returns false after a rollback on any exception.
		/// </summary>
		public override bool AddBill(ref string sReturn)
		{

            try
            {
                DataSet Ds = oK3Cn.RunProcReturn("select top 1 fuserid from t_User where fname='" + SqlText(ClsPub.CurUserName) + "'", "t_User");
                if (Ds.Tables[0].Rows.Count != 0)
                {
                    omodel.HBillerID = Pub_Class.ClsPub.isLong(Ds.Tables[0].Rows[0][0]);
                }
                else
                {
                    // Same fallback biller id as in ModifyBill when the user name is not found.
                    omodel.HBillerID = 16394;
                }               

                omodel.HBillType = BillType;


                // GetICMaxNum returns the next id through an output parameter. The final select
                // trims it to text, which isLong then parses into HInterID. This call runs before
                // BeginTran.
                Ds = oCnK3.RunProcReturn("declare @InterID int set @InterID=0 exec GetICMaxNum 'ICSTJGBill', @InterID output, 1  select ltrim(@InterID)", "GetICMaxNum");
                // The new id is stored in omodel, so after a successful AddBill the caller can
                // read it from omodel.HInterID.
                omodel.HInterID = Pub_Class.ClsPub.isLong(Ds.Tables[0].Rows[0][0]);


                oCnK3.BeginTran();


                oCnK3.RunProc("INSERT INTO ICSTJGBill(FInterID,FBillNo,FBrNo,FTranType,FCancellation,FStatus,FUpStockWhenSave,FROB,Fdate,FCheckDate,FBillerID,FMultiCheckDate1,FMultiCheckDate2,FMultiCheckDate3,FMultiCheckDate4,FMultiCheckDate5,FMultiCheckDate6,FSelTranType,FCustID,FDeptID,Fuse,FSCStockID,FFManagerID,FSManagerID)" +
                    "VALUES (" + omodel.HInterID.ToString() + ",'" + SqlText(omodel.HBillNo) + "','0','" + BillType + "',0,0,1," + omodel.HRedBlueFlag.ToString() + ",'" + omodel.HDate.ToShortDateString() + "',Null," + omodel.HBillerID.ToString() + ",Null,Null,Null,Null,Null,Null,0," + omodel.HCustID.ToString() +
                    "," + omodel.HDeptID.ToString() + ",'" + SqlText(omodel.Huse) + "'," + omodel.HWHID.ToString() + "," + omodel.HFManagerID.ToString() + "," + omodel.HSManagerID.ToString() + ") ");



                foreach (ClsKf_STJGOutBillSub_K3 oItem in DetailColl)
                {
                    // Each item is stamped with the new header id before its row is written.
                    oItem.HInterID = omodel.HInterID;

                    // Unlike ModifyBill, this insert writes an empty source bill number and type
                    // and zero source ids, whatever the items hold.
                    oCnK3.RunProc("INSERT INTO ICSTJGBillEntry (FInterID,FEntryID,FBrNo,FMapNumber,FMapName,FItemID,FAuxPropID,FUnitID,FBatchNo,FSecCoefficient,FAuxQtyMust,Fauxqty,FQty,FSecQty,FKFDate,FKFPeriod,FPeriodDate,FSCStockID,FDCSPID,FOperSN,FOperID,FNote,FICMOBillNo,FICMOInterID,FSourceBillNo,FSourceTranType,FSourceInterId,FSourceEntryID)" +
                        "VALUES (" + omodel.HInterID.ToString() + "," + oItem.HEntryID.ToString() + ",0,'','',"
                        + oItem.HMaterID.ToString() + "," + oItem.HPropertyID.ToString() + "," + oItem.HUnitID.ToString() + ",'" + SqlText(oItem.HBatchNo) + "'," + oItem.HSecUnitRate.ToString() + ","
                        + oItem.HAuxQtyMust.ToString() + "," + oItem.HQty.ToString() + "," + oItem.HQty.ToString() + "," + oItem.HSecQty.ToString() + ",'" + oItem.HKFDate.ToShortDateString() + "'," + oItem.HKFPeriod.ToString() + ",'"
                        + oItem.HPeriodDate.ToShortDateString() + "'," + oItem.HWHID.ToString() + "," + oItem.HSPID.ToString() + "," + oItem.HProcSN.ToString() + "," + oItem.HProcID.ToString() + ",'" + SqlText(oItem.HRemark) + "','" + SqlText(oItem.HICMOBillNo) + "'," + oItem.HICMOInterID.ToString() + ",'',0,0,0)");
                }
                //建立与上层单据的关联关系
                oCnK3.RunProc("EXEC p_UpdateBillRelateData " + BillType + "," + omodel.HInterID.ToString() + ",'ICSTJGBill','ICSTJGBillEntry'");
                sReturn = "新增单据成功！";
                oCnK3.Commit();
                return true;
            }
            catch (Exception e)
            {
                sReturn = e.Message;
                oCnK3.RollBack();
                return false;
            }
		}

        /// <summary>
        /// Loads slip lngBillKey into omodel and DetailColl, and returns false with a message if no
        /// header row exists. On an exception it returns false with the error text and does not
        /// rethrow.
        /// </summary>
        public override bool ShowBill(long lngBillKey, ref string sReturn)
        {
            DataSet Ds;
            try
            {
                Ds = oCnK3.RunProcReturn("Select * from ICSTJGBill Where FInterID=" + lngBillKey.ToString(), "ICSTJGBill");
                // When the header is missing the method returns here, before DetailColl is
                // cleared, so rows from an earlier load remain in the list.
                if (Ds.Tables[0].Rows.Count == 0)
                {
                    sReturn = "单据未找到！";
                    return false;
                }

                omodel.HInterID = Pub_Class.ClsPub.isLong(Ds.Tables[0].Rows[0]["FInterID"]);
                omodel.HBillNo = Ds.Tables[0].Rows[0]["FBillNo"].ToString();
                // Convert.ToDateTime throws on a DBNull date, and the catch then turns that into a
                // false return.
                omodel.HDate = Convert.ToDateTime(Ds.Tables[0].Rows[0]["Fdate"]);
                omodel.HCustID = Pub_Class.ClsPub.isLong(Ds.Tables[0].Rows[0]["FCustID"]);
                omodel.HDeptID = Pub_Class.ClsPub.isLong(Ds.Tables[0].Rows[0]["FDeptID"]);
                omodel.Huse = Ds.Tables[0].Rows[0]["Fuse"].ToString();
                omodel.HWHID = Pub_Class.ClsPub.isLong(Ds.Tables[0].Rows[0]["FSCStockID"]);
                omodel.HFManagerID = Pub_Class.ClsPub.isLong(Ds.Tables[0].Rows[0]["FFManagerID"]);
                omodel.HSManagerID = Pub_Class.ClsPub.isLong(Ds.Tables[0].Rows[0]["FSManagerID"]);
                omodel.HRedBlueFlag = Pub_Class.ClsPub.isLong(Ds.Tables[0].Rows[0]["FROB"]);
                omodel.HCheckDate = Ds.Tables[0].Rows[0]["FCheckDate"].ToString();

                // Resolves the biller id on the header to a user name for display.
                DataSet oDs = oCnK3.RunProcReturn("select fname from t_User where fuserid=" + Pub_Class.ClsPub.isLong(Ds.Tables[0].Rows[0]["FBillerID"]), "t_User");
                // When the biller id matches no user, HMaker is empty.
                omodel.HMaker = "";
                if (oDs.Tables[0].Rows.Count != 0)
                {
                    omodel.HMaker = oDs.Tables[0].Rows[0][0].ToString();
                }

                // The trimmed check date replaces the untrimmed value stored from the same column
                // a few lines above.
                omodel.HCheckDate = Ds.Tables[0].Rows[0]["FCheckDate"].ToString().Trim();

                // A checker id of zero means the slip has not been checked, so HChecker is cleared
                // instead of left from an earlier load; so is an id that matches no user.
                if (Pub_Class.ClsPub.isLong(Ds.Tables[0].Rows[0]["FCheckerID"]) != 0)
                {
                    // HChecker is reset first, so a checker id that matches no user leaves it
                    // empty.
                    omodel.HChecker = "";
                    oDs = oCnK3.RunProcReturn("select fname from t_User where fuserid=" + Pub_Class.ClsPub.isLong(Ds.Tables[0].Rows[0]["FCheckerID"]), "t_User");
                    if (oDs.Tables[0].Rows.Count != 0)
                    {
                        omodel.HChecker = oDs.Tables[0].Rows[0][0].ToString();
                    }
                }
                else
                {
                    omodel.HChecker = "";
                }

                DataSet dsItem = oCnK3.RunProcReturn("Select * from ICSTJGBillEntry Where FInterID=" + lngBillKey.ToString(), "ICSTJGBillEntry");
                // Clearing before the loop stops rows from a previous load from mixing with this
                // slip's rows.
                DetailColl.Clear();
                for (int j = 0; j < dsItem.Tables[0].Rows.Count; j++)
                {
                    ClsKf_STJGOutBillSub_K3 item = new ClsKf_STJGOutBillSub_K3();
                    item.HInterID = Pub_Class.ClsPub.isLong(dsItem.Tables[0].Rows[j]["FInterID"].ToString());
                    item.HEntryID = Pub_Class.ClsPub.isLong(dsItem.Tables[0].Rows[j]["FEntryID"].ToString());
                    item.HMaterID = Pub_Class.ClsPub.isLong(dsItem.Tables[0].Rows[j]["FItemID"].ToString());
                    item.HPropertyID = Pub_Class.ClsPub.isLong(dsItem.Tables[0].Rows[j]["FAuxPropID"].ToString());
                    item.HUnitID = Pub_Class.ClsPub.isLong(dsItem.Tables[0].Rows[j]["FUnitID"].ToString());
                    item.HBatchNo = dsItem.Tables[0].Rows[j]["FBatchNo"].ToString().Trim();
                    item.HSecUnitRate = Pub_Class.ClsPub.isDoule(dsItem.Tables[0].Rows[j]["FSecCoefficient"].ToString());
                    item.HAuxQtyMust = Pub_Class.ClsPub.isDoule(dsItem.Tables[0].Rows[j]["FAuxQtyMust"].ToString());
                    // HQty is read from Fauxqty; FQty is not read back, although the saves write
                    // the same value to both columns.
                    item.HQty = Pub_Class.ClsPub.isDoule(dsItem.Tables[0].Rows[j]["Fauxqty"].ToString());
                    item.HSecQty = Pub_Class.ClsPub.isDoule(dsItem.Tables[0].Rows[j]["FSecQty"].ToString());
                    // Date columns go through isDate on their string form rather than a direct
                    // cast.
                    item.HKFDate = Pub_Class.ClsPub.isDate(dsItem.Tables[0].Rows[j]["FKFDate"].ToString());
                    item.HKFPeriod = Pub_Class.ClsPub.isLong(dsItem.Tables[0].Rows[j]["FKFPeriod"].ToString());
                    item.HPeriodDate = Pub_Class.ClsPub.isDate(dsItem.Tables[0].Rows[j]["FPeriodDate"].ToString());
                    item.HWHID = Pub_Class.ClsPub.isLong(dsItem.Tables[0].Rows[j]["FSCStockID"].ToString());
                    item.HSPID = Pub_Class.ClsPub.isLong(dsItem.Tables[0].Rows[j]["FDCSPID"].ToString());
                    item.HProcSN = Pub_Class.ClsPub.isLong(dsItem.Tables[0].Rows[j]["FOperSN"].ToString());
                    item.HProcID = Pub_Class.ClsPub.isLong(dsItem.Tables[0].Rows[j]["FOperID"].ToString());
                    item.HRemark = dsItem.Tables[0].Rows[j]["FNote"].ToString().Trim();
                    // The source fields are loaded here, and ModifyBill writes them back
                    // unchanged.
                    item.HSourceInterID = Pub_Class.ClsPub.isLong(dsItem.Tables[0].Rows[j]["FSourceInterId"].ToString());
                    item.HSourceEntryID = Pub_Class.ClsPub.isLong(dsItem.Tables[0].Rows[j]["FSourceEntryID"].ToString());
                    item.HSourceBillType = dsItem.Tables[0].Rows[j]["FSourceTranType"].ToString().Trim();
                    item.HSourceBillNo = dsItem.Tables[0].Rows[j]["FSourceBillNo"].ToString().Trim();

                    DetailColl.Add(item);
                }
                sReturn = "显示单据成功！";
                return true;
            }
            catch (Exception e)
            {
                sReturn = e.Message;
                return false;
            }
        }

        /// <summary>
        /// 查找单号是否存在
        /// </summary>
        /// <param name="sReturn">返回信息</param>
        /// <param name="sBillNo">单据号码</param>
        /// <param name="oBillStatus">单据状态</param>
        /// <param name="lngBillKey">单据编号</param>
        /// <returns>重复为 true</returns>
        //查找单号是否存在
        public virtual bool IsExistBillNo(ref string sReturn, string sBillNo, Pub_Class.ClsPub.Enum_BillStatus oBillStatus, long lngBillKey)
        {
            // Returns true when another slip of this type already uses sBillNo. On an exception it
            // also returns false, so callers must check sReturn to tell a failure from "no
            // duplicate".
            try
            {
                string sSql = "";
                DataSet Ds;
                // A new slip has no row of its own yet, so any match counts. Otherwise the slip's
                // own row is excluded. For example, editing slip 100 whose number only slip 100
                // uses finds no row and returns false.
                if (oBillStatus == ClsPub.Enum_BillStatus.BillStatus_AddNew)
                    sSql = "Select FInterID from ICSTJGBill where FTranType='" + BillType + "' and FBillNo ='" + SqlText(sBillNo) + "'";
                else
                    sSql = "Select FInterID from ICSTJGBill where FTranType='" + BillType + "' and FBillNo ='" + SqlText(sBillNo) + "' and FInterID<>" + lngBillKey.ToString();
                Ds = oCnK3.RunProcReturn(sSql, "ICSTJGBill");
                if (Ds.Tables[0].Rows.Count != 0)
                {
                    sReturn = "单号重复";
                    return true;
                }
                sReturn = "单号未重复";
                return false;
            }
            catch (Exception e)
            {
                sReturn = e.Message;
                return false;
            }
        }

        /// <summary>
        /// 删除单据
        /// </summary>
        /// <param name="sReturn">返回信息</param>
        /// <param name="lngBillKey">单据编号</param>
        /// <returns>成功为true</returns>
        public virtual bool DeleteBill(long lngBillKey, ref string sReturn)
        {
            // Deletes the header and entry rows in one transaction. Unlike ModifyBill, it rethrows
            // after rolling back instead of returning false.
            try
            {
                oCnK3.BeginTran();

                oCnK3.RunProc("Delete From  ICSTJGBill where FInterID=" + lngBillKey.ToString());
                // The entry delete passes the key as the @p0 parameter through RunProcReturn,
                // while the header delete concatenates it into the SQL.
                oCnK3.RunProcReturn("Delete From ICSTJGBillEntry where FInterID=@p0", "ICSTJGBillEntry", lngBillKey);
                
                sReturn = "删除单据成功！";
                oCnK3.Commit();
                return true;
            }
            catch (Exception e)
            {
                sReturn = e.Message;
                oCnK3.RollBack();
                throw e;
            }
        }

        public override void DeleteRelation(ref string sReturn, long lngBillKey)
		{
			// Empty body: deleting a slip here runs no relation cleanup.
			;
		}

        /// <summary>
        /// 生成单据（PDA出库）
        /// </summary>
        public bool AddBill_PDA(ref string sReturn)
        {
            // Rebuilds a slip from PDA data for the id and bill number the caller has set in
            // omodel. It does not look up the biller, so HBillerID must already be set. Errors
            // roll back and are rethrown.
            try
            {
                oCnK3.BeginTran();

                // Only the header is deleted here. The entry rows are left to the stored procedure
                // that follows.
                oCnK3.RunProc("Delete From ICSTJGBill  where FInterID=" + omodel.HInterID.ToString());
                //公用过程调用（增）
                oCnK3.RunProc("EXEC h_p_Kf_STJGOutBillSub_Insert_K3 " + omodel.HInterID.ToString() + ",'" + SqlText(omodel.HBillNo) + "'");
              

                // The header insert comes after the procedure call but in the same transaction, so
                // both commit together.
                oCnK3.RunProc("Insert Into ICSTJGBill (FInterID,FBillNo,FBrNo,FTranType,FCancellation,FStatus,FUpStockWhenSave,FROB,Fdate,FCheckDate,FBillerID,FMultiCheckDate1,FMultiCheckDate2,FMultiCheckDate3,FMultiCheckDate4,FMultiCheckDate5,FMultiCheckDate6,FSelTranType,FCustID,FDeptID,Fuse,FSCStockID,FFManagerID,FSManagerID)VALUES ("
                        + omodel.HInterID.ToString() + ",'" + SqlText(omodel.HBillNo) + "','0','" + BillType + "',0,0,1," + omodel.HRedBlueFlag.ToString() + ",'" + omodel.HDate.ToShortDateString() + "',Null," + omodel.HBillerID.ToString() + ",Null,Null,Null,Null,Null,Null,0," + omodel.HCustID.ToString() + "," + omodel.HDeptID.ToString() + ",'" + SqlText(omodel.Huse) + "'," + omodel.HWHID.ToString() + "," + omodel.HFManagerID.ToString() + "," + omodel.HSManagerID.ToString() + ") ");

                //供应链建立与上层单据的关联关系
                oCnK3.RunProc("EXEC p_UpdateBillRelateData " + BillType + "," + omodel.HInterID.ToString() + ",'ICSTJGBill','ICSTJGBillEntry'");
                sReturn = "新增单据成功！";
                oCnK3.Commit();
                return true;
            }
            catch (Exception e)
            {
                sReturn = e.Message;
                oCnK3.RollBack();
                throw e;
            }
        }

        /// <summary>
        /// 生成单据（PDA出库 回退）
        /// </summary>
        public bool AddBill_PDA_Back(ref string sReturn)
        {
            // Same steps as AddBill_PDA, except that the linking uses the back procedure and a
            // check procedure then runs on the finished slip.
            try
            {
                oCnK3.BeginTran();

                // Clears any header already stored under this id so the insert below does not
                // collide with it.
                oCnK3.RunProc("Delete From ICSTJGBill  where FInterID=" + omodel.HInterID.ToString());
                //公用过程调用（增）
                oCnK3.RunProc("EXEC h_p_Kf_STJGOutBillSub_Insert_K3 " + omodel.HInterID.ToString() + ",'" + SqlText(omodel.HBillNo) + "'");
              

                // This header insert repeats the one in AddBill_PDA and uses the same omodel
                // fields.
                oCnK3.RunProc("INSERT INTO ICSTJGBill (FInterID,FBillNo,FBrNo,FTranType,FCancellation,FStatus,FUpStockWhenSave,FROB,Fdate,FCheckDate,FBillerID,FMultiCheckDate1,FMultiCheckDate2,FMultiCheckDate3,FMultiCheckDate4,FMultiCheckDate5,FMultiCheckDate6,FSelTranType,FCustID,FDeptID,Fuse,FSCStockID,FFManagerID,FSManagerID)" +
                    "VALUES (" + omodel.HInterID.ToString() + ",'" + SqlText(omodel.HBillNo) + "','0','" + BillType + "',0,0,1," + omodel.HRedBlueFlag.ToString() + ",'" + omodel.HDate.ToShortDateString() + "',Null," + omodel.HBillerID.ToString() + ",Null,Null,Null,Null,Null,Null,0," + omodel.HCustID.ToString() + "," + omodel.HDeptID.ToString() + ",'" + SqlText(omodel.Huse) + "'," + omodel.HWHID.ToString() + "," + omodel.HFManagerID.ToString() + "," + omodel.HSManagerID.ToString() + ") ");

                //供应链建立与上层单据的关联关系
                oCnK3.RunProc("EXEC h_p_K3_UpdateBillRelateData_STJGOut_Back_New " + omodel.HInterID.ToString());


                //受托加工检查
                oCnK3.RunProc("EXEC h_p_Kf_STJGOutBill_Check_K3 " + omodel.HInterID.ToString());
                sReturn = "新增单据成功！";
                oCnK3.Commit();
                return true;
            }
            catch (Exception e)
            {
                sReturn = e.Message;
                oCnK3.RollBack();
                throw e;
            }
        }


        /// <summary>
        /// 生成单据（WMS同步-整单）
        /// </summary>
        public bool AddBill_WMS_PDA(ref string sReturn)
        {
            try
            {
                // Works on oCn rather than oCnK3, so this transaction does not cover the
                // ICSTJGBill writes made by other methods.
                oCn.BeginTran();

                // Passes the header id, type code and bill number to the procedure; DetailColl and
                // DetailSubColl are not used.
                oCn.RunProc("EXEC h_p_Kf_ICSTJGBillSub_WMS_Insert " + omodel.HInterID.ToString() +",'"+ BillType + "','" + SqlText(omodel.HBillNo) + "'");

                sReturn = "新增成功！";
                oCn.Commit();
                return true;
            }
            catch (Exception e)
            {
                sReturn = e.Message;
                oCn.RollBack();
                throw e;
            }
        }

        /// <summary>
        /// 生成单据（WMS同步-分单）
        /// </summary>
        public bool AddBill_WMS_PDA(long sHSourceInterID, long sHSourceEntryID, ref string sReturn)
        {
            try
            {
                // Row-level variant keyed by a source bill id and entry id. It inserts and then
                // updates status in that order, in one oCn transaction.
                oCn.BeginTran();

                oCn.RunProc("EXEC h_p_Kf_ICSTJGBillSub_WMS_RowInsert " + sHSourceInterID.ToString() + "," + sHSourceEntryID.ToString() + ",'" + BillType + "'");
                // Runs after the row insert so that the status update sees the row just added.
                oCn.RunProc("EXEC h_p_K3_STJGOut_Status_UPDate " + sHSourceInterID.ToString() + "," + sHSourceEntryID.ToString() + ",'" + BillType + "'");

                sReturn = "新增成功！";
                oCn.Commit();
                return true;
            }
            catch (Exception e)
            {
                sReturn = e.Message;
                oCn.RollBack();
                // As with the other PDA methods, the exception is rethrown after the rollback.
                throw e;
            }
        }

        /// <summary>
        /// 查询单据（WMS同步）
        /// </summary>
        public bool ShowBill_Scheme(long lngBillKey, ref string sReturn)
        {
            try
            {
                // Reads with nolock on oCn, so it can see rows from transactions that have not
                // committed yet.
                DataSet Ds = oCn.RunProcReturn("Select * from Kf_ICSTJGBillSub_WMS " +
                    "  with (nolock) Where HInterID=" + lngBillKey.ToString() + " and HBillType='" + BillType + "'"
                    , "Kf_ICSTJGBillSub_WMS");

                // DetailSubColl is cleared even when the query returns no rows, leaving an empty
                // list.
                DetailSubColl.Clear();
                for (int j = 0; j < Ds.Tables[0].Rows.Count; j++)
                {
                    	ClsKf_STJGOutBillScheme_K3 oItem = new ClsKf_STJGOutBillScheme_K3();
						oItem.HInterID	=	Pub_Class.ClsPub.isLong( Ds.Tables[0].Rows[j]["HInterID"].ToString());
						oItem.HEntryID	=	Pub_Class.ClsPub.isLong( Ds.Tables[0].Rows[j]["HEntryID"].ToString());
						oItem.HItemID	=	Pub_Class.ClsPub.isLong( Ds.Tables[0].Rows[j]["HItemID"].ToString());
						oItem.HBillType	=	Ds.Tables[0].Rows[j]["HBillType"].ToString();
						oItem.HMaterID	=	Pub_Class.ClsPub.isLong( Ds.Tables[0].Rows[j]["HMaterID"].ToString());
						oItem.HProcID	=	Pub_Class.ClsPub.isLong( Ds.Tables[0].Rows[j]["HProcID"].ToString());
						oItem.HWhID	=	Pub_Class.ClsPub.isLong( Ds.Tables[0].Rows[j]["HWhID"].ToString());
						oItem.HGroupID	=	Pub_Class.ClsPub.isLong( Ds.Tables[0].Rows[j]["HGroupID"].ToString());
						// HQty here is parsed with isDoule, the same helper used for the item
						// quantities in ShowBill.
						oItem.HQty	=	Pub_Class.ClsPub.isDoule( Ds.Tables[0].Rows[j]["HQty"].ToString());
						oItem.HBarCode	=	Ds.Tables[0].Rows[j]["HBarCode"].ToString();
						oItem.HAddr	=	Ds.Tables[0].Rows[j]["HAddr"].ToString();
						oItem.HMaker	=	Ds.Tables[0].Rows[j]["HMaker"].ToString();
						oItem.HMakeDate	=	Pub_Class.ClsPub.isDate(Ds.Tables[0].Rows[j]["HMakeDate"].ToString());
						oItem.HSourceInterID	=	Pub_Class.ClsPub.isLong( Ds.Tables[0].Rows[j]["HSourceInterID"].ToString());
						oItem.HSourceEntryID	=	Pub_Class.ClsPub.isLong( Ds.Tables[0].Rows[j]["HSourceEntryID"].ToString());
						oItem.HSourceBillType	=	Ds.Tables[0].Rows[j]["HSourceBillType"].ToString();
						oItem.HSourceBillNo	=	Ds.Tables[0].Rows[j]["HSourceBillNo"].ToString();
						oItem.HSourceItemID	=	Pub_Class.ClsPub.isLong( Ds.Tables[0].Rows[j]["HSourceItemID"].ToString());

                    DetailSubColl.Add(oItem);
                }

                sReturn = "显示单据成功！";
                return true;
            }
            catch (Exception e)
            {
                sReturn = e.Message;
                // Unlike ShowBill, this method rethrows after setting sReturn, so callers must
                // catch the exception.
                throw e;
            }
        }

    }
}
