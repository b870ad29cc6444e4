using Pub_Class;

namespace SQLHelper
{
    /// <summary>
    /// The product's own database: the connection string named "Local".
    /// </summary>
    public class ClsCN : ClsSqlHelper
    {
        public ClsCN()
            : base("Local")
        {
        }
    }
}
