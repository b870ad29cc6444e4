/*
 * Holds one work stop slip header as public fields on top of ClsXt_BaseBillMain. It records a
 * stoppage as a start time and an end time plus a free-text reason.
 */
using System;

namespace Model
{
    /// <summary>
    /// Header of an MES work stop slip (Sc_MESStopWorkBillMain).
    /// </summary>
    public class ClsSc_MESStopWorkBillMain : ClsXt_BaseBillMain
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
        /// <summary>
        /// The audit stamps are strings, unlike the DateTime stop times and HBarCodeMakeDate.
        /// </summary>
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
        public Int64 HPrintQty;
        public Int64 HICMOInterID;
        public string HICMOBillNo;
        public Int64 HProcPlanInterID;
        public Int64 HProcPlanEntryID;
        public string HProcPlanBillNo;
        public Int64 HProcExchInterID;
        public Int64 HProcExchEntryID;
        public string HProcExchBillNo;
        /// <summary>
        /// Like the other slip headers, material, process and staff are held only as Int64 IDs.
        /// </summary>
        public Int64 HMaterID;
        public Int64 HProcID;
        public Int64 HICMOQty;
        public Int64 HPlanQty;
        /// <summary>
        /// The stop interval is two separate DateTime fields. Nothing here requires
        /// HStopEndWorkTime to be later than HStopBeginWorkTime, and a time left unset stays
        /// DateTime.MinValue.
        /// </summary>
        public DateTime HStopBeginWorkTime;
        public DateTime HStopEndWorkTime;
        public Int64 HSourceID;
        public Int64 HGroupID;
        public Int64 HDeptID;
        public Int64 HEmpID;
        public string HStopReason;
        public string HReportType;
        public string HBarCode;
        public string HAddr;
        public string HBarCodeMaker;
        public DateTime HBarCodeMakeDate;

        /// <summary>
        /// Nothing is initialised, so HStopReason and the other strings start as null and numeric
        /// fields start at 0.
        /// </summary>
        public ClsSc_MESStopWorkBillMain()
        {

        }
    }

    /// <summary>
    /// Detail line of an MES work stop slip (no field is used by the DAL).
    /// </summary>
    public class ClsSc_MESStopWorkBillSub
    {
        public ClsSc_MESStopWorkBillSub()
        {

        }
    }
}
