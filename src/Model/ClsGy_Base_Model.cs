using System;

namespace Model
{
    /// <summary>
    /// The record picked in a lookup: its ID, code and name.
    /// </summary>
    public class ClsGy_Base_Model
    {
        public Int64 HItemID;
        public string HNumber;
        public string HName;

        public ClsGy_Base_Model()
        {

        }
    }
}
