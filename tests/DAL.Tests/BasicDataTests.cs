/*
 * Runs the data-access controller classes against the local and K3 databases and checks the rows
 * they leave behind. The constructor calls TestDb.Fresh first, and each test then seeds rows with
 * TestDb.Local or TestDb.K3. It drives a controller through its oModel fields and methods such as
 * AddNew, ModifyByID, HavParentCode and AddNew_K3. It then reads the tables back through ClsCN or
 * ClsCNK3 with Rows. The expected row IDs 1, 2 and 3 rely on seeded and new rows getting ascending
 * HItemID or FItemID values in the order they are inserted.
 */
using System.Data;
using System.Linq;
using Pub_Class;
using SQLHelper;
using Xunit;

namespace DAL.Tests
{
    public class BasicDataTests
    {
        /// <summary>
        /// xUnit builds a new instance of the class for each test, so TestDb.Fresh runs before
        /// every test.
        /// </summary>
        public BasicDataTests()
        {
            TestDb.Fresh();
        }

        /// <summary>The rows of a query, each as its values joined by "|".</summary>
        private static string[] Rows(ClsSqlHelper oCn, string sSql)
        {
            // Each cell goes through ToString, so a DBNull cell shows as an empty field and a bit
            // shows as True or False. For example, a row of '01', DBNull and false becomes
            // "01||False".
            return oCn.RunProcReturn(sSql, "t").Tables[0].Rows.Cast<DataRow>()
                .Select(r => string.Join("|", r.ItemArray)).ToArray();
        }

        [Fact]
        public void A3WareHouseAddNewReplacesTheRowWithTheSameNumber()
        {
            // Row 1 holds the number W01, which the new row 3 reuses. The expected result has row
            // 1 gone, row 2 untouched and row 3 added. The barcode B'01 checks that a quote inside
            // a value reaches the table intact.
            TestDb.Local("insert into A3_WareHouse_Extend values (1,'W01','OLD')");
            TestDb.Local("insert into A3_WareHouse_Extend values (2,'W02','KEEP')");
            ClsA3_WareHouse_Ctl oCtl = new ClsA3_WareHouse_Ctl();
            oCtl.oModel.HItemID = 3;
            oCtl.oModel.HNumber = "W01";
            oCtl.oModel.HBarCode = "B'01";

            Assert.True(oCtl.AddNew());

            Assert.Equal(new[] { "2|W02|KEEP", "3|W01|B'01" }, Rows(new ClsCN(), "select * from A3_WareHouse_Extend order by HItemID"));
        }

        [Fact]
        public void A3WareHouseAddNewWhoseInsertFailsKeepsTheRowItWouldReplace()
        {
            TestDb.Local("insert into A3_WareHouse_Extend values (51,'A-1','OLD')");
            TestDb.Local("insert into A3_WareHouse_Extend values (52,'A-2','KEEP')");
            ClsA3_WareHouse_Ctl oCtl = new ClsA3_WareHouse_Ctl();
            // HItemID 52 already belongs to the KEEP row, so the insert is expected to throw. Both
            // rows must then be as seeded, including row 51, whose number A-1 the new row shares.
            oCtl.oModel.HItemID = 52;
            oCtl.oModel.HNumber = "A-1";

            Assert.ThrowsAny<System.Exception>(() => oCtl.AddNew());

            Assert.Equal(new[] { "51|A-1|OLD", "52|A-2|KEEP" }, Rows(new ClsCN(), "select * from A3_WareHouse_Extend order by HItemID"));
        }

