/*
 * Stores and loads bills of transaction type 6. Each bill has a header row in ZPStockBill and line
 * rows in ZPStockBillEntry, keyed by FInterID. The header is held in omodel and the lines in
 * DetailColl. AddBill and ModifyBill write both from these objects inside one transaction on
 * oCnK3, then call p_UpdateBillRelateData. They commit on success and roll back on any exception.
 * ShowBill does the reverse and fills omodel and DetailColl from the tables. The PDA methods take
 * only the header from omodel and leave the lines to stored procedures. The WMS methods and
 * ShowBill_Scheme work through oCn against Kf_ZPStockBillSub_WMS, and ShowBill_Scheme fills
 * DetailSubColl.
 */
using System;
using System.Collections.Generic;
using System.Data;
using SQLHelper;
using DAL;
using System.Windows.Forms;
using Pub_Class;
using Pub_Control;
using Model;
using DBUtility;

namespace DAL
{
    /// <summary>
    /// Inherits the item keys, BillType and the oK3Cn and oCn connections used below from
    /// ClsXt_BaseBill. One instance holds one bill at a time, so each ShowBill replaces whatever a
    /// previous load or edit left in omodel and DetailColl.
    /// </summary>
    public class ClsKf_VirtualStockInBill_K3 : ClsXt_BaseBill
    {
        /// <summary>
        /// 表头对象
        /// </summary>
        public ClsKf_VirtualStockInBillMain_K3 omodel = new ClsKf_VirtualStockInBillMain_K3();

        /// <summary>
        /// 表身信息
        /// </summary>
        public List<ClsKf_VirtualStockInBillSub_K3> DetailColl = new List<ClsKf_VirtualStockInBillSub_K3>();

        /// <summary>
        /// 表身加工信息
        /// </summary>
        public List<ClsKf_VirtualStockInBillScheme_K3> DetailSubColl = new List<ClsKf_VirtualStockInBillScheme_K3>();

       

        /// <summary>
        /// All ZPStockBill and ZPStockBillEntry reads and writes go through this connection. Its
        /// BeginTran, Commit and RollBack bracket each save and delete, so statements run on oK3Cn
        /// or oCn fall outside those transactions.
        /// </summary>
        public ClsCNK3 oCnK3 = new ClsCNK3();  

        #region 构造方法
        public ClsKf_VirtualStockInBill_K3()
        {
            // Names the line table and, below, the header table; the SQL in this class spells both
            // table names out directly rather than reading these keys.
            MvarItemKeySub = "ZPStockBillEntry";

            MvarItemKeySub2 = "";

            MvarItemKeySub3 = "";

            MvarItemKeySub4 = "";

            MvarItemKey = "ZPStockBill";

            MvarReportTitle = "金蝶虚仓入库单";

            // Held as a string. It is quoted into FTranType and into the duplicate-number query,
            // but passed unquoted as the first argument of p_UpdateBillRelateData, so it must stay
            // numeric text.
            BillType = "6";//虚仓入库
        }
        ~ClsKf_VirtualStockInBill_K3()
        {
            DetailColl = null;
        }
        #endregion

        /// <summary>
        /// SQL字符串值转义
        /// </summary>
        private static string SqlText(string sValue)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL literal; for
            // example a'b becomes a''b. Null becomes an empty string, so the concatenation never
            // throws on a missing value.
            return sValue == null ? "" : sValue.Replace("'", "''");
        }

