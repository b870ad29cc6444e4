using System;

namespace Model
{
    /// <summary>
    /// Service centre record in the Gy_SecCenter tree, with its office.
    /// </summary>
    public class ClsGy_SecCenter_Model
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
        public Int64 HOfficeID;

        public ClsGy_SecCenter_Model()
        {

        }
    }
}
