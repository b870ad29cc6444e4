using System;

namespace Model
{
    /// <summary>
    /// A3 supplier record: ID, code, barcode, name and stop flag.
    /// </summary>
    public class ClsA3_Supplier_Model
    {
        public Int64 HItemID;
        public string HNumber;
        public string HBarCode;
        public string HName;
        public bool HStopflag;
        public string HRemark;

        public ClsA3_Supplier_Model()
        {

        }
    }
}
