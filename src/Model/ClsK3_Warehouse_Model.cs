using System;

namespace Model
{
    /// <summary>
    /// K3 warehouse record, saved to the local extension table and into K3.
    /// </summary>
    public class ClsK3_Warehouse_Model
    {
        public Int64 HItemID;
        public string HNumber;
        public string HName;
        public string HShortNumber;
        public string HhgNumber;
        public string HBarCode;
        public Int64 HProcID;
        public Int64 HParentID;
        public Int64 HLevel;
        public bool HEndFlag;
        public Int64 HEmpID;
        public string HAddress;
        public string HPhone;
        public Int64 HSPGroupID;
        public Int64 HUnderStock;

        public ClsK3_Warehouse_Model()
        {

        }
    }
}
