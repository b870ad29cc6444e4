using System;
using SQLHelper;

namespace DBUtility
{
    /// <summary>
    /// Base of the bill classes: the bill's tables and type, the two connections, and the jobs a
    /// bill class overrides. The local bills without their own delete use DeleteBill here.
    /// </summary>
    public class ClsXt_BaseBill
    {
        public ClsCN oCn = new ClsCN();
        public ClsCNK3 oK3Cn = new ClsCNK3();

        public string MvarItemKey = "";
        public string MvarItemKeySub = "";
        public string MvarItemKeySub2 = "";
        public string MvarItemKeySub3 = "";
        public string MvarItemKeySub4 = "";
        public string MvarItemKeyForWeb = "";
        public string MvarItemKeySubForWeb = "";
        public string MvarReportTitle = "";
        public string BillType = "";
        public string HBillSubType = "";

        public ClsXt_BaseBill()
        {
        }

        public virtual bool ShowBill(long lngBillKey, ref string sReturn)
        {
            return false;
        }

        public virtual bool AddBill(ref string sReturn)
        {
            return false;
        }

        public virtual bool ModifyBill(long lngBillKey, ref string sReturn)
        {
            return false;
        }

        /// <summary>
        /// Deletes the bill's lines and header on oCn in one transaction.
        /// </summary>
        public virtual bool DeleteBill(long lngBillKey, ref string sReturn)
        {
            try
            {
                oCn.BeginTran();
                DeleteRelation(ref sReturn, lngBillKey);
                DeleteBillSub(lngBillKey);
                oCn.RunProcReturn("delete from " + MvarItemKey + " where HInterID=@p0", MvarItemKey, lngBillKey);
                oCn.Commit();
                sReturn = "删除单据成功！";
                return true;
            }
            catch (Exception e)
            {
                sReturn = e.Message;
                oCn.RollBack();
                return false;
            }
        }

        /// <summary>
        /// This code keeps no relation table, so there is nothing to remove.
        /// </summary>
        public virtual void DeleteRelation(ref string sReturn, long lngBillKey)
        {
        }

        /// <summary>
        /// Deletes the bill's lines on oCn, inside the caller's open transaction.
        /// </summary>
        public void DeleteBillSub(long lngBillKey)
        {
            foreach (string sTable in new string[] { MvarItemKeySub, MvarItemKeySub2, MvarItemKeySub3, MvarItemKeySub4 })
            {
                if (sTable != "")
                {
                    oCn.RunProcReturn("delete from " + sTable + " where HInterID=@p0", sTable, lngBillKey);
                }
            }
        }
    }
}
