/*
 * Plain field holders for a check tool file. The header derives from ClsXt_BaseBillMain and the
 * detail class has no fields at all. The header pairs each action with a person and a string date:
 * make, update, back, check, close and delete. HInComDate and HOutComDate are DateTime fields, and
 * they stay DateTime.MinValue when unset.
 */
using System;

namespace Model
{
    /// <summary>
    /// Header of a check tool (gauge) file record (Gy_CheckToolsFileMain).
    /// </summary>
    public class ClsGy_CheckToolsFileMain : ClsXt_BaseBillMain
    {
        public Int64 HYear;
        public Int64 HPeriod;
        public Int64 HCheckItemNowID;
        public Int64 HCheckItemNextID;
        public Int64 HCheckFlowID;
        public string HRemark;
        /// <summary>
        /// HBillStatus is an int, while every other code and ID here is Int64.
        /// </summary>
        public int HBillStatus;
        public string HBillType;
        public string HBillSubType;
        public string HMaker;
        /// <summary>
        /// These audit dates are strings, so nothing enforces their format.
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
        public string HCheckToolsNumber;
        public string HCheckToolsNo;
        public string HName;
        public string HModel;
        public string HModel2;
        public string HBarCode;
        public string HSubjoin;
        public string HSubjoin2;
        public string HSubjoin3;
        public string HPICNo;
        public Int64 HMaterID;
        public string HMaterNumber;
        public Int64 HCheckToolsType;
        public Int64 HUnitID;
        public Int64 HSecUnitID;
        /// <summary>
        /// HSecUnitRate and HDesignLife are strings, while HUseLife, HLeaveLife and the production
        /// figures are doubles.
        /// </summary>
        public string HSecUnitRate;
        public DateTime HInComDate;
        public DateTime HOutComDate;
        public string HOutComNo;
        public Int64 HDeptID;
        public string HBatchNo;
        public Int64 HSupID;
        public string HSupNumber;
        public string HCheckToolsStatus;
        public Int64 HWhID;
        public string HVersion;
        public Int64 HSPGroupID;
        public Int64 HSPID;
        public string HDesignLife;
        public double HUseLife;
        public double HLeaveLife;
        public double HProdQty;
        public double HProdWeight;

        public ClsGy_CheckToolsFileMain()
        {

        }
    }

    /// <summary>
    /// Detail line of a check tool file record (no field is used by the DAL).
    /// </summary>
    public class ClsGy_CheckToolsFileSub
    {
        public ClsGy_CheckToolsFileSub()
        {

        }
    }
}
