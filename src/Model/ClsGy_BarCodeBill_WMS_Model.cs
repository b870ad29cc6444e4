/*
 * Two plain barcode record classes. The table class holds IDs only. The view class repeats those
 * fields with the same names and types and adds material, unit, supplier and group names beside
 * them.
 */
using System;

namespace Model
{
    /// <summary>
    /// Barcode record from the Gy_BarCodeBill table.
    /// </summary>
    public class ClsGy_BarCodeBill_WMS_Model
    {
        public Int64 HItemID;
        public string HBarCode;
        /// <summary>
        /// HBarCodeType is a string code, not an enum.
        /// </summary>
        public string HBarCodeType;
        public string HBatchNo;
        public Int64 HMaterID;
        public Int64 HUnitID;
        /// <summary>
        /// HQty is a double, so quantities carry binary rounding.
        /// </summary>
        public double HQty;
        public Int64 HSupID;
        public Int64 HGroupID;
        public string HRemark;
        public string HSourceBillNo;
        public string HSourceBillType;
        public Int64 HSourceInterID;
        public Int64 HSourceEntryID;

        public ClsGy_BarCodeBill_WMS_Model()
        {

        }
    }

    /// <summary>
    /// Barcode record from h_v_Gy_BarCodeBill, with material, unit, supplier and group names.
    /// </summary>
    public class ClsGy_BarCodeBill_WMS_Model_View
    {
        /// <summary>
        /// The view class does not derive from the table class, so copying between them is field by
        /// field.
        /// </summary>
        public Int64 HItemID;
        public string HBarCode;
        public string HBarCodeType;
        public string HBatchNo;
        public Int64 HMaterID;
        /// <summary>
        /// These name fields sit beside HMaterID and are not kept in step with it here.
        /// </summary>
        public string HMaterNumber;
        public string HMaterName;
        public string HMaterModel;
        public Int64 HUnitID;
        public string HUnitName;
        public double HQty;
        public Int64 HSupID;
        public string HSupName;
        public Int64 HGroupID;
        public string HGroupName;
        public string HRemark;
        public string HSourceBillNo;
        public string HSourceBillType;
        public Int64 HSourceInterID;
        public Int64 HSourceEntryID;

        public ClsGy_BarCodeBill_WMS_Model_View()
        {

        }
    }
}
