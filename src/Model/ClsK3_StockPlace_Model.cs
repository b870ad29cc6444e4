using System;

namespace Model
{
    /// <summary>
    /// K3 storage location record: ID, code, name, stop flag and group.
    /// </summary>
    public class ClsK3_StockPlace_Model
    {
        public Int64 HItemID;
        public string HNumber;
        public string HName;
        public bool HStopflag;
        public Int64 HSPGroupID;

        public ClsK3_StockPlace_Model()
        {

        }
    }
}
