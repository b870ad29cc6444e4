/*
 * Holds a virtual-warehouse receipt as a header that extends ClsXt_BaseBillMain, entry lines and
 * per-scan lines. They are plain public fields with no methods beyond empty constructors, so every
 * value, including secondary quantities and source links, is whatever the filling code assigns.
 */
using System;

namespace Model
{
    /// <summary>
    /// Header of a Kingdee K3 virtual-warehouse receipt (ZPStockBill, type 6).
    /// </summary>
    public class ClsKf_VirtualStockInBillMain_K3 : ClsXt_BaseBillMain
    {
        public Int64 HBillerID;
        public string HBillType;
        public string HMaker;
        public string HChecker;
        public string HCheckDate;
        /// <summary>
        /// Supplier and customer ids sit side by side. Nothing here requires either one, so both
        /// may stay 0.
        /// </summary>
        public Int64 HSupplyID;
        public Int64 HCustID;
        public Int64 HDeptID;
        public Int64 HEmpID;
        public Int64 HWHID;
        public Int64 HManagerID;
        public Int64 HFManagerID;
        public Int64 HSManagerID;
        public string HExplanation;

        /// <summary>
        /// Leaves each field declared here at its default: 0 for the ids and null for the strings.
        /// </summary>
        public ClsKf_VirtualStockInBillMain_K3()
        {

        }
    }

    /// <summary>
    /// Entry line of a Kingdee K3 virtual-warehouse receipt (ZPStockBill, type 6).
    /// </summary>
    public class ClsKf_VirtualStockInBillSub_K3
    {
        public Int64 HInterID;
        public Int64 HEntryID;
        public Int64 HMaterID;
        public Int64 HPropertyID;
        public Int64 HUnitID;
        public string HBatchNo;
        public double HSecUnitRate;
        public double HQty;
        /// <summary>
        /// Not derived from HQty and HSecUnitRate. For example, with HQty 20 and HSecUnitRate 5,
        /// HSecQty remains 0 unless assigned.
        /// </summary>
        public double HSecQty;
        /// <summary>
        /// HKFDate and HPeriodDate are DateTime values and so default to DateTime.MinValue.
        /// HKFPeriod is a separate Int64 that nothing here derives from them.
        /// </summary>
        public DateTime HKFDate;
        public Int64 HKFPeriod;
        public DateTime HPeriodDate;
        public Int64 HWHID;
        public Int64 HSPID;
        public string HRemark;
        public Int64 HSourceInterID;
        public Int64 HSourceEntryID;
        public string HSourceBillType;
        public string HSourceBillNo;

        public ClsKf_VirtualStockInBillSub_K3()
        {

        }
    }

    /// <summary>
    /// WMS scan line kept for a Kingdee K3 virtual-warehouse receipt (ZPStockBill, type 6).
    /// </summary>
    public class ClsKf_VirtualStockInBillScheme_K3
    {
        public Int64 HInterID;
        public Int64 HEntryID;
        public Int64 HItemID;
        public string HBillType;
        public Int64 HMaterID;
        public Int64 HProcID;
        /// <summary>
        /// Spelled HWhID, while the entry line uses HWHID. Exact-name mapping is case-sensitive and
        /// must follow each class's spelling.
        /// </summary>
        public Int64 HWhID;
        public Int64 HGroupID;
        public double HQty;
        public string HBarCode;
        public string HAddr;
        public string HMaker;
        public DateTime HMakeDate;
        public Int64 HSourceInterID;
        public Int64 HSourceEntryID;
        public string HSourceBillType;
        public string HSourceBillNo;
        public Int64 HSourceItemID;

        public ClsKf_VirtualStockInBillScheme_K3()
        {

        }
    }
}
