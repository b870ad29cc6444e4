/*
 * Exercises local bill classes directly through their public omodel and DetailColl, on a database
 * reset before each test. Most tests follow one order: AddBill puts the new key into the model,
 * ModifyBill and CheckBill run on that key, then ShowBill on a new instance reads every value back
 * from the tables. Expected values include each class's fixed bill type code and "tester" as maker
 * or checker. Further tests cover sales order review stages, packing posted from a handheld,
 * stocktaking with a K3 stock lookup, rows written by SQL, the base delete and the not-found
 * message.
 */
using System;
using System.Data;
using DBUtility;
using SQLHelper;
using Xunit;

namespace DAL.Tests
{
    public class LocalBillTests
    {
        /// <summary>
        /// xUnit makes a new instance per test, so every test starts after TestDb.Fresh.
        /// </summary>
        public LocalBillTests()
        {
            TestDb.Fresh();
        }

        /// <summary>
        /// Runs the query on the local connection and returns the first table, which the asserts
        /// read by row and column.
        /// </summary>
        private static DataTable Rows(string sSql)
        {
            return new ClsCN().RunProcReturn(sSql, "Rows").Tables[0];
        }

        [Fact]
        public void CheckToolsFileIsAddedChangedLoadedAndChecked()
        {
            string s = "";
            ClsGy_CheckToolsFileMain oBill = new ClsGy_CheckToolsFileMain();
            oBill.omodel.HBillNo = "JJ001";
            oBill.omodel.HDate = new DateTime(2026, 12, 1);
            oBill.omodel.HInComDate = oBill.omodel.HOutComDate = new DateTime(2026, 11, 30);
            oBill.omodel.HName = "Caliper";
            // Rate and design life are strings in the model; the rate is parsed as decimal when
            // read back, so a stored "1.50" also equals 1.5.
            oBill.omodel.HSecUnitRate = "1.5";
            oBill.omodel.HDesignLife = "1000";
            Assert.True(oBill.AddBill(ref s));
            // AddBill puts the new key into omodel, and the later calls and the fresh load all use
            // it.
            long lID = oBill.omodel.HInterID;

            oBill.omodel.HName = "Gauge";
            oBill.omodel.HUseLife = 200;
            Assert.True(oBill.ModifyBill(lID, ref s));
            // CheckBill is expected to stamp the current user as checker and fill HCheckDate, both
            // asserted after the reload.
            Assert.True(oBill.CheckBill(lID, ref s));

            ClsGy_CheckToolsFileMain oShown = new ClsGy_CheckToolsFileMain();
            Assert.True(oShown.ShowBill(lID, ref s));
            // "4101" is the bill type the class writes without being given one; HName shows the
            // change made by ModifyBill.
            Assert.Equal(new object[] { lID, "JJ001", "Gauge", "4101", "tester", "tester", 1.5m, new DateTime(2026, 11, 30) },
                new object[] { oShown.omodel.HInterID, oShown.omodel.HBillNo, oShown.omodel.HName, oShown.omodel.HBillType,
                    oShown.omodel.HMaker, oShown.omodel.HChecker, decimal.Parse(oShown.omodel.HSecUnitRate), oShown.omodel.HInComDate });
            Assert.NotEqual("", oShown.omodel.HCheckDate);
            // HUseLife is read from the table, where it is stored as a decimal 200.
            Assert.Equal(200m, Rows("select HUseLife from Gy_CheckToolsFileMain").Rows[0][0]);
        }

