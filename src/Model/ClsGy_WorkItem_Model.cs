using System;

namespace Model
{
    /// <summary>
    /// Work item record in the Gy_WorkItem tree, with its English name.
    /// </summary>
    public class ClsGy_WorkItem_Model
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
        public string HEnglishName;

        public ClsGy_WorkItem_Model()
        {

        }
    }
}
