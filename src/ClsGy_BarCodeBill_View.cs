/*
 * Looks up a single barcode record, either in the table named by MvarItemKey or in the
 * h_v_Gy_BarCodeBill view, and copies its first row into a model object. GetInfoByID and
 * GetInfoByNumber query the table and pass the result to GetInfo, which fills omodel.
 * GetInfoByNumber_View queries the view and passes the result to GetInfo_View, which fills
 * omodel_View with the added material, unit, supplier and group name columns. Each fill replaces
 * the model with a new instance. A lookup that finds no row returns false and leaves the previous
 * model in place. All queries run on the class's own oCn connection and write execution info into
 * the shared ClsPub.sExeReturnInfo by reference.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Data.SqlTypes;
using SQLHelper;
using Pub_Class;
using Pub_Control;
using DBUtility;
using System.Data.SqlClient;
using Model;

namespace DAL
{
    /// <summary>
    /// 条码档案 Base Information
    /// </summary>
    public class ClsGy_BarCodeBill_View : DBUtility.ClsGy_Base_View
    {
        public Model.ClsGy_BarCodeBill_WMS_Model omodel = new Model.ClsGy_BarCodeBill_WMS_Model();
        public Model.ClsGy_BarCodeBill_WMS_Model_View omodel_View = new Model.ClsGy_BarCodeBill_WMS_Model_View();
        /// <summary>
        /// A connection owned by this object, used by every lookup below.
        /// </summary>
        SQLHelper.ClsCN oCn = new SQLHelper.ClsCN();
        public ClsGy_BarCodeBill_View()
        {
            MvarReportTitle = "条码档案设置";
            MvarItemKey = "Gy_BarCodeBill";
            // SQLName lists only rows with HStopflag=0, ordered by HItemID, with aliased code and
            // name columns.
            SQLName = "Select HItemID,HNumber 条码档案代码,HName 条码档案 from Gy_BarCodeBill where HStopflag=0 Order by HItemID ";


        }
        /// <summary>
        /// Only tells the garbage collector to skip finalizing this object. oCn and the models are
        /// left as they are.
        /// </summary>
        public void Dispose()
        {
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// 根据条码档案内码获取条码档案表信息
        /// </summary>
        /// <param name="sItemID">条码档案内码</param>
        /// <returns></returns>
        public override bool GetInfoByID(long sItemID)
        {
            // The key is written as a quoted literal, for example HItemID='42'. Zero rows returns
            // false without calling GetInfo, so omodel keeps its earlier values.
            try
            {
                DataSet otemp = oCn.RunProcReturn("Select * from " + MvarItemKey + " Where HItemID='" + sItemID + "'", MvarItemKey, ref ClsPub.sExeReturnInfo);
                if (otemp.Tables[0].Rows.Count == 0)
                {
                    return false;
                }
                else
                {
                    return GetInfo(otemp);
                }
            }
            catch (Exception eEx)
            {
                throw eEx;
            }
        }

        public override bool GetInfoByNumber(string sNumber)
        {
            try
            {
                // Matches on HBarCode. A null code becomes empty, and single quotes are doubled
                // before the code is placed in the query.
                DataSet otemp = oCn.RunProcReturn("Select * from " + MvarItemKey + " Where HBarCode='" + (sNumber ?? "").Replace("'", "''") + "'", MvarItemKey, ref ClsPub.sExeReturnInfo);
                if (otemp.Tables[0].Rows.Count == 0)
                {
                    return false;
                }
                else
                {
                    return GetInfo(otemp);
                }
            }
            catch (Exception eEx)
            {
                throw eEx;
            }
        }

        /// <summary>
        /// Get the Table Information,Then Set the Show Paramter
        /// </summary>       
        /// <param name="Ds">Give the Value to Variable</param>
        public override bool GetInfo(DataSet Ds)
        {
           
            // Reads only Rows[0], so the caller must pass a set with at least one row; an empty
            // table or a missing column throws, and the exception is rethrown.
            try
            {
                // A fresh instance, so no field from an earlier lookup survives.
                omodel = new ClsGy_BarCodeBill_WMS_Model();
                //基本
                omodel.HItemID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HItemID"]);
                omodel.HBarCode = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HBarCode"]);
                omodel.HBarCodeType = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HBarCodeType"]);
                omodel.HBatchNo = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HBatchNo"]);
                omodel.HMaterID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HMaterID"]);
                omodel.HUnitID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HUnitID"]);
                omodel.HQty = ClsPub.isDoule(Ds.Tables[0].Rows[0]["HQty"]);
                omodel.HSupID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HSupID"]);
                omodel.HGroupID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HGroupID"]);
                omodel.HRemark = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HRemark"]);
                omodel.HSourceBillNo = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HSourceBillNo"]);
                omodel.HSourceBillType = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HSourceBillType"]);
                omodel.HSourceInterID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HSourceInterID"]);
                omodel.HSourceEntryID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HSourceEntryID"]);

              
                return true;
            }
            catch (Exception Ex)
            {
                throw Ex;
            }

        }

        /// <summary>
        /// Same lookup by HBarCode as GetInfoByNumber, but against the view, whose rows carry the
        /// name columns that GetInfo_View reads.
        /// </summary>
        public bool GetInfoByNumber_View(string sNumber)
        {
            try
            {
                // Single quotes are doubled and a null code becomes empty here too. The result
                // table is named after the view.
                DataSet otemp = oCn.RunProcReturn("Select * from h_v_Gy_BarCodeBill Where HBarCode='" + (sNumber ?? "").Replace("'", "''") + "'", "h_v_Gy_BarCodeBill", ref ClsPub.sExeReturnInfo);
                if (otemp.Tables[0].Rows.Count == 0)
                {
                    return false;
                }
                else
                {
                    // Reached only when at least one row exists, which meets GetInfo_View's need
                    // for Rows[0].
                    return GetInfo_View(otemp);
                }
            }
            catch (Exception eEx)
            {
                throw eEx;
            }
        }

        /// <summary>
        /// Get the Table Information,Then Set the Show Paramter
        /// </summary>       
        /// <param name="Ds">Give the Value to Variable</param>
        public  bool GetInfo_View(DataSet Ds)
        {

            // Like GetInfo, but it also copies the material number, name and model, the unit name,
            // the supplier name and the group name. The data set must come from the view or hold
            // those columns.
            try
            {
                // Replaced on every call, so a failed column read leaves a partly filled new model
                // rather than the previous one.
                omodel_View = new ClsGy_BarCodeBill_WMS_Model_View();
                //基本
                omodel_View.HItemID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HItemID"]);
                omodel_View.HBarCode = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HBarCode"]);
                omodel_View.HBarCodeType = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HBarCodeType"]);
                omodel_View.HBatchNo = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HBatchNo"]);
                omodel_View.HMaterID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HMaterID"]);
                omodel_View.HMaterNumber = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HMaterNumber"]);
                omodel_View.HMaterName = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HMaterName"]);
                omodel_View.HMaterModel = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HMaterModel"]);


                omodel_View.HUnitID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HUnitID"]);
                omodel_View.HUnitName = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HUnitName"]);
                omodel_View.HQty = ClsPub.isDoule(Ds.Tables[0].Rows[0]["HQty"]);
                omodel_View.HSupID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HSupID"]);
                omodel_View.HSupName = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HSupName"]);
                omodel_View.HGroupID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HGroupID"]);
                omodel_View.HGroupName = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HGroupName"]);
                omodel_View.HRemark = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HRemark"]);
                omodel_View.HSourceBillNo = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HSourceBillNo"]);
                omodel_View.HSourceBillType = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HSourceBillType"]);
                omodel_View.HSourceInterID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HSourceInterID"]);
                omodel_View.HSourceEntryID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HSourceEntryID"]);

                return true;
            }
            catch (Exception Ex)
            {
                throw Ex;
            }

        }
     
        


    }
}