        [Fact]
        public void MesSlipsAreAddedChangedLoadedAndChecked()
        {
            string s = "";
            ClsSc_MESBeginWorkBill oBegin = new ClsSc_MESBeginWorkBill();
            oBegin.omodel.HBillNo = "KG001";
            oBegin.omodel.HICMOQty = 50;
            oBegin.omodel.HReportType = "normal";
            Assert.True(oBegin.AddBill(ref s));
            long lBegin = oBegin.omodel.HInterID;
            // The sub line is written by SQL, so ShowBill has one line to load.
            TestDb.Local("insert into Sc_MESBeginWorkBillSub (HInterID, HEntryID) values (" + lBegin + ", 1)");
            Assert.True(oBegin.ShowBill(lBegin, ref s));
            Assert.Single(oBegin.DetailColl);
            Assert.Equal("normal", oBegin.omodel.HReportType);
            oBegin.omodel.HReportType = "rework";
            // The reload below expects 0 lines, so after ModifyBill the sub table holds none of
            // this bill's lines.
            Assert.True(oBegin.ModifyBill(lBegin, ref s));
            Assert.True(oBegin.CheckBill(lBegin, ref s));
            ClsSc_MESBeginWorkBill oBeginShown = new ClsSc_MESBeginWorkBill();
            Assert.True(oBeginShown.ShowBill(lBegin, ref s));
            // HICMOQty reads back as long 50, and 3787 is the begin slip's bill sub type.
            Assert.Equal(new object[] { "KG001", 50L, "rework", "3787", "tester", 0 },
                new object[] { oBeginShown.omodel.HBillNo, oBeginShown.omodel.HICMOQty, oBeginShown.omodel.HReportType,
                    oBeginShown.omodel.HBillSubType, oBeginShown.omodel.HChecker, oBeginShown.DetailColl.Count });

            ClsSc_MESEndWorkBill oEnd = new ClsSc_MESEndWorkBill();
            oEnd.omodel.HBillNo = "WG001";
            oEnd.omodel.HQty = 48;
            oEnd.omodel.HReportType = "normal";
            Assert.True(oEnd.AddBill(ref s));
            long lEnd = oEnd.omodel.HInterID;
            Assert.True(oEnd.ShowBill(lEnd, ref s));
            Assert.Equal("normal", oEnd.omodel.HReportType);
            oEnd.omodel.HBadCount = 2;
            Assert.True(oEnd.ModifyBill(lEnd, ref s));
            Assert.True(oEnd.CheckBill(lEnd, ref s));
            ClsSc_MESEndWorkBill oEndShown = new ClsSc_MESEndWorkBill();
            Assert.True(oEndShown.ShowBill(lEnd, ref s));
            // 3788 is the end slip's bill type; HBadCount 2 was set only before ModifyBill, so it
            // shows that the modify was stored.
            Assert.Equal(new object[] { "WG001", 48L, 2L, "3788", "tester" },
                new object[] { oEndShown.omodel.HBillNo, oEndShown.omodel.HQty, oEndShown.omodel.HBadCount,
                    oEndShown.omodel.HBillType, oEndShown.omodel.HChecker });

            ClsSc_MESStopWorkBill oStop = new ClsSc_MESStopWorkBill();
            oStop.omodel.HBillNo = "TG001";
            oStop.omodel.HStopReason = "no material";
            // The stop time has to keep its hours and minutes through the round trip.
            oStop.omodel.HStopEndWorkTime = new DateTime(2026, 12, 2, 9, 45, 0);
            Assert.True(oStop.AddBill(ref s));
            long lStop = oStop.omodel.HInterID;
            Assert.True(oStop.ShowBill(lStop, ref s));
            oStop.omodel.HStopReason = "machine down";
            Assert.True(oStop.ModifyBill(lStop, ref s));
            Assert.True(oStop.CheckBill(lStop, ref s));
            ClsSc_MESStopWorkBill oStopShown = new ClsSc_MESStopWorkBill();
            Assert.True(oStopShown.ShowBill(lStop, ref s));
            // 3789 is the stop slip's bill type, and the reason is the one written by ModifyBill.
            Assert.Equal(new object[] { "TG001", "machine down", new DateTime(2026, 12, 2, 9, 45, 0), "3789", "tester" },
                new object[] { oStopShown.omodel.HBillNo, oStopShown.omodel.HStopReason, oStopShown.omodel.HStopEndWorkTime,
                    oStopShown.omodel.HBillType, oStopShown.omodel.HChecker });
        }

