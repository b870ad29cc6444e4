/*
 * Holds a stocktaking bill as two plain data classes with public fields and no behaviour: a header
 * that extends ClsXt_BaseBillMain and a detail line that stands alone. Nothing in either class
 * links a line to its header, checks a value or derives one field from another, so callers fill
 * and read every field directly.
 */
using System;

namespace Model
{
    /// <summary>
    /// Header of a stocktaking bill (stored in Kf_ICStockBillMain).
    /// </summary>
    public class ClsKf_CheckStockBillMain : ClsXt_BaseBillMain
    {
        public Int64 HYear;
        public Int64 HPeriod;
        public string HRemark;
        public Int64 HDeptID;
        public Int64 HEmpID;
        public Int64 HManagerID;
        public Int64 HSupID;
        public Int64 HSecManagerID;
        public Int64 HWHID;
        public Int64 HKeeperID;
        public string HExplanation;
        public bool HRedBlueFlag;
        public string HInnerBillNo;
        public Int64 HSCWHID;
        public string HMaker;
        /// <summary>
        /// Audit dates and user names are plain strings, so no date parsing or range check happens
        /// on assignment, and an empty string and null are different values.
        /// </summary>
        public string HMakeDate;
        public string HUpDateDate;
        public string HUpDater;
        public string HCheckDate;
        public string HChecker;
        public string HCloseDate;
        public string HCloseMan;
        public string HDeleteDate;
        public string HDeleteMan;

        /// <summary>
        /// Sets nothing, so each field declared here starts at its type default: 0 for ids, year
        /// and period, null for strings, and false for HRedBlueFlag.
        /// </summary>
        public ClsKf_CheckStockBillMain()
        {

        }
    }

    /// <summary>
    /// Detail line of a stocktaking bill (stored in Kf_ICStockBillSub).
    /// </summary>
    public class ClsKf_CheckStockBillSub
    {
        public Int64 HInterID;
        public Int64 HEntryID;
        public Int64 HMaterID;
        public Int64 HPropertyID;
        public Int64 HUnitID;
        public Int64 HSecUnitID;
        public double HSecUnitRate;
        public Int64 HWHID;
        public Int64 HSCWHID;
        public string HRemark;
        public double HQty;
        public double HQtyMust;
        public double HPrice;
        /// <summary>
        /// Not derived from HQty and HPrice. With HQty 4 and HPrice 2.5, this field stays 0 until a
        /// caller assigns it.
        /// </summary>
        public double HMoney;
        public string HCloseMan;
        public bool HCloseType;
        public Int64 HSourceInterID;
        public Int64 HSourceEntryID;
        public string HSourceBillType;
        public string HSourceBillNo;
        public Int64 HSeOrderInterID;
        public Int64 HSeOrderEntryID;
        public string HSeOrderBillNo;
        public string HPOOrderBillNo;
        public Int64 HPOOrderInterID;
        public Int64 HPOOrderEntryID;
        public double HRelationQty;

        public ClsKf_CheckStockBillSub()
        {

        }
    }
}
