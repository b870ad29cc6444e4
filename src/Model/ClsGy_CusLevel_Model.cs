/*
 * Plain holder for one node of the Gy_CusLevel tree, placed by HParentID, HLevel and HEndFlag.
 * Unset fields stay 0, false or null.
 */
using System;

namespace Model
{
    /// <summary>
    /// Customer level record in the Gy_CusLevel tree.
    /// </summary>
    public class ClsGy_CusLevel_Model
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

        public ClsGy_CusLevel_Model()
        {

        }
    }
}