        [Fact]
        public void StationSlipsAreAddedChangedLoadedAndChecked()
        {
            string s = "";
            ClsSc_StationInBill oIn = new ClsSc_StationInBill();
            oIn.omodel.HBillNo = "JZ001";
            oIn.omodel.HBarCode = "BC01";
            oIn.omodel.HReportType = "normal";
            Assert.True(oIn.AddBill(ref s));
            long lIn = oIn.omodel.HInterID;
            // Like the begin slip, the in slip gets one sub line by SQL before it is loaded.
            TestDb.Local("insert into Sc_StationInBillSub (HInterID, HEntryID) values (" + lIn + ", 1)");
            Assert.True(oIn.ShowBill(lIn, ref s));
            Assert.Equal("normal", oIn.omodel.HReportType);
            oIn.omodel.HAddr = "line 2";
            oIn.omodel.HStationInTime = new DateTime(2026, 12, 3, 8, 30, 0);
            Assert.True(oIn.ModifyBill(lIn, ref s));
            Assert.True(oIn.CheckBill(lIn, ref s));
            ClsSc_StationInBill oInShown = new ClsSc_StationInBill();
            Assert.True(oInShown.ShowBill(lIn, ref s));
            Assert.Equal(new object[] { "JZ001", "BC01", "line 2", "3792", "tester", new DateTime(2026, 12, 3, 8, 30, 0) },
                new object[] { oInShown.omodel.HBillNo, oInShown.omodel.HBarCode, oInShown.omodel.HAddr,
                    oInShown.omodel.HBillType, oInShown.omodel.HChecker, oInShown.omodel.HStationInTime });
            // As with the begin slip, the line written by SQL is gone after ModifyBill.
            Assert.Empty(Rows("select HInterID from Sc_StationInBillSub").Rows);

            ClsSc_StationOutBill oOut = new ClsSc_StationOutBill();
            oOut.omodel.HBillNo = "CZ001";
            oOut.omodel.HReportType = "normal";
            Assert.True(oOut.AddBill(ref s));
            long lOut = oOut.omodel.HInterID;
            Assert.True(oOut.ShowBill(lOut, ref s));
            Assert.Equal("normal", oOut.omodel.HReportType);
            oOut.omodel.HRemark = "late";
            Assert.True(oOut.ModifyBill(lOut, ref s));
            Assert.True(oOut.CheckBill(lOut, ref s));
            ClsSc_StationOutBill oOutShown = new ClsSc_StationOutBill();
            Assert.True(oOutShown.ShowBill(lOut, ref s));
            // 3791 is the out slip's bill type, against 3792 for the in slip.
            Assert.Equal(new object[] { "CZ001", "late", "3791", "tester" },
                new object[] { oOutShown.omodel.HBillNo, oOutShown.omodel.HRemark, oOutShown.omodel.HBillType, oOutShown.omodel.HChecker });
        }

        [Fact]
        public void CreditRatingChangeIsAddedChangedAndLoaded()
        {
            string s = "";
            ClsXs_CusRatingChangeBill oBill = new ClsXs_CusRatingChangeBill();
            oBill.omodel.HBillNo = "CR001";
            oBill.omodel.HDate = new DateTime(2026, 12, 1);
            oBill.omodel.HCusID = 12;
            oBill.omodel.HOldRating = 50000;
            oBill.omodel.HNewRating = 80000;
            oBill.omodel.HReason = "pays on time";
            Assert.True(oBill.AddBill(ref s));
            long lID = oBill.omodel.HInterID;

            ClsXs_CusRatingChangeBill oShown = new ClsXs_CusRatingChangeBill();
            Assert.True(oShown.ShowBill(lID, ref s));
            // Changed on the loaded instance, so ModifyBill writes the values that ShowBill has
            // just read, plus these two.
            oShown.omodel.HNewRating = 90000;
            oShown.omodel.HGeneralManagerStatus = "agreed";
            Assert.True(oShown.ModifyBill(lID, ref s));
            Assert.True(oShown.ShowBill(lID, ref s));
            // The ratings read back as doubles and HCusID as long; HMaker stays the user from
            // AddBill.
            Assert.Equal(new object[] { "CR001", new DateTime(2026, 12, 1), 12L, 50000.0, 90000.0, "pays on time", "agreed", "tester" },
                new object[] { oShown.omodel.HBillNo, oShown.omodel.HDate, oShown.omodel.HCusID, oShown.omodel.HOldRating,
                    oShown.omodel.HNewRating, oShown.omodel.HReason, oShown.omodel.HGeneralManagerStatus, oShown.omodel.HMaker });
            // 1112 is the bill type stored in the header table.
            Assert.Equal("1112", Rows("select HBillType from Xs_CusRatingChangeBillMain").Rows[0][0]);
        }

