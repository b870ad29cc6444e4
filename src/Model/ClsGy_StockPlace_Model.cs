using System;

namespace Model
{
    /// <summary>
    /// Storage location picked from h_v_IF_StockPlace: ID, code and name.
    /// </summary>
    public class ClsGy_StockPlace_Model
    {
        public Int64 HItemID;
        public string HNumber;
        public string HName;

        public ClsGy_StockPlace_Model()
        {

        }
    }
}
