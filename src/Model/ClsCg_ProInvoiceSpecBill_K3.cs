/*
 * Plain field holders for a special VAT K3 purchase invoice. A header deriving from
 * ClsXt_BaseBillMain adds bank, tax number, poster and hooker fields to the ordinary invoice's
 * set. A line class adds HAuxTaxPrice and HAllAmount. No logic runs here.
 */
using System;

namespace Model
{
    /// <summary>
    /// Header of a K3 purchase invoice (special VAT).
    /// </summary>
    public class ClsCg_ProInvoiceSpecBillMain_K3 : ClsXt_BaseBillMain
    {
        public string HMaker;
        public string HMakeDate;
        public string HCheckDate;
        public string HChecker;
        public string HRemark;
        public Int64 HSupplyID;
        public Int64 HBank;
        public DateTime HSettleDate;
        public Int64 HPOStyle;
        public string HAddress;
        public Int64 HCussentAcctID;
        public string HTaxNum;
        public Int64 HCurrencyID;
        public double HExchangeRate;
        public Int64 HDeptID;
        public Int64 HManagerID;
        public Int64 HEmpID;
        public string HBillerName;
        public Int64 HPosterID;
        public Int64 HHookerID;
        /// <summary>
        /// HYearPeriod is a single string, whereas the check tool file keeps year and period as two
        /// Int64 fields.
        /// </summary>
        public string HYearPeriod;
        /// <summary>
        /// HRedBlueFlag is an Int64 code, not a bool.
        /// </summary>
        public Int64 HRedBlueFlag;

        public ClsCg_ProInvoiceSpecBillMain_K3()
        {

        }
    }

    /// <summary>
    /// One line of a K3 purchase invoice (special VAT).
    /// </summary>
    public class ClsCg_ProInvoiceSpecBillSub_K3
    {
        public Int64 HInterID;
        public Int64 HEntryID;
        public Int64 HMaterID;
        public Int64 HPropertyID;
        public Int64 HUnitID;
        /// <summary>
        /// Hauxqty and Hauxprice keep their lower-case spelling as written.
        /// </summary>
        public double Hauxqty;
        public double Hauxprice;
        public double HSecCoefficient;
        public double HDiscountRate;
        public double HAuxTaxPrice;
        public double HAuxPriceDiscount;
        /// <summary>
        /// Each Hamount/HStdAmount style pair is two independent doubles that the caller must keep
        /// consistent.
        /// </summary>
        public double Hamount;
        public double HStdAmount;
        public double HAmtDiscount;
        public double HStdAmtDiscount;
        public double HTaxRate;
        public double HTaxAmount;
        public double HStdTaxAmount;
        /// <summary>
        /// HAllAmount is a separate field, so no total is derived from the amounts above.
        /// </summary>
        public double HAllAmount;
        public double HAmountMust;
        public double HNoMust;
        public double HDeductTax;
        public string HRemark;
        /// <summary>
        /// Source link fields stay 0 and null when unset.
        /// </summary>
        public Int64 HSourceInterID;
        public Int64 HSourceEntryID;
        public string HSourceBillType;
        public string HSourceBillNo;

        public ClsCg_ProInvoiceSpecBillSub_K3()
        {

        }
    }
}