        /// <summary>
        /// Returns a new review for sales order 501 with the data-check stage already filled; each
        /// call gives a separate instance, so the duplicate test posts the same order twice from
        /// two objects.
        /// </summary>
        private static ClsK3_SeOrderBill_CheckExtend_Ctl NewReview()
        {
            ClsK3_SeOrderBill_CheckExtend_Ctl oReview = new ClsK3_SeOrderBill_CheckExtend_Ctl();
            oReview.omodel.HInterID = 501;
            oReview.omodel.HBillNo = "SEORD501";
            oReview.omodel.HCusID = 12;
            oReview.omodel.HCusNumber = "C012";
            oReview.omodel.HDataChecker = "clerk";
            oReview.omodel.HDataCheckDate = "2026-12-01";
            oReview.omodel.HStatus = 1;
            return oReview;
        }

        [Fact]
        public void SalesOrderReviewIsAddedCheckedSentBackAndDeleted()
        {
            string s = "";
            Assert.True(NewReview().AddBill(ref s));

            ClsK3_SeOrderBill_CheckExtend_Ctl oReview = new ClsK3_SeOrderBill_CheckExtend_Ctl();
            // Stage 2 is the over-rate check, so only the over-rate checker and note are stamped.
            Assert.True(oReview.CheckBill(501, 2, "within limit", ref s));
            // CloseBill is expected to record the current user as HBacker with the current time,
            // while HStatus stays 1.
            Assert.True(oReview.CloseBill(501, ref s));
            Assert.True(oReview.ShowBill(501, ref s));
            // The data-check date comes back as a short date string in the current culture, hence
            // ToShortDateString on the expected value.
            Assert.Equal(new object[] { "SEORD501", 12L, "C012", "clerk", new DateTime(2026, 12, 1).ToShortDateString(), "tester", "within limit", "tester", 1L },
                new object[] { oReview.omodel.HBillNo, oReview.omodel.HCusID, oReview.omodel.HCusNumber, oReview.omodel.HDataChecker,
                    oReview.omodel.HDataCheckDate, oReview.omodel.HOverRateChecker, oReview.omodel.HOverRateCheckNote, oReview.omodel.HBacker, oReview.omodel.HStatus });
            Assert.True((DateTime.Now - oReview.omodel.HBackDate).Duration() < TimeSpan.FromMinutes(5));

            // DeleteBill takes the review row's own key HItemID, not the order key 501.
            Assert.True(oReview.DeleteBill(oReview.omodel.HItemID, ref s));
            Assert.False(oReview.ShowBill(501, ref s));
        }

        [Fact]
        public void ReviewOfAnOrderAlreadyUnderReviewIsRolledBackWithTheProcedureMessage()
        {
            string s = "";
            Assert.True(NewReview().AddBill(ref s));

            // The second review of order 501 fails, s holds the procedure's message, and only the
            // first row is kept.
            Assert.False(NewReview().AddBill(ref s));

            Assert.Equal("该销售订单已有评审，不能重复提交！", s);
            Assert.Single(Rows("select HItemID from K3_SeOrderBill_CheckExtend").Rows);
        }

