/*
 * Holds one gauge-file header in omodel and moves it to and from the Gy_CheckToolsFileMain table.
 * AddBill inserts it under a newly created HInterID and ModifyBill rewrites the row with that key;
 * both run inside a transaction on oCn, roll back on error and rethrow. ShowBill reads a row back
 * into omodel, and CheckBill stamps the checker and check date. Text values go through SqlStr and
 * two decimal fields through SqlNum before being concatenated into the SQL, so callers must fill
 * omodel before adding or modifying.
 */
using Model;
using System;
using System.Collections.Generic;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using DBUtility;
using Pub_Class;

namespace DAL
{
    ///<summary>
    ///档案_检具档案
    ///</summary>
    public class ClsGy_CheckToolsFileMain : ClsXt_BaseBill
    {

        #region 全局变量

        /// <summary>
        /// Shared header state: the caller fills it before AddBill or ModifyBill, and ShowBill
        /// overwrites it from the database.
        /// </summary>
        public Model.ClsGy_CheckToolsFileMain omodel = new Model.ClsGy_CheckToolsFileMain();
        public List<Model.ClsGy_CheckToolsFileSub> DetailColl = new List<Model.ClsGy_CheckToolsFileSub>();

        #endregion

        #region 构造和析构函数

        /// <summary>
        /// MvarItemKey is the header table name that CheckBill updates. BillType 4101 is passed to
        /// CreateBillID and stored as HBillType by AddBill, while HBillSubType supplies the
        /// HBillSubType column.
        /// </summary>
        public ClsGy_CheckToolsFileMain()
        {
            MvarItemKeySub = "Gy_CheckToolsFileSub";
            MvarItemKeySub2 = "";
            MvarItemKeySub3 = "";
            MvarItemKeySub4 = "";
            MvarItemKey = "Gy_CheckToolsFileMain";
            MvarReportTitle = "检具档案";
            BillType = "4101";
            HBillSubType = "4101";
        }
        ~ClsGy_CheckToolsFileMain()
        {
            DetailColl = null;
        }

        #endregion

