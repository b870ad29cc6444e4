using System;

namespace Model
{
    /// <summary>
    /// Customer file record: its main ID and the customer's name.
    /// </summary>
    public class ClsCrm_CustomerFileMain
    {
        public Int64 HInterID;
        public string HName;

        public ClsCrm_CustomerFileMain()
        {

        }
    }
}
