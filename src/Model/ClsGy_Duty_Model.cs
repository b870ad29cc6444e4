using System;

namespace Model
{
    /// <summary>
    /// Job title record in the Gy_Duty tree, with its user group.
    /// </summary>
    public class ClsGy_Duty_Model
    {
        public Int64 HItemID;
        public string HNumber;
        public string HName;
        public string HShortNumber;
        public Int64 HParentID;
        public Int64 HLevel;
        public bool HEndFlag;
        public bool HStopflag;
        public string HRemark;
        public string HHelpCode;
        public Int64 HUserGroupID;

        public ClsGy_Duty_Model()
        {

        }
    }
}