        /// <summary>
        /// Doubles every single quote so the value can sit inside a '...' SQL literal, e.g. a'b
        /// becomes a''b; null becomes an empty string, so the column gets '' rather than NULL.
        /// </summary>
        private static string SqlStr(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// Parses with the invariant culture and Float style (sign, decimal point, exponent and
        /// surrounding spaces allowed, no thousands separators) and writes the number back in the
        /// invariant culture, so "3.5" stays "3.5" whatever the server culture. Null or non-numeric
        /// text throws, and inside AddBill or ModifyBill that leads to a rollback.
        /// </summary>
        private static string SqlNum(string value)
        {
            return decimal.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
        }

        #region 修改单据
        /// <summary>
        /// 修改单据
        /// </summary>
        /// <param name="lngBillKey"></param>
        /// <param name="sReturn"></param>
        /// <returns></returns>
        public override bool ModifyBill(long lngBillKey, ref string sReturn)
        {
            try
            {
                // The transaction opens before the header update so that it and DeleteRelation
                // either both commit or both roll back.
                oCn.BeginTran();

                #region 更新表头数据

                // Text columns are escaped and quoted, ID and count columns go in unquoted, and
                // dates are quoted as their string form. HUpDater is the current user and
                // HUpDateDate is the database server's getdate(). Only the row whose HInterID
                // equals lngBillKey is touched, and HMaker and HMakeDate are left as they were.
                oCn.RunProc("UpDate Gy_CheckToolsFileMain set   HBillNo='" + SqlStr(omodel.HBillNo) + "',HDate='" + omodel.HDate + "',HYear='" + omodel.HYear.ToString() + "',HPeriod='" + omodel.HPeriod.ToString() + "',HBillStatus='" + omodel.HBillStatus + "',HRemark='" + SqlStr(omodel.HRemark) + "',HUpDater='" + SqlStr(ClsPub.CurUserName) + "',HUpDateDate=getdate()"
            +" , HPrintQty=" + omodel.HPrintQty.ToString()
            +" , HCheckToolsNumber='" + SqlStr(omodel.HCheckToolsNumber) + "'"
            +" , HCheckToolsNo='" + SqlStr(omodel.HCheckToolsNo) + "'"
            +" , HName='" + SqlStr(omodel.HName) + "'"
            +" , HModel='" + SqlStr(omodel.HModel) + "'"
            +" , HModel2='" + SqlStr(omodel.HModel2) + "'"
            +" , HBarCode='" + SqlStr(omodel.HBarCode) + "'"
            +" , HSubjoin='" + SqlStr(omodel.HSubjoin) + "'"
            +" , HSubjoin2='" + SqlStr(omodel.HSubjoin2) + "'"
            +" , HSubjoin3='" + SqlStr(omodel.HSubjoin3) + "'"
            +" , HPICNo='" + SqlStr(omodel.HPICNo) + "'"
            +" , HMaterID=" + omodel.HMaterID.ToString()
            +" , HMaterNumber='" + SqlStr(omodel.HMaterNumber) + "'"
            +" , HCheckToolsType=" + omodel.HCheckToolsType.ToString()
            +" , HUnitID=" + omodel.HUnitID.ToString()
            +" , HSecUnitID=" + omodel.HSecUnitID.ToString()
            +" , HSecUnitRate=" + SqlNum(omodel.HSecUnitRate)
            +" , HInComDate='" + omodel.HInComDate + "'"
            +" , HOutComDate='" + omodel.HOutComDate + "'"
            +" , HOutComNo='" + SqlStr(omodel.HOutComNo) + "'"
            +" , HDeptID=" + omodel.HDeptID.ToString()
            +" , HBatchNo='" + SqlStr(omodel.HBatchNo) + "'"
            +" , HSupID=" + omodel.HSupID.ToString()
            +" , HSupNumber='" + SqlStr(omodel.HSupNumber) + "'"
            +" , HCheckToolsStatus='" + SqlStr(omodel.HCheckToolsStatus) + "'"
            +" , HWhID=" + omodel.HWhID.ToString()
            +" , HVersion='" + SqlStr(omodel.HVersion) + "'"
            +" , HSPGroupID=" + omodel.HSPGroupID.ToString()
            +" , HSPID=" + omodel.HSPID.ToString()
            +" , HDesignLife=" + SqlNum(omodel.HDesignLife)
            +" , HUseLife=" + omodel.HUseLife.ToString()
            +" , HLeaveLife=" + omodel.HLeaveLife.ToString()
            +" , HProdQty=" + omodel.HProdQty.ToString()
            +" , HProdWeight=" + omodel.HProdWeight.ToString()+ " "
                    + "where HInterID=" + lngBillKey.ToString());

                #endregion

                #region 更新明细数据

                //删除原关联关系
                this.DeleteRelation(ref sReturn, lngBillKey);

                #endregion

                // The success message is set before Commit; if Commit throws, the catch replaces
                // it with the exception text.
                sReturn = "修改单据成功！";
                oCn.Commit();

                return true;
            }
            catch (Exception e)
            {
                // The caller gets the error text in sReturn and also gets the exception, since it
                // is rethrown after the rollback.
                sReturn = e.Message;
                oCn.RollBack();
                throw e;
            }
        }

        #endregion

        #region 新增单据
        /// <summary>
        /// 新增单据
        /// </summary>
        /// <param name="sReturn"></param>
        /// <returns></returns>
        public override bool AddBill(ref string sReturn)
        {
            try
            {
                #region 新增表头

                // The new key is fetched before the transaction opens, and omodel.HInterID keeps
                // this value even if the insert below fails.
                omodel.HInterID = ClsPub.CreateBillID(this.BillType, ref ClsPub.sExeReturnInfo);

                oCn.BeginTran();

                // The column list and the values list must stay in the same order, one for one.
                // HBillType and HBillSubType come from this object, not from omodel. HMaker is the
                // current user, HMakeDate is the server's getdate(), and HBillStatus is written
                // unquoted here, unlike in ModifyBill.
                oCn.RunProc("Insert Into Gy_CheckToolsFileMain (HBillType,HBillSubType,HInterID,HBillNo,HBillStatus,HDate,HMaker,HMakeDate,HYear,HPeriod,"
                   +"HRemark,HCheckToolsNumber,HCheckToolsNo,HName,HModel,HModel2,HBarCode,HSubjoin,HSubjoin2,HSubjoin3,HPICNo,HMaterID,HMaterNumber,HCheckToolsType,HUnitID,HSecUnitID,HSecUnitRate,HInComDate,HOutComDate,HOutComNo,HDeptID,HBatchNo,HSupID,HSupNumber,HCheckToolsStatus,HWhID,HVersion,HSPGroupID,HSPID,HDesignLife"
            +") "
            + " values('" + BillType + "','" + this.HBillSubType + "'," + omodel.HInterID.ToString() + ",'" + SqlStr(omodel.HBillNo) + "'," + omodel.HBillStatus.ToString() + ",'" + omodel.HDate + "','" + SqlStr(ClsPub.CurUserName) + "',getdate(),"
            + omodel.HYear.ToString() + "," + omodel.HPeriod.ToString() + ",'" + SqlStr(omodel.HRemark) + "','" + SqlStr(omodel.HCheckToolsNumber) + "','" + SqlStr(omodel.HCheckToolsNo) + "','" + SqlStr(omodel.HName) + "','" + SqlStr(omodel.HModel) + "','" + SqlStr(omodel.HModel2) + "','" + SqlStr(omodel.HBarCode) + "','" + SqlStr(omodel.HSubjoin) + "','" + SqlStr(omodel.HSubjoin2) + "','" + SqlStr(omodel.HSubjoin3) + "','" + SqlStr(omodel.HPICNo) + "'," + omodel.HMaterID.ToString() + ",'" + SqlStr(omodel.HMaterNumber) + "'," + omodel.HCheckToolsType.ToString() + "," + omodel.HUnitID.ToString() + "," + omodel.HSecUnitID.ToString() + "," + SqlNum(omodel.HSecUnitRate) + ",'" + omodel.HInComDate.ToString() + "','" + omodel.HOutComDate.ToString() + "','" + SqlStr(omodel.HOutComNo) + "'," + omodel.HDeptID.ToString() + ",'" + SqlStr(omodel.HBatchNo) + "'," + omodel.HSupID.ToString() + ",'" + SqlStr(omodel.HSupNumber) + "','" + SqlStr(omodel.HCheckToolsStatus) + "'," + omodel.HWhID.ToString() + ",'" + SqlStr(omodel.HVersion) + "'," + omodel.HSPGroupID.ToString() + "," + omodel.HSPID.ToString() + "," + SqlNum(omodel.HDesignLife) + ") ");

                #endregion

                // Success is reported only after the insert has run and before Commit; a Commit
                // failure falls into the catch below.
                sReturn = "新增单据成功！";
                oCn.Commit();
                return true;
            }
            catch (Exception e)
            {
                // The exception text goes to sReturn, the transaction is rolled back, and the
                // exception is rethrown.
                sReturn = e.Message;
                oCn.RollBack();
                throw e;
            }
        }

        #endregion

        #region 显示单据
        /// <summary>
        /// 显示单据
        /// </summary>
        /// <param name="lngBillKey"></param>
        /// <param name="sReturn"></param>
        /// <returns></returns>
        public override bool ShowBill(long lngBillKey, ref string sReturn)
        {
            try
            {

                // Only the first table and its first row are used. An unknown key returns false
                // with a not-found message and does not throw.
                DataSet ds = oCn.RunProcReturn("Select * from Gy_CheckToolsFileMain Where HInterID=" + lngBillKey.ToString(), "Gy_CheckToolsFileMain");
                if (ds.Tables[0].Rows.Count == 0)
                {
                    sReturn = "单据未找到！";
                    return false;
                }

                #region 显示表头

                // IDs and counts go through isLong or isInt, dates through isDate, and text
                // through isStrNull or ToString().Trim(). HSecUnitRate and HDesignLife are read as
                // strings, which is the form SqlNum parses when the bill is saved again.
                omodel.HInterID = ClsPub.isLong(ds.Tables[0].Rows[0]["HInterID"]);
                omodel.HBillNo = ds.Tables[0].Rows[0]["HBillNo"].ToString().Trim();
                omodel.HDate = ClsPub.isDate(ds.Tables[0].Rows[0]["HDate"]);
                omodel.HYear = ClsPub.isLong(ds.Tables[0].Rows[0]["HYear"]);
                omodel.HPeriod = ClsPub.isLong(ds.Tables[0].Rows[0]["HPeriod"]);
                // These workflow fields and the audit columns below are loaded for display, but
                // AddBill and ModifyBill do not write them.
                omodel.HCheckItemNowID = ClsPub.isLong(ds.Tables[0].Rows[0]["HCheckItemNowID"]);
                omodel.HCheckItemNextID = ClsPub.isLong(ds.Tables[0].Rows[0]["HCheckItemNextID"]);
                omodel.HCheckFlowID = ClsPub.isLong(ds.Tables[0].Rows[0]["HCheckFlowID"]);
                omodel.HRemark = ds.Tables[0].Rows[0]["HRemark"].ToString().Trim();
                omodel.HBillStatus = ClsPub.isInt(ds.Tables[0].Rows[0]["HBillStatus"]);
                omodel.HBillType = ClsPub.isStrNull(ds.Tables[0].Rows[0]["HBillType"]);
                omodel.HBillSubType = ClsPub.isStrNull(ds.Tables[0].Rows[0]["HBillSubType"]);
                omodel.HMaker = ds.Tables[0].Rows[0]["HMaker"].ToString().Trim();
                omodel.HMakeDate = ds.Tables[0].Rows[0]["HMakeDate"].ToString().Trim();
                omodel.HUpDateDate = ds.Tables[0].Rows[0]["HUpDateDate"].ToString().Trim();
                omodel.HUpDater = ds.Tables[0].Rows[0]["HUpDater"].ToString().Trim();
                omodel.HBackDate = ds.Tables[0].Rows[0]["HBackDate"].ToString().Trim();
                omodel.HBacker = ds.Tables[0].Rows[0]["HBacker"].ToString().Trim();
                omodel.HCheckDate = ds.Tables[0].Rows[0]["HCheckDate"].ToString().Trim();
                omodel.HChecker = ds.Tables[0].Rows[0]["HChecker"].ToString().Trim();
                omodel.HCloseDate = ds.Tables[0].Rows[0]["HCloseDate"].ToString().Trim();
                omodel.HCloseMan = ds.Tables[0].Rows[0]["HCloseMan"].ToString().Trim();
                omodel.HDeleteDate = ds.Tables[0].Rows[0]["HDeleteDate"].ToString().Trim();
                omodel.HDeleteMan = ds.Tables[0].Rows[0]["HDeleteMan"].ToString().Trim();
                omodel.HCheckToolsNumber = ClsPub.isStrNull(ds.Tables[0].Rows[0]["HCheckToolsNumber"]);
                omodel.HCheckToolsNo = ClsPub.isStrNull(ds.Tables[0].Rows[0]["HCheckToolsNo"]);
                omodel.HName = ClsPub.isStrNull(ds.Tables[0].Rows[0]["HName"]);
                omodel.HModel = ClsPub.isStrNull(ds.Tables[0].Rows[0]["HModel"]);
                omodel.HModel2 = ClsPub.isStrNull(ds.Tables[0].Rows[0]["HModel2"]);
                omodel.HBarCode = ClsPub.isStrNull(ds.Tables[0].Rows[0]["HBarCode"]);
                omodel.HSubjoin = ClsPub.isStrNull(ds.Tables[0].Rows[0]["HSubjoin"]);
                omodel.HSubjoin2 = ClsPub.isStrNull(ds.Tables[0].Rows[0]["HSubjoin2"]);
                omodel.HSubjoin3 = ClsPub.isStrNull(ds.Tables[0].Rows[0]["HSubjoin3"]);
                omodel.HPICNo = ClsPub.isStrNull(ds.Tables[0].Rows[0]["HPICNo"]);
                omodel.HMaterID = ClsPub.isLong(ds.Tables[0].Rows[0]["HMaterID"]);
                omodel.HMaterNumber = ClsPub.isStrNull(ds.Tables[0].Rows[0]["HMaterNumber"]);
                omodel.HCheckToolsType = ClsPub.isLong(ds.Tables[0].Rows[0]["HCheckToolsType"]);
                omodel.HUnitID = ClsPub.isLong(ds.Tables[0].Rows[0]["HUnitID"]);
                omodel.HSecUnitID = ClsPub.isLong(ds.Tables[0].Rows[0]["HSecUnitID"]);
                omodel.HSecUnitRate = ClsPub.isStrNull(ds.Tables[0].Rows[0]["HSecUnitRate"]);
                omodel.HInComDate = ClsPub.isDate(ds.Tables[0].Rows[0]["HInComDate"]);
                omodel.HOutComDate = ClsPub.isDate(ds.Tables[0].Rows[0]["HOutComDate"]);
                omodel.HOutComNo = ClsPub.isStrNull(ds.Tables[0].Rows[0]["HOutComNo"]);
                omodel.HDeptID = ClsPub.isLong(ds.Tables[0].Rows[0]["HDeptID"]);
                omodel.HBatchNo = ClsPub.isStrNull(ds.Tables[0].Rows[0]["HBatchNo"]);
                omodel.HSupID = ClsPub.isLong(ds.Tables[0].Rows[0]["HSupID"]);
                omodel.HSupNumber = ClsPub.isStrNull(ds.Tables[0].Rows[0]["HSupNumber"]);
                omodel.HCheckToolsStatus = ClsPub.isStrNull(ds.Tables[0].Rows[0]["HCheckToolsStatus"]);
                omodel.HWhID = ClsPub.isLong(ds.Tables[0].Rows[0]["HWhID"]);
                omodel.HVersion = ClsPub.isStrNull(ds.Tables[0].Rows[0]["HVersion"]);
                omodel.HSPGroupID = ClsPub.isLong(ds.Tables[0].Rows[0]["HSPGroupID"]);
                omodel.HSPID = ClsPub.isLong(ds.Tables[0].Rows[0]["HSPID"]);
                omodel.HDesignLife = ClsPub.isStrNull(ds.Tables[0].Rows[0]["HDesignLife"]);

                #endregion

                // On success omodel now mirrors the stored row.
                sReturn = "显示单据成功！";
                return true;

            }
            catch (Exception e)
            {
                // No transaction is open in this method, so there is nothing to roll back; the
                // message is recorded and the exception rethrown.
                sReturn = e.Message;
                throw e;
            }
        }
        #endregion



        #region 审核单据
        /// <summary>
        /// 审核单据
        /// </summary>
        /// <param name="lngBillKey"></param>
        /// <param name="sReturn"></param>
        /// <returns></returns>
        public bool CheckBill(long lngBillKey, ref string sReturn)
        {
            try
            {
                string CurUserName = ClsPub.CurUserName;
                // The user name and date are read before the update, and SqlStr escapes both when
                // they are written to HChecker and HCheckDate of the row keyed by lngBillKey.
                string CDate = ClsPub.GetServerDate(-1);
                //更新单据表头审核人审核日期
                oCn.RunProc(" Update " + this.MvarItemKey + " set HChecker='"
                + SqlStr(CurUserName) + "',HCheckDate='"
                + SqlStr(CDate) + "' Where HInterID=" + lngBillKey.ToString());
                // Success clears sReturn instead of setting a message as the other methods do. The
                // update runs outside any transaction.
                sReturn = "";
                return true;
            }
            catch (Exception e)
            {
                // The failure text is stored and the exception rethrown for the caller.
                sReturn = e.Message;
                throw e;
            }
        }

        #endregion


    }
}
