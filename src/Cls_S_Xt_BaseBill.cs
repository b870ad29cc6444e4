/*
 * Builds and runs a SELECT for either of two configured lists, and GetList and GetList2 each pass
 * their own set of fields to List. Only the key value travels as the parameter @p0. The view,
 * columns, condition and order text go into the SQL as they stand.
 */
using System.Data;
using SQLHelper;

namespace DAL
{
    /// <summary>
    /// Base of the source-bill lists: a view, its columns, a filter and an order for each of two
    /// lists, optionally narrowed to one value of the key column.
    /// </summary>
    public class Cls_S_Xt_BaseBill
    {
        public string ViewName = "";
        public string sShowItemSql = " * ";
        /// <summary>
        /// Appended straight after "where 1=1 ", so it must be empty or start with " and".
        /// </summary>
        public string sCondtion = "";
        public string sOrderSql = "";
        public string mvarReportTitle = "";
        public string mvarItemKey = "";
        public string sKeyCol = "";
        public string ViewName2 = "";
        public string sShowItemSql2 = " * ";
        public string sCondtion2 = "";
        public string sOrderSql2 = "";
        public string mvarReportTitle2 = "";
        public string mvarItemKey2 = "";
        public string sKeyCol2 = "";

        public Cls_S_Xt_BaseBill()
        {
        }

        private static DataSet List(string sShowItem, string sView, string sCondition, string sKey, string sKeyValue, string sOrder)
        {
            // With " * ", view "v", condition " and HStatus=1", key "HInterID" = "7" and order
            // "order by HDate", the SQL is "Select  *  from v where 1=1  and HStatus=1 and
            // HInterID=@p0 order by HDate".
            string sSql = "Select " + sShowItem + " from " + sView + " where 1=1 " + sCondition;
            // An empty or null key value returns every row the condition allows.
            if (sKey != "" && !string.IsNullOrEmpty(sKeyValue))
            {
                sSql += " and " + sKey + "=@p0";
            }
            return new ClsCN().RunProcReturn(sSql + " " + sOrder, sView, sKeyValue);
        }

        public DataSet GetList(string sKeyValue)
        {
            return List(sShowItemSql, ViewName, sCondtion, sKeyCol, sKeyValue, sOrderSql);
        }

        public DataSet GetList2(string sKeyValue)
        {
            return List(sShowItemSql2, ViewName2, sCondtion2, sKeyCol2, sKeyValue, sOrderSql2);
        }
    }
}
