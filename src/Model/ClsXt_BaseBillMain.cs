using System;

namespace Model
{
    /// <summary>
    /// The header fields that every bill model shares.
    /// </summary>
    public class ClsXt_BaseBillMain
    {
        public Int64 HInterID;
        public string HBillNo;
        public DateTime HDate;

        public ClsXt_BaseBillMain()
        {

        }
    }
}
