using System;

namespace Model
{
    /// <summary>
    /// K3 production resource record, saved locally and into K3.
    /// </summary>
    public class ClsK3_Source_Model
    {
        public Int64 HItemID;
        public string HNumber;
        public string HName;
        public string HBarCode;
        public string HShortNumber;
        public Int64 HParentID;
        public Int64 HLevel;

        public ClsK3_Source_Model()
        {

        }
    }
}
