/*
 * Holds a process transfer card report as a header that extends ClsXt_BaseBillMain and one line
 * per process step. Many quantities and amounts are float while others are double, so values moved
 * between them lose precision or need casts. Ids come paired with number strings, and each line
 * links back to process plans, production orders, outsourcing orders, sales orders and transfer
 * cards. Nothing computes or checks these fields, so every total, rate and cross-reference holds
 * only what the filling code stores.
 */
using System;

namespace Model
{
    /// <summary>
    /// Header of a process transfer card report (Sc_ProcExchReportMain).
    /// </summary>
    public class ClsSc_ProcExchReportMain : ClsXt_BaseBillMain
    {
        public Int64 HYear;
        public Int64 HPeriod;
        public Int64 HCheckItemNowID;
        public Int64 HCheckItemNextID;
        public Int64 HCheckFlowID;
        public string HRemark;
        public int HBillStatus;
        public string HBillType;
        public string HBillSubType;
        public string HMaker;
        public string HMakeDate;
        public string HUpDateDate;
        public string HUpDater;
        public string HBackDate;
        public string HBacker;
        public string HCheckDate;
        public string HChecker;
        public string HCloseDate;
        public string HCloseMan;
        public string HDeleteDate;
        public string HDeleteMan;
        public Int64 HICMOInterID;
        public string HICMOBillNo;
        public Int64 HDeptID;
        /// <summary>
        /// Each id here, such as HDeptID, has a number string beside it. The two are stored
        /// independently, so changing one leaves the other as it was.
        /// </summary>
        public string HDeptNumber;
        public Int64 HGroupID;
        public string HGroupNumber;
        public Int64 HMaterID;
        public string HMaterNumber;
        public Int64 HUnitID;
        public string HUnitNumber;
        /// <summary>
        /// HPlanQty and HInStockQty are doubles but HSumTimes is a float, so assigning a double
        /// into HSumTimes needs an explicit cast.
        /// </summary>
        public double HPlanQty;
        public double HInStockQty;
        public float HSumTimes;
        public string HExplanation;
        public string HInnerBillNo;

        /// <summary>
        /// Leaves each field declared here at its default: 0 for numbers and null for strings.
        /// </summary>
        public ClsSc_ProcExchReportMain()
        {

        }
    }

    /// <summary>
    /// One process line of a process transfer card report (Sc_ProcExchReportSub).
    /// </summary>
    public class ClsSc_ProcExchReportSub
    {
        public Int64 HInterID;
        /// <summary>
        /// HBillNo_bak is a plain string with no tie to any bill number field.
        /// </summary>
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
        public Int64 HProcID;
        public string HProcNumber;
        public Int64 HMaterID;
        public string HMaterNumber;
        public Int64 HEmpID;
        public string HEmpNumber;
        public Int64 HSourceID;
        /// <summary>
        /// Begin and end are independent DateTime values that default to DateTime.MinValue. Nothing
        /// checks that the end comes after the begin.
        /// </summary>
        public DateTime HRelBeginDate;
        public DateTime HRelEndDate;
        /// <summary>
        /// A float, which holds about seven significant digits, next to double quantities such as
        /// HQty.
        /// </summary>
        public float HTimes;
        public double HQty;
        public double HCheckQty;
        public float HBadCount;
        public float HWasterQty;
        public float HWasterQty2;
        public double HWeight;
        public double HPrice;
        /// <summary>
        /// A float while HPrice and HQty are doubles, so storing their product needs an explicit
        /// cast and rounds. For example, 1234567.89 is stored as 1234567.875.
        /// </summary>
        public float HMoney;
        public float HBadPrirce;
        public float HBadMoney;
        public float HWasterPrice;
        public float HWasterMoney;
        /// <summary>
        /// HQualityRate is stored, not computed from HQty, HCheckQty or the bad and waste counts.
        /// </summary>
        public float HQualityRate;
        /// <summary>
        /// Secondary quantities are doubles but their rates are floats. Nothing derives a quantity
        /// from its rate.
        /// </summary>
        public double HSecUnitQty1;
        public float HSecUnitRate1;
        public double HSecUnitQty2;
        public float HSecUnitRate2;
        public float HUsingQty;
        public float HSelfBadCount;
        public float HPreBadCount;
        public float HPayMentQty;
        public float HOtherDeduct;
        /// <summary>
        /// HRelPay, HOtherDeduct and HPayMentQty are separate floats. No net pay is calculated from
        /// them here.
        /// </summary>
        public float HRelPay;
        public string HOtherItem1;
        public string HOtherItem2;
        public string HOtherItem3;
        public string HOtherItem4;
        public string HOtherItem5;
        public string HPackType;
        public Int64 HCheckEmpID;
        public Int64 HProcPlanInterID;
        public Int64 HProcPlanEntryID;
        public string HProcPlanBillNo;
        public Int64 HICMOInterID;
        public string HICMOBillNo;
        public Int64 HWWOrderInterID;
        public Int64 HWWOrderEntryID;
        public string HWWOrderBillNo;
        public Int64 HSeOrderInterID;
        public Int64 HSeOrderEntryID;
        public string HSeOrderBillNo;
        /// <summary>
        /// The source transfer card is recorded by inter id, entry id and bill number. The three
        /// are not checked against one another.
        /// </summary>
        public Int64 HProcExchInterID;
        public Int64 HProcExchEntryID;
        public string HProcExchBillNo;

        public ClsSc_ProcExchReportSub()
        {

        }
    }
}
