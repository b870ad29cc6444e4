/*
 * Checks the lookup views over several code tables. Each test puts rows in with TestDb, builds a
 * view, calls GetInfoByID, GetInfoByNumber or a variant, and reads the loaded values from the
 * view's omodel or omodel_View. Later calls on the same view replace what earlier ones loaded, so
 * one test can check both lookups in turn. A lookup that finds nothing returns false and leaves
 * the last loaded model in place.
 */
using Xunit;

namespace DAL.Tests
{
    public class LookupTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so TestDb.Fresh runs before every test and no
        /// rows carry over; the asserted IDs depend on this.
        /// </summary>
        public LookupTests()
        {
            TestDb.Fresh();
        }

        /// <summary>
        /// Puts a parent (ID 1, code 01) and a stopped leaf child (ID 2, code 01.001) into a coded
        /// tree table; the child carries the table's own extra column.
        /// </summary>
        private static void Tree(string sTable, string sExtraColumn, string sExtraValue)
        {
            // HItemID is not among these columns and is left to the table, so on fresh tables the
            // parent gets 1 and the child 2, as the tests assert.
            string sColumns = "HNumber,HName,HShortNumber,HParentID,HLevel,HEndFlag,HStopflag,HRemark,HHelpCode";
            // Parent row: HParentID 0, level 1, both flags 0, empty remark and help code P.
            TestDb.Local("insert into " + sTable + " (" + sColumns + ") values ('01','Parent','01',0,1,0,0,'','P')");
            // The extra column and value are added only when sExtraColumn is non-empty, and an
            // empty column name drops the value too. sExtraValue goes into the SQL exactly as
            // given, so text must arrive already quoted, as "'North Road 5'", while numbers such
            // as 7 go in bare.
            TestDb.Local("insert into " + sTable + " (" + sColumns + (sExtraColumn == "" ? "" : "," + sExtraColumn)
                + ") values ('01.001','Child','001',1,2,1,1,'note','C'" + (sExtraColumn == "" ? "" : "," + sExtraValue) + ")");
        }

        [Fact]
        public void AppealLoadsByIdAndByNumber()
        {
            Tree("Gy_Appeal", "", "");
            ClsGy_Appeal_View oView = new ClsGy_Appeal_View();

            // The number lookup matches the full code 01.001 and fills every common tree field
            // from the child row: both flags stored as 1 read back as true.
            Assert.True(oView.GetInfoByNumber("01.001"));
            Assert.Equal(2, oView.omodel.HItemID);
            Assert.Equal("Child", oView.omodel.HName);
            Assert.Equal(1, oView.omodel.HParentID);
            Assert.Equal(2, oView.omodel.HLevel);
            Assert.True(oView.omodel.HEndFlag);
            Assert.True(oView.omodel.HStopflag);
            Assert.Equal("note", oView.omodel.HRemark);
            // Reloading by ID 1 overwrites the same view with the parent, whose stored 0 for
            // HEndFlag reads as false.
            Assert.True(oView.GetInfoByID(1));
            Assert.Equal("01", oView.omodel.HNumber);
            Assert.False(oView.omodel.HEndFlag);
        }

        [Fact]
        public void AreaUserLoadsItsAddress()
        {
            Tree("Gy_AreaUser", "HAddress", "'North Road 5'");
            ClsGy_AreaUser_View oView = new ClsGy_AreaUser_View();

            Assert.True(oView.GetInfoByID(2));
            Assert.Equal("North Road 5", oView.omodel.HAddress);
            // Looking up 01 returns the parent, ID 1, even though the child's code begins with the
            // same text.
            Assert.True(oView.GetInfoByNumber("01"));
            Assert.Equal(1, oView.omodel.HItemID);
        }

        [Fact]
        public void CusLevelLoadsByIdAndByNumber()
        {
            Tree("Gy_CusLevel", "", "");
            ClsGy_CusLevel_View oView = new ClsGy_CusLevel_View();

            Assert.True(oView.GetInfoByID(2));
            // HShortNumber holds only the last part of the code, 001, not the full 01.001.
            Assert.Equal("001", oView.omodel.HShortNumber);
            Assert.True(oView.GetInfoByNumber("01"));
            Assert.Equal("P", oView.omodel.HHelpCode);
        }

        [Fact]
        public void DutyLoadsItsUserGroup()
        {
            Tree("Gy_Duty", "HUserGroupID", "7");
            ClsGy_Duty_View oView = new ClsGy_Duty_View();

            Assert.True(oView.GetInfoByNumber("01.001"));
            // The bare 7 reads back as the integer HUserGroupID.
            Assert.Equal(7, oView.omodel.HUserGroupID);
            Assert.True(oView.GetInfoByID(1));
            Assert.Equal("Parent", oView.omodel.HName);
        }

