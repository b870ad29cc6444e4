/*
 * Plain data holders for a K3 purchase order: a header class deriving from ClsXt_BaseBillMain and
 * a line class. Neither has behaviour. Every field keeps its type's default (0, null, false) until
 * a caller sets it.
 */
using System;

namespace Model
{
    /// <summary>
    /// Header of a K3 purchase order.
    /// </summary>
    public class ClsCg_POOrderBillMain_K3 : ClsXt_BaseBillMain
    {
        public Int64 HCusID;
        public Int64 HCurID;
        public Int64 HMangerID;
        public Int64 HDeptID;
        public Int64 HEmpID;
        public double HExRate;
        public string HExplanation;
        public Int64 HSSID;
        public string HAddress;
        public string HMaker;
        /// <summary>
        /// Held as a string, unlike the line's DateTime HDate, so its format is up to the caller.
        /// </summary>
        public string HMakeDate;

        public ClsCg_POOrderBillMain_K3()
        {

        }
    }

    /// <summary>
    /// One line of a K3 purchase order.
    /// </summary>
    public class ClsCg_POOrderBillSub_K3
    {
        public Int64 HInterID;
        public Int64 HEntryID;
        public Int64 HMaterID;
        public Int64 HUnitID;
        public double HQty;
        public double HPrice;
        public double HTaxPrice;
        /// <summary>
        /// The money fields are double, so totals built from them carry binary rounding.
        /// </summary>
        public double HMoney;
        public double HTaxRate;
        public double HTaxMoney;
        public double HlineTotal;
        /// <summary>
        /// An unset date stays DateTime.MinValue.
        /// </summary>
        public DateTime HDate;
        public string HRemark;
        /// <summary>
        /// The four HSource fields stay 0 and null on a line with no source.
        /// </summary>
        public Int64 HSourceInterID;
        public Int64 HSourceEntryID;
        public string HSourceBillType;
        public string HSourceBillNo;

        public ClsCg_POOrderBillSub_K3()
        {

        }
    }
}