        #region 虚入
        /// <summary>
        /// 修改时的保存处理
        /// </summary>
        /// <param name="sReturn">操作返回信息</param>
        /// <returns>返回操作是否成功bool</returns>
        public override bool ModifyBill(long lngBillKey, ref string sReturn)
        {
            try
            {
                //根据单据表头制单员UserName取得对应金蝶FUserID
                DataSet DsFUserID = oK3Cn.RunProcReturn("select top 1 fuserid from t_User where fname='" + SqlText(ClsPub.CurUserName) + "'", "t_User");
                if (DsFUserID.Tables[0].Rows.Count > 0)
                {
                    omodel.HBillerID = ClsPub.isLong(DsFUserID.Tables[0].Rows[0][0]);
                }
                else
                {
                    //默认admin制单
                    omodel.HBillerID = 16394;
                }
                omodel.HBillType = this.BillType;

                // Every statement from the deletes to the relate-data procedure runs in one
                // transaction. If any insert fails, the deletes are rolled back too and the old
                // bill stays as it was.
                oCnK3.BeginTran();
                //删除单据
                oCnK3.RunProc("Delete From ZPStockBill  where FInterID=" + lngBillKey.ToString());
                oCnK3.RunProc("Delete From ZPStockBillEntry  where FInterID=" + lngBillKey.ToString());
                //重新填加单据
                omodel.HInterID = lngBillKey;
                //插入表头数据
                oCnK3.RunProc("INSERT INTO ZPStockBill(FInterID,FBillNo,FBrNo,FTranType,FCancellation,FStatus,FUpStockWhenSave,FROB,Fdate,FRelateBillInterID,FCheckDate,FBillerID,FMultiCheckDate1,FMultiCheckDate2,FMultiCheckDate3,FMultiCheckDate4,FMultiCheckDate5,FMultiCheckDate6,FSelTranType,FSupplyID,FCustID,FDeptID,FEmpID,FDCStockID,FManagerID,FFManagerID,FSManagerID,FExplanation)VALUES (" + omodel.HInterID.ToString() + ",'" + SqlText(omodel.HBillNo) + "','0','" + BillType + "',0,0,1,1,'" + omodel.HDate.ToShortDateString() + "',0,Null," + omodel.HBillerID.ToString() + ",Null,Null,Null,Null,Null,Null,0," + omodel.HSupplyID.ToString() + "," + omodel.HCustID.ToString() + "," + omodel.HDeptID.ToString() + "," + omodel.HEmpID.ToString() + "," + omodel.HWHID.ToString() + "," + omodel.HManagerID.ToString() + "," + omodel.HFManagerID.ToString() + "," + omodel.HSManagerID.ToString() + ",'" + SqlText(omodel.HExplanation) + "') ");
                // An empty DetailColl leaves the bill with a header and no lines.
                foreach (ClsKf_VirtualStockInBillSub_K3 omodelSub in DetailColl)
                {
                    //插入表身
                    omodelSub.HInterID = omodel.HInterID;
                    // Fauxqty and FQty both get HQty, and the source fields are written again from
                    // the lines, so the source-bill links that ShowBill loaded stay.
                    oCnK3.RunProc("INSERT INTO ZPStockBillEntry (FInterID,FEntryID,FBrNo,FMapNumber,FMapName,FItemID,FAuxPropID,FUnitID,FBatchNo,FSecCoefficient,Fauxqty,FQty,FSecQty,FKFDate,FKFPeriod,FPeriodDate,FDCStockID,FDCSPID,Fnote,FSourceBillNo,FSourceTranType,FSourceInterId,FSourceEntryID)VALUES (" + omodel.HInterID.ToString() + "," + omodelSub.HEntryID.ToString() + ",0,'',''," + omodelSub.HMaterID.ToString() + "," + omodelSub.HPropertyID.ToString() + "," + omodelSub.HUnitID.ToString() + ",'" + SqlText(omodelSub.HBatchNo) + "'," + omodelSub.HSecUnitRate.ToString() + "," + omodelSub.HQty.ToString() + "," + omodelSub.HQty.ToString() + "," + omodelSub.HSecQty.ToString() + ",'" + omodelSub.HKFDate.ToShortDateString() + "'," + omodelSub.HKFPeriod.ToString() + ",'" + omodelSub.HPeriodDate.ToShortDateString() + "'," + omodelSub.HWHID.ToString() + "," + omodelSub.HSPID.ToString() + ",'" + SqlText(omodelSub.HRemark) + "','" + SqlText(omodelSub.HSourceBillNo) + "','" + SqlText(omodelSub.HSourceBillType) + "'," + omodelSub.HSourceInterID.ToString() + "," + omodelSub.HSourceEntryID.ToString() + ")");
                }

                //更新单据作用关联字段InterID2,UpStockFlag,UpDataFlag,auditflag,auditorid,transferflag
                oCnK3.RunProc("EXEC p_UpdateBillRelateData " + BillType + "," + omodel.HInterID.ToString() + ",'ZPStockBill','ZPStockBillEntry'");
                // sReturn is set before Commit, so if Commit throws, the catch replaces it with
                // the error text.
                sReturn = "修改单据成功！";

                oCnK3.Commit();
                return true;
            }

            catch (Exception Err)
            {
                // The error text goes back in sReturn and the method reports false instead of
                // throwing, unlike DeleteBill and the PDA methods. This also covers a failed user
                // lookup before BeginTran.
                sReturn = Err.Message;
                oCnK3.RollBack();
                return false;
            }
        }

