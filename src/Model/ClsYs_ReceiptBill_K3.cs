/*
 * Holds one receipt bill as plain data: a header on top of ClsXt_BaseBillMain that carries HSupID
 * where the delivery notice header has HCusID, and a line class with its own HInterID and HEntryID
 * plus HSPID. The types have public fields only, and no member computes a value.
 */
using System;

namespace Model
{
    /// <summary>
    /// Header of a K3 receipt bill read from the purchase receiving tables.
    /// </summary>
    public class ClsYs_ReceiptBillMain_K3 : ClsXt_BaseBillMain
    {
        public string HMaker;
        public string HMakeDate;
        public string HCheckDate;
        public string HChecker;
        public Int64 HPrintQty;
        public string HRemark;
        public Int64 HSupID;
        public string HAddress;
        public Int64 HPSStyleID;
        public Int64 HCurID;
        public double HExRate;
        public Int64 HWHID;
        public Int64 HEmpID;
        public Int64 HMangerID;
        public Int64 HDeptID;
        public string HExplanation;

        public ClsYs_ReceiptBillMain_K3()
        {

        }
    }

    /// <summary>
    /// One line of a K3 receipt bill.
    /// </summary>
    public class ClsYs_ReceiptBillSub_K3
    {
        public Int64 HInterID;
        public Int64 HEntryID;
        public Int64 HMaterID;
        public Int64 HPropertyID;
        public Int64 HUnitID;
        public DateTime HDate;
        public double HSecUnitRate;
        public double HQty;
        public double HPrice;
        /// <summary>
        /// HMoney is stored beside HQty and HPrice rather than derived from them, so a caller that
        /// changes one must set the others.
        /// </summary>
        public double HMoney;
        public Int64 HWHID;
        public Int64 HSPID;
        public string HRemark;
        public Int64 HSourceInterID;
        public Int64 HSourceEntryID;
        public string HSourceBillType;
        public string HSourceBillNo;

        public ClsYs_ReceiptBillSub_K3()
        {

        }
    }
}
