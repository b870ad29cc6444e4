using System;

namespace Model
{
    /// <summary>
    /// A3 warehouse extension record: ID, code and barcode.
    /// </summary>
    public class ClsA3_WareHouse_Model
    {
        public Int64 HItemID;
        public string HNumber;
        public string HBarCode;

        public ClsA3_WareHouse_Model()
        {

        }
    }
}
