/*
 * Sets the view, item key 1415, row filter and ordering that the base bill class uses for this
 * list: rows with a non-empty 审核人 and 数量 above 关联数量, by 单据号 descending.
 */
using System.Windows;

using SQLHelper;
using DBUtility;
using Pub_Class;
namespace DAL
{
    public  class Cls_S_Xs_SellPlanBill:Cls_S_Xt_BaseBill
    {
        public Cls_S_Xs_SellPlanBill()
            : base()
        {
            ViewName = "h_v_Xs_SellPlanBillList";
            mvarReportTitle ="销售计划";
            mvarItemKey = "1415";
            sCondtion = " and 数量>关联数量  and isnull(审核人,'')<>''  ";
            sOrderSql = " order by 单据号 desc,hsubid ";
        }
    }
}