        [Fact]
        public void SecCenterLoadsItsOffice()
        {
            Tree("Gy_SecCenter", "HOfficeID", "9");
            ClsGy_SecCenter_View oView = new ClsGy_SecCenter_View();

            Assert.True(oView.GetInfoByID(2));
            // The bare 9 passed by Tree comes back as HOfficeID.
            Assert.Equal(9, oView.omodel.HOfficeID);
            Assert.True(oView.GetInfoByNumber("01"));
            Assert.Equal(1, oView.omodel.HItemID);
        }

        [Fact]
        public void WorkItemLoadsItsEnglishName()
        {
            Tree("Gy_WorkItem", "HEnglishName", "'Cleaning'");
            ClsGy_WorkItem_View oView = new ClsGy_WorkItem_View();

            Assert.True(oView.GetInfoByNumber("01.001"));
            Assert.Equal("Cleaning", oView.omodel.HEnglishName);
            Assert.True(oView.GetInfoByID(1));
            Assert.Equal("01", oView.omodel.HNumber);
        }

        [Fact]
        public void A3MaterialLoadsACodeWithAQuote()
        {
            // The code is written M''01 in the SQL, but the lookup gets the raw M'01, so this test
            // fails if a quote in the number breaks the query.
            TestDb.Local("insert into A3_Material values (5,'M''01','Bolt','M8','690001',0,'steel')");
            ClsA3_Material_View oView = new ClsA3_Material_View();

            Assert.True(oView.GetInfoByNumber("M'01"));
            Assert.Equal(5, oView.omodel.HItemID);
            Assert.Equal("690001", oView.omodel.HBarCode);
            Assert.Equal("M8", oView.omodel.HModel);
            Assert.True(oView.GetInfoByID(5));
            Assert.Equal("steel", oView.omodel.HRemark);
        }

        [Fact]
        public void A3SupplierLoadsByIdAndByNumber()
        {
            // The fifth value, 1, reads back as HStopflag true, and the fourth, 880001, as
            // HBarCode.
            TestDb.Local("insert into A3_Supplier values (3,'S01','Acme','880001',1,'')");
            ClsA3_Supplier_View oView = new ClsA3_Supplier_View();

            Assert.True(oView.GetInfoByID(3));
            Assert.Equal("Acme", oView.omodel.HName);
            Assert.True(oView.omodel.HStopflag);
            Assert.True(oView.GetInfoByNumber("S01"));
            Assert.Equal("880001", oView.omodel.HBarCode);
        }

        [Fact]
        public void CustomerFileLoadsTheNameById()
        {
            // The view loads by HInterID, 4. The model's HName is filled from the last value, not
            // from the name-like third or fourth values.
            TestDb.Local("insert into Crm_CustomerFileMain values (4,11,'Acme Ltd','Acme','Retail','Zhang San')");
            ClsCrm_CustomerFile_View oView = new ClsCrm_CustomerFile_View();

            Assert.True(oView.GetInfoByID(4));
            Assert.Equal(4, oView.omodel.HInterID);
            Assert.Equal("Zhang San", oView.omodel.HName);
        }

        [Fact]
        public void IFStockPlaceLoadsByIdAndByNumber()
        {
            TestDb.Local("insert into IF_StockPlace values (6,'A-01','Shelf A1',0)");
            ClsIF_StockPlace_View oView = new ClsIF_StockPlace_View();

            Assert.True(oView.GetInfoByNumber("A-01"));
            Assert.Equal(6, oView.omodel.HItemID);
            Assert.True(oView.GetInfoByID(6));
            Assert.Equal("Shelf A1", oView.omodel.HName);
        }

        [Fact]
        public void K3MaterialLoadsUnitDecimalsAndPrices()
        {
            // Values go in by position: the 2 in seventh place becomes HUnitID, the 4 in sixteenth
            // HPriceDecimal, the 2.5 in nineteenth HColorMidPackPrice and the final 0.25
            // HPlasticCardPrice.
            TestDb.Local("insert into K3_Material values (15,'1.01','Cap','30mm','PCS','Piece',2,'D-1',0,1,'r','HG1','690015',1,"
                + "2,4,3,1.5,2.5,0,0,0,0,0,0.25)");
            ClsK3_Material_View oView = new ClsK3_Material_View();

            Assert.True(oView.GetInfoByID(15));
            Assert.Equal("1.01", oView.omodel.HNumber);
            Assert.Equal(2, oView.omodel.HUnitID);
            Assert.Equal(4, oView.omodel.HPriceDecimal);
            Assert.True(oView.omodel.HPhaseFlag);
            // 2.5 and 0.25 are exact in binary floating point, so Assert.Equal on floats needs no
            // tolerance here.
            Assert.Equal(2.5f, oView.omodel.HColorMidPackPrice);
            Assert.Equal(0.25f, oView.omodel.HPlasticCardPrice);
            Assert.True(oView.GetInfoByNumber("1.01"));
            Assert.Equal("HG1", oView.omodel.HhgNumber);
        }

