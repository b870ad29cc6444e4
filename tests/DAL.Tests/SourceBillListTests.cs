/*
 * Checks the source-bill lists that the list classes return as a DataSet. Each test fills bill
 * headers and lines, calls GetList or GetList2 with an empty filter or a customer name, and
 * compares the bill-number column with the expected rows in order. The rows that appear show which
 * headers and lines each list drops and that higher-numbered bills come first.
 */
using System.Data;
using System.Linq;
using Xunit;

namespace DAL.Tests
{
    public class SourceBillListTests
    {
        public SourceBillListTests()
        {
            TestDb.Fresh();
        }

        /// <summary>
        /// Reads one column of the first table, in row order, as strings. A DBNull becomes "", and
        /// a table with no rows gives an empty array without the column ever being looked up.
        /// </summary>
        private static string[] Column(DataSet ds, string sColumn)
        {
            return ds.Tables[0].Rows.Cast<DataRow>().Select(r => r[sColumn].ToString()).ToArray();
        }

        [Fact]
        public void SellPlanListsAuditedOpenLinesNewestBillFirst()
        {
            // Bills 1 and 2 have an auditor; bill 3 has none, so none of its lines may appear.
            TestDb.Local("insert into Xs_SellPlanBillMain values (1,'SP001','2026-12-01','ACME','boss')");
            TestDb.Local("insert into Xs_SellPlanBillMain values (2,'SP002','2026-12-02','ACME','boss')");
            TestDb.Local("insert into Xs_SellPlanBillMain values (3,'SP003','2026-12-03','ACME',null)");
            TestDb.Local("insert into Xs_SellPlanBillSub values (1,1,7,10,4)");
            TestDb.Local("insert into Xs_SellPlanBillSub values (1,2,7,10,10)");
            // Bill 2's lines go in as 2 and then 1, so the expected order 1, 2 shows that lines
            // are sorted and not returned in insert order.
            TestDb.Local("insert into Xs_SellPlanBillSub values (2,2,7,5,0)");
            TestDb.Local("insert into Xs_SellPlanBillSub values (2,1,7,5,0)");
            TestDb.Local("insert into Xs_SellPlanBillSub values (3,1,7,5,0)");

            DataSet ds = new Cls_S_Xs_SellPlanBill().GetList("");

            // There are three rows: both lines of SP002 and then the open line of SP001.
            Assert.Equal(new[] { "SP002", "SP002", "SP001" }, Column(ds, "单据号"));
            Assert.Equal(new[] { "1", "2", "1" }, Column(ds, "hsubid"));
        }

        [Fact]
        public void UnCheckedReceiptsListEveryUncheckedLineOnBothLists()
        {
            // Receipt 1 has no checker and receipt 2 is checked.
            TestDb.Local("insert into Kf_POInStockBillMain values (1,'IN001','2026-12-01','Supplier A',null)");
            TestDb.Local("insert into Kf_POInStockBillMain values (2,'IN002','2026-12-01','Supplier B','boss')");
            TestDb.Local("insert into Kf_POInStockBillSub values (1,1,7,3)");
            TestDb.Local("insert into Kf_POInStockBillSub values (1,2,8,4)");
            TestDb.Local("insert into Kf_POInStockBillSub values (2,1,7,5)");
            Cls_S_K3_UnCheckPOInStockBill_Lite oList = new Cls_S_K3_UnCheckPOInStockBill_Lite();

            // Both lists return the two lines of IN001 and nothing from the checked IN002.
            Assert.Equal(new[] { "IN001", "IN001" }, Column(oList.GetList(""), "单据号"));
            Assert.Equal(new[] { "IN001", "IN001" }, Column(oList.GetList2(""), "单据号"));
        }

        [Fact]
        public void CustomsInvoiceOpenAndLinkedListsFollowTheirRulesAndTheCustomer()
        {
            // The last three header values are the auditor and two further markers. CI001 has only
            // the auditor, CI002 also the sixth value, CI003 the seventh, CI004 none, and CI005
            // belongs to another customer.
            TestDb.Local("insert into Xs_CustomsInvoiceBillMain values (1,'CI001','2026-12-01','ACME','boss',null,null)");
            TestDb.Local("insert into Xs_CustomsInvoiceBillMain values (2,'CI002','2026-12-01','ACME','boss','boss',null)");
            TestDb.Local("insert into Xs_CustomsInvoiceBillMain values (3,'CI003','2026-12-01','ACME','boss',null,'boss')");
            TestDb.Local("insert into Xs_CustomsInvoiceBillMain values (4,'CI004','2026-12-01','ACME',null,null,null)");
            TestDb.Local("insert into Xs_CustomsInvoiceBillMain values (5,'CI005','2026-12-01','Other Ltd','boss',null,null)");
            TestDb.Local("insert into Xs_CustomsInvoiceBillSub values (1,1,7,10,0)");
            TestDb.Local("insert into Xs_CustomsInvoiceBillSub values (1,2,7,10,10)");
            TestDb.Local("insert into Xs_CustomsInvoiceBillSub values (2,1,7,10,2)");
            TestDb.Local("insert into Xs_CustomsInvoiceBillSub values (3,1,7,10,2)");
            TestDb.Local("insert into Xs_CustomsInvoiceBillSub values (4,1,7,10,2)");
            TestDb.Local("insert into Xs_CustomsInvoiceBillSub values (5,1,7,10,2)");
            Cls_S_Xs_CustomsInvoiceBill oList = new Cls_S_Xs_CustomsInvoiceBill();

            // GetList keeps audited bills with neither marker set, CI005 and then CI001. GetList2
            // also admits CI002, with the sixth set, but still drops CI003.
            Assert.Equal(new[] { "CI005", "CI001" }, Column(oList.GetList(""), "单据号"));
            // Passing ACME drops Other Ltd's CI005 from either list.
            Assert.Equal(new[] { "CI001" }, Column(oList.GetList("ACME"), "单据号"));
            Assert.Equal(new[] { "CI005", "CI002", "CI001" }, Column(oList.GetList2(""), "单据号"));
            Assert.Equal(new[] { "CI002", "CI001" }, Column(oList.GetList2("ACME"), "单据号"));
            // An unknown customer gives no rows, but the DataSet still has a first table for
            // Column to read.
            Assert.Empty(Column(oList.GetList("Nobody"), "单据号"));
        }
    }
}
