/*
 * Runs the same xUnit theories over five K3 stock bill classes, once per name in Kinds, on a test
 * database reset before each case. The nested Bill helper maps a name to its class, its WMS line
 * table and its transfer type. It reaches the class's private model and line lists through
 * TestDb's field helpers, and it invokes jobs whose signatures differ by reflection. Rows, K3 and
 * Local flatten query results into "a,b;c,d" strings, so whole tables can be compared in one
 * assertion.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Pub_Class;
using SQLHelper;
using Xunit;

namespace DAL.Tests
{
    /// <summary>
    /// The five K3 stock bills (entrusted-processing receipt and issue, virtual-warehouse receipt,
    /// issue and transfer): each job is run on every class, through the class's own members.
    /// </summary>
    public class K3StockBillTests
    {
        /// <summary>
        /// xUnit builds a new instance for every case, so the reset and the two K3 users are in
        /// place before each theory row; user 7 is the biller AddBill is expected to write, and
        /// user 8 is set by hand later as biller or checker.
        /// </summary>
        public K3StockBillTests()
        {
            TestDb.Fresh();
            TestDb.K3("insert into t_User values (7,'tester')");
            TestDb.K3("insert into t_User values (8,'boss')");
        }

        /// <summary>
        /// Each theory runs once per name; the Bill constructor sends any name other than the first
        /// four to the virtual-stock move class.
        /// </summary>
        public static TheoryData<string> Kinds = new TheoryData<string> { "STJGIn", "STJGOut", "VirtualStockIn", "VirtualStockOut", "VirtualStockMove" };

        /// <summary>One of the five bills with its tables and type, filled and called as a caller does.</summary>
        private sealed class Bill
        {
            /// <summary>
            /// Held as the base type, so AddBill, ModifyBill and ShowBill are called directly; jobs
            /// whose signatures differ per class go through Call.
            /// </summary>
            public readonly DBUtility.ClsXt_BaseBill Cls;
            /// <summary>
            /// Head and Entry come from the class's own table keys, so the test SQL reads the
            /// tables the class writes; Type is the K3 transaction type, pasted as text into that
            /// SQL and into the warehouse lines.
            /// </summary>
            public readonly string Head, Entry, Wms, Type;
            /// <summary>
            /// True for the three virtual-stock kinds; it picks the status and checker expected
            /// right after AddBill_PDA.
            /// </summary>
            public readonly bool ChecksOnPda;

            public Bill(string sKind)
            {
                switch (sKind)
                {
                    case "STJGIn": Cls = new ClsKf_STJGInBill_K3(); Wms = "Kf_ICSTJGBillSub_WMS"; Type = "92"; break;
                    case "STJGOut": Cls = new ClsKf_STJGOutBill_K3(); Wms = "Kf_ICSTJGBillSub_WMS"; Type = "137"; break;
                    case "VirtualStockIn": Cls = new ClsKf_VirtualStockInBill_K3(); Wms = "Kf_ZPStockBillSub_WMS"; Type = "6"; break;
                    case "VirtualStockOut": Cls = new ClsKf_VirtualStockOutBill_K3(); Wms = "Kf_ZPStockBillSub_WMS"; Type = "26"; break;
                    default: Cls = new ClsKf_VirtualStockMoveBill_K3(); Wms = "Kf_POStockBillSub_WMS"; Type = "74"; break;
                }
                // Read after the switch, because the table names belong to whichever class was
                // built.
                Head = Cls.MvarItemKey;
                Entry = Cls.MvarItemKeySub;
                // The entrusted-processing bills post forward through K3's own relation procedure and check only on the back posting.
                ChecksOnPda = !sKind.StartsWith("STJG");
            }

            /// <summary>
            /// Returns the class's omodel field as object, since each class has its own model type.
            /// </summary>
            public object Main
            {
                get { return TestDb.Field(Cls, "omodel"); }
            }

            /// <summary>
            /// The non-generic IList lets the tests add and clear lines without naming the line
            /// type.
            /// </summary>
            public IList Lines
            {
                get { return (IList)TestDb.Field(Cls, "DetailColl"); }
            }

            /// <summary>
            /// Filled by ShowBill_Scheme with the warehouse lines of a bill.
            /// </summary>
            public IList Scheme
            {
                get { return (IList)TestDb.Field(Cls, "DetailSubColl"); }
            }

            /// <summary>
            /// The date and warehouse 3 are the values ShowBill is later expected to read back, and
            /// warehouse 3 matches the HWhID of the inserted warehouse lines.
            /// </summary>
            public void Header(long lInterID, string sBillNo)
            {
                TestDb.SetField(Main, "HInterID", lInterID);
                TestDb.SetField(Main, "HBillNo", sBillNo);
                TestDb.SetField(Main, "HDate", new DateTime(2026, 12, 1));
                TestDb.SetField(Main, "HWHID", 3);
            }

            public void Line(long lEntryID, long lMaterID, double dQty)
            {
                // The line is built from the first generic argument of the detail list's type, so
                // DetailColl must be a generic list.
                object oLine = Activator.CreateInstance(Lines.GetType().GetGenericArguments()[0]);
                TestDb.SetField(oLine, "HEntryID", lEntryID);
                TestDb.SetField(oLine, "HMaterID", lMaterID);
                TestDb.SetField(oLine, "HQty", dQty);
                TestDb.SetField(oLine, "HWHID", 3);
                Lines.Add(oLine);
            }

            /// <summary>Calls a job of the class; the ref string is filled in where the job has it.</summary>
            public bool Call(string sMethod, out string sReturn, params object[] oArgs)
            {
                // Takes the first public method of that name declared on the concrete class itself
                // with exactly one parameter more than the arguments given, that extra one being
                // the ref string. For example, IsExistBillNo with three arguments picks its
                // four-parameter form, and AddBill_WMS_PDA with none picks its one-parameter form.
                MethodInfo oMethod = Cls.GetType().GetMethods().First(m => m.Name == sMethod && m.DeclaringType == Cls.GetType()
                    && m.GetParameters().Length == oArgs.Length + 1);
                ParameterInfo[] oPars = oMethod.GetParameters();
                object[] oValues = new object[oPars.Length];
                // i walks the parameters and j the given arguments; a by-ref parameter gets "" and
                // uses no argument, so the arguments must come in the order of the other
                // parameters.
                for (int i = 0, j = 0; i < oPars.Length; i++)
                {
                    oValues[i] = oPars[i].ParameterType.IsByRef ? "" : oArgs[j++];
                }
                try
                {
                    bool bResult = (bool)oMethod.Invoke(Cls, oValues);
                    // Invoke writes ref results back into oValues, so the message is read from the
                    // first by-ref slot after the call.
                    sReturn = (string)oValues[Array.FindIndex(oPars, p => p.ParameterType.IsByRef)];
                    return bResult;
                }
                catch (TargetInvocationException e)
                {
                    // Rethrows the class's own exception with its original stack, so
                    // Assert.ThrowsAny sees it rather than a TargetInvocationException; the throw
                    // after it only satisfies the compiler, which does not know that Throw never
                    // returns.
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                    throw;
                }
            }
        }

        /// <summary>The rows of a query as "a,b;c,d".</summary>
        private static string Rows(ClsSqlHelper oCn, string sSql)
        {
            // RunProcReturn is given the query and the table name "t"; only the first table of the
            // result is read.
            DataTable oTable = oCn.RunProcReturn(sSql, "t").Tables[0];
            // Values in a row are joined with "," and rows with ";", so a query with no rows gives
            // "" and a database null gives an empty field, as in "2,0,".
            return string.Join(";", oTable.Rows.Cast<DataRow>().Select(r => string.Join(",", r.ItemArray)));
        }

        private static string K3(string sSql)
        {
            // Queries go to the K3 database through ClsCNK3.
            return Rows(new ClsCNK3(), sSql);
        }

        private static string Local(string sSql)
        {
            // Queries go to the local database through ClsCN.
            return Rows(new ClsCN(), sSql);
        }

        [Theory]
        [MemberData(nameof(Kinds))]
        public void IsExistBillNoFindsOtherBillsOfItsOwnTypeOnly(string sKind)
        {
            Bill b = new Bill(sKind);
            // Only rows of the bill's own FTranType count, so B2, typed 999, is no duplicate; when
            // modifying bill 1 its own B1 is no clash, but when modifying bill 5, B1 belongs to
            // another bill and is.
            TestDb.K3("insert into " + b.Head + " (FInterID, FBillNo, FTranType) values (1,'B1'," + b.Type + ")");
            TestDb.K3("insert into " + b.Head + " (FInterID, FBillNo, FTranType) values (2,'B2',999)");
            string s;

            Assert.True(b.Call("IsExistBillNo", out s, "B1", ClsPub.Enum_BillStatus.BillStatus_AddNew, 0L));
            Assert.Equal("单号重复", s);
            Assert.False(b.Call("IsExistBillNo", out s, "B2", ClsPub.Enum_BillStatus.BillStatus_AddNew, 0L));
            Assert.Equal("单号未重复", s);
            Assert.False(b.Call("IsExistBillNo", out s, "B1", ClsPub.Enum_BillStatus.BillStatus_Modify, 1L));
            Assert.True(b.Call("IsExistBillNo", out s, "B1", ClsPub.Enum_BillStatus.BillStatus_Modify, 5L));
        }

        [Theory]
        [MemberData(nameof(Kinds))]
        public void AddBillAndModifyBillWriteHeaderAndLinesInOneTransaction(string sKind)
        {
            Bill b = new Bill(sKind);
            b.Header(0, "B1");
            b.Line(1, 11, 5);
            b.Line(2, 12, 6.5);
            string s = "";

            // In empty tables AddBill gives the bill key 1 and writes it back into the model,
            // stamps biller 7 for the current user, and writes each line's quantity to both
            // Fauxqty and FQty.
            Assert.True(b.Cls.AddBill(ref s), s);
            Assert.Equal(1L, TestDb.Field(b.Main, "HInterID"));
            Assert.Equal("1,B1," + b.Type + ",7", K3("select FInterID, FBillNo, FTranType, FBillerID from " + b.Head));
            Assert.Equal("1,11,5,5;2,12,6.5,6.5", K3("select FEntryID, FItemID, Fauxqty, FQty from " + b.Entry + " order by FEntryID"));

            // A line that cannot be written leaves nothing of the new bill (number 2) behind.
            b.Line(2, 13, 1);
            // The list now holds lines numbered 1, 2 and 2; afterwards K3 still holds only bill 1
            // and its two lines.
            Assert.False(b.Cls.AddBill(ref s));
            Assert.Equal("1", K3("select FInterID from " + b.Head));
            Assert.Equal("2", K3("select count(*) from " + b.Entry));

            // Modified by a user K3 does not know: the bill keeps its key, the biller falls back to 16394.
            ClsPub.CurUserName = "nobody";
            // Clearing first makes the modified bill one line long; the entry table then holds
            // only that line, so ModifyBill replaces the bill's lines rather than adding to them.
            b.Lines.Clear();
            b.Line(1, 14, 2);
            TestDb.SetField(b.Main, "HBillNo", "B1A");
            Assert.True(b.Cls.ModifyBill(1, ref s), s);
            Assert.Equal("1,B1A,16394", K3("select FInterID, FBillNo, FBillerID from " + b.Head));
            Assert.Equal("1,1,14,2", K3("select FInterID, FEntryID, FItemID, FQty from " + b.Entry));
        }

        [Theory]
        [MemberData(nameof(Kinds))]
        public void ShowBillReadsHeaderLinesAndUserNamesAndDeleteBillRemovesTheBill(string sKind)
        {
            Bill b = new Bill(sKind);
            b.Header(0, "B1");
            b.Line(1, 11, 5);
            b.Line(2, 12, 6);
            string s = "";
            Assert.True(b.Cls.AddBill(ref s), s);

            Bill c = new Bill(sKind);
            // A second instance loads the bill, so nothing comes from the object that wrote it;
            // HMaker is the t_User name for biller 7, and HChecker is "" while the bill has no
            // checker.
            Assert.True(c.Cls.ShowBill(1, ref s), s);
            Assert.Equal("B1", TestDb.Field(c.Main, "HBillNo"));
            Assert.Equal(new DateTime(2026, 12, 1), TestDb.Field(c.Main, "HDate"));
            Assert.Equal(3L, TestDb.Field(c.Main, "HWHID"));
            Assert.Equal("tester", TestDb.Field(c.Main, "HMaker"));
            Assert.Equal("", TestDb.Field(c.Main, "HChecker"));
            Assert.Equal("11:5:3,12:6:3", string.Join(",", c.Lines.Cast<object>().Select(o => TestDb.Field(o, "HMaterID") + ":" + TestDb.Field(o, "HQty") + ":" + TestDb.Field(o, "HWHID"))));

            // Setting biller 8 and checker 7 straight in K3 shows that the names are looked up on
            // each load.
            TestDb.K3("update " + b.Head + " set FBillerID=8, FCheckerID=7");
            Assert.True(c.Cls.ShowBill(1, ref s), s);
            Assert.Equal("boss", TestDb.Field(c.Main, "HMaker"));
            Assert.Equal("tester", TestDb.Field(c.Main, "HChecker"));
            // Still two lines after a second ShowBill on the same instance, so a load replaces the
            // lines instead of appending to them.
            Assert.Equal(2, c.Lines.Count);

            // DeleteBill is invoked through Call with key 1; afterwards header and lines are gone,
            // and ShowBill reports the not-found message.
            Assert.True(c.Call("DeleteBill", out s, 1L));
            Assert.Equal("", K3("select FInterID from " + b.Head));
            Assert.Equal("", K3("select FInterID from " + b.Entry));
            Assert.False(c.Cls.ShowBill(1, ref s));
            Assert.Equal("单据未找到！", s);
        }

        [Theory]
        [MemberData(nameof(Kinds))]
        public void ModifyBillOfAShownBillKeepsTheSourceLinksOfItsLines(string sKind)
        {
            Bill b = new Bill(sKind);
            b.Header(0, "B1");
            b.Line(1, 11, 5);
            string s = "";
            Assert.True(b.Cls.AddBill(ref s), s);
            // The source fields are set only in K3, so after ShowBill and ModifyBill on a fresh
            // instance they can only have come through the loaded lines.
            TestDb.K3("update " + b.Entry + " set FSourceBillNo='S50', FSourceTranType=" + b.Type + ", FSourceInterID=50, FSourceEntryID=2");

            Bill c = new Bill(sKind);
            Assert.True(c.Cls.ShowBill(1, ref s), s);
            Assert.True(c.Cls.ModifyBill(1, ref s), s);

            Assert.Equal("1,11,S50," + b.Type + ",50,2", K3("select FEntryID, FItemID, FSourceBillNo, FSourceTranType, FSourceInterID, FSourceEntryID from " + b.Entry));
        }

        /// <summary>Bill 100's warehouse lines (taken from source bill 50, whose second line is gone) and a stale K3 line of bill 100.</summary>
        private static void WarehouseLinesOfBill100(Bill b, int iSecondEntry)
        {
            // Source bill 50 starts at status 2 with one line (item 11, unit 21, batch L1); its
            // second line, which a warehouse line points at, does not exist.
            TestDb.K3("insert into " + b.Head + " (FInterID, FBillNo, FTranType, FStatus) values (50,'S50'," + b.Type + ",2)");
            TestDb.K3("insert into " + b.Entry + " (FInterID, FEntryID, FItemID, FUnitID, FBatchNo) values (50,1,11,21,'L1')");
            // For type 74 the source line in POStockBillEntry gets stock 5 and price 2.5, which
            // later give the amount 4 × 2.5 = 10.
            if (b.Type == "74")
            {
                TestDb.K3("update POStockBillEntry set FSCStockID=5, Fauxprice=2.5 where FInterID=50");
            }
            TestDb.K3("insert into " + b.Entry + " (FInterID, FEntryID, FItemID, FQty) values (100,9,99,1)");
            TestDb.Local("insert into " + b.Wms + " (HInterID, HEntryID, HBillType, HMaterID, HWhID, HQty, HSourceInterID, HSourceEntryID, HSourceBillType, HSourceBillNo)"
                + " values (100,1,'" + b.Type + "',11,3,4,50,1,'" + b.Type + "','S50')");
            // iSecondEntry 2 gives two distinct lines; 1 gives two warehouse lines with entry 1,
            // which the failure test relies on.
            TestDb.Local("insert into " + b.Wms + " (HInterID, HEntryID, HBillType, HMaterID, HWhID, HQty, HSourceInterID, HSourceEntryID, HSourceBillType, HSourceBillNo)"
                + " values (100," + iSecondEntry + ",'" + b.Type + "',12,3,5,50,2,'" + b.Type + "','S50')");
            // Typed 999, this line belongs to another bill type and is expected to stay out of
            // bill 100.
            TestDb.Local("insert into " + b.Wms + " (HInterID, HEntryID, HBillType, HMaterID, HQty) values (100,3,'999',13,6)");
        }

        [Theory]
        [MemberData(nameof(Kinds))]
        public void PdaPostingBuildsTheLinesFromTheWarehouseLinesAndTheBackPostingChecksTheBill(string sKind)
        {
            Bill b = new Bill(sKind);
            WarehouseLinesOfBill100(b, 2);
            b.Header(100, "P100");
            // Set after Header, so the posted header is expected to carry biller 8.
            TestDb.SetField(b.Main, "HBillerID", 8);
            b.Line(5, 55, 55);
            string s;

            Assert.True(b.Call("AddBill_PDA", out s), s);
            Assert.Equal("100,P100," + b.Type + ",8", K3("select FInterID, FBillNo, FTranType, FBillerID from " + b.Head + " where FInterID=100"));
            Assert.Equal("1,11,4,50,1,S50," + b.Type + ";2,12,5,50,2,S50," + b.Type,
                K3("select FEntryID, FItemID, FQty, FSourceInterID, FSourceEntryID, FSourceBillNo, FSourceTranType from " + b.Entry + " where FInterID=100 order by FEntryID"));
            // What the warehouse line does not hold comes from its source line; with none found it stays 0 / ''.
            Assert.Equal("1,21,L1;2,0,", K3("select FEntryID, FUnitID, FBatchNo from " + b.Entry + " where FInterID=100 order by FEntryID"));
            if (b.Type == "74")
            {
                Assert.Equal("1,5,10;2,0,0", K3("select FEntryID, FSCStockID, Famount from POStockBillEntry where FInterID=100 order by FEntryID"));
            }
            // The virtual kinds check at once: source 50 moves from 2 to 3, and bill 100 gets
            // status 1 and checker 8. The entrusted kinds leave the source at 2, the bill at 0 and
            // the checker null.
            Assert.Equal(b.ChecksOnPda ? "3,1,8" : "2,0,", K3("select s.FStatus, b.FStatus, b.FCheckerID from " + b.Head + " s, " + b.Head + " b where s.FInterID=50 and b.FInterID=100"));

            // For every kind the back posting ends with source status 1 and a checked bill, and
            // bill 100 still has exactly two lines.
            Assert.True(b.Call("AddBill_PDA_Back", out s), s);
            Assert.Equal("1,1,8", K3("select s.FStatus, b.FStatus, b.FCheckerID from " + b.Head + " s, " + b.Head + " b where s.FInterID=50 and b.FInterID=100"));
            Assert.Equal("2", K3("select count(*) from " + b.Entry + " where FInterID=100"));
        }

        [Theory]
        [MemberData(nameof(Kinds))]
        public void PdaPostingThatFailsInAProcedureLeavesTheBillAsItWas(string sKind)
        {
            Bill b = new Bill(sKind);
            // With entry 1 used twice in the warehouse lines and a header 100 'OLD' already in K3,
            // both postings are expected to throw.
            WarehouseLinesOfBill100(b, 1);
            TestDb.K3("insert into " + b.Head + " (FInterID, FBillNo, FTranType) values (100,'OLD'," + b.Type + ")");
            b.Header(100, "P100");
            string s;

            Assert.ThrowsAny<Exception>(() => b.Call("AddBill_PDA", out s));
            Assert.ThrowsAny<Exception>(() => b.Call("AddBill_PDA_Back", out s));
            Assert.Equal("100,OLD", K3("select FInterID, FBillNo from " + b.Head + " where FInterID=100"));
            Assert.Equal("9,99", K3("select FEntryID, FItemID from " + b.Entry + " where FInterID=100"));
        }

        [Theory]
        [MemberData(nameof(Kinds))]
        public void WarehouseLinesAreTakenLineByLineFromTheSourceThenIntoTheBillAndShownBySchemeOfItsType(string sKind)
        {
            Bill b = new Bill(sKind);
            // Source 50 starts at status 0 with two lines, each holding its stock in FDCStockID
            // and its quantity in Fauxqty.
            TestDb.K3("insert into " + b.Head + " (FInterID, FBillNo, FTranType, FStatus) values (50,'S50'," + b.Type + ",0)");
            TestDb.K3("insert into " + b.Entry + " (FInterID, FEntryID, FItemID, FDCStockID, Fauxqty) values (50,1,11,3,4)");
            TestDb.K3("insert into " + b.Entry + " (FInterID, FEntryID, FItemID, FDCStockID, Fauxqty) values (50,2,12,3,5)");
            // Key 0 and type 999 mark a warehouse line of another type that is not yet in any
            // bill.
            TestDb.Local("insert into " + b.Wms + " (HInterID, HEntryID, HBillType, HMaterID, HQty) values (0,0,'999',13,6)");
            string s;

            Assert.True(b.Call("AddBill_WMS_PDA", out s, 50L, 2L), s);
            Assert.True(b.Call("AddBill_WMS_PDA", out s, 50L, 1L), s);
            Assert.Equal("2", K3("select FStatus from " + b.Head + " where FInterID=50"));

            b.Header(100, "P100");
            // Without source arguments the call files the taken lines into bill 100, while the 999
            // line keeps key 0.
            Assert.True(b.Call("AddBill_WMS_PDA", out s), s);
            Assert.Equal("新增成功！", s);
            Assert.Equal("0,999", Local("select HInterID, HBillType from " + b.Wms + " where HMaterID=13"));

            Assert.True(b.Call("ShowBill_Scheme", out s, 100L), s);
            Assert.Equal("100:1:12:3:5:50:2:S50:" + b.Type + ";100:2:11:3:4:50:1:S50:" + b.Type,
                string.Join(";", b.Scheme.Cast<object>().Select(o => string.Join(":", new[] { "HInterID", "HEntryID", "HMaterID", "HWhID", "HQty",
                    "HSourceInterID", "HSourceEntryID", "HSourceBillNo", "HSourceBillType" }.Select(f => TestDb.Field(o, f))))));
        }
    }
}
