/*
 * Exercises the K3-side bill classes against a test database that TestDb resets before each test.
 * It covers purchase orders, six payment and receipt classes, and nine classes whose bills K3
 * writes. Tests seed rows with TestDb.K3 and call AddBill, ModifyBill, ShowBill, IsExistBillNo,
 * DeleteBill or the web decision methods. They then read the tables back through ClsCNK3, or
 * through ClsCN for Web_BillCheck. Classes whose model types differ are built and inspected by
 * member name through TestDb helpers, and each theory group shares one data row set so every class
 * in it meets the same checks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DBUtility;
using Pub_Class;
using SQLHelper;
using Model;
using Xunit;

namespace DAL.Tests
{
    public class K3BillTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so this reset runs before each one; the key
        /// assertions that expect 1 and then 2 depend on starting from it.
        /// </summary>
        public K3BillTests()
        {
            TestDb.Fresh();
        }

        private static DataTable K3Rows(string sSql)
        {
            // Runs a query through the K3 connection and returns the first table of the result;
            // "t" is the table name handed to RunProcReturn.
            return new ClsCNK3().RunProcReturn(sSql, "t").Tables[0];
        }

        // Calls a job that the bill class declares itself (IsExistBillNo, DeleteBill) and gives
        // back its result and the message.
        private static bool Call(object oBill, string sMethod, ref string sReturn, params object[] oArgs)
        {
            // The argument order follows each method's signature: DeleteBill takes the key and
            // then the message, while IsExistBillNo takes the message, number, status and key.
            // Only oArgs[0] is used for DeleteBill.
            object[] oAll = sMethod == "DeleteBill" ? new object[] { oArgs[0], sReturn } : new object[] { sReturn, oArgs[0], oArgs[1], oArgs[2] };
            bool bResult = (bool)oBill.GetType().GetMethod(sMethod).Invoke(oBill, oAll);
            // Reflection writes ref parameters back into the argument array, so the message is
            // read from the slot that held sReturn: index 1 for DeleteBill and 0 otherwise.
            sReturn = (string)oAll[sMethod == "DeleteBill" ? 1 : 0];
            return bResult;
        }

        /// <summary>
        /// Keeps only the duplicate verdict and drops the message, so the theory tests can run one
        /// set of cases over several classes.
        /// </summary>
        private static bool IsExist(object oBill, string sBillNo, ClsPub.Enum_BillStatus oStatus, long lngKey)
        {
            string s = "";
            return Call(oBill, "IsExistBillNo", ref s, sBillNo, oStatus, lngKey);
        }

        #region Purchase orders

        /// <summary>
        /// Builds a fixed header with supplier 3, currency 1, rate 1 and explanation "rush". It
        /// adds one line per item with quantity 4 and price 2.5, and entry IDs 1, 2 and onward in
        /// argument order.
        /// </summary>
        private static ClsCg_POOrderBill_K3 NewOrder(string sBillNo, params long[] lngItems)
        {
            ClsCg_POOrderBill_K3 oBill = new ClsCg_POOrderBill_K3();
            oBill.omodel.HBillNo = sBillNo;
            oBill.omodel.HDate = new DateTime(2026, 12, 13);
            oBill.omodel.HCusID = 3;
            oBill.omodel.HCurID = 1;
            oBill.omodel.HExRate = 1;
            oBill.omodel.HExplanation = "rush";
            for (int i = 0; i < lngItems.Length; i++)
            {
                ClsCg_POOrderBillSub_K3 oSub = new ClsCg_POOrderBillSub_K3();
                oSub.HEntryID = i + 1;
                oSub.HMaterID = lngItems[i];
                oSub.HQty = 4;
                oSub.HPrice = 2.5;
                oSub.HDate = new DateTime(2026, 12, 20);
                oSub.HSourceBillType = "70";
                oSub.HSourceInterID = 1;
                // Only material 7 points at source entry 1, so in the add test just the matching
                // requisition row becomes a source; lines for other materials get entry 0.
                oSub.HSourceEntryID = lngItems[i] == 7 ? 1 : 0;
                oBill.DetailColl.Add(oSub);
            }
            return oBill;
        }

        [Fact]
        public void OrderAddBillWritesOrderUnderNewNumbersAndClosesRequisitions()
        {
            // Three requisition lines, read back ordered by FInterID: two for material 7 and one
            // for material 8, all starting with nothing committed and not closed.
            TestDb.K3("insert into POrequestEntry values (1,1,7,10,10,0,0,0)");
            TestDb.K3("insert into POrequestEntry values (2,1,7,5,5,0,0,0)");
            TestDb.K3("insert into POrequestEntry values (3,1,8,6,6,0,0,0)");
            string s = "";

            ClsCg_POOrderBill_K3 oBill = NewOrder("PO-1", 7, 9);
            // PO-1 has lines for materials 7 and 9 and PO-2 one line for 9, which gives the three
            // entry rows counted below.
            Assert.True(oBill.AddBill(ref s));
            ClsCg_POOrderBill_K3 oSecond = NewOrder("PO-2", 9);
            oSecond.AddBill(ref s);

            // Keys are handed out in the order the bills are added, starting at 1 on a fresh
            // database, and are written back onto each model.
            Assert.Equal(1, oBill.omodel.HInterID);
            Assert.Equal(2, oSecond.omodel.HInterID);
            DataTable dt = K3Rows("select FBillNo, FTranType, FSupplyID, FSysStatus, FExplanation, Fdate from POOrder order by FInterID");
            Assert.Equal(new[] { "PO-1", "PO-2" }, dt.Rows.Cast<DataRow>().Select(r => r["FBillNo"].ToString()));
            // The header gets FTranType 71, the supplier from HCusID, FSysStatus 2 and a fixed
            // explanation text in place of the model's "rush"; ModifyBill below keeps "rush"
            // instead and writes status 0.
            Assert.Equal(new object[] { 71, 3, 2, "自动导入", new DateTime(2026, 12, 13) }, dt.Rows[0].ItemArray.Skip(1));
            Assert.Equal(3, K3Rows("select FEntryID from POOrderEntry").Rows.Count);
            // The source line is closed with the ordered quantity; the material's other requisition
            // and another material's line stay open.
            DataTable dtReq = K3Rows("select FCommitQty, FMRPClosed from POrequestEntry order by FInterID");
            // 4m is the HQty that NewOrder gives each line, not the requisition's own 10.
            Assert.Equal(new object[] { 4m, 1 }, dtReq.Rows[0].ItemArray);
            Assert.Equal(new object[] { 0m, 0 }, dtReq.Rows[1].ItemArray);
            Assert.Equal(new object[] { 0m, 0 }, dtReq.Rows[2].ItemArray);
        }

        [Fact]
        public void OrderAddBillRollsBackWhenALineFails()
        {
            TestDb.K3("insert into POrequestEntry values (1,1,7,10,10,0,0,0)");
            ClsCg_POOrderBill_K3 oBill = NewOrder("PO-1", 7, 9);
            // Giving the second line the same entry ID as the first makes one line's write fail,
            // so the test shows that the header, lines and requisition update written in the same
            // call are all undone.
            oBill.DetailColl[1].HEntryID = 1;
            string s = "";

            // AddBill reports this failure by throwing rather than by returning false.
            Assert.ThrowsAny<Exception>(() => oBill.AddBill(ref s));

            Assert.Equal(0, K3Rows("select FInterID from POOrder").Rows.Count);
            Assert.Equal(0, K3Rows("select FInterID from POOrderEntry").Rows.Count);
            // The requisition close step is undone as well, so FMRPClosed stays 0.
            Assert.Equal(0, K3Rows("select FMRPClosed from POrequestEntry").Rows[0][0]);
        }

        [Fact]
        public void OrderIsExistBillNoCountsOtherOrdersOfItsType()
        {
            TestDb.K3("insert into POOrder (FInterID, FBillNo, FTranType) values (5,'PO-5',71)");
            TestDb.K3("insert into POOrder (FInterID, FBillNo, FTranType) values (6,'PO-6',72)");
            ClsCg_POOrderBill_K3 oBill = new ClsCg_POOrderBill_K3();
            string s = "";

            // In AddNew, any order with this number and FTranType 71 counts as a duplicate and
            // sets the message checked next.
            Assert.True(oBill.IsExistBillNo(ref s, "PO-5", ClsPub.Enum_BillStatus.BillStatus_AddNew, 0));
            Assert.Equal("单号重复", s);
            // In Modify the bill's own key is left out, so key 5 does not clash with itself while
            // key 9 does. PO-6 has FTranType 72 and is not counted at all.
            Assert.False(oBill.IsExistBillNo(ref s, "PO-5", ClsPub.Enum_BillStatus.BillStatus_Modify, 5));
            Assert.True(oBill.IsExistBillNo(ref s, "PO-5", ClsPub.Enum_BillStatus.BillStatus_Modify, 9));
            Assert.False(oBill.IsExistBillNo(ref s, "PO-6", ClsPub.Enum_BillStatus.BillStatus_AddNew, 0));
        }

        [Fact]
        public void OrderModifyBillReplacesHeaderAndLinesUnderItsKey()
        {
            TestDb.K3("insert into POOrder (FInterID, FBillNo, FTranType) values (5,'PO-5',71)");
            TestDb.K3("insert into POOrderEntry (FInterID, FEntryID, FItemID) values (5,1,7)");
            TestDb.K3("insert into POOrderEntry (FInterID, FEntryID, FItemID) values (5,2,8)");
            ClsCg_POOrderBill_K3 oBill = NewOrder("PO-5B", 9);
            string s = "";

            // ModifyBill takes the key from its argument; the model's number PO-5B and its single
            // material-9 line replace the old header values and both old lines.
            Assert.True(oBill.ModifyBill(5, ref s));

            Assert.Equal(new object[] { "PO-5B", "rush", 0 }, K3Rows("select FBillNo, FExplanation, FSysStatus from POOrder").Rows[0].ItemArray);
            Assert.Equal(new object[] { 5, 9 }, K3Rows("select FInterID, FItemID from POOrderEntry").Rows.Cast<DataRow>().Single().ItemArray);
        }

        [Fact]
        public void OrderShowBillLoadsHeaderAndLines()
        {
            // The header columns map to model fields: FSupplyID to HCusID, FExchangeRate to
            // HExRate and FFetchAdd to HAddress. FBillerID comes back as the text "16394" in
            // HMaker.
            TestDb.K3("insert into POOrder (FInterID, FBillNo, FTranType, Fdate, FSupplyID, FExchangeRate, FFetchAdd, FBillerID) values (5,'PO-5',71,'2026-12-13',3,6.5,'Dock 2',16394)");
            // FTaxRate (13), not FCess (17), fills HTaxRate, and FSourceTranType 70 comes back as
            // the text "70".
            TestDb.K3("insert into POOrderEntry (FInterID, FEntryID, FItemID, Fauxqty, FTaxRate, FCess, Fdate, FSourceTranType) values (5,1,7,4,13,17,'2026-12-20',70)");
            TestDb.K3("insert into POOrderEntry (FInterID, FEntryID, FItemID, Fauxqty, FTaxRate, FCess, Fdate, FSourceTranType) values (5,2,8,3,13,17,'2026-12-21',70)");
            ClsCg_POOrderBill_K3 oBill = new ClsCg_POOrderBill_K3();
            string s = "";

            Assert.True(oBill.ShowBill(5, ref s));

            Assert.Equal("PO-5", oBill.omodel.HBillNo);
            Assert.Equal(new DateTime(2026, 12, 13), oBill.omodel.HDate);
            Assert.Equal(3, oBill.omodel.HCusID);
            Assert.Equal(6.5, oBill.omodel.HExRate);
            Assert.Equal("Dock 2", oBill.omodel.HAddress);
            Assert.Equal("16394", oBill.omodel.HMaker);
            Assert.Equal(new long[] { 7, 8 }, oBill.DetailColl.Select(o => o.HMaterID));
            Assert.Equal(new DateTime(2026, 12, 21), oBill.DetailColl[1].HDate);
            Assert.Equal(13, oBill.DetailColl[0].HTaxRate);
            Assert.Equal("70", oBill.DetailColl[0].HSourceBillType);
            // A missing key returns false with the not-found message in s rather than throwing.
            Assert.False(oBill.ShowBill(6, ref s));
            Assert.Equal("单据未找到！", s);
        }

        [Fact]
        public void OrderDeleteBillRemovesOnlyThatOrder()
        {
            TestDb.K3("insert into POOrder (FInterID, FBillNo, FTranType) values (5,'PO-5',71)");
            TestDb.K3("insert into POOrder (FInterID, FBillNo, FTranType) values (6,'PO-6',71)");
            TestDb.K3("insert into POOrderEntry (FInterID, FEntryID, FItemID) values (5,1,7)");
            TestDb.K3("insert into POOrderEntry (FInterID, FEntryID, FItemID) values (6,1,7)");
            string s = "";

            Assert.True(new ClsCg_POOrderBill_K3().DeleteBill(5, ref s));

            Assert.Equal(6, K3Rows("select FInterID from POOrder").Rows.Cast<DataRow>().Single()[0]);
            Assert.Equal(6, K3Rows("select FInterID from POOrderEntry").Rows.Cast<DataRow>().Single()[0]);
        }

        [Fact]
        public void OrderWebAcceptAndRefuseRecordTheDecision()
        {
            ClsCg_POOrderBill_K3 oBill = new ClsCg_POOrderBill_K3();
            // s starts non-empty to show that WebAccept clears the message on success.
            string s = "x";

            oBill.WebAccept(5, 71, ref s);
            Assert.Equal("", s);
            // Web decisions go to Web_BillCheck through ClsCN rather than the K3 connection; the
            // key and bill type columns read back as long.
            Assert.Equal(true, new ClsCN().RunProcReturn("select HAccept from Web_BillCheck where HInterID=5 and HBillType=71", "t").Tables[0].Rows[0][0]);
            oBill.WebRefuse(5, 71, ref s);

            DataTable dt = new ClsCN().RunProcReturn("select HInterID, HBillType, HAccept from Web_BillCheck", "t").Tables[0];
            // Refusing the same key and type after accepting leaves a single row with HAccept
            // false, so the decision is updated in place rather than added as a second row.
            Assert.Equal(new object[] { 5L, 71L, false }, dt.Rows.Cast<DataRow>().Single().ItemArray);
        }

        #endregion

        #region Payments and receipts

        // Class, FClassTypeID, and the FBillType, FPre, FRP it writes.
        public static IEnumerable<object[]> PayAndReceive()
        {
            // FPre is 0 for plain bills, -1 for back bills and 1 for before bills; FRP is 0 for
            // payments and 1 for receipts.
            yield return new object[] { typeof(ClsYF_PayMentBill_K3), 1000016, 998, 0, 0 };
            yield return new object[] { typeof(ClsYF_PayMentBackBill_K3), 1000017, 998, -1, 0 };
            yield return new object[] { typeof(ClsYF_PayMentBeforeBill_K3), 1000018, 971, 1, 0 };
            yield return new object[] { typeof(ClsYS_ReceiveBill_K3), 1000005, 1000, 0, 1 };
            yield return new object[] { typeof(ClsYS_ReceiveBackBill_K3), 1000015, 0, -1, 1 };
            yield return new object[] { typeof(ClsYS_ReceiveBeforeBill_K3), 1000014, 0, 1, 1 };
        }

        public static IEnumerable<object[]> PayAndReceiveClasses()
        {
            // Each MemberData row must match the theory's parameters, so these methods cut the
            // full rows down to class and class type, or to class alone.
            return PayAndReceive().Select(o => new[] { o[0], o[1] });
        }

        public static IEnumerable<object[]> PayAndReceiveTypes()
        {
            return PayAndReceive().Select(o => new[] { o[0] });
        }

        private static ClsXt_BaseBill NewPayBill(Type oType, string sBillNo, params double[] dQuantities)
        {
            // The six classes each have their own model and line types, so fields are set by name
            // through TestDb; the cast to ClsXt_BaseBill gives typed access to AddBill, ModifyBill
            // and ShowBill.
            ClsXt_BaseBill oBill = (ClsXt_BaseBill)Activator.CreateInstance(oType);
            object oMain = TestDb.Field(oBill, "omodel");
            TestDb.SetField(oMain, "HBillNo", sBillNo);
            TestDb.SetField(oMain, "HDate", new DateTime(2026, 12, 13));
            TestDb.SetField(oMain, "HFincDate", new DateTime(2026, 12, 14));
            TestDb.SetField(oMain, "HAmount", 120.5);
            TestDb.SetField(oMain, "HCustomer", 3L);
            TestDb.SetField(oMain, "HExplanation", "Dec");
            IList oLines = (IList)TestDb.Field(oBill, "DetailColl");
            foreach (double dQty in dQuantities)
            {
                // The line type is the generic argument of the DetailColl list, so each class gets
                // lines of its own line type.
                object oSub = Activator.CreateInstance(oLines.GetType().GetGenericArguments()[0]);
                TestDb.SetField(oSub, "HMaterID", 7L);
                TestDb.SetField(oSub, "HQuantity", dQty);
                TestDb.SetField(oSub, "HReceiveCyName", "RMB");
                oLines.Add(oSub);
            }
            return oBill;
        }

        [Theory]
        [MemberData(nameof(PayAndReceive))]
        public void PayReceiveAddBillWritesBillsUnderNewNumbers(Type oType, int iClassType, int iBillType, int iPre, int iRP)
        {
            string s = "";
            // R-1 has two lines (quantities 2 and 3) and R-2 has one line (quantity 1).
            ClsXt_BaseBill oFirst = NewPayBill(oType, "R-1", 2, 3);
            ClsXt_BaseBill oSecond = NewPayBill(oType, "R-2", 1);

            Assert.True(oFirst.AddBill(ref s));
            Assert.True(oSecond.AddBill(ref s));

            Assert.Equal(1L, TestDb.Field(TestDb.Field(oFirst, "omodel"), "HInterID"));
            Assert.Equal(2L, TestDb.Field(TestDb.Field(oSecond, "omodel"), "HInterID"));
            DataTable dt = K3Rows("select FBillID, FNumber, FClassTypeID, FBillType, FPre, FRP, FDate, FAmount from t_RP_NewReceiveBill order by FBillID");
            // Both dates are set, but FDate takes HDate (the 13th), and FAmount reads back as the
            // decimal 120.5. The class type, bill type, FPre and FRP come from the data row.
            Assert.Equal(new object[] { 1, "R-1", iClassType, iBillType, iPre, iRP, new DateTime(2026, 12, 13), 120.5m }, dt.Rows[0].ItemArray);
            Assert.Equal("R-2", dt.Rows[1]["FNumber"]);
            // Each line is keyed by its bill's FBillID. Ordering by FEntryID gives "1:2.0000",
            // "1:3.0000", "2:1.0000", which shows entry IDs rising across both bills in the order
            // they were added.
            Assert.Equal(new[] { "1:2.0000", "1:3.0000", "2:1.0000" },
                K3Rows("select FBillID, FQuantity from t_rp_ARBillOfSH order by FEntryID").Rows.Cast<DataRow>().Select(r => r[0] + ":" + ((decimal)r[1]).ToString("0.0000")));
        }

        [Theory]
        [MemberData(nameof(PayAndReceiveTypes))]
        public void PayReceiveAddBillRollsBackWhenALineFails(Type oType)
        {
            string s = "";
            // A NaN quantity on the second line makes AddBill throw, and no part of the header or
            // the first line may remain afterwards.
            ClsXt_BaseBill oBill = NewPayBill(oType, "R-1", 2, double.NaN);

            Assert.ThrowsAny<Exception>(() => oBill.AddBill(ref s));

            Assert.Equal(0, K3Rows("select FBillID from t_RP_NewReceiveBill").Rows.Count);
            Assert.Equal(0, K3Rows("select FBillID from t_rp_ARBillOfSH").Rows.Count);
        }

        [Theory]
        [MemberData(nameof(PayAndReceiveClasses))]
        public void PayReceiveIsExistBillNoCountsOtherBillsOfItsClassByNumber(Type oType, int iClassType)
        {
            // The first bill carries the class's own FClassTypeID and the second carries class 1,
            // which none of the six classes use, so R-6 is never a duplicate.
            TestDb.K3("insert into t_RP_NewReceiveBill (FBillID, FNumber, FClassTypeID) values (5,'R-5'," + iClassType + ")");
            TestDb.K3("insert into t_RP_NewReceiveBill (FBillID, FNumber, FClassTypeID) values (6,'R-6',1)");
            object oBill = Activator.CreateInstance(oType);

            Assert.True(IsExist(oBill, "R-5", ClsPub.Enum_BillStatus.BillStatus_AddNew, 0L));
            Assert.False(IsExist(oBill, "R-5", ClsPub.Enum_BillStatus.BillStatus_Modify, 5L));
            Assert.True(IsExist(oBill, "R-5", ClsPub.Enum_BillStatus.BillStatus_Modify, 9L));
            Assert.False(IsExist(oBill, "R-6", ClsPub.Enum_BillStatus.BillStatus_AddNew, 0L));
        }

        [Theory]
        [MemberData(nameof(PayAndReceiveClasses))]
        public void PayReceiveModifyBillReplacesBillUnderItsKey(Type oType, int iClassType)
        {
            string s = "";
            NewPayBill(oType, "R-1", 2, 3).AddBill(ref s);
            ClsXt_BaseBill oBill = NewPayBill(oType, "R-1B", 9);
            // The model carries the same key that is passed to ModifyBill below.
            TestDb.SetField(TestDb.Field(oBill, "omodel"), "HInterID", 1L);

            Assert.True(oBill.ModifyBill(1, ref s));

            // The header keeps key 1 and its class type while taking the new number, and the old
            // two lines give way to the single quantity-9 line.
            Assert.Equal(new object[] { 1, "R-1B", iClassType }, K3Rows("select FBillID, FNumber, FClassTypeID from t_RP_NewReceiveBill").Rows.Cast<DataRow>().Single().ItemArray);
            Assert.Equal(new object[] { 1, 9m }, K3Rows("select FBillID, FQuantity from t_rp_ARBillOfSH").Rows.Cast<DataRow>().Single().ItemArray);
        }

        [Theory]
        [MemberData(nameof(PayAndReceiveClasses))]
        public void PayReceiveShowBillLoadsBillAndLines(Type oType, int iClassType)
        {
            // FClassTypeID is the class's own, so ShowBill finds the row. FAccountID reads into
            // HAccountid as long and FAmount 80 reads in as double.
            TestDb.K3("insert into t_RP_NewReceiveBill (FBillID, FNumber, FClassTypeID, FDate, FFincDate, FAccountID, FAmount, FRPBank) values (5,'R-5'," + iClassType + ",'2026-12-13','2026-12-14',11,80,'Bank A')");
            TestDb.K3("insert into t_rp_ARBillOfSH (FEntryID, FBillID, FItemID, FUnitID, FQuantity, FSettleCyName) values (1,5,7,2,4,'RMB')");
            TestDb.K3("insert into t_rp_ARBillOfSH (FEntryID, FBillID, FItemID, FUnitID, FQuantity, FSettleCyName) values (2,5,8,2,6,'USD')");
            ClsXt_BaseBill oBill = (ClsXt_BaseBill)Activator.CreateInstance(oType);
            string s = "";

            Assert.True(oBill.ShowBill(5, ref s));

            object oMain = TestDb.Field(oBill, "omodel");
            Assert.Equal(new object[] { 5L, "R-5", new DateTime(2026, 12, 13), new DateTime(2026, 12, 14), 11L, 80.0, "Bank A" },
                new[] { "HInterID", "HBillNo", "HDate", "HFincDate", "HAccountid", "HAmount", "HRPBank" }.Select(f => TestDb.Field(oMain, f)));
            IList oLines = (IList)TestDb.Field(oBill, "DetailColl");
            // The line columns map FItemID to HMaterID, FUnitID to HUnitID, FQuantity to HQuantity
            // and FSettleCyName to HSettleCyName. The second line holds item 8, so the lines load
            // in entry order.
            Assert.Equal(new object[] { 8L, 2L, 6.0, "USD" }, new[] { "HMaterID", "HUnitID", "HQuantity", "HSettleCyName" }.Select(f => TestDb.Field(oLines[1], f)));
            Assert.Equal(2, oLines.Count);
            Assert.False(oBill.ShowBill(6, ref s));
        }

        [Theory]
        [MemberData(nameof(PayAndReceiveTypes))]
        public void PayReceiveDeleteBillRemovesOnlyThatBill(Type oType)
        {
            string s = "";
            NewPayBill(oType, "R-1", 2).AddBill(ref s);
            NewPayBill(oType, "R-2", 3).AddBill(ref s);

            // Keys 1 and 2 come from the two AddBill calls on a fresh database, and key 1 is
            // deleted here.
            Assert.True(Call(Activator.CreateInstance(oType), "DeleteBill", ref s, 1L));

            Assert.Equal(2, K3Rows("select FBillID from t_RP_NewReceiveBill").Rows.Cast<DataRow>().Single()[0]);
            Assert.Equal(2, K3Rows("select FBillID from t_rp_ARBillOfSH").Rows.Cast<DataRow>().Single()[0]);
        }

        #endregion

        #region Bills that K3 writes

        // Class, header and line tables, FTranType, and the line date that the load needs (a return
        // notice's lines load without their manufacture date).
        public static IEnumerable<object[]> K3Written()
        {
            yield return new object[] { typeof(ClsCg_POOutStockBill_K3), "POInStock", "POInStockEntry", 73, "" };
            yield return new object[] { typeof(ClsCg_ProInvoiceBill_K3), "ICPurchase", "ICPurchaseEntry", 76, "" };
            yield return new object[] { typeof(ClsCg_ProInvoiceSpecBill_K3), "ICPurchase", "ICPurchaseEntry", 75, "" };
            yield return new object[] { typeof(ClsXs_SeOutStockBill_K3), "SEOutStock", "SEOutStockEntry", 83, "FFetchDate" };
            yield return new object[] { typeof(ClsXs_SeOutStockBackBill_K3), "SEOutStock", "SEOutStockEntry", 82, "FFetchDate" };
            yield return new object[] { typeof(ClsXs_SellInvoiceBill_K3), "ICSale", "ICSaleEntry", 86, "" };
            yield return new object[] { typeof(ClsXs_SellInvoiceSpecBill_K3), "ICSale", "ICSaleEntry", 80, "" };
            yield return new object[] { typeof(ClsYs_ReceiptBill_K3), "t_RP_NewReceiveBill", "t_rp_ARBillOfSH", 1000, "FKFDate" };
            yield return new object[] { typeof(ClsKf_EntrustOrderBill_K3), "ICSubContract", "ICSubContractEntry", 1007105, "" };
        }

        private static void K3Bill(string sHead, string sEntry, int iTranType, string sLineDate, long lngKey, string sBillNo, int iLines)
        {
            string sBillID = sHead == "t_RP_NewReceiveBill" ? ", FBillID" : "";
            TestDb.K3("insert into " + sHead + " (FInterID, FBillNo, FTranType, Fdate, FBillerID" + sBillID + ") values ("
                + lngKey + ",'" + sBillNo + "'," + iTranType + ",'2026-12-13',16394" + (sBillID == "" ? "" : "," + lngKey) + ")");
            for (int i = 1; i <= iLines; i++)
            {
                TestDb.K3("insert into " + sEntry + " (FInterID, FEntryID, FItemID, Fnote" + (sLineDate == "" ? "" : ", " + sLineDate) + ") values ("
                    + lngKey + "," + (lngKey * 10 + i) + "," + (6 + i) + ",'line " + i + "'" + (sLineDate == "" ? "" : ",'2026-12-20'") + ")");
            }
        }

        [Theory]
        [MemberData(nameof(K3Written))]
        public void K3BillIsExistBillNoCountsOtherBillsOfItsType(Type oType, string sHead, string sEntry, int iTranType, string sLineDate)
        {
            K3Bill(sHead, sEntry, iTranType, sLineDate, 5, "K-5", 0);
            // K-6 is written with FTranType 1, which none of the listed classes use, so it never
            // counts as a duplicate.
            K3Bill(sHead, sEntry, 1, sLineDate, 6, "K-6", 0);
            object oBill = Activator.CreateInstance(oType);

            Assert.True(IsExist(oBill, "K-5", ClsPub.Enum_BillStatus.BillStatus_AddNew, 0L));
            Assert.False(IsExist(oBill, "K-5", ClsPub.Enum_BillStatus.BillStatus_Modify, 5L));
            Assert.True(IsExist(oBill, "K-5", ClsPub.Enum_BillStatus.BillStatus_Modify, 9L));
            Assert.False(IsExist(oBill, "K-6", ClsPub.Enum_BillStatus.BillStatus_AddNew, 0L));
        }

        [Theory]
        [MemberData(nameof(K3Written))]
        public void K3BillShowBillLoadsHeaderAndLines(Type oType, string sHead, string sEntry, int iTranType, string sLineDate)
        {
            K3Bill(sHead, sEntry, iTranType, sLineDate, 5, "K-5", 2);
            ClsXt_BaseBill oBill = (ClsXt_BaseBill)Activator.CreateInstance(oType);
            string s = "";

            Assert.True(oBill.ShowBill(5, ref s));

            object oMain = TestDb.Field(oBill, "omodel");
            Assert.Equal(new object[] { 5L, "K-5", new DateTime(2026, 12, 13) }, new[] { "HInterID", "HBillNo", "HDate" }.Select(f => TestDb.Field(oMain, f)));
            IList oLines = (IList)TestDb.Field(oBill, "DetailColl");
            Assert.Equal(new[] { "51:7:line 1", "52:8:line 2" },
                oLines.Cast<object>().Select(o => TestDb.Field(o, "HEntryID") + ":" + TestDb.Field(o, "HMaterID") + ":" + TestDb.Field(o, "HRemark")));
            Assert.False(oBill.ShowBill(6, ref s));
            Assert.Equal("单据未找到！", s);
        }

        [Theory]
        [MemberData(nameof(K3Written))]
        public void K3BillDeleteBillRemovesOnlyThatBill(Type oType, string sHead, string sEntry, int iTranType, string sLineDate)
        {
            // Bill 5 has two lines and bill 6 has one, so Single on both tables shows that all of
            // bill 5's rows go and bill 6's stay.
            K3Bill(sHead, sEntry, iTranType, sLineDate, 5, "K-5", 2);
            K3Bill(sHead, sEntry, iTranType, sLineDate, 6, "K-6", 1);
            string s = "";

            Assert.True(Call(Activator.CreateInstance(oType), "DeleteBill", ref s, 5L));

            Assert.Equal(6, K3Rows("select FInterID from " + sHead).Rows.Cast<DataRow>().Single()[0]);
            Assert.Equal(6, K3Rows("select FInterID from " + sEntry).Rows.Cast<DataRow>().Single()[0]);
        }

        [Fact]
        public void EntrustShowBillNamesMakerAndCheckerAndWebDecisionsAreRecorded()
        {
            // These t_User rows map user IDs to names for the maker and checker lookups.
            TestDb.K3("insert into t_User values (16394,'Alice')");
            TestDb.K3("insert into t_User values (16395,'Bob')");
            TestDb.K3("insert into ICSubContract (FInterID, FBillNo, FTranType, Fdate, FBillerID, FCheckerID, FClosed) values (5,'E-5',1007105,'2026-12-13',16394,16395,1)");
            // Bill 6 has a biller with no t_User row and a checker of 0.
            TestDb.K3("insert into ICSubContract (FInterID, FBillNo, FTranType, Fdate, FBillerID, FCheckerID) values (6,'E-6',1007105,'2026-12-13',99,0)");
            ClsKf_EntrustOrderBill_K3 oBill = new ClsKf_EntrustOrderBill_K3();
            string s = "";

            oBill.ShowBill(5, ref s);
            // The maker and checker IDs come back as user names, and FClosed 1 sets HClosedflag.
            Assert.Equal(new object[] { "Alice", "Bob", true }, new object[] { oBill.omodel.HMaker, oBill.omodel.HChecker, oBill.omodel.HClosedflag });
            oBill.ShowBill(6, ref s);
            // With no matching user the maker falls back to the ID text "99", and checker 0 gives
            // an empty string.
            Assert.Equal(new[] { "99", "" }, new[] { oBill.omodel.HMaker, oBill.omodel.HChecker });

            // Refusal and acceptance for two keys under the same bill type are stored as separate
            // rows, read back ordered by key.
            oBill.WebRefuse(6, 1007105, ref s);
            oBill.WebAccept(5, 1007105, ref s);
            DataTable dt = new ClsCN().RunProcReturn("select HInterID, HAccept from Web_BillCheck order by HInterID", "t").Tables[0];
            Assert.Equal(new object[] { 5L, true, 6L, false }, dt.Rows.Cast<DataRow>().SelectMany(r => r.ItemArray));
        }

        #endregion
    }
}