        /// <summary>
        /// 新增单据的保存处理
        /// </summary>
        /// <param name="sReturn">操作返回信息</param>
        /// <returns>返回操作是否成功bool</returns>
        public override bool AddBill(ref string sReturn)
        {
            try
            {
                //根据单据表头制单员UserName取得对应金蝶FUserID
                DataSet DsFUserID = oK3Cn.RunProcReturn("select top 1 fuserid from t_User where fname='" + SqlText(ClsPub.CurUserName) + "'", "t_User");
                if (DsFUserID.Tables[0].Rows.Count > 0)
                {
                    omodel.HBillerID = ClsPub.isLong(DsFUserID.Tables[0].Rows[0][0]);
                }
                else
                {
                    //默认admin制单
                    omodel.HBillerID = 16394;
                }

                omodel.HBillType = this.BillType;
                //获取金蝶库存调拨单的最大内码号
                DataSet Ds = oCnK3.RunProcReturn("declare @InterID int set @InterID=0 exec GetICMaxNum 'ZPStockBill', @InterID output, 1  select ltrim(@InterID)", "GetICMaxNum");
                // For example, if the procedure sets @InterID to 1005, the select returns '1005',
                // and the header and every line are then written with FInterID 1005.
                omodel.HInterID = ClsPub.isLong(Ds.Tables[0].Rows[0][0]);
                //插入表头数据
                oCnK3.BeginTran();
                // FTranType takes BillType; FStatus and FCancellation are 0, FUpStockWhenSave and
                // FROB are 1, and all check dates are null. FDCStockID comes from omodel.HWHID.
                // Dates are written with ToShortDateString, so their text follows the current
                // culture.
                oCnK3.RunProc("INSERT INTO ZPStockBill(FInterID,FBillNo,FBrNo,FTranType,FCancellation,FStatus,FUpStockWhenSave,FROB,Fdate,FRelateBillInterID,FCheckDate,FBillerID,FMultiCheckDate1,FMultiCheckDate2,FMultiCheckDate3,FMultiCheckDate4,FMultiCheckDate5,FMultiCheckDate6,FSelTranType,FSupplyID,FCustID,FDeptID,FEmpID,FDCStockID,FManagerID,FFManagerID,FSManagerID,FExplanation)VALUES (" + omodel.HInterID.ToString() + ",'" + SqlText(omodel.HBillNo) + "','0','" + BillType + "',0,0,1,1,'" + omodel.HDate.ToShortDateString() + "',0,Null," + omodel.HBillerID.ToString() + ",Null,Null,Null,Null,Null,Null,0," + omodel.HSupplyID.ToString() + "," + omodel.HCustID.ToString() + "," + omodel.HDeptID.ToString() + "," + omodel.HEmpID.ToString() + "," + omodel.HWHID.ToString() + "," + omodel.HManagerID.ToString() + "," + omodel.HFManagerID.ToString() + "," + omodel.HSManagerID.ToString() + ",'" + SqlText(omodel.HExplanation) + "') ");
                foreach (ClsKf_VirtualStockInBillSub_K3 omodelSub in DetailColl)
                {
                    //插入表身
                    omodelSub.HInterID = omodel.HInterID;
                    // Unlike ModifyBill, new lines get an empty source bill number and 0 for
                    // source type, interid and entry id, so a bill created here carries no source
                    // link. Fauxqty and FQty both take HQty.
                    oCnK3.RunProc("INSERT INTO ZPStockBillEntry (FInterID,FEntryID,FBrNo,FMapNumber,FMapName,FItemID,FAuxPropID,FUnitID,FBatchNo,FSecCoefficient,Fauxqty,FQty,FSecQty,FKFDate,FKFPeriod,FPeriodDate,FDCStockID,FDCSPID,Fnote,FSourceBillNo,FSourceTranType,FSourceInterId,FSourceEntryID)VALUES (" + omodel.HInterID.ToString() + "," + omodelSub.HEntryID.ToString() + ",0,'',''," + omodelSub.HMaterID.ToString() + "," + omodelSub.HPropertyID.ToString() + "," + omodelSub.HUnitID.ToString() + ",'" + SqlText(omodelSub.HBatchNo) + "'," + omodelSub.HSecUnitRate.ToString() + "," + omodelSub.HQty.ToString() + "," + omodelSub.HQty.ToString() + "," + omodelSub.HSecQty.ToString() + ",'" + omodelSub.HKFDate.ToShortDateString() + "'," + omodelSub.HKFPeriod.ToString() + ",'" + omodelSub.HPeriodDate.ToShortDateString() + "'," + omodelSub.HWHID.ToString() + "," + omodelSub.HSPID.ToString() + ",'" + SqlText(omodelSub.HRemark) + "','',0,0,0)");
                }

                //更新单据作用关联字段InterID2,UpStockFlag,UpDataFlag,auditflag,auditorid,transferflag
                oCnK3.RunProc("EXEC p_UpdateBillRelateData " + BillType + "," + omodel.HInterID.ToString() + ",'ZPStockBill','ZPStockBillEntry'");

                sReturn = "新增单据成功！";

                // Commit is reached only when every insert and the procedure call succeeded.
                oCnK3.Commit();
                return true;
            }

            catch (Exception Err)
            {
                sReturn = Err.Message;
                oCnK3.RollBack();
                return false;
            }
        }
        #endregion //虚入

