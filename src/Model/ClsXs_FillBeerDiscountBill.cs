/*
 * Holds a beer discount make-up bill as a header that extends ClsXt_BaseBillMain and per-material
 * lines. The header carries approval-flow, audit, customer and main-source fields, and each line
 * carries quantity, price, money and its own reason text. Both are plain data with no calculation
 * or validation.
 */
using System;

namespace Model
{
    /// <summary>
    /// Header of a beer discount make-up bill (Xs_FillBeerDiscountBillMain).
    /// </summary>
    public class ClsXs_FillBeerDiscountBillMain : ClsXt_BaseBillMain
    {
        public Int64 HYear;
        public Int64 HPeriod;
        public string HBillType;
        public string HBillSubType;
        /// <summary>
        /// An int status, unlike the Int64 ids. Assigning from a 64-bit value needs an explicit
        /// cast.
        /// </summary>
        public int HBillStatus;
        public Int64 HCheckItemNowID;
        public Int64 HCheckItemNextID;
        public Int64 HCheckFlowID;
        public string HRemark;
        /// <summary>
        /// A rejection note stored apart from HBacker and HBackDate. Nothing here fills them
        /// together.
        /// </summary>
        public string HBackRemark;
        public string HBackDate;
        public string HBacker;
        public string HCheckDate;
        public string HChecker;
        public string HMaker;
        public string HMakeDate;
        public string HUpDateDate;
        public string HUpDater;
        public string HCloseDate;
        public string HCloseMan;
        public bool HCloseType;
        public string HDeleteDate;
        public string HDeleteMan;
        /// <summary>
        /// Main-source type, ids and bill number are separate fields. None is looked up or checked
        /// against the others.
        /// </summary>
        public string HMainSourceBillType;
        public Int64 HMainSourceInterID;
        public Int64 HMainSourceEntryID;
        public string HMainSourceBillNo;
        /// <summary>
        /// An Int64 counter that nothing here increments.
        /// </summary>
        public Int64 HPrintQty;
        public string HType;
        public Int64 HCusID;
        public Int64 HCusTypeID;
        public Int64 HDeptID;
        public Int64 HEmpID;
        public Int64 HManagerID;
        public string HExplanation;
        public string HInnerBillNo;

        /// <summary>
        /// Leaves each field declared here at its default: 0 for numbers, null for strings, false
        /// for HCloseType.
        /// </summary>
        public ClsXs_FillBeerDiscountBillMain()
        {

        }
    }

    /// <summary>
    /// One line of a beer discount make-up bill (Xs_FillBeerDiscountBillSub).
    /// </summary>
    public class ClsXs_FillBeerDiscountBillSub
    {
        public Int64 HInterID;
        public string HBillNo_bak;
        public Int64 HEntryID;
        public Int64 HSourceInterID;
        public Int64 HSourceEntryID;
        public string HSourceBillType;
        public string HSourceBillNo;
        public double HRelationQty;
        public double HRelationMoney;
        public string HCloseMan;
        public bool HCloseType;
        public DateTime HEntryCloseDate;
        public string HRemark;
        public Int64 HMaterID;
        public Int64 HUnitID;
        public double HQty;
        public double HPrice;
        /// <summary>
        /// Stored as given, not computed: with HQty 6 and HPrice 1.5, HMoney remains 0 until set.
        /// </summary>
        public double HMoney;
        /// <summary>
        /// Each line has its own reason string, independent of the header's HRemark and
        /// HExplanation.
        /// </summary>
        public string HReason;

        public ClsXs_FillBeerDiscountBillSub()
        {

        }
    }
}