        [Fact]
        public void SecNetAddNewAndModifyByIDKeepTheParentANonLeafAndRenameTheChildren()
        {
            // The parent starts as a leaf (HEndFlag 1). After AddNew of child 01.01 under
            // HParentID 1, the expected rows show the parent turned to False and the child as
            // True.
            TestDb.Local("insert into Gy_SecNet (HNumber,HName,HParentID,HLevel,HEndFlag,HStopflag) values ('01','North',0,1,1,0)");
            ClsGy_SecNet_Ctl oCtl = new ClsGy_SecNet_Ctl();
            oCtl.oModel.HNumber = "01.01";
            oCtl.oModel.HName = "Town";
            oCtl.oModel.HParentID = 1;
            oCtl.oModel.HLevel = 2;
            oCtl.oModel.HEndFlag = true;
            oCtl.oModel.HOfficeID = 7;

            Assert.True(oCtl.AddNew());
            Assert.Equal(new[] { "1|01|False", "2|01.01|True" }, Rows(new ClsCN(), "select HItemID, HNumber, HEndFlag from Gy_SecNet order by HItemID"));

            // A grandchild goes under row 2, and the parent is set back to a leaf, so ModifyByID
            // has to make it a non-leaf again.
            TestDb.Local("insert into Gy_SecNet (HNumber,HName,HParentID,HLevel,HEndFlag,HStopflag) values ('01.01.01','Street',2,3,1,0)");
            TestDb.Local("update Gy_SecNet set HEndFlag=1 where HItemID=1");
            oCtl.HOldNumber = "01.01";
            oCtl.oModel.HNumber = "01.05";
            oCtl.oModel.HName = "City";
            oCtl.oModel.HEndFlag = false;

            // Renaming 01.01 to 01.05 is expected to rewrite the grandchild's prefix to 01.05.01
            // while it keeps the name Street and its leaf flag. Row 2 keeps HOfficeID 7, which was
            // set in the model before AddNew and is still there. The isnull call shows the other
            // rows' missing office as 0.
            Assert.True(oCtl.ModifyByID(2));
            Assert.Equal(new[] { "01|North|False|0", "01.05|City|False|7", "01.05.01|Street|True|0" },
                Rows(new ClsCN(), "select HNumber, HName, HEndFlag, isnull(HOfficeID,0) from Gy_SecNet order by HItemID"));
        }

        [Fact]
        public void SingleBuyerModifyByIDRenamesOnlyCodesThatStartWithTheOldCodeAndADot()
        {
            // Each number goes into both tables, so HItemID 2 is 01.01 in each. Repeating the list
            // in Gy_SecNet checks that renaming a buyer leaves that table alone.
            foreach (string sNumber in new[] { "01", "01.01", "01.01.01", "01.01.01.01.01", "01.011", "02.01.01" })
            {
                TestDb.Local("insert into Gy_SingleBuyer (HNumber,HParentID,HLevel,HEndFlag,HStopflag) values ('" + sNumber + "',1,1,1,0)");
                TestDb.Local("insert into Gy_SecNet (HNumber,HParentID,HLevel,HEndFlag,HStopflag) values ('" + sNumber + "',1,1,1,0)");
            }
            ClsGy_SingleBuyer_Ctl oCtl = new ClsGy_SingleBuyer_Ctl();
            oCtl.HOldNumber = "01.01";
            oCtl.oModel.HNumber = "01.02";
            oCtl.oModel.HName = "Anna";
            oCtl.oModel.HParentID = 1;
            oCtl.oModel.HLevel = 2;
            oCtl.oModel.HAreaUserID = 5;
            oCtl.oModel.HRoomNo = "12";

            Assert.True(oCtl.ModifyByID(2));

            // Of the six codes, only 01.01.01 and 01.01.01.01.01 begin with 01.01 plus a dot, and
            // they become 01.02.01 and 01.02.01.01.01. The code 01.011 shares the prefix without a
            // dot, and 02.01.01 holds 01.01 only in the middle, so both stay. Row 1, the model's
            // HParentID, is expected to lose its leaf flag. Row 2, whose HEndFlag the test never
            // sets, is expected as False.
            Assert.Equal(new[] { "01|False", "01.02|False", "01.02.01|True", "01.02.01.01.01|True", "01.011|True", "02.01.01|True" },
                Rows(new ClsCN(), "select HNumber, HEndFlag from Gy_SingleBuyer order by HItemID"));
            Assert.Equal(new[] { "Anna|5|12" }, Rows(new ClsCN(), "select HName, HAreaUserID, HRoomNo from Gy_SingleBuyer where HItemID=2"));
            Assert.Equal(new[] { "01", "01.01", "01.01.01", "01.01.01.01.01", "01.011", "02.01.01" },
                Rows(new ClsCN(), "select HNumber from Gy_SecNet order by HItemID"));
        }