        [Fact]
        public void ReviewCheckStampsOnlyTheStageAsked()
        {
            string s = "";
            Assert.True(NewReview().AddBill(ref s));

            // Stage 4 fills the cost columns; every other stage stays null except the data checker
            // set by AddBill.
            Assert.True(new ClsK3_SeOrderBill_CheckExtend_Ctl().CheckBill(501, 4, "cost ok", ref s));

            DataRow oRow = Rows("select * from K3_SeOrderBill_CheckExtend").Rows[0];
            Assert.Equal(new object[] { "clerk", DBNull.Value, DBNull.Value, "tester", "cost ok", DBNull.Value },
                new object[] { oRow["HDataChecker"], oRow["HOverRateChecker"], oRow["HProdAbilityChecker"], oRow["HCostChecker"],
                    oRow["HCostCheckNote"], oRow["HAccAgeChecker"] });
            // Check dates take the current time, so only closeness within five minutes is
            // asserted.
            Assert.True((DateTime.Now - (DateTime)oRow["HCostCheckDate"]).Duration() < TimeSpan.FromMinutes(5));
        }

        [Fact]
        public void PackingIsPostedFromTheHandheldLoadedAndSearched()
        {
            string s = "";
            // Two scanned lines of bill 7 under pack code P001, both starting at status 0.
            TestDb.Local("insert into Sc_PackUnionBillSub (HInterID, HEntryID, HMaterID, HQty, HScanDate, HBarCode, HBarCode_Pack, HCloseType, HStatus) "
                + "values (7, 1, 5, 2, '2026-12-01 08:00:00', 'B001', 'P001', 0, 0)");
            TestDb.Local("insert into Sc_PackUnionBillSub (HInterID, HEntryID, HMaterID, HQty, HScanDate, HBarCode, HBarCode_Pack, HCloseType, HStatus) "
                + "values (7, 2, 5, 3, '2026-12-01 08:05:00', 'B002', 'P001', 0, 0)");
            Model.ClsSc_PackUnionBillMain oMain = new Model.ClsSc_PackUnionBillMain();
            oMain.HInterID = 7;
            oMain.HBillNo = "PK007";
            oMain.HICMOBillNo = "MO001";
            oMain.HBarCode_Pack = "P001";
            oMain.HMaterID = 5;
            oMain.HMaker = "packer";
            ClsSc_PackUnionBill oPack = new ClsSc_PackUnionBill();

            // AddBill_PDA takes a model object rather than the class's own omodel; afterwards both
            // lines read status 1.
            Assert.True(oPack.AddBill_PDA(oMain, ref s));

            Assert.Equal(new object[] { 1, 1 }, new object[] { Rows("select HStatus from Sc_PackUnionBillSub where HEntryID=1").Rows[0][0],
                Rows("select HStatus from Sc_PackUnionBillSub where HEntryID=2").Rows[0][0] });
            Assert.True(oPack.ShowBill(7, ref s));
            // DetailColl[1] is entry 2, the later scan, with barcode B002 and quantity 3; 3783 is
            // the bill type in the header table.
            Assert.Equal(new object[] { "PK007", "MO001", "packer", "3783", 2, "B002", 3.0, new DateTime(2026, 12, 1, 8, 5, 0) },
                new object[] { oPack.omodel.HBillNo, oPack.omodel.HICMOBillNo, oPack.omodel.HMaker,
                    Rows("select HBillType from Sc_PackUnionBillMain").Rows[0][0], oPack.DetailColl.Count,
                    oPack.DetailColl[1].HBarCode, oPack.DetailColl[1].HQty, oPack.DetailColl[1].HScanDate });
            // The filter is passed as text starting with "and"; a match returns a dataset and no
            // match returns null.
            Assert.Equal(2, oPack.GetInfoByID_View(7, "and HBarCode='B002'").Tables[0].Rows[0]["HEntryID"]);
            Assert.Null(oPack.GetInfoByID_View(7, "and HBarCode='B009'"));
            // IsBarCode is false for B001, which bill 7 holds, and true for B009, which it does
            // not.
            Assert.False(oPack.IsBarCode("B001", 7));
            Assert.True(oPack.IsBarCode("B009", 7));
        }