        [Fact]
        public void K3StockPlaceMatchesTheGroup71CodeOnlyInThatGroup()
        {
            // The fifth value is HSPGroupID: row 7 is in group 71 and row 8 in group 70.
            TestDb.Local("insert into K3_StockPlace values (7,'B-01','Bin 1',0,71,1)");
            TestDb.Local("insert into K3_StockPlace values (8,'B-02','Bin 2',0,70,1)");
            ClsK3_StockPlace_View oView = new ClsK3_StockPlace_View();

            Assert.True(oView.GetInfoByID(8));
            Assert.Equal(70, oView.omodel.HSPGroupID);
            // The plain number lookup finds B-01 whatever its group.
            Assert.True(oView.GetInfoByNumber("B-01"));
            Assert.Equal(7, oView.omodel.HItemID);
            Assert.True(oView.GetInfoByNumber_TB("B-01"));
            Assert.Equal("Bin 1", oView.omodel.HName);
            // GetInfoByNumber_TB finds B-01 in group 71 but not B-02 in group 70, and the miss
            // leaves the B-01 model in place.
            Assert.False(oView.GetInfoByNumber_TB("B-02"));
            Assert.Equal(7, oView.omodel.HItemID);
        }

        [Fact]
        public void BarCodeLoadsFromTheTableAndWithNamesFromTheView()
        {
            // These rows supply the names that the view reports. Material 15, with unit name
            // Piece, supplier 3 and group 4 match HMaterID, HSupID and HGroupID on the barcode
            // row.
            TestDb.Local("insert into K3_Material (HItemID,HNumber,HName,HModel,HUnitID,HUnitName) values (15,'1.01','Cap','30mm',2,'Piece')");
            TestDb.Local("insert into A3_Supplier (HItemID,HNumber,HName) values (3,'S01','Acme')");
            TestDb.Local("insert into Gy_Group values (4,'Line 1')");
            // HItemID is left to the table, so this first barcode row gets 1. HNumber B1 is
            // deliberately different from HBarCode BC0001.
            TestDb.Local("insert into Gy_BarCodeBill (HNumber,HName,HStopflag,HBarCode,HBarCodeType,HBatchNo,HMaterID,HUnitID,HQty,HSupID,HGroupID,"
                + "HRemark,HSourceBillNo,HSourceBillType,HSourceInterID,HSourceEntryID) values ('B1','Box 1',0,'BC0001','Box','L9',15,2,12.5,3,4,"
                + "'','PO001','71',30,2)");
            ClsGy_BarCodeBill_View oView = new ClsGy_BarCodeBill_View();

            // The match is on the HBarCode value BC0001, not on HNumber B1.
            Assert.True(oView.GetInfoByNumber("BC0001"));
            Assert.Equal(1, oView.omodel.HItemID);
            Assert.Equal(12.5, oView.omodel.HQty);
            Assert.Equal(30, oView.omodel.HSourceInterID);
            Assert.True(oView.GetInfoByID(1));
            Assert.Equal("L9", oView.omodel.HBatchNo);
            // GetInfoByNumber_View fills the separate omodel_View, which holds the names of the
            // linked material, unit, supplier and group along with the bill's own fields such as
            // HSourceEntryID.
            Assert.True(oView.GetInfoByNumber_View("BC0001"));
            Assert.Equal("Cap", oView.omodel_View.HMaterName);
            Assert.Equal("Piece", oView.omodel_View.HUnitName);
            Assert.Equal("Acme", oView.omodel_View.HSupName);
            Assert.Equal("Line 1", oView.omodel_View.HGroupName);
            Assert.Equal(2, oView.omodel_View.HSourceEntryID);
        }

        [Fact]
        public void NotFoundReturnsFalseAndKeepsTheModel()
        {
            Tree("Gy_Duty", "HUserGroupID", "7");
            ClsGy_Duty_View oView = new ClsGy_Duty_View();
            Assert.True(oView.GetInfoByID(2));
            Model.ClsGy_Duty_Model oBefore = oView.omodel;

            // Neither an unknown ID nor an unknown code throws; both return false.
            Assert.False(oView.GetInfoByID(99));
            Assert.False(oView.GetInfoByNumber("02"));
            // The view keeps the same model instance and its fields, so after a miss it still
            // holds the last row found, 01.001.
            Assert.Same(oBefore, oView.omodel);
            Assert.Equal("01.001", oView.omodel.HNumber);
        }
    }
}