        [Fact]
        public void SingleBuyerAddNewInsertsTheBuyerUnderANonLeafParent()
        {
            TestDb.Local("insert into Gy_SingleBuyer (HNumber,HParentID,HLevel,HEndFlag,HStopflag) values ('01',0,1,1,0)");
            ClsGy_SingleBuyer_Ctl oCtl = new ClsGy_SingleBuyer_Ctl();
            oCtl.oModel.HNumber = "01.01";
            oCtl.oModel.HName = "O'Brien";
            oCtl.oModel.HParentID = 1;
            oCtl.oModel.HLevel = 2;
            oCtl.oModel.HEndFlag = true;
            oCtl.oModel.HEmpID = 4;
            oCtl.oModel.HAreaUserID = 5;
            oCtl.oModel.HAddress = "Main St 1";

            Assert.True(oCtl.AddNew());

            // The seeded parent has no HName, HEmpID, HAreaUserID or HAddress. Through the isnull
            // calls and the empty text of DBNull, its expected row reads 01||False|0|0|. The name
            // O'Brien checks a quote inside a value.
            Assert.Equal(new[] { "01||False|0|0|", "01.01|O'Brien|True|4|5|Main St 1" },
                Rows(new ClsCN(), "select HNumber, HName, HEndFlag, isnull(HEmpID,0), isnull(HAreaUserID,0), HAddress from Gy_SingleBuyer order by HItemID"));
        }

        [Fact]
        public void VirtualWarehouseAddNewModifyByIDAndUPDateSPFlag()
        {
            TestDb.Local("insert into Gy_VirtualWarehouse (HNumber,HParentID,HLevel,HEndFlag,HStopflag,HSPFlag) values ('01',0,1,1,0,0)");
            ClsGy_VirtualWarehouse_Ctl oCtl = new ClsGy_VirtualWarehouse_Ctl();
            oCtl.oModel.HNumber = "01.01";
            oCtl.oModel.HName = "Shelf";
            oCtl.oModel.HParentID = 1;
            oCtl.oModel.HLevel = 2;
            oCtl.oModel.HEndFlag = true;
            oCtl.oModel.HVirtualSPGroupID = 3;

            Assert.True(oCtl.AddNew());
            // The new row's HSPFlag is expected as False because the model's HSPFlag is not set
            // yet at this point.
            Assert.Equal(new[] { "01|False|False", "01.01|True|False" }, Rows(new ClsCN(), "select HNumber, HEndFlag, HSPFlag from Gy_VirtualWarehouse order by HItemID"));

            TestDb.Local("insert into Gy_VirtualWarehouse (HNumber,HParentID,HLevel,HEndFlag,HStopflag,HSPFlag) values ('01.01.01',2,3,1,0,0)");
            oCtl.HOldNumber = "01.01";
            oCtl.oModel.HNumber = "01.09";
            oCtl.oModel.HPhone = "555";
            oCtl.oModel.HSPFlag = true;
            Assert.True(oCtl.ModifyByID(2));
            // The number 3 is the HItemID of 01.01.01, the third row. After this call and
            // ModifyByID(2) with HSPFlag true, rows 2 and 3 are expected with HSPFlag True and
            // root row 1 with False. The rename carries the child to 01.09.01.
            Assert.True(oCtl.UPDateSPFlag(3));

            Assert.Equal(new[] { "01|False", "01.09|True", "01.09.01|True" }, Rows(new ClsCN(), "select HNumber, HSPFlag from Gy_VirtualWarehouse order by HItemID"));
            // HVirtualSPGroupID 3 is still the value set before AddNew, and HPhone 555 comes from
            // the modify.
            Assert.Equal(new[] { "555|3" }, Rows(new ClsCN(), "select HPhone, HVirtualSPGroupID from Gy_VirtualWarehouse where HItemID=2"));
        }