        [Fact]
        public void StocktakingBillLoadsAndStockIsLookedUp()
        {
            string s = "", sQty = "";
            // HRedBlueFlag 1 is expected to load as true.
            TestDb.Local("insert into Kf_ICStockBillMain (HInterID, HBillNo, HDate, HWHID, HRedBlueFlag) values (3, 'PD003', '2026-12-01', 2, 1)");
            TestDb.Local("insert into Kf_ICStockBillSub (HInterID, HEntryID, HMaterID, HQty, HQtyMust, HCloseType) values (3, 1, 5, 9, 10, 0)");
            // The two inventory rows for item 5 in stock 2 sum to 4 + 6 = 10; the stock 3 row is
            // not counted.
            TestDb.K3("insert into ICInventory (FItemID, FStockID, FQty) values (5, 2, 4)");
            TestDb.K3("insert into ICInventory (FItemID, FStockID, FQty) values (5, 2, 6)");
            TestDb.K3("insert into ICInventory (FItemID, FStockID, FQty) values (5, 3, 1)");
            ClsKf_CheckStockBill oBill = new ClsKf_CheckStockBill();

            Assert.True(oBill.ShowBill(3, ref s));
            Assert.Equal(new object[] { "PD003", new DateTime(2026, 12, 1), 2L, true, 1, 9.0, 10.0 },
                new object[] { oBill.omodel.HBillNo, oBill.omodel.HDate, oBill.omodel.HWHID, oBill.omodel.HRedBlueFlag,
                    oBill.DetailColl.Count, oBill.DetailColl[0].HQty, oBill.DetailColl[0].HQtyMust });

            Assert.True(oBill.Get_ICInventoryQty(5, 2, ref sQty, ref s));
            Assert.Equal(10m, decimal.Parse(sQty));
            // For a stock with no rows the lookup returns false and sets the quantity to "0".
            Assert.False(oBill.Get_ICInventoryQty(5, 4, ref sQty, ref s));
            Assert.Equal("0", sQty);
        }

        [Fact]
        public void BillsWrittenElsewhereLoadWithTheirLines()
        {
            string s = "";
            // All four bills are written by SQL alone, so ShowBill must map the columns to model
            // types: HCloseType 1 to true, HSumTimes to float 1.5 and HDormID to long, while the
            // invoice's header gross weight is text and its line's is a number.
            TestDb.Local("insert into OF_EmpTempRoomQuitBillMain (HInterID, HBillNo, HDate, HCloseType) values (1, 'TF001', '2026-12-01', 1)");
            TestDb.Local("insert into OF_EmpTempRoomQuitBillSub (HInterID, HEntryID, HEmpName, HDormID) values (1, 1, 'Li Lei', 305)");
            TestDb.Local("insert into Sc_ProcExchReportMain (HInterID, HBillNo, HMaterNumber, HSumTimes) values (2, 'GX002', 'M-5', 1.5)");
            TestDb.Local("insert into Sc_ProcExchReportSub (HInterID, HEntryID, HQty, HBadPrirce, HCloseType) values (2, 1, 12, 0.5, 0)");
            TestDb.Local("insert into Xs_ClearCustInvoiceBillMain (HInterID, HBillNo, HTO, HGrossWeight) values (3, 'QG003', 'ACME', '1.2 t')");
            TestDb.Local("insert into Xs_ClearCustInvoiceBillSub (HInterID, HEntryID, HGrossWeight) values (3, 1, 1200)");
            TestDb.Local("insert into Xs_FillBeerDiscountBillMain (HInterID, HBillNo, HCusID) values (4, 'ZK004', 12)");
            TestDb.Local("insert into Xs_FillBeerDiscountBillSub (HInterID, HEntryID, HQty, HReason) values (4, 1, 24, 'broken')");
            ClsOF_EmpTempRoomQuitBill oQuit = new ClsOF_EmpTempRoomQuitBill();
            ClsSc_ProcExchReport oReport = new ClsSc_ProcExchReport();
            ClsXs_ClearCustInvoiceBill oInvoice = new ClsXs_ClearCustInvoiceBill();
            ClsXs_FillBeerDiscountBill oDiscount = new ClsXs_FillBeerDiscountBill();

            // && stops at the first load that fails, and the assert then reports only that the
            // chain as a whole failed.
            Assert.True(oQuit.ShowBill(1, ref s) && oReport.ShowBill(2, ref s) && oInvoice.ShowBill(3, ref s) && oDiscount.ShowBill(4, ref s));

            Assert.Equal(new object[] { "TF001", true, "Li Lei", 305L }, new object[] { oQuit.omodel.HBillNo, oQuit.omodel.HCloseType,
                oQuit.DetailColl[0].HEmpName, oQuit.DetailColl[0].HDormID });
            Assert.Equal(new object[] { "M-5", 1.5f, 12.0 }, new object[] { oReport.omodel.HMaterNumber, oReport.omodel.HSumTimes,
                oReport.DetailColl[0].HQty });
            Assert.Equal(new object[] { "ACME", "1.2 t", 1 }, new object[] { oInvoice.omodel.HTO, oInvoice.omodel.HGrossWeight,
                oInvoice.DetailColl.Count });
            Assert.Equal(new object[] { 12L, 24.0, "broken" }, new object[] { oDiscount.omodel.HCusID, oDiscount.DetailColl[0].HQty,
                oDiscount.DetailColl[0].HReason });
        }

