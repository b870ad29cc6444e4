/*
 * Plain holder for one node of the Gy_Appeal tree, placed by HParentID, HLevel and HEndFlag. Unset
 * fields are 0, false or null.
 */
using System;

namespace Model
{
    /// <summary>
    /// Complaint item record in the Gy_Appeal tree.
    /// </summary>
    public class ClsGy_Appeal_Model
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

        public ClsGy_Appeal_Model()
        {

        }
    }
}
