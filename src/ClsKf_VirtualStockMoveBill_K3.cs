/*
 * Saves, loads and deletes a virtual stock move bill stored as one POStockBill header row and its
 * POStockBillEntry lines, held in memory as omodel and DetailColl. ShowBill fills both from the
 * database. AddBill and ModifyBill write them back in one transaction on oCnK3 and then run
 * p_UpdateBillRelateData. The PDA methods write only the header themselves, leave line rows to
 * stored procedures, and then update relations and check the bill. The WMS methods and
 * ShowBill_Scheme use a separate table through oCn and put their results in DetailSubColl. Text
 * fields from the models pass through SqlStr before they are concatenated into SQL.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Model;

namespace DAL
{
    /// <summary>
    /// BillType and the MvarItemKey fields are set here but declared in the base class, which also
    /// supplies the oK3Cn and oCn connections used below.
    /// </summary>
    public class ClsKf_VirtualStockMoveBill_K3:DBUtility.ClsXt_BaseBill
    {
        /// <summary>
        /// Header of the current bill. ShowBill fills it, and every insert reads it, so callers
        /// must set it, including HBillerID for the PDA methods, before saving.
        /// </summary>
        public Model.ClsKf_VirtualStockMoveBillMain_K3 omodel = new Model.ClsKf_VirtualStockMoveBillMain_K3();
        /// <summary>
        /// Entry lines written by AddBill and ModifyBill. ShowBill clears and refills it, and on
        /// save each line's HInterID is overwritten with the header key.
        /// </summary>
        public List<Model.ClsKf_VirtualStockMoveBillSub_K3> DetailColl = new List<Model.ClsKf_VirtualStockMoveBillSub_K3>();
        /// <summary>
        /// Rows from Kf_POStockBillSub_WMS. Only ShowBill_Scheme fills this list.
        /// </summary>
        public List<Model.ClsKf_VirtualStockMoveBillScheme_K3> DetailSubColl = new List<Model.ClsKf_VirtualStockMoveBillScheme_K3>();

        /// <summary>
        /// Connection for the POStockBill and POStockBillEntry reads and writes and for their
        /// transactions. The user-name lookup uses oK3Cn, and the WMS methods use oCn.
        /// </summary>
        public SQLHelper.ClsCNK3 oCnK3 = new SQLHelper.ClsCNK3();

        public ClsKf_VirtualStockMoveBill_K3()
        {
            // Main and entry table names for the base class. The other sub-table keys stay empty
            // because only one entry table is involved.
            MvarItemKeySub = "POStockBillEntry";
            MvarItemKeySub2 = "";
            MvarItemKeySub3 = "";
            MvarItemKeySub4 = "";
            MvarItemKey = "POStockBill";
            MvarReportTitle = "金蝶虚仓调拨单";
            // Written as FTranType in every header insert. It also filters IsExistBillNo and the
            // WMS scheme query and is passed to the relation and WMS procedures.
            BillType = "74";//金蝶单据类型

        }

        ~ClsKf_VirtualStockMoveBill_K3()
        {
            DetailColl = null;
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal; for example,
        /// ab'c becomes ab''c. A null input stays null, and concatenation turns it into an empty
        /// literal ''.
        /// </summary>
        private static string SqlStr(string sValue)
        {
            return sValue == null ? null : sValue.Replace("'", "''");
        }

        /// <summary>
        /// 修改单据
        /// </summary>
        /// <param name="lngBillKey">单据Key值</param>
        public override bool ModifyBill(long lngBillKey, ref string sReturn)
        {
            // Replaces the stored bill with the in-memory one. Both tables are emptied for
            // lngBillKey and rewritten under that same FInterID, so the key does not change. Any
            // failure rolls back and returns false with the error text.
            try
            {
                //用户
                DataSet ds = oK3Cn.RunProcReturn("select top 1 fuserid from t_User where fname='" + SqlStr(Pub_Class.ClsPub.CurUserName) + "'", "t_User");
                // The biller is the t_User id whose name matches the current user. If no user
                // matches, a fixed default id is used instead.
                if (ds.Tables[0].Rows.Count != 0)
                {
                    omodel.HBillerID = Pub_Class.ClsPub.isLong(ds.Tables[0].Rows[0][0]);
                }
                else
                {
                    omodel.HBillerID = 16394;
                }

                omodel.HBillType = BillType;

                // The transaction starts after the user lookup, which runs on oK3Cn, so that
                // lookup is not part of it.
                oCnK3.BeginTran();
                //删除老的单据
                oCnK3.RunProc("Delete From POStockBill  where FInterID=" + lngBillKey.ToString());
                oCnK3.RunProc("Delete From POStockBillEntry  where FInterID=" + lngBillKey.ToString());

                // The key comes from the argument, not from any earlier omodel value. The header
                // is then saved as unchecked: FCancellation and FStatus are 0, FUpStockWhenSave is
                // 1, FCheckDate and the six multi-check dates are null, FSelTranType is 0 and
                // FBrNo is '0'. ToShortDateString follows the current culture's date format.
                omodel.HInterID = lngBillKey;
                //插入主表 POStockBill
                oCnK3.RunProc("INSERT INTO POStockBill"
                    + "(FInterID,FBillNo,FBrNo,FTranType,FCancellation,FStatus,"
                    + "FUpStockWhenSave,Fdate,FCheckDate,FBillerID,"
                    + "FMultiCheckDate1,FMultiCheckDate2,FMultiCheckDate3,FMultiCheckDate4,FMultiCheckDate5,"
                        + "FMultiCheckDate6,FSelTranType,FSCStockID,FDCStockID,FFManagerID,FSManagerID"
                    + ")"
                    + "VALUES ("
                    + omodel.HInterID.ToString() + ",'" + SqlStr(omodel.HBillNo) + "'" + ",'0'" + ",'" + BillType + "'" + ",0,0,1,'"
                    + omodel.HDate.ToShortDateString() + "',Null" + "," + omodel.HBillerID.ToString()
                    + ",Null" + ",Null" + ",Null" + ",Null" + ",Null" + ",Null" + ",0," + omodel.HSCWHID.ToString() + ","
                    + omodel.HWHID.ToString() + "," + omodel.HFManagerID.ToString() + "," + omodel.HSManagerID.ToString()
                    + ") ");
                //插入明细表 POStockBillEntry
                foreach (Model.ClsKf_VirtualStockMoveBillSub_K3 o in DetailColl)
                {
                    // Each line is tied to the header key before its insert, so the in-memory
                    // lines end up with the same key as the saved rows.
                    o.HInterID = omodel.HInterID;

                    // Fauxqty and FQty both receive HQty, and the source columns are written again
                    // from the lines, so the source links that ShowBill loaded stay.
                    oCnK3.RunProc("INSERT INTO POStockBillEntry "
                            + "(FInterID,FEntryID,FBrNo,FItemID,FAuxPropID,FUnitID,FBatchNo,FSecCoefficient,Fauxqty,FQty,FSecQty,"
                            + "Fauxprice,Famount,FKFDate,FKFPeriod,FPeriodDate,FDCStockID,FDCSPID,FSCStockID,FSCSPID,Fnote,"
                            + "FSourceBillNo,FSourceTranType,FSourceInterId,FSourceEntryID)"
                            + "VALUES ("
                            + omodel.HInterID.ToString() + "," + o.HEntryID.ToString() + ",'0'" + "," + o.HMaterID.ToString() + "," + o.HPropertyID.ToString()
                            + "," + o.HUnitID.ToString() + ",'" + SqlStr(o.HBatchNo) + "'"
                            + "," + o.HSecUnitRate.ToString() + "," + o.HQty.ToString() + "," + o.HQty.ToString() + "," + o.HSecQty.ToString()
                            + "," + o.HPrice.ToString() + "," + o.HMoney.ToString() + ",'" + o.HKFDate.ToShortDateString() + "',"
                            + o.HKFPeriod.ToString() + ",'" + o.HPeriodDate.ToShortDateString() + "'"
                            + "," + o.HWHID.ToString() + "," + o.HSPID.ToString() + "," + o.HSCWHID.ToString() + "," + o.HSCSPID.ToString()
                            + ",'" + SqlStr(o.HRemark) + "','" + SqlStr(o.HSourceBillNo) + "','" + SqlStr(o.HSourceBillType) + "'," + o.HSourceInterID.ToString() + "," + o.HSourceEntryID.ToString() + ")");
                }


                //更新单据引用和被引用关系
                oCnK3.RunProc("EXEC p_UpdateBillRelateData "
                + BillType + "," + omodel.HInterID.ToString() + ",'POStockBill','POStockBillEntry'");

                // The message is set before Commit. If Commit throws, the catch replaces it with
                // the error text.
                sReturn = "修改单据成功！";
                oCnK3.Commit();
                return true;
            }
            catch (Exception ex)
            {
                sReturn = ex.Message;
                // RollBack undoes the deletes and inserts made since BeginTran, so a failed save
                // leaves the old bill in place.
                oCnK3.RollBack();
                return false;
            }
        }

        /// <summary>
        /// 新增单据
        /// </summary>
        public override bool AddBill(ref string sReturn)
        {
            // Creates a new bill. A fresh key is fetched, then the header, the lines and the
            // relation update are written in one transaction. A failure rolls back and returns
            // false with the error text.
            try
            {
                //用户
                DataSet ds = oK3Cn.RunProcReturn("select top 1 fuserid from t_User where fname='" + SqlStr(Pub_Class.ClsPub.CurUserName) + "'", "t_User");
                // Same biller lookup and default id as in ModifyBill.
                if (ds.Tables[0].Rows.Count != 0)
                {
                    omodel.HBillerID = Pub_Class.ClsPub.isLong(ds.Tables[0].Rows[0][0]);
                }
                else
                {
                    omodel.HBillerID = 16394;
                }

                //单据类型
              
                omodel.HBillType = BillType;

                //取得KeyID
                DataSet ds2 = oCnK3.RunProcReturn("declare @InterID int set @InterID=0 exec GetICMaxNum 'POStockBill', @InterID output, 1  "
                                                + "select ltrim(@InterID)", "GetICMaxNum");
                // The key is read from the output parameter of GetICMaxNum, selected as trimmed
                // text and converted by isLong. This call runs before BeginTran, so it sits
                // outside the transaction that follows.
                omodel.HInterID = Pub_Class.ClsPub.isLong(ds2.Tables[0].Rows[0][0]);

                oCnK3.BeginTran();
                //插入主表 POStockBill
                oCnK3.RunProc("INSERT INTO POStockBill"
                    + "(FInterID,FBillNo,FBrNo,FTranType,FCancellation,FStatus,"
                    + "FUpStockWhenSave,Fdate,FCheckDate,FBillerID,"
                    + "FMultiCheckDate1,FMultiCheckDate2,FMultiCheckDate3,FMultiCheckDate4,FMultiCheckDate5,"
                        + "FMultiCheckDate6,FSelTranType,FSCStockID,FDCStockID,FFManagerID,FSManagerID"
                    + ")"
                    + "VALUES ("
                    + omodel.HInterID.ToString() + ",'" + SqlStr(omodel.HBillNo) + "'" + ",'0'" + ",'" + BillType + "'" + ",0,0,1,'"
                    + omodel.HDate.ToShortDateString() + "',Null" + "," + omodel.HBillerID.ToString()
                    + ",Null" + ",Null" + ",Null" + ",Null" + ",Null" + ",Null" + ",0," + omodel.HSCWHID.ToString() + ","
                    + omodel.HWHID.ToString() + "," + omodel.HFManagerID.ToString() + "," + omodel.HSManagerID.ToString()
                    + ") ");
                //插入明细表 POStockBillEntry
                foreach (Model.ClsKf_VirtualStockMoveBillSub_K3 o in DetailColl)
                {
                    o.HInterID = omodel.HInterID;

                    // New lines are saved with an empty source bill number and zero for the source
                    // type, source key and source entry. ModifyBill instead writes these values
                    // from each line.
                    oCnK3.RunProc("INSERT INTO POStockBillEntry "
                            + "(FInterID,FEntryID,FBrNo,FItemID,FAuxPropID,FUnitID,FBatchNo,FSecCoefficient,Fauxqty,FQty,FSecQty,"
                            + "Fauxprice,Famount,FKFDate,FKFPeriod,FPeriodDate,FDCStockID,FDCSPID,FSCStockID,FSCSPID,Fnote,"
                            + "FSourceBillNo,FSourceTranType,FSourceInterId,FSourceEntryID)"
                            + "VALUES ("
                            + omodel.HInterID.ToString() + "," + o.HEntryID.ToString() + ",'0'" + "," + o.HMaterID.ToString() + "," + o.HPropertyID.ToString()
                            + "," + o.HUnitID.ToString() + ",'" + SqlStr(o.HBatchNo) + "'"
                            + "," + o.HSecUnitRate.ToString() + "," + o.HQty.ToString() + "," + o.HQty.ToString() + "," + o.HSecQty.ToString()
                            + "," + o.HPrice.ToString() + "," + o.HMoney.ToString() + ",'" + o.HKFDate.ToShortDateString() + "',"
                            + o.HKFPeriod.ToString() + ",'" + o.HPeriodDate.ToShortDateString() + "'"
                            + "," + o.HWHID.ToString() + "," + o.HSPID.ToString() + "," + o.HSCWHID.ToString() + "," + o.HSCSPID.ToString()
                            + ",'" + SqlStr(o.HRemark) + "',''" + ",0,0,0)");
                }


                //更新单据引用和被引用关系
                oCnK3.RunProc("EXEC p_UpdateBillRelateData "
                + BillType + "," + omodel.HInterID.ToString() + ",'POStockBill','POStockBillEntry'");

                sReturn = "新增单据成功！";
                oCnK3.Commit();
                return true;
            }
            catch (Exception ex)
            {
                sReturn = ex.Message;
                oCnK3.RollBack();
                return false;
            }
        }

        /// <summary>
        /// 显示金蝶单据
        /// </summary>
        /// <param name="lngBillKey"></param>
        /// <returns></returns>
        public override bool ShowBill(long lngBillKey, ref string sReturn)
        {
            // Loads the header and lines for lngBillKey into omodel and DetailColl and writes
            // nothing. It returns false with a message if the header row is absent or any read
            // throws.
            try
            {
                //单据总表
                DataSet ds = oCnK3.RunProcReturn("Select * from POStockBill Where FInterID=" + lngBillKey.ToString(), "POStockBill");

                // When the header is missing, omodel and DetailColl keep whatever they held
                // before.
                if (ds.Tables[0].Rows.Count == 0)
                {
                    sReturn = "单据未找到！";
                    return false;
                }

                omodel.HInterID = Pub_Class.ClsPub.isLong(ds.Tables[0].Rows[0]["FInterID"]);
                omodel.HBillNo = Convert.ToString(ds.Tables[0].Rows[0]["FBillNo"]);
                // Convert.ToDateTime throws on a database null, which sends control to the catch
                // and returns false.
                omodel.HDate = Convert.ToDateTime(ds.Tables[0].Rows[0]["Fdate"]);

                // FSCStockID maps to HSCWHID and FDCStockID to HWHID, matching the columns the
                // inserts write them to.
                omodel.HSCWHID = Pub_Class.ClsPub.isLong(ds.Tables[0].Rows[0]["FSCStockID"]);
                omodel.HWHID = Pub_Class.ClsPub.isLong(ds.Tables[0].Rows[0]["FDCStockID"]);
                omodel.HFManagerID = Pub_Class.ClsPub.isLong(ds.Tables[0].Rows[0]["FFManagerID"]);
                omodel.HSManagerID = Pub_Class.ClsPub.isLong(ds.Tables[0].Rows[0]["FSManagerID"]);


                omodel.HCheckDate = Convert.ToString(ds.Tables[0].Rows[0]["FCheckDate"]);

                DataSet dsMaker = oCnK3.RunProcReturn("select fname from t_User where fuserid="
                                        + Pub_Class.ClsPub.isLong(ds.Tables[0].Rows[0]["FBillerID"]), "t_User");
                // If the biller id has no matching user, HMaker is empty.
                omodel.HMaker = "";
                if (dsMaker.Tables[0].Rows.Count != 0)
                {
                    omodel.HMaker = dsMaker.Tables[0].Rows[0][0].ToString();
                }

                // HCheckDate is kept as trimmed text, so a null FCheckDate becomes an empty
                // string.
                omodel.HCheckDate = ds.Tables[0].Rows[0]["FCheckDate"].ToString().Trim();

                // A checker id of zero means the bill is unchecked, so HChecker is cleared, as it
                // is for a non-zero id with no matching user.
                if (Pub_Class.ClsPub.isLong(ds.Tables[0].Rows[0]["FCheckerID"]) != 0)
                {
                    omodel.HChecker = "";
                    DataSet dsCheck = oCnK3.RunProcReturn("select fname from t_User where fuserid="
                                            + Pub_Class.ClsPub.isLong(ds.Tables[0].Rows[0]["FCheckerID"]), "t_User");
                    if (dsCheck.Tables[0].Rows.Count != 0)
                    {
                        omodel.HChecker = dsCheck.Tables[0].Rows[0][0].ToString();
                    }
                }
                else
                {
                    omodel.HChecker = "";
                }

                //单据明细表
                DataSet dsDetail = oCnK3.RunProcReturn(@"Select * from POStockBillEntry Where FInterID=" + lngBillKey.ToString(), "POStockBillEntry");
                // Cleared first so that lines from an earlier bill do not remain. A bill with no
                // lines leaves the list empty.
                DetailColl.Clear();
                for (int i = 0; i < dsDetail.Tables[0].Rows.Count; i++)
                {
                    Model.ClsKf_VirtualStockMoveBillSub_K3 oBillSub = new Model.ClsKf_VirtualStockMoveBillSub_K3();
                    // Each column is read as text and converted through the ClsPub helpers.
                    oBillSub.HInterID = Pub_Class.ClsPub.isLong(dsDetail.Tables[0].Rows[i]["FInterID"].ToString());
                    oBillSub.HEntryID = Pub_Class.ClsPub.isLong(dsDetail.Tables[0].Rows[i]["FEntryID"].ToString());
                    oBillSub.HMaterID = Pub_Class.ClsPub.isLong(dsDetail.Tables[0].Rows[i]["FItemID"].ToString());
                    oBillSub.HPropertyID = Pub_Class.ClsPub.isLong(dsDetail.Tables[0].Rows[i]["FAuxPropID"].ToString());
                    oBillSub.HUnitID = Pub_Class.ClsPub.isLong(dsDetail.Tables[0].Rows[i]["FUnitID"].ToString());
                    oBillSub.HBatchNo = dsDetail.Tables[0].Rows[i]["FBatchNo"].ToString().Trim();
                    oBillSub.HSecUnitRate = Pub_Class.ClsPub.isDoule(dsDetail.Tables[0].Rows[i]["FSecCoefficient"].ToString());
                    // HQty comes from Fauxqty only. FQty is not read, because the inserts write
                    // HQty to both columns.
                    oBillSub.HQty = Pub_Class.ClsPub.isDoule(dsDetail.Tables[0].Rows[i]["Fauxqty"].ToString());
                    oBillSub.HSecQty = Pub_Class.ClsPub.isDoule(dsDetail.Tables[0].Rows[i]["FSecQty"].ToString());
                    oBillSub.HPrice = Pub_Class.ClsPub.isDoule(dsDetail.Tables[0].Rows[i]["Fauxprice"].ToString());
                    oBillSub.HMoney = Pub_Class.ClsPub.isDoule(dsDetail.Tables[0].Rows[i]["Famount"].ToString());
                    oBillSub.HKFDate = Pub_Class.ClsPub.isDate(dsDetail.Tables[0].Rows[i]["FKFDate"].ToString());
                    oBillSub.HKFPeriod = Pub_Class.ClsPub.isLong(dsDetail.Tables[0].Rows[i]["FKFPeriod"].ToString());
                    oBillSub.HPeriodDate = Pub_Class.ClsPub.isDate(dsDetail.Tables[0].Rows[i]["FPeriodDate"].ToString());
                    oBillSub.HWHID = Pub_Class.ClsPub.isLong(dsDetail.Tables[0].Rows[i]["FDCStockID"].ToString());
                    oBillSub.HSPID = Pub_Class.ClsPub.isLong(dsDetail.Tables[0].Rows[i]["FDCSPID"].ToString());

                    oBillSub.HSCWHID = Pub_Class.ClsPub.isLong(dsDetail.Tables[0].Rows[i]["FSCStockID"].ToString());
                    oBillSub.HSCSPID = Pub_Class.ClsPub.isLong(dsDetail.Tables[0].Rows[i]["FSCSPID"].ToString());
                    oBillSub.HRemark = dsDetail.Tables[0].Rows[i]["FNote"].ToString().Trim();
                    oBillSub.HSourceInterID = Pub_Class.ClsPub.isLong(dsDetail.Tables[0].Rows[i]["FSourceInterId"].ToString());
                    oBillSub.HSourceEntryID = Pub_Class.ClsPub.isLong(dsDetail.Tables[0].Rows[i]["FSourceEntryID"].ToString());
                    oBillSub.HSourceBillType = dsDetail.Tables[0].Rows[i]["FSourceTranType"].ToString().Trim();
                    oBillSub.HSourceBillNo = dsDetail.Tables[0].Rows[i]["FSourceBillNo"].ToString().Trim();                  
                    DetailColl.Add(oBillSub);
                }

                sReturn = "显示单据成功！";
                return true;
            }
            catch (Exception ex)
            {
                sReturn = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Returns true when a bill of this BillType already uses sBillNo. For an existing bill,
        /// its own key is excluded, so saving a bill under its own number is not a duplicate. An
        /// error returns false with the error text, the same result as no duplicate.
        /// </summary>
        public virtual bool IsExistBillNo(ref string sReturn, string sBillNo, Pub_Class.ClsPub.Enum_BillStatus oBillStatus, long lngBillKey)
        {
            try
            {
                string sSql = "";
                // A new bill has no stored row yet, so any row with this number and type counts as
                // a clash.
                if (oBillStatus == Pub_Class.ClsPub.Enum_BillStatus.BillStatus_AddNew)
                {
                    sSql = "Select FInterID from POStockBill where FTranType='" + BillType + "' and FBillNo ='" + SqlStr(sBillNo) + "'";
                }
                else
                {
                    sSql = "Select FInterID from POStockBill where FTranType='" + BillType + "' and FBillNo ='" + SqlStr(sBillNo) + "'" + " and FInterID<>" + lngBillKey.ToString();
                }
                DataSet ds = oCnK3.RunProcReturn(sSql, "POStockBill");
                if (ds.Tables[0].Rows.Count != 0)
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
            catch (Exception ex)
            {
                sReturn = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 删除单据
        /// </summary>
        public virtual bool DeleteBill(long lngBillKey, ref string sReturn)
        {
            try
            {
                // The header and its lines are deleted. Unlike the other methods, a failure rolls
                // back and then rethrows instead of returning false.
                oCnK3.BeginTran();
                oCnK3.RunProc("Delete From  POStockBill where FInterID="
                            + lngBillKey.ToString());
                // The line delete passes lngBillKey as the @p0 parameter through RunProcReturn,
                // while the header delete concatenates the key into the SQL.
                oCnK3.RunProcReturn("Delete From POStockBillEntry where FInterID=@p0", "POStockBillEntry", lngBillKey);
                sReturn = "删除单据成功！";
                oCnK3.Commit();
                return true;
            }
            catch (Exception ex)
            {
                sReturn = ex.Message;
                oCnK3.RollBack();
                throw ex;
            }
        }

        /// <summary>
        /// 删除辅助表中的上下游关系
        /// </summary>
        /// <param name="lngBillKey">单据KEY</param>
        /// <param name="sReturn"></param>
        public override void DeleteRelation(ref string sReturn,long lngBillKey)
        {
            
        }

        /// <summary>
        /// 新增调仓单
        /// </summary>
        /// <param name="sReturn"></param>
        /// <returns></returns>
        public  bool AddBill_PDA(ref string sReturn)
        {
            // Rebuilds and checks the bill for omodel.HInterID in one transaction, without reading
            // DetailColl or looking up the user. Errors roll back and are rethrown after sReturn
            // is set.
            try
            {
                // Order inside the transaction: delete the old header row only, run
                // h_p_Kf_VirtualStockMoveBillSub_Insert_K3 with the key and bill number, insert
                // the header again with the same fixed flags as AddBill, update relations, then
                // run the check procedure.
                oCnK3.BeginTran();

                //删除
             
                oCnK3.RunProc("Delete From POStockBill  where FInterID="+omodel.HInterID.ToString());
                //插入 
                oCnK3.RunProc("EXEC h_p_Kf_VirtualStockMoveBillSub_Insert_K3 "+omodel.HInterID.ToString()+",'"+SqlStr(omodel.HBillNo)+"'");


                //插入主表 POStockBill
                oCnK3.RunProc("INSERT INTO POStockBill "
                    + "(FInterID,FBillNo,FBrNo,FTranType,FCancellation,FStatus,"
                    + "FUpStockWhenSave,Fdate,FCheckDate,FBillerID,"
                    + "FMultiCheckDate1,FMultiCheckDate2,FMultiCheckDate3,FMultiCheckDate4,FMultiCheckDate5,"
                        + "FMultiCheckDate6,FSelTranType,FSCStockID,FDCStockID,FFManagerID,FSManagerID"
                    + ")"
                    + "VALUES ("
                    + omodel.HInterID.ToString() + ",'" + SqlStr(omodel.HBillNo) + "'" + ",'0'" + ",'" + BillType + "'" + ",0,0,1,'"
                    + omodel.HDate.ToShortDateString() + "',Null" + "," + omodel.HBillerID.ToString()
                    + ",Null" + ",Null" + ",Null" + ",Null" + ",Null" + ",Null" + ",0," + omodel.HSCWHID.ToString() + ","
                    + omodel.HWHID.ToString() + "," + omodel.HFManagerID.ToString() + "," + omodel.HSManagerID.ToString()
                    + ") ");

                
                //更新上下游关系
                oCnK3.RunProc("EXEC h_p_K3_UpdateBillRelateData_MoveStock_New " + omodel.HInterID.ToString());

                //审核
                oCnK3.RunProc("EXEC h_p_Kf_VirtualStockMoveBill_Check_K3 "+ omodel.HInterID.ToString());

                sReturn = "新增单据成功！";
                oCnK3.Commit();
                return true;
            }
            catch (Exception ex)
            {
                sReturn = ex.Message;
                oCnK3.RollBack();
                throw ex;
            }
        }

        /// <summary>
        /// 反调仓
        /// </summary>
        /// <param name="sReturn"></param>
        /// <returns></returns>
        public bool AddBill_PDA_Back(ref string sReturn)
        {
            // Follows the same sequence as AddBill_PDA and differs only in the relation procedure,
            // h_p_K3_UpdateBillRelateData_MoveStock_Back_New. Header values, line procedure and
            // check procedure are otherwise identical.
            try
            {
                oCnK3.BeginTran();

                //删除
                oCnK3.RunProc("Delete From POStockBill  where FInterID=" + omodel.HInterID.ToString());
                //插入 
                oCnK3.RunProc("EXEC h_p_Kf_VirtualStockMoveBillSub_Insert_K3 " + omodel.HInterID.ToString() + ",'" + SqlStr(omodel.HBillNo) + "'");


                //插入主表 POStockBill
                oCnK3.RunProc("INSERT INTO POStockBill "
                    + "(FInterID,FBillNo,FBrNo,FTranType,FCancellation,FStatus,"
                    + "FUpStockWhenSave,Fdate,FCheckDate,FBillerID,"
                    + "FMultiCheckDate1,FMultiCheckDate2,FMultiCheckDate3,FMultiCheckDate4,FMultiCheckDate5,"
                        + "FMultiCheckDate6,FSelTranType,FSCStockID,FDCStockID,FFManagerID,FSManagerID"
                    + ")"
                    + "VALUES ("
                    + omodel.HInterID.ToString() + ",'" + SqlStr(omodel.HBillNo) + "'" + ",'0'" + ",'" + BillType + "'" + ",0,0,1,'"
                    + omodel.HDate.ToShortDateString() + "',Null" + "," + omodel.HBillerID.ToString()
                    + ",Null" + ",Null" + ",Null" + ",Null" + ",Null" + ",Null" + ",0," + omodel.HSCWHID.ToString() + ","
                    + omodel.HWHID.ToString() + "," + omodel.HFManagerID.ToString() + "," + omodel.HSManagerID.ToString()
                    + ") ");

                //更新上下游关系
                oCnK3.RunProc("EXEC h_p_K3_UpdateBillRelateData_MoveStock_Back_New " + omodel.HInterID.ToString());

                //审核
                oCnK3.RunProc("EXEC h_p_Kf_VirtualStockMoveBill_Check_K3 " + omodel.HInterID.ToString());

                sReturn = "新增单据成功！";
                oCnK3.Commit();
                return true;
            }
            catch (Exception ex)
            {
                sReturn = ex.Message;
                oCnK3.RollBack();
                throw ex;
            }
        }

        /// <summary>
        /// Runs only h_p_Kf_POStockBillSub_WMS_Insert with the header key, BillType and bill
        /// number. It uses a transaction on oCn rather than oCnK3, and errors roll back and are
        /// rethrown.
        /// </summary>
        public bool AddBill_WMS_PDA(ref string sReturn)
        {
            try
            {
                oCn.BeginTran();
                oCn.RunProc("EXEC h_p_Kf_POStockBillSub_WMS_Insert " + omodel.HInterID.ToString() + ",'" + BillType + "','"
                          + SqlStr(omodel.HBillNo) + "'");
                sReturn = "新增成功！";
                oCn.Commit ();
                return true;
            }
            catch (Exception ex)
            {
                sReturn = ex.Message;
                oCn.RollBack();
                throw ex;
            }
        }

        /// <summary>
        /// WMS行调仓
        /// </summary>
        /// <param name="sHSourceInterID"></param>
        /// <param name="sHSourceEntryID"></param>
        /// <param name="sReturn"></param>
        /// <returns></returns>
        public bool AddBill_WMS_PDA(long sHSourceInterID, long sHSourceEntryID, ref string sReturn)
        {
            // Row-level variant for one source line. It runs the row insert procedure and then
            // h_p_K3_MoveStock_Status_UPDate with the same key, entry and BillType, and the two
            // commit or roll back together.
            try
            {
                oCn.BeginTran();
                oCn.RunProc("EXEC h_p_Kf_POStockBillSub_WMS_RowInsert " + sHSourceInterID.ToString() + "," + sHSourceEntryID.ToString() + ",'"+BillType+"'");
                oCn.RunProc("EXEC h_p_K3_MoveStock_Status_UPDate " +sHSourceInterID.ToString()+","+sHSourceEntryID.ToString()+",'"+BillType+"'");
                sReturn = "新增成功！";
                oCn.Commit();
                return true;
            }
            catch (Exception ex)
            {
                sReturn = ex.Message;
                oCn.RollBack();
                throw ex;
            }
        }

        /// <summary>
        /// 显示明细表
        /// </summary>
        /// <param name="lngBillKey"></param>
        /// <returns></returns>
        public bool ShowBill_Scheme(long lngBillKey, ref string sReturn)
        {
            // Reads this key's Kf_POStockBillSub_WMS rows for BillType through oCn. The nolock
            // hint lets the read see rows from uncommitted transactions. Zero rows still counts as
            // success, and unlike ShowBill, an error is rethrown after sReturn is set.
            try
            {

                //单据明细表
                DataSet dsDetail = oCn.RunProcReturn(@"Select * from Kf_POStockBillSub_WMS   with (nolock) Where HInterID="
                + lngBillKey.ToString() + " and HBillType='"+BillType+"'", "Kf_POStockBillSub_WMS");

                // Cleared before the loop, so a failure partway through leaves only the rows added
                // before the error.
                DetailSubColl.Clear();
                for (int i = 0; i < dsDetail.Tables[0].Rows.Count; i++)
                {
                    Model.ClsKf_VirtualStockMoveBillScheme_K3 oBillSub = new Model.ClsKf_VirtualStockMoveBillScheme_K3();
                    oBillSub.HInterID = Pub_Class.ClsPub.isLong(dsDetail.Tables[0].Rows[i]["HInterID"].ToString());
                    oBillSub.HEntryID = Pub_Class.ClsPub.isLong(dsDetail.Tables[0].Rows[i]["HEntryID"].ToString());
                    oBillSub.HItemID = Pub_Class.ClsPub.isLong(dsDetail.Tables[0].Rows[i]["HItemID"].ToString());
                    // Text columns here are stored without trimming, unlike in ShowBill.
                    oBillSub.HBillType = dsDetail.Tables[0].Rows[i]["HBillType"].ToString();
                    oBillSub.HMaterID = Pub_Class.ClsPub.isLong(dsDetail.Tables[0].Rows[i]["HMaterID"].ToString());
                    oBillSub.HProcID = Pub_Class.ClsPub.isLong(dsDetail.Tables[0].Rows[i]["HProcID"].ToString());
                    oBillSub.HWhID = Pub_Class.ClsPub.isLong(dsDetail.Tables[0].Rows[i]["HWhID"].ToString());
                    oBillSub.HGroupID = Pub_Class.ClsPub.isLong(dsDetail.Tables[0].Rows[i]["HGroupID"].ToString());
                    oBillSub.HQty = Pub_Class.ClsPub.isDoule(dsDetail.Tables[0].Rows[i]["HQty"].ToString());
                    oBillSub.HBarCode = dsDetail.Tables[0].Rows[i]["HBarCode"].ToString();
                    oBillSub.HAddr = dsDetail.Tables[0].Rows[i]["HAddr"].ToString();
                    oBillSub.HMaker = dsDetail.Tables[0].Rows[i]["HMaker"].ToString();
                    oBillSub.HMakeDate = Pub_Class.ClsPub.isDate(dsDetail.Tables[0].Rows[i]["HMakeDate"].ToString());
                    oBillSub.HSourceInterID = Pub_Class.ClsPub.isLong(dsDetail.Tables[0].Rows[i]["HSourceInterID"].ToString());
                    oBillSub.HSourceEntryID = Pub_Class.ClsPub.isLong(dsDetail.Tables[0].Rows[i]["HSourceEntryID"].ToString());
                    oBillSub.HSourceBillType = dsDetail.Tables[0].Rows[i]["HSourceBillType"].ToString();
                    oBillSub.HSourceBillNo=dsDetail.Tables[0].Rows[i]["HSourceBillNo"].ToString();
                    oBillSub.HSourceItemID = Pub_Class.ClsPub.isLong(dsDetail.Tables[0].Rows[i]["HSourceItemID"].ToString());
                    DetailSubColl.Add(oBillSub);
                }

                sReturn = "显示单据成功！";
                return true;
            }
            catch (Exception ex)
            {
                sReturn = ex.Message;
                throw ex;
            }
        }

    }
}
