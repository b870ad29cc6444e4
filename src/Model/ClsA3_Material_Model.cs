using System;

namespace Model
{
    /// <summary>
    /// A3 material record: ID, code, barcode, name, spec and stop flag.
    /// </summary>
    public class ClsA3_Material_Model
    {
        public Int64 HItemID;
        public string HNumber;
        public string HBarCode;
        public string HName;
        public string HModel;
        public bool HStopflag;
        public string HRemark;

        public ClsA3_Material_Model()
        {

        }
    }
}
