/*
 * Drives the lookup views' modal pick dialog against a test database and answers it automatically.
 * Each test seeds rows, arms Answer, then calls the view method, which opens the dialog. A Windows
 * Forms timer ticks inside that dialog's loop, records the grid into sShown and bIDShown, selects
 * rows and clicks OK or Cancel. Errors in the tick are kept in oError for Check to rethrow after
 * the call. The order is always Answer, then the view call, then Check, then the asserts.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Pub_Control;
using Xunit;

namespace DAL.Tests
{
    /// <summary>
    /// Runs the lookup dialog jobs; a timer started before each job answers the dialog: it notes
    /// the codes shown (cell 1) and whether the ID column shows, selects the given rows and confirms, or cancels.
    /// </summary>
    public class LookupDialogTests
    {
        private string[] sShown;
        private bool bIDShown;
        private Exception oError;

        public LookupDialogTests()
        {
            // xUnit creates a new instance for each test, so every test gets a freshly rebuilt
            // database and never sees another test's rows.
            TestDb.Fresh();
        }

        private void Answer(bool bOK, params int[] iRows)
        {
            sShown = null;
            oError = null;
            Timer oTimer = new Timer();
            oTimer.Interval = 50;
            oTimer.Tick += delegate
            {
                frmHlpInfo oForm = Application.OpenForms.OfType<frmHlpInfo>().FirstOrDefault();
                if (oForm == null || !oForm.Visible)
                {
                    return;
                }
                // Ticks every 50 ms until a visible frmHlpInfo appears, then stops at the first
                // hit. Each Answer therefore handles exactly one dialog.
                oTimer.Dispose();
                try
                {
                    DataGridView oGrid = oForm.grdShow;
                    bIDShown = oGrid.Columns[0].Visible;
                    // The rows are read in display order, so the assertions also check how the
                    // view sorts. A null cell value throws here and ends up in oError.
                    sShown = oGrid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[1].Value.ToString()).ToArray();
                    if (iRows.Length > 0)
                    {
                        oGrid.ClearSelection();
                        // The current cell is moved before the rows are selected, because moving
                        // it can reset the selection. It uses column 1 because column 0 may be
                        // hidden, and a hidden cell cannot become current. With rows 0 and 2, the
                        // current cell goes to row 2, then both rows are marked.
                        oGrid.CurrentCell = oGrid.Rows[iRows[iRows.Length - 1]].Cells[1];
                        foreach (int i in iRows)
                        {
                            oGrid.Rows[i].Selected = true;
                        }
                    }
                    (bOK ? oForm.AcceptButton : oForm.CancelButton).PerformClick();
                }
                catch (Exception ex)
                {
                    // The exception is caught so the failure does not escape inside the dialog's
                    // message loop; Check rethrows it on the test's own stack.
                    oError = ex;
                }
                // Closes the dialog if the click did not, for example after an exception, so the
                // view call returns and the test does not hang.
                if (oForm.Visible)
                {
                    oForm.Close();
                }
            };
            oTimer.Start();
        }

        private void Check()
        {
            if (oError != null)
            {
                throw oError;
            }
        }

        [Fact]
        public void BasePickerListsSQLNameRowsAndLoadsThePick()
        {
            TestDb.Local("insert into Gy_Appeal (HNumber,HName,HStopflag,HRemark) values ('01','Noise',0,'loud')");
            TestDb.Local("insert into Gy_Appeal (HNumber,HName,HStopflag,HRemark) values ('02','Dirt',1,'')");
            TestDb.Local("insert into Gy_Appeal (HNumber,HName,HStopflag,HRemark) values ('03','Delay',0,'late')");
            ClsGy_Appeal_View oView = new ClsGy_Appeal_View();

            Answer(true, 1);
            Assert.True(oView.RefreshView());
            Check();

            // '02' is missing because its HStopflag is 1. Picking row 1 therefore takes '03', the
            // third row inserted, which the test expects to carry ID 3.
            Assert.Equal(new[] { "01", "03" }, sShown);
            Assert.Equal(3, oView.oModel.HItemID);
            Assert.Equal("Delay", oView.oModel.HName);
            Assert.Equal("late", oView.omodel.HRemark);
        }

        [Fact]
        public void BasePickerWithoutSQLNameListsTheWholeView()
        {
            TestDb.Local("insert into A3_Supplier values (3,'S01','Acme','',0,'')");
            TestDb.Local("insert into A3_Supplier values (4,'S02','Brown','',1,'')");
            ClsA3_Supplier_View oView = new ClsA3_Supplier_View();

            Answer(true, 1);
            Assert.True(oView.RefreshView());
            Check();

            Assert.Equal(new[] { "S01", "S02" }, sShown);
            Assert.Equal("S02", oView.oModel.HNumber);
            Assert.Equal("Brown", oView.omodel.HName);
        }

        [Fact]
        public void K3MaterialPickerNarrowsByTheFindTextAndFillsTheUnit()
        {
            TestDb.Local("insert into K3_Material (HItemID,HNumber,HName,HModel,HUnitNumber,HUnitName,HUnitID,HRemark,HQtyDecimal) values (15,'1.01','Cap','30mm','PCS','Piece',2,'fragile',3)");
            TestDb.Local("insert into K3_Material (HItemID,HNumber,HName,HModel,HUnitNumber,HUnitName,HUnitID) values (16,'1.02','Bottle','1L','PCS','Piece',2)");
            TestDb.Local("insert into K3_Material (HItemID,HNumber,HName,HModel,HUnitNumber,HUnitName,HUnitID) values (17,'1.03','Bottle cap','28mm','BOX','Box',3)");
            ClsK3_Material_View oView = new ClsK3_Material_View();
            Assert.True(oView.GetInfoByID(15));
            // The model already holds material 15 when the dialog opens. The last two assertions
            // use this to show that the pick replaces the model rather than merging into it.
            oView.WherePart = "cap";

            Answer(true, 1);
            Assert.True(oView.RefreshView());
            Check();

            // 'cap' matches both 'Cap' and 'Bottle cap' whatever the case, but not 'Bottle'. Row 1
            // is therefore 1.03, which is item 17.
            Assert.Equal(new[] { "1.01", "1.03" }, sShown);
            Assert.Equal(17, oView.omodel.HItemID);
            Assert.Equal("Bottle cap", oView.omodel.HName);
            Assert.Equal("28mm", oView.omodel.HModel);
            Assert.Equal("BOX", oView.omodel.HUnitNumber);
            Assert.Equal("Box", oView.omodel.HUnitName);
            Assert.Equal(3, oView.omodel.HUnitID);
            // Nothing of the material looked up before stays in the model.
            Assert.Null(oView.omodel.HRemark);
            Assert.Equal(0, oView.omodel.HQtyDecimal);
        }

        [Fact]
        public void K3MaterialMultiPickListsEverySelectedRow()
        {
            TestDb.Local("insert into K3_Material (HItemID,HNumber,HName,HUnitID) values (15,'1.01','Cap',2)");
            TestDb.Local("insert into K3_Material (HItemID,HNumber,HName,HUnitID) values (16,'1.02','Bottle',2)");
            TestDb.Local("insert into K3_Material (HItemID,HNumber,HName,HUnitID) values (17,'1.03','Label',3)");
            ClsK3_Material_View oView = new ClsK3_Material_View();

            Answer(true, 0, 2);
            Assert.True(oView.RefreshViewMul());
            Check();

            // Rows 0 and 2 select items 15 and 17. The values are sorted before comparing, since
            // the list order is not part of the check.
            Assert.Equal(new long[] { 15, 17 }, oView.omodelList.Select(m => m.HItemID).OrderBy(i => i).ToArray());
            Assert.Equal(new[] { "Cap", "Label" }, oView.omodelList.Select(m => m.HName).OrderBy(s => s).ToArray());
        }

        [Fact]
        public void StockPlacePickerByWarehouseListsItsLocationsIntoTheBaseModel()
        {
            TestDb.Local("insert into K3_StockPlace values (7,'B-02','Bin 2',0,70,1)");
            TestDb.Local("insert into K3_StockPlace values (8,'B-01','Bin 1',0,70,1)");
            TestDb.Local("insert into K3_StockPlace values (9,'C-01','Cage 1',0,70,2)");
            ClsK3_StockPlace_View oView = new ClsK3_StockPlace_View();

            Answer(true, 1);
            Assert.True(oView.RefreshViewByWH(1));
            Check();

            // Warehouse 1 holds B-02 (ID 7) and B-01 (ID 8). The list is ordered by number, so row
            // 1 is B-02 and yields ID 7, not the second row inserted.
            Assert.Equal(new[] { "B-01", "B-02" }, sShown);
            Assert.False(bIDShown);
            Assert.Equal(7, oView.oModel.HItemID);
            Assert.Equal("B-02", oView.oModel.HNumber);
            Assert.Equal("Bin 2", oView.oModel.HName);
            // No location belongs to warehouse 3, so this call must return false without showing a
            // dialog; no Answer is armed, so a dialog would block the test.
            Assert.False(oView.RefreshViewByWH(3));
        }

        [Fact]
        public void CancelReturnsFalseAndKeepsTheModels()
        {
            TestDb.Local("insert into K3_Material (HItemID,HNumber,HName,HUnitID) values (15,'1.01','Cap',2)");
            TestDb.Local("insert into K3_StockPlace values (7,'B-01','Bin 1',0,70,1)");
            ClsK3_Material_View oMaterial = new ClsK3_Material_View();
            Assert.True(oMaterial.GetInfoByID(15));
            ClsK3_StockPlace_View oPlace = new ClsK3_StockPlace_View();
            Model.ClsGy_Base_Model oPick = oPlace.oModel;

            // Each of the three calls opens its own dialog and so needs its own Answer. Row 0 is
            // selected before Cancel to show that a selection alone does not count as a pick.
            Answer(false, 0);
            Assert.False(oMaterial.RefreshView());
            Check();
            Answer(false, 0);
            Assert.False(oMaterial.RefreshViewMul());
            Check();
            Answer(false, 0);
            Assert.False(oPlace.RefreshViewByWH(1));
            Check();

            Assert.Equal("Cap", oMaterial.omodel.HName);
            Assert.Empty(oMaterial.omodelList);
            Assert.Same(oPick, oPlace.oModel);
        }
    }
}
