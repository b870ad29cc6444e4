using System;

namespace Model
{
    /// <summary>
    /// Service outlet record in the Gy_SecNet tree, with its office.
    /// </summary>
    public class ClsGy_SecNet_Model
    {
        public Int64 HItemID;
        public string HNumber;
        public string HName;
        public string HHelpCode;
        public string HShortNumber;
        public Int64 HParentID;
        public Int64 HLevel;
        public bool HEndFlag;
        public bool HStopflag;
        public string HRemark;
        public Int64 HOfficeID;

        public ClsGy_SecNet_Model()
        {

        }
    }
}
