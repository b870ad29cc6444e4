using Pub_Class;

namespace SQLHelper
{
    /// <summary>
    /// The K3 accounting database: the connection string named "K3".
    /// </summary>
    public class ClsCNK3 : ClsSqlHelper
    {
        public ClsCNK3()
            : base("K3")
        {
        }
    }
}
