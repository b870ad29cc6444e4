/*
 * Holds one receipt refund bill as plain data: a header on top of ClsXt_BaseBillMain and a line
 * class with its own HInterID and HEntryID. The fields are public, have no initializers and
 * compute nothing, so each value is either what a caller stores or the default of its type.
 */
using System;

namespace Model
{
    /// <summary>
    /// Header of a K3 receipt refund bill.
    /// </summary>
    public class ClsYS_ReceiveBackBillMain_K3 : ClsXt_BaseBillMain
    {
        public DateTime HFincDate;
        public Int64 HItemClassID;
        public string HRPBank_Pay;
        public string HBankAcct_Pay;
        public Int64 HAccountid;
        public string HRPBank;
        public string HBankAcct;
        public Int64 HCurrencyID;
        public double HExchangeRate;
        public Int64 HReceiveCyID;
        public double HAmount;
        public double HAmountFor;
        public double HReceiveAmount;
        public double HReceiveAmountFor;
        public double HDiscountAmount;
        public double HDiscountAmountFor;
        /// <summary>
        /// The contract appears as both HContractID and HContractNo on the header, but only as
        /// HContractNo on each line.
        /// </summary>
        public Int64 HContractID;
        public string HContractNo;
        public Int64 HCustomer;
        public Int64 HDepartment;
        public Int64 HEmployee;
        public string HExplanation;

        public ClsYS_ReceiveBackBillMain_K3()
        {

        }
    }

    /// <summary>
    /// One line of a K3 receipt refund bill.
    /// </summary>
    public class ClsYS_ReceiveBackBillSub_K3
    {
        public Int64 HInterID;
        public Int64 HEntryID;
        public string HContractNo;
        public Int64 HMaterID;
        public Int64 HPropertyID;
        public Int64 HUnitID;
        public double HQuantity;
        public double HTaxPrice;
        public Int64 HAccountID;
        public Int64 HReceiveCyID;
        public string HReceiveCyName;
        public double HReceiveExchangeRate;
        public double HReceiveAmount;
        public double HReceiveAmountFor;
        public Int64 HSettleCyID;
        public string HSettleCyName;
        public double HSettleExchangeRate;
        public double HSettleQuantity;
        public double HSettleAmount;
        public double HSettleAmountFor;
        /// <summary>
        /// HDiscount and HDiscountFor form a pair like the receive and settle amounts; because they
        /// are double, values such as 0.1 are held only approximately.
        /// </summary>
        public double HDiscount;
        public double HDiscountFor;

        public ClsYS_ReceiveBackBillSub_K3()
        {

        }
    }
}