        [Fact]
        public void HavParentCodeFindsOnlyTheRecordsItsClassTakesAsParents()
        {
            TestDb.Local("insert into Gy_SecNet (HNumber,HEndFlag,HStopflag) values ('01',0,0)");
            TestDb.Local("insert into Gy_SecNet (HNumber,HEndFlag,HStopflag) values ('02',0,1)");
            TestDb.Local("insert into Gy_SingleBuyer (HNumber,HEndFlag,HStopflag) values ('01',1,0)");
            TestDb.Local("insert into Gy_VirtualWarehouse (HNumber,HEndFlag,HStopflag) values ('01',1,0)");
            TestDb.Local("insert into Gy_VirtualWarehouse (HNumber,HEndFlag,HStopflag) values ('02',0,1)");
            ClsGy_SecNet_Ctl oSecNet = new ClsGy_SecNet_Ctl();
            ClsGy_SingleBuyer_Ctl oBuyer = new ClsGy_SingleBuyer_Ctl();
            ClsGy_VirtualWarehouse_Ctl oWarehouse = new ClsGy_VirtualWarehouse_Ctl();

            // For Gy_SecNet, 01 is an active non-leaf, so it is found and its HItemID 1 goes into
            // oModel. Passing 1, that row's own HItemID, as the second argument gives false. 02 is
            // stopped and 03 does not exist, so both give false.
            Assert.True(oSecNet.HavParentCode("01", 0));
            Assert.Equal(1, oSecNet.oModel.HItemID);
            Assert.False(oSecNet.HavParentCode("01", 1));
            Assert.False(oSecNet.HavParentCode("02", 0));
            Assert.False(oSecNet.HavParentCode("03", 0));
            // Gy_SingleBuyer's 01 is a leaf but is still found, so this class is expected to
            // accept leaf records as parents. Again, passing 1 gives false.
            Assert.True(oBuyer.HavParentCode("01", 0));
            Assert.Equal(1, oBuyer.oModel.HItemID);
            Assert.False(oBuyer.HavParentCode("01", 1));
            // Gy_VirtualWarehouse turns the cases round: the active leaf 01 is rejected, while the
            // stopped non-leaf 02 is found as HItemID 2.
            Assert.False(oWarehouse.HavParentCode("01", 0));
            Assert.True(oWarehouse.HavParentCode("02", 0));
            Assert.Equal(2, oWarehouse.oModel.HItemID);
        }

        [Fact]
        public void K3SourceAddNewReplacesTheLocalRowWithTheSameID()
        {
            TestDb.Local("insert into K3_Source values (5,'S01','Old','OLD')");
            TestDb.Local("insert into K3_Source values (6,'S02','Other','KEEP')");
            ClsK3_Source_Ctl oCtl = new ClsK3_Source_Ctl();
            oCtl.oModel.HItemID = 5;
            oCtl.oModel.HNumber = "S01";
            oCtl.oModel.HName = "Press";
            oCtl.oModel.HBarCode = "NEW";

            // AddNew with HItemID 5 is expected to overwrite seeded row 5 with the model's values
            // and leave row 6 alone.
            Assert.True(oCtl.AddNew());

            Assert.Equal(new[] { "5|S01|Press|NEW", "6|S02|Other|KEEP" }, Rows(new ClsCN(), "select * from K3_Source order by HItemID"));
        }

        [Fact]
        public void K3SourceAddNewK3CreatesItemsUnderTheParentItFinds()
        {
            // The seeded item has FItemClassID 5 and number 01, and it gets FItemID 1. The
            // AddNew_K3 calls below are expected to create items of class 1.
            TestDb.K3("insert into t_Item (FItemClassID,FNumber,FParentID,FLevel,FDetail,FDeleted) values (5,'01',0,1,1,0)");
            ClsK3_Source_Ctl oCtl = new ClsK3_Source_Ctl();
            oCtl.oModel.HLevel = 1;
            oCtl.oModel.HShortNumber = "01";
            oCtl.oModel.HName = "Lines";
            oCtl.oModel.HNumber = "01";
            Assert.True(oCtl.AddNew_K3());

            long lParentID = 0;
            // HavParentCode finds 01 as FItemID 2, the class-1 item just created, not the class-5
            // item 1 that has the same number.
            Assert.True(oCtl.HavParentCode("01", ref lParentID));
            Assert.Equal(2, lParentID);
            oCtl.oModel.HLevel = 2;
            oCtl.oModel.HParentID = lParentID;
            oCtl.oModel.HShortNumber = "001";
            oCtl.oModel.HName = "Line 1";
            oCtl.oModel.HNumber = "01.001";
            Assert.True(oCtl.AddNew_K3());
            oCtl.oModel.HName = "Line one";
            // A second AddNew_K3 with the same number 01.001 is expected to update the FName of
            // row 3 instead of adding a row, so three rows remain.
            Assert.True(oCtl.AddNew_K3());

            Assert.Equal(new[] { "1|5|01||0|1|True", "2|1|01|Lines|0|1|False", "3|1|01.001|Line one|2|2|True" },
                Rows(new ClsCNK3(), "select FItemID, FItemClassID, FNumber, FName, FParentID, FLevel, FDetail from t_Item order by FItemID"));
            // The value is set to 9 first, so the assert after it shows that a failed lookup
            // leaves the ref argument unchanged.
            lParentID = 9;
            Assert.False(oCtl.HavParentCode("02", ref lParentID));
            Assert.Equal(9, lParentID);
        }