        [Fact]
        public void BaseDeleteRemovesLinesAndHeaderTogether()
        {
            string s = "";
            // Two bills with one line each; only bill 2 is deleted.
            TestDb.Local("insert into Sc_ProcExchReportMain (HInterID, HBillNo) values (2, 'GX002')");
            TestDb.Local("insert into Sc_ProcExchReportSub (HInterID, HEntryID) values (2, 1)");
            TestDb.Local("insert into Sc_ProcExchReportMain (HInterID, HBillNo) values (3, 'GX003')");
            TestDb.Local("insert into Sc_ProcExchReportSub (HInterID, HEntryID) values (3, 1)");

            Assert.True(new ClsSc_ProcExchReport().DeleteBill(2, ref s));

            // After deleting 2, only bill 3's header and line are left.
            Assert.Equal("3", Rows("select HInterID from Sc_ProcExchReportMain").Rows[0][0].ToString());
            Assert.Equal("3", Rows("select HInterID from Sc_ProcExchReportSub").Rows[0][0].ToString());
        }

        [Fact]
        public void FailedBaseDeleteKeepsTheLines()
        {
            string s = "";
            TestDb.Local("insert into Sc_ProcExchReportSub (HInterID, HEntryID) values (2, 1)");
            ClsSc_ProcExchReport oBill = new ClsSc_ProcExchReport();
            // Pointing the header table at a table that does not exist makes the header delete
            // fail.
            oBill.MvarItemKey = "Sc_NoSuchTable";

            Assert.False(oBill.DeleteBill(2, ref s));

            // The message names the table, and bill 2's line is still there, so the line delete
            // did not stand without the header delete.
            Assert.Contains("Sc_NoSuchTable", s);
            Assert.Single(Rows("select HInterID from Sc_ProcExchReportSub").Rows);
        }

        [Fact]
        public void MissingBillIsNotFound()
        {
            string s = "";
            // Thirteen classes share the base ShowBill signature and are asked for key 99, which
            // no row in this test uses.
            ClsXt_BaseBill[] oBills = { new ClsGy_CheckToolsFileMain(), new ClsSc_MESBeginWorkBill(), new ClsSc_MESEndWorkBill(),
                new ClsSc_MESStopWorkBill(), new ClsSc_StationInBill(), new ClsSc_StationOutBill(), new ClsXs_CusRatingChangeBill(),
                new ClsSc_PackUnionBill(), new ClsKf_CheckStockBill(), new ClsOF_EmpTempRoomQuitBill(), new ClsSc_ProcExchReport(),
                new ClsXs_ClearCustInvoiceBill(), new ClsXs_FillBeerDiscountBill() };
            foreach (ClsXt_BaseBill oBill in oBills)
            {
                // s is reset each time, so the message asserted is the one this class wrote.
                s = "";
                Assert.False(oBill.ShowBill(99, ref s));
                Assert.Equal("单据未找到！", s);
            }
            // The review class is checked on its own, outside the base-type array.
            Assert.False(new ClsK3_SeOrderBill_CheckExtend_Ctl().ShowBill(99, ref s));
            Assert.Equal("单据未找到！", s);
        }
    }
}
