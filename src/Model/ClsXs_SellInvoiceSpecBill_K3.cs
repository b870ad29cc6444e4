/*
 * Holds one special VAT sales invoice as plain data: a header on top of ClsXt_BaseBillMain and a
 * line class that declares its own HInterID and HEntryID. The fields repeat those of the ordinary
 * invoice models, with HBank, HSettleID, HAddress and HTaxNum added to the header and HAuxTaxPrice
 * added to the line. Nothing in the code links the two sets of types.
 */
using System;

namespace Model
{
    /// <summary>
    /// Header of a K3 sales invoice (special VAT).
    /// </summary>
    public class ClsXs_SellInvoiceSpecBillMain_K3 : ClsXt_BaseBillMain
    {
        public string HMaker;
        public string HMakeDate;
        public string HCheckDate;
        public string HChecker;
        public string HRemark;
        public Int64 HCustID;
        public Int64 HBank;
        public DateTime HSettleDate;
        public Int64 HSaleStyle;
        public Int64 HSettleID;
        public string HAddress;
        public Int64 HCussentAcctID;
        /// <summary>
        /// HTaxNum is a string, so its value is kept exactly as the caller gives it, leading zeros
        /// and letters included.
        /// </summary>
        public string HTaxNum;
        public Int64 HCurrencyID;
        public double HExchangeRate;
        public Int64 HDeptID;
        public Int64 HManagerID;
        public Int64 HEmpID;
        public Int64 HBillerID;
        public Int64 HRedBlueFlag;

        /// <summary>
        /// Sets nothing, so HSettleDate stays DateTime.MinValue and the strings stay null until a
        /// caller fills them.
        /// </summary>
        public ClsXs_SellInvoiceSpecBillMain_K3()
        {

        }
    }

    /// <summary>
    /// One line of a K3 sales invoice (special VAT).
    /// </summary>
    public class ClsXs_SellInvoiceSpecBillSub_K3
    {
        public Int64 HInterID;
        public Int64 HEntryID;
        public Int64 HMaterID;
        public Int64 HPropertyID;
        public Int64 HUnitID;
        public double Hauxqty;
        public double HSecQty;
        public double Hauxprice;
        public double HSecCoefficient;
        public double HDiscountRate;
        public double HAmtDiscount;
        public double HStdAmtDiscount;
        public double HAuxTaxPrice;
        public double HAuxPriceDiscount;
        public string HBatchNo;
        public double Hamount;
        public double HStdAmount;
        public double HTaxRate;
        public double HTaxAmount;
        public double HStdTaxAmount;
        public double HAllAmount;
        public double HStdAllAmount;
        public string HRemark;
        public Int64 HOrderInterID;
        public Int64 HOrderEntryID;
        public string HOrderBillNo;
        public Int64 HSourceInterID;
        public Int64 HSourceEntryID;
        public string HSourceBillType;
        public string HSourceBillNo;

        public ClsXs_SellInvoiceSpecBillSub_K3()
        {

        }
    }
}
