using SQLHelper;

namespace DBUtility
{
    /// <summary>
    /// Base of the basic-data maintenance classes: the table written to, the jobs a class
    /// overrides, and the deletes by ID or number. The connection is shared with the subclasses,
    /// so a delete called inside a subclass's transaction joins it.
    /// </summary>
    public class ClsGy_Base_Ctl
    {
        protected ClsCN oCn = new ClsCN();

        public string MvarItemKey = "";
        public string MvarReportTitle = "";

        public ClsGy_Base_Ctl()
        {
        }

        public virtual bool AddNew()
        {
            return false;
        }

        public virtual bool ModifyByID(long sItemID)
        {
            return false;
        }

        public virtual bool HavParentCode(string sCode, long sItemID)
        {
            return false;
        }

        public bool DeleteByID(long sItemID)
        {
            oCn.RunProcReturn("delete from " + MvarItemKey + " where HItemID=@p0", MvarItemKey, sItemID);
            return true;
        }

        public bool DeleteByNumber(string sNumber)
        {
            oCn.RunProcReturn("delete from " + MvarItemKey + " where HNumber=@p0", MvarItemKey, sNumber);
            return true;
        }
    }
}
