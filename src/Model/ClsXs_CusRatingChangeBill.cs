using System;

namespace Model
{
    /// <summary>
    /// Header of a customer credit rating change request (Xs_CusRatingChangeBillMain).
    /// </summary>
    public class ClsXs_CusRatingChangeBillMain : ClsXt_BaseBillMain
    {
        public Int64 HYear;
        public Int64 HPeriod;
        public Int64 HDeptID;
        public Int64 HEmpID;
        public Int64 HCusID;
        public double HOldRating;
        public double HNewRating;
        public string HReason;
        public string HFinanceCheck;
        public string HFinanceCheckStatus;
        public string HGeneralManager;
        public string HGeneralManagerStatus;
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

        public ClsXs_CusRatingChangeBillMain()
        {

        }
    }

    /// <summary>
    /// Detail line of a customer credit rating change request (no field is used by the DAL).
    /// </summary>
    public class ClsXs_CusRatingChangeBillSub
    {
        public ClsXs_CusRatingChangeBillSub()
        {

        }
    }
}