        //显示单据数据
        #region 显示单据
        /// <summary>
        /// 用单据内码取得单据数据
        /// </summary>
        /// <param name="lngBillKey">FInterID</param>
        /// <returns>返回操作是否成功bool</returns>
        public override bool ShowBill(long lngBillKey, ref string sReturn)
        {
            try
            {
                //表头
                DataSet Ds = oCnK3.RunProcReturn("Select * from ZPStockBill Where FInterID=" + lngBillKey.ToString(), "ZPStockBill");
                // A missing bill returns false before any field of omodel or DetailColl is
                // changed.
                if (Ds.Tables[0].Rows.Count == 0)
                {
                    sReturn = "单据未找到！";
                    return false;
                }

                //内码
                omodel.HInterID = ClsPub.isLong(Ds.Tables[0].Rows[0]["FInterID"]);
                //单号
                omodel.HBillNo = Ds.Tables[0].Rows[0]["FBillNo"].ToString();
                //日期
                omodel.HDate = Convert.ToDateTime(Ds.Tables[0].Rows[0]["Fdate"]);

                //供应商代码
                omodel.HSupplyID = ClsPub.isLong(Ds.Tables[0].Rows[0]["FSupplyID"]);

                //客户代码
                omodel.HCustID = ClsPub.isLong(Ds.Tables[0].Rows[0]["FCustID"]);

                //部门代码
                omodel.HDeptID = ClsPub.isLong(Ds.Tables[0].Rows[0]["FDeptID"]);

                //业务员代码
                omodel.HEmpID = ClsPub.isLong(Ds.Tables[0].Rows[0]["FEmpID"]);
                //仓库代码
                omodel.HWHID = ClsPub.isLong(Ds.Tables[0].Rows[0]["FDCStockID"]);
                //主管ID
                omodel.HManagerID = ClsPub.isLong(Ds.Tables[0].Rows[0]["FManagerID"]);
                //会计主管ID
                omodel.HFManagerID = ClsPub.isLong(Ds.Tables[0].Rows[0]["FFManagerID"]);
                //总经理ID
                omodel.HSManagerID = ClsPub.isLong(Ds.Tables[0].Rows[0]["FSManagerID"]);
                //摘要
                omodel.HExplanation = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["FExplanation"]);

                omodel.HCheckDate = Ds.Tables[0].Rows[0]["FCheckDate"].ToString();

                //制单员FBillerID，根据制单员FBillerID从金蝶表t_User里取得制单员姓名
                DataSet DsMaker = oCnK3.RunProcReturn("select fname from t_User where fuserid=" + ClsPub.isLong(Ds.Tables[0].Rows[0]["FBillerID"]), "t_User");
                // If no user matches FBillerID, HMaker is empty.
                omodel.HMaker = "";
                if (DsMaker.Tables[0].Rows.Count > 0)
                {
                    //制单员
                    omodel.HMaker = DsMaker.Tables[0].Rows[0][0].ToString();
                }

                //审核日期
                omodel.HCheckDate = Ds.Tables[0].Rows[0]["FCheckDate"].ToString().Trim();
                //审核员FCheckID，根据审核员FBillerID从金蝶表t_User里取得审核员姓名
                if (ClsPub.isLong(Ds.Tables[0].Rows[0]["FCheckerID"]) != 0)
                {
                    omodel.HChecker = "";
                    DataSet DsChkName = oCnK3.RunProcReturn("select fname from t_User where fuserid=" + ClsPub.isLong(Ds.Tables[0].Rows[0]["FCheckerID"]), "t_User");
                    if (DsChkName.Tables[0].Rows.Count > 0)
                    {
                        omodel.HChecker = DsChkName.Tables[0].Rows[0][0].ToString();
                    }
                }
                else
                {
                    omodel.HChecker = "";
                }
                //表身
                DataSet DsSub = oCnK3.RunProcReturn("Select * from ZPStockBillEntry Where FInterID=" + lngBillKey.ToString(), "ZPStockBillEntry");
                // Clearing first makes repeated loads replace the lines instead of appending to
                // them. If a row fails to convert partway through, DetailColl holds only the rows
                // before it.
                DetailColl.Clear();
                for (int i = 0; i < DsSub.Tables[0].Rows.Count; i++)
                {
                    ClsKf_VirtualStockInBillSub_K3 oModelSub = new ClsKf_VirtualStockInBillSub_K3();
                    //内码
                    oModelSub.HInterID = ClsPub.isLong(DsSub.Tables[0].Rows[i]["FInterID"].ToString());
                    //分录号
                    oModelSub.HEntryID = ClsPub.isLong(DsSub.Tables[0].Rows[i]["FEntryID"].ToString());
                    //材料代码
                    oModelSub.HMaterID = ClsPub.isLong(DsSub.Tables[0].Rows[i]["FItemID"].ToString());
                    //辅助属性ID
                    oModelSub.HPropertyID = ClsPub.isLong(DsSub.Tables[0].Rows[i]["FAuxPropID"].ToString());
                    //计量单位ID
                    oModelSub.HUnitID = ClsPub.isLong(DsSub.Tables[0].Rows[i]["FUnitID"].ToString());
                    //批次号
                    oModelSub.HBatchNo = DsSub.Tables[0].Rows[i]["FBatchNo"].ToString().Trim();
                    //辅助计量单位换算率  
                    oModelSub.HSecUnitRate = ClsPub.isDoule(DsSub.Tables[0].Rows[i]["FSecCoefficient"].ToString());
                    //数量
                    oModelSub.HQty = ClsPub.isDoule(DsSub.Tables[0].Rows[i]["Fauxqty"].ToString());
                    //辅助数量
                    oModelSub.HSecQty = ClsPub.isDoule(DsSub.Tables[0].Rows[i]["FSecQty"].ToString());
                    //生产日期
                    oModelSub.HKFDate = ClsPub.isDate(DsSub.Tables[0].Rows[i]["FKFDate"].ToString());

                    // Read as an integer alongside the production and expiry dates, and written
                    // back unchanged by both saves.
                    oModelSub.HKFPeriod = ClsPub.isLong(DsSub.Tables[0].Rows[i]["FKFPeriod"].ToString());
                    //有效日期
                    oModelSub.HPeriodDate = ClsPub.isDate(DsSub.Tables[0].Rows[i]["FPeriodDate"].ToString());
                    //仓库编号
                    oModelSub.HWHID = ClsPub.isLong(DsSub.Tables[0].Rows[i]["FDCStockID"].ToString());
                    //货位
                    oModelSub.HSPID = ClsPub.isLong(DsSub.Tables[0].Rows[i]["FDCSPID"].ToString());
                    //备注
                    oModelSub.HRemark = DsSub.Tables[0].Rows[i]["FNote"].ToString().Trim();
                    //源单内码
                    oModelSub.HSourceInterID = ClsPub.isLong(DsSub.Tables[0].Rows[i]["FSourceInterId"].ToString());
                    //源单分录内码
                    oModelSub.HSourceEntryID = ClsPub.isLong(DsSub.Tables[0].Rows[i]["FSourceEntryID"].ToString());
                    //源单类型
                    oModelSub.HSourceBillType = DsSub.Tables[0].Rows[i]["FSourceTranType"].ToString().Trim();
                    //源单单号
                    oModelSub.HSourceBillNo = DsSub.Tables[0].Rows[i]["FSourceBillNo"].ToString().Trim();
                    DetailColl.Add(oModelSub);
                }

                sReturn = "显示单据成功！";
                return true;
            }
            catch (Exception Err)
            {
                sReturn = Err.Message;
                return false;
            }
        }
        #endregion

        //判断单据编号是否重复
        #region 判断单据编号是否已经重复
        /// <summary>
        /// 判断单据编号是否已经重复
        /// </summary>
        /// <param name="sReturn">返回提示信息</param>
        /// <param name="sBillNo">带检验的单据编号</param>
        /// <returns>是否编号重复</returns>
        public virtual bool IsExistBillNo(ref string sReturn, string sBillNo, ClsPub.Enum_BillStatus oBillStatus, long lngBillKey)
        {
            try
            {
                string sSql = "";
                // For a new bill, any row with this type and number counts as a duplicate.
                // Otherwise the bill's own FInterID is excluded. For example, if lngBillKey is
                // 1005 and only row 1005 has the number, nothing is found and the result is false.
                if (oBillStatus == ClsPub.Enum_BillStatus.BillStatus_AddNew)
                {
                    sSql = "Select FInterID from ZPStockBill where FTranType='" + BillType + "' and FBillNo ='" + SqlText(sBillNo) + "'";
                }
                else
                {
                    sSql = "Select FInterID from ZPStockBill where FTranType='" + BillType + "' and FBillNo ='" + SqlText(sBillNo) + "' and FInterID<>" + lngBillKey.ToString();
                }
                DataSet Ds = oCnK3.RunProcReturn(sSql, "ZPStockBill");
                // True means the number is taken; the caller gets "单号重复" in sReturn.
                if (Ds.Tables[0].Rows.Count > 0)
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
            catch (Exception Err)
            {
                // An error also returns false, the same as "no duplicate". Only sReturn, which
                // then holds the exception message, tells the two cases apart.
                sReturn = Err.Message;
                return false;
            }
        }
        #endregion

        //删除单据
        #region 删除单据
        /// <summary>
        /// 删除单据
        /// </summary>
        /// <param name="lngBillKey">HInterID</param>
        /// <param name="sReturn">返回操作信息</param>
        /// <returns>返回操作是否成功bool</returns>
        public virtual bool DeleteBill(long lngBillKey, ref string sReturn)
        {
            try
            {
                // Header and lines are deleted inside one transaction on oCnK3, so either both go
                // or neither does.
                oCnK3.BeginTran();

                //删除单据
                oCnK3.RunProc("Delete From  ZPStockBill where FInterID=" + lngBillKey.ToString());
                // The entry delete goes through RunProcReturn with lngBillKey passed as a separate
                // argument for @p0, not concatenated like the header delete.
                oCnK3.RunProcReturn("Delete From ZPStockBillEntry where FInterID=@p0", "ZPStockBillEntry", lngBillKey);

                sReturn = "删除单据成功！";
                oCnK3.Commit();
                return true;

            }
            catch (Exception Err)
            {
                sReturn = Err.Message;
                oCnK3.RollBack();
                // After the rollback the exception is rethrown, so callers receive an exception
                // rather than false; sReturn still holds the message.
                throw Err;
            }

        }
        #endregion

        #region 取消回知识的数据
        public override void DeleteRelation(ref string sReturn,long lngBillKey)
        {
           
        }

        #endregion

        #region
        /// <summary>
        /// 虚入 PDA
        /// </summary>
        /// <returns></returns> 
        public bool AddBill_PDA(ref string sReturn)
        {
            try
            {
                // The caller must set omodel.HInterID and HBillNo beforehand. Unlike AddBill, no
                // new id is allocated and HBillerID is not looked up, so whatever omodel holds is
                // written.
                oCnK3.BeginTran();

                //删除单据
                oCnK3.RunProc("Delete From ZPStockBill  where FInterID=" + omodel.HInterID.ToString());
                // The lines do not come from DetailColl. This procedure receives only the interid
                // and bill number, and runs before the header insert.
                oCnK3.RunProc("EXEC h_p_Kf_VirtualStockInBillSub_Insert_K3 " + omodel.HInterID.ToString() + ",'" + SqlText(omodel.HBillNo) + "'");
                //插入表头数据
                oCnK3.RunProc("INSERT INTO ZPStockBill (FInterID,FBillNo,FBrNo,FTranType,FCancellation,FStatus,FUpStockWhenSave,FROB,Fdate,FRelateBillInterID,FCheckDate,FBillerID,FMultiCheckDate1,FMultiCheckDate2,FMultiCheckDate3,FMultiCheckDate4,FMultiCheckDate5,FMultiCheckDate6,FSelTranType,FSupplyID,FCustID,FDeptID,FEmpID,FDCStockID,FManagerID,FFManagerID,FSManagerID,FExplanation)VALUES (" + omodel.HInterID.ToString() + ",'" + SqlText(omodel.HBillNo) + "','0','" + BillType + "',0,0,1,1,'" + omodel.HDate.ToShortDateString() + "',0,Null," + omodel.HBillerID.ToString() + ",Null,Null,Null,Null,Null,Null,0," + omodel.HSupplyID.ToString() + "," + omodel.HCustID.ToString() + "," + omodel.HDeptID.ToString() + "," + omodel.HEmpID.ToString() + "," + omodel.HWHID.ToString() + "," + omodel.HManagerID.ToString() + "," + omodel.HFManagerID.ToString() + "," + omodel.HSManagerID.ToString() + ",'" + SqlText(omodel.HExplanation) + "') ");

                // Once the header and lines exist, the relate-data procedure runs, then the check
                // procedure, both on the same FInterID and inside the same transaction.
                oCnK3.RunProc("EXEC h_p_K3_UpdateBillRelateData_MoveStock_New " + omodel.HInterID.ToString());
                oCnK3.RunProc("EXEC h_p_Kf_VirtualStockInBill_Check_K3 " + omodel.HInterID.ToString());

                sReturn = "新增单据成功！";

                oCnK3.Commit();
                return true;
            }
            catch (Exception Err)
            {
                sReturn = Err.Message;
                oCnK3.RollBack();
                // Rethrows after rolling back, so a failure reaches the caller as an exception.
                throw Err;
            }
        }

        /// <summary>
        /// 虚入 PDA 回退
        /// </summary>
        /// <returns></returns> 
        public bool AddBill_PDA_Back(ref string sReturn)
        {
            try
            {
                // Same sequence as AddBill_PDA: delete the header, run the line procedure, insert
                // the header, then run the check. Only the relate-data procedure differs.
                oCnK3.BeginTran();

                //删除单据
                oCnK3.RunProc("Delete From ZPStockBill  where FInterID=" + omodel.HInterID.ToString());
                oCnK3.RunProc("EXEC h_p_Kf_VirtualStockInBillSub_Insert_K3 " + omodel.HInterID.ToString() + ",'" + SqlText(omodel.HBillNo) + "'");
                //插入表头数据
                oCnK3.RunProc("INSERT INTO ZPStockBill (FInterID,FBillNo,FBrNo,FTranType,FCancellation,FStatus,FUpStockWhenSave,FROB,Fdate,FRelateBillInterID,FCheckDate,FBillerID,FMultiCheckDate1,FMultiCheckDate2,FMultiCheckDate3,FMultiCheckDate4,FMultiCheckDate5,FMultiCheckDate6,FSelTranType,FSupplyID,FCustID,FDeptID,FEmpID,FDCStockID,FManagerID,FFManagerID,FSManagerID,FExplanation)VALUES (" + omodel.HInterID.ToString() + ",'" + SqlText(omodel.HBillNo) + "','0','" + BillType + "',0,0,1,1,'" + omodel.HDate.ToShortDateString() + "',0,Null," + omodel.HBillerID.ToString() + ",Null,Null,Null,Null,Null,Null,0," + omodel.HSupplyID.ToString() + "," + omodel.HCustID.ToString() + "," + omodel.HDeptID.ToString() + "," + omodel.HEmpID.ToString() + "," + omodel.HWHID.ToString() + "," + omodel.HManagerID.ToString() + "," + omodel.HFManagerID.ToString() + "," + omodel.HSManagerID.ToString() + ",'" + SqlText(omodel.HExplanation) + "') ");

                // The _Back relate-data procedure is called here in place of the one AddBill_PDA
                // uses; the success message stays the same.
                oCnK3.RunProc("EXEC h_p_K3_UpdateBillRelateData_MoveStock_Back_New " + omodel.HInterID.ToString());
                oCnK3.RunProc("EXEC h_p_Kf_VirtualStockInBill_Check_K3 " + omodel.HInterID.ToString());

                sReturn = "新增单据成功！";

                oCnK3.Commit();
                return true;
            }
            catch (Exception Err)
            {
                sReturn = Err.Message;
                oCnK3.RollBack();
                throw Err;
            }
        }

        #endregion

        #region 
        /// <summary>
        /// 虚入 PDA
        /// </summary>
        /// <returns></returns> 
        public bool AddBill_WMS_PDA(ref string sReturn)
        {
            try
            {
                // Runs on oCn, not oCnK3, so this transaction is separate from the ones used by
                // the ZPStockBill saves. A single procedure call does all the writing.
                oCn.BeginTran();
                // Here the bill type is passed quoted, as text, together with the interid and
                // escaped bill number taken from omodel.
                oCn.RunProc("EXEC h_p_Kf_ZPStockBillSub_WMS_Insert " + omodel.HInterID.ToString() + ",'" + this.BillType + "','"+SqlText(omodel.HBillNo)+"'");
                
                sReturn = "新增成功！";

                oCn.Commit();
                return true;
            }
            catch (Exception Err)
            {
                sReturn = Err.Message;
                oCn.RollBack();
                throw Err;
            }
        }
         /// <summary>
        /// 虚入 PDA
        /// </summary>
        /// <returns></returns> 
        public bool AddBill_WMS_PDA(Int64 sHSourceInterID,Int64 sHSourceEntryID,ref string sReturn)
        {
            try
            {
                // Row-level overload: it works from one source interid and entry id instead of
                // from omodel.
                oCn.BeginTran();
               
                oCn.RunProc("EXEC h_p_Kf_ZPStockBillSub_WMS_RowInsert " + sHSourceInterID.ToString() + ","+sHSourceEntryID.ToString()+",'"+this.BillType +"'");

                // The row insert and the status update share one transaction on oCn, so they
                // commit or roll back together.
                oCn.RunProc("EXEC h_p_K3_MoveStock_Status_UPDate " + sHSourceInterID.ToString() + "," + sHSourceEntryID.ToString() + ",'" + this.BillType + "'");

                sReturn = "新增成功！";

                oCn.Commit();
                return true;
            }
            catch (Exception Err)
            {
                // As in the other WMS overload, the error is rolled back and rethrown.
                sReturn = Err.Message;
                oCn.RollBack();
                throw Err;
            }
        }
        /// <summary>
        /// 显示配比
        /// </summary>
        /// <param name="lngBillKey"></param>
        /// <param name="sReturn"></param>
        /// <returns></returns>
          public bool ShowBill_Scheme(long lngBillKey, ref string sReturn)
        {
            try
            {
                //加工
                DataSet Ds = oCn.RunProcReturn("Select * from Kf_ZPStockBillSub_WMS   with (nolock) Where HInterID=" + lngBillKey.ToString() + " and HBillType='"+this.BillType +"'", "Kf_ZPStockBillSub_WMS");
                // Cleared first so each call replaces the previous scheme rows rather than adding
                // to them.
                DetailSubColl.Clear();
                for (int i = 0; i < Ds.Tables[0].Rows.Count; i++)
                {
                    ClsKf_VirtualStockInBillScheme_K3 oModel = new ClsKf_VirtualStockInBillScheme_K3();
                    //内码 
                    oModel.HInterID = ClsPub.isLong(Ds.Tables[0].Rows[i]["HInterID"].ToString());
                    //分录号 
                    oModel.HEntryID = ClsPub.isLong(Ds.Tables[0].Rows[i]["HEntryID"].ToString());
                    //行号 
                    oModel.HItemID = ClsPub.isLong(Ds.Tables[0].Rows[i]["HItemID"].ToString());
                    //单据类型 
                    oModel.HBillType = Ds.Tables[0].Rows[i]["HBillType"].ToString();
                    //材料代码 
                    oModel.HMaterID = ClsPub.isLong(Ds.Tables[0].Rows[i]["HMaterID"].ToString());
                    //加工工艺 
                    oModel.HProcID = ClsPub.isLong(Ds.Tables[0].Rows[i]["HProcID"].ToString());
                    //物料仓库 
                    oModel.HWhID = ClsPub.isLong(Ds.Tables[0].Rows[i]["HWhID"].ToString());
                    //配比组号 
                    oModel.HGroupID = ClsPub.isLong(Ds.Tables[0].Rows[i]["HGroupID"].ToString());
                    //用量 
                    oModel.HQty = ClsPub.isDoule(Ds.Tables[0].Rows[i]["HQty"].ToString());
                    //条码 
                    oModel.HBarCode = Ds.Tables[0].Rows[i]["HBarCode"].ToString();
                    //库位条码 
                    oModel.HAddr = Ds.Tables[0].Rows[i]["HAddr"].ToString();
                    //人员条码 
                    oModel.HMaker = Ds.Tables[0].Rows[i]["HMaker"].ToString();
                    //时间 
                    oModel.HMakeDate = ClsPub.isDate(Ds.Tables[0].Rows[i]["HMakeDate"].ToString());
                    //源单内码 
                    oModel.HSourceInterID = ClsPub.isLong(Ds.Tables[0].Rows[i]["HSourceInterID"].ToString());
                    //源单分录号 
                    oModel.HSourceEntryID = ClsPub.isLong(Ds.Tables[0].Rows[i]["HSourceEntryID"].ToString());
                    //源单类型 
                    oModel.HSourceBillType = Ds.Tables[0].Rows[i]["HSourceBillType"].ToString();
                    //源单单号 
                    oModel.HSourceBillNo = Ds.Tables[0].Rows[i]["HSourceBillNo"].ToString();
                    //源单行号 
                    oModel.HSourceItemID = ClsPub.isLong(Ds.Tables[0].Rows[i]["HSourceItemID"].ToString());
                    DetailSubColl.Add(oModel);
                }

                sReturn = "显示单据成功！";
                return true;
            }
            catch (Exception Err)
            {
                sReturn = Err.Message;
                // Unlike ShowBill, errors are rethrown after sReturn is set, and DetailSubColl may
                // hold only the rows read before the failure.
                throw Err;
            }
        }
        #endregion
    }
}
