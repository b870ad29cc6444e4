using System;

namespace Model
{
    /// <summary>
    /// Residential area record in the Gy_AreaUser tree, with its address.
    /// </summary>
    public class ClsGy_AreaUser_Model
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
        public string HAddress;

        public ClsGy_AreaUser_Model()
        {

        }
    }
}
