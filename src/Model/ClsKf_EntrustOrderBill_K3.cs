/*
 * Describes an outsourcing order as a header that extends ClsXt_BaseBillMain and a line class.
 * Both are plain field holders with no logic, so every amount and flag holds only what a caller
 * stores.
 */
using System;

namespace Model
{
    /// <summary>
    /// Header of a K3 outsourcing (entrust) order.
    /// </summary>
    public class ClsKf_EntrustOrderBillMain_K3 : ClsXt_BaseBillMain
    {
        public string HMaker;
        public string HMakeDate;
        public string HCheckDate;
        public string HChecker;
        public Int64 HSupID;
        public Int64 HCurID;
        public double HExRate;
        public Int64 HEmpID;
        public Int64 HMangerID;
        public Int64 HDeptID;
        public string HPOOrderBillNo;
        public bool HStopflag;
        public bool HClosedflag;

        /// <summary>
        /// Leaves each field declared here at its default, so HStopflag and HClosedflag start false
        /// and HExRate starts at 0.
        /// </summary>
        public ClsKf_EntrustOrderBillMain_K3()
        {

        }
    }

    /// <summary>
    /// One line of a K3 outsourcing (entrust) order.
    /// </summary>
    public class ClsKf_EntrustOrderBillSub_K3
    {
        public Int64 HInterID;
        public Int64 HEntryID;
        public Int64 HMaterID;
        public Int64 HUnitID;
        public double HAuxQty;
        public double HSecQty;
        public double HQty;
        public double HPrice;
        public double HTaxPrice;
        public double HMoney;
        public double HDiscountRate;
        public double HTaxRate;
        public double HTaxMoney;
        /// <summary>
        /// HMoney, HTaxMoney and HlineTotal are separate stored values. None is computed from
        /// quantity, price, discount or tax rate.
        /// </summary>
        public double HlineTotal;
        public string HRemark;

        public ClsKf_EntrustOrderBillSub_K3()
        {

        }
    }
}