        [Fact]
        public void K3WarehouseAddNewReplacesTheLocalRowWithTheSameID()
        {
            TestDb.Local("insert into K3_Warehouse_Extend values (5,'W01','H0','OLD',1)");
            ClsK3_Warehouse_Ctl oCtl = new ClsK3_Warehouse_Ctl();
            oCtl.oModel.HItemID = 5;
            oCtl.oModel.HNumber = "W01";
            oCtl.oModel.HhgNumber = "H1";
            oCtl.oModel.HBarCode = "NEW";
            oCtl.oModel.HProcID = 2;

            // The single seeded row 5 is expected to be overwritten with every field from the
            // model: hg number H1, barcode NEW and HProcID 2.
            Assert.True(oCtl.AddNew());

            Assert.Equal(new[] { "5|W01|H1|NEW|2" }, Rows(new ClsCN(), "select * from K3_Warehouse_Extend"));
        }

        [Fact]
        public void K3WarehouseAddNewK3CreatesTheItemAndStockUnderTheParentItFinds()
        {
            TestDb.K3("insert into t_Item (FItemClassID,FNumber,FParentID,FLevel,FDetail,FDeleted) values (1,'01',0,1,1,0)");
            TestDb.K3("insert into t_Item (FItemClassID,FNumber,FParentID,FLevel,FDetail,FDeleted) values (5,'01',0,1,1,0)");
            ClsK3_Warehouse_Ctl oCtl = new ClsK3_Warehouse_Ctl();
            long lParentID = 0;
            // Here HavParentCode returns the class-5 item 01 (FItemID 2), not the class-1 item 1.
            // This is the reverse of the K3 source case.
            Assert.True(oCtl.HavParentCode("01", ref lParentID));
            Assert.Equal(2, lParentID);
            oCtl.oModel.HLevel = 2;
            oCtl.oModel.HEmpID = 8;
            oCtl.oModel.HAddress = "Dock";
            oCtl.oModel.HPhone = "555";
            oCtl.oModel.HName = "Cold store";
            oCtl.oModel.HNumber = "01.01";
            oCtl.oModel.HParentID = lParentID;
            oCtl.oModel.HEndFlag = true;
            oCtl.oModel.HShortNumber = "01";
            oCtl.oModel.HSPGroupID = 4;
            oCtl.oModel.HUnderStock = 1;

            Assert.True(oCtl.AddNew_K3());
            oCtl.oModel.HPhone = "556";
            // Calling AddNew_K3 twice with the same number is expected to leave one item 3 and one
            // t_Stock row, holding the second call's phone 556. Parent item 2 is expected with
            // FDetail False.
            Assert.True(oCtl.AddNew_K3());

            Assert.Equal(new[] { "1|1|01|True", "2|5|01|False", "3|5|01.01|True" },
                Rows(new ClsCNK3(), "select FItemID, FItemClassID, FNumber, FDetail from t_Item order by FItemID"));
            Assert.Equal(new[] { "3|01.01|Cold store|8|Dock|556|4|True" }, Rows(new ClsCNK3(), "select * from t_Stock"));
            Assert.False(oCtl.HavParentCode("02", ref lParentID));
        }
    }
}
