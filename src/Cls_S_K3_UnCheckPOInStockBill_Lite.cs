/*
 * The constructor points both list slots of the Cls_S_Xt_BaseBill base at the view
 * h_v_K3_UnCheckPOInStockBillList_Lite, selecting all columns with an empty condition and order.
 */
using System.Windows.Forms;
using SQLHelper;
using System.Data.SqlClient;
using Model;

namespace DAL
{
	/// <summary>
    /// 数据访问类:Cls_S_K3_UnCheckPOInStockBill_Lite
    /// 采购入库
	/// </summary> 
    public class Cls_S_K3_UnCheckPOInStockBill_Lite : Cls_S_Xt_BaseBill
	{
		public Cls_S_K3_UnCheckPOInStockBill_Lite()
		{
			ViewName = "h_v_K3_UnCheckPOInStockBillList_Lite";
			sShowItemSql = " * ";
			sCondtion = "";
			sOrderSql = "";
            ViewName2 = "h_v_K3_UnCheckPOInStockBillList_Lite";
			sShowItemSql2 = " * ";
			sCondtion2 = "";
            sOrderSql2 = "";
		}

       
	}
}
