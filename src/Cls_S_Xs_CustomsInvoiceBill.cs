/*
 * Sets up two listings of customs invoice lines from one view. The first lists checked lines that
 * are not closed or voided and whose linked quantity is still below the quantity; the second lists
 * checked, non-voided lines with some linked quantity. Both list the newest bill numbers first.
 */
using System.Web;
using System.Data.SqlClient;
using Pub_Class;

namespace DAL
{
    ///<summary>
    ///销售_海关发票
    ///</summary>
    public class Cls_S_Xs_CustomsInvoiceBill : Cls_S_Xt_BaseBill
    {
        public Cls_S_Xs_CustomsInvoiceBill()
        {
            ViewName = "h_v_Xs_CustomsInvoiceBillList";
            mvarReportTitle = "报关发票";
            mvarItemKey = "1471";
            // The filter is appended with a leading "and", so it must follow an existing WHERE
            // condition.
            sCondtion = " and isnull(审核人,'')<>'' and isnull(关闭人,'')='' and isnull(作废人,'')='' and 关联数量<数量  ";
            sOrderSql = "  order by 单据号 desc,hsubid  ";
            sKeyCol = "客户";

            ViewName2 = "h_v_Xs_CustomsInvoiceBillList";
            mvarReportTitle2 = "报关发票";
            mvarItemKey2 = "1471";
            sCondtion2 = " and isnull(审核人,'')<>'' and isnull(作废人,'')='' and 关联数量>0 ";
            sOrderSql2 = "  order by 单据号 desc,hsubid  ";
            sKeyCol2 = "客户";
        }
    }
}
