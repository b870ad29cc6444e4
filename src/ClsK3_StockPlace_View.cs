/*
 * Looks up stock places in the h_v_K3_StockPlace view by internal ID or by number and loads the
 * first matching row into omodel. It also shows a picker dialog that lists the stock places of one
 * warehouse. The constructor sets the SQL strings the base view class uses for its name list,
 * relation list and drop-down search; the name list and the drop-down filter keep only rows with
 * HStopflag=0. GetInfoByID, GetInfoByNumber and GetInfoByNumber_TB each run one query and pass a
 * non-empty result to GetInfo. RefreshViewByWH instead fills the base oModel from the grid row the
 * user picks.
 */
using System;
using System.Windows;
using System.Data;

using SQLHelper;
using DBUtility;
using Pub_Class;
using Pub_Control;
using Model;

namespace DAL
{
    public class ClsK3_StockPlace_View : DBUtility.ClsGy_Base_View
    {
        /// <summary>
        /// GetInfo replaces this with a new instance on each successful lookup. A lookup that finds
        /// no row returns false and leaves the previous value here, so read it only after a true
        /// result.
        /// </summary>
        public ClsK3_StockPlace_Model omodel = new ClsK3_StockPlace_Model();
        public ClsK3_StockPlace_View()
            : base()
        {
            MvarReportTitle = "仓位设置";
            MvarItemKey = "h_v_K3_StockPlace";

            SQLNameByRelation = "Select HItemID,HNumber 仓位代码,HName 仓位 from h_v_K3_StockPlaceByMater  ";

            SQLName = "Select HItemID,HNumber 仓位代码,HName 仓位 from h_v_K3_StockPlace where HStopflag=0 Order by HNumber ";
            SQLList = "Select * from " + MvarItemKey + " ";
            // The drop-down query is kept as three strings: this select caps results at 30 rows,
            // and the filter and ordering are held separately in SQLWhereForDown and
            // SQLOrderForDown.
            SQLNameForDown = " Select top 30 HItemID,HNumber 仓位代码,HName 仓位 from h_v_K3_StockPlace ";
            SQLOrderForDown = "  Order by HNumber ";
            SQLWhereForDown = "  where HStopflag=0  ";

        }
        /// <summary>
        /// Used by the three lookup methods; RefreshViewByWH queries through its own ClsSqlHelper
        /// instead.
        /// </summary>
        ClsCN oCn = new ClsCN();
        /// <summary>
        /// Only calls GC.SuppressFinalize; nothing held by the class, such as oCn, is closed here.
        /// </summary>
        public void Dispose()
        {
            System.GC.SuppressFinalize(this);
        }

        public override bool GetInfoByID(long sItemID)
        {
            try
            {
                // sItemID is a long, so it is concatenated straight into the quoted literal: 15
                // gives "Where HItemID='15'".
                DataSet DS = oCn.RunProcReturn(@"Select * from " + MvarItemKey + " Where HItemID='" + sItemID + "'", MvarItemKey, ref ClsPub.sExeReturnInfo);
                if (DS.Tables[0].Rows.Count == 0)
                    return false;
                else
                    return this.GetInfo(DS);
            }
            catch (Exception er)
            {
                throw er;
            }
        }

        public override bool GetInfoByNumber(string sNumber)
        {
            try
            {
                // A null number is treated as empty, and single quotes are doubled so the value
                // stays inside the literal: "A'1" becomes 'A''1'.
                DataSet DS = oCn.RunProcReturn(@"Select * from " + MvarItemKey + " Where HNumber='" + (sNumber ?? "").Replace("'", "''") + "'", MvarItemKey, ref ClsPub.sExeReturnInfo);
                if (DS.Tables[0].Rows.Count == 0)
                    return false;
                else
                    return this.GetInfo(DS);
            }
            catch (Exception er)
            {
                throw er;
            }
        }

        public bool GetInfoByNumber_TB(string sNumber)
        {
            try
            {
                // Same lookup as GetInfoByNumber, further limited to HSPGroupID=71, so a number
                // that exists only under another group returns false.
                DataSet DS = oCn.RunProcReturn(@"Select * from " + MvarItemKey + " Where HNumber='" + (sNumber ?? "").Replace("'", "''") + "' and HSPGroupID=71 ", MvarItemKey, ref ClsPub.sExeReturnInfo);
                if (DS.Tables[0].Rows.Count == 0)
                    return false;
                else
                    return this.GetInfo(DS);
            }
            catch (Exception er)
            {
                throw er;
            }
        }

        /// <summary>
        /// Reads only row 0 of the first table, so Ds must hold at least one row; the callers check
        /// this first. Returns true whenever no exception is thrown.
        /// </summary>
        public override bool GetInfo(DataSet Ds)
        {
            try
            {
                omodel = new ClsK3_StockPlace_Model();
                omodel.HItemID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HItemID"]);
                omodel.HNumber = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HNumber"]);
                omodel.HName = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["HName"]);
                omodel.HStopflag = ClsPub.isBool(Ds.Tables[0].Rows[0]["HStopflag"]);
                omodel.HSPGroupID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HSPGroupID"]);

                return true;
            }
            catch (Exception er)
            {
                throw er;
            }
        }
        //按仓库刷新视图
        public virtual bool RefreshViewByWH(long sWHID)
        {
            try
            {
                frmHlpInfo oView = new frmHlpInfo();
                // The selected column order (item ID, code, name) must match ColItemID, ColNumber
                // and ColName (0, 1, 2), which are read after the dialog closes. A warehouse ID of
                // 3 yields "HWhID=3".
                string sSql = "Select HitemID,HNumber 仓位代码,HName 仓位 from h_v_K3_StockPlaceByWH where  HWhID=" + sWHID.ToString() + "  Order by HNumber ";
                oView.sTitle = MvarReportTitle;
                oView.sBill = MvarItemKey;
                // Pre-fills the dialog's find box with the base class's WherePart.
                oView.txtFindInfo.Text = WherePart;
                DataSet oDs;
                ClsSqlHelper sqlh = new ClsSqlHelper();
                oDs = sqlh.RunProcReturn(sSql, MvarItemKey);
                // No rows means the dialog is never shown.
                if (oDs == null || oDs.Tables[0].Rows.Count == 0)
                {
                    oView.Dispose();
                    return false;
                }
                oView.grdShow.DataSource = oDs.Tables[0].DefaultView;
                oDs.Dispose();
                oDs = null;
                oView.grdShow.SuspendLayout();
                // Hides the item ID column so the user sees only code and name; its value can
                // still be read through Cells[ColItemID].
                oView.grdShow.Columns[0].Visible = false;
                // Blocks until the dialog closes; OKTag is read afterwards.
                oView.ShowDialog();

                const Int32 ColItemID = 0;
                const Int32 ColNumber = 1;
                const Int32 ColName = 2;
                // Only OkShow counts as a choice. Any other tag disposes the dialog and returns
                // false without touching oModel.
                if (oView.OKTag == ClsPub.Enum_OKTag.OkShow)
                {
                    oModel = new ClsGy_Base_Model();
                    // Reads the grid's current row by column index, so changing the select list
                    // above shifts these values.
                    oModel.HItemID = ClsPub.isLong(oView.grdShow.Rows[oView.grdShow.CurrentRow.Index].Cells[ColItemID].Value);
                    oModel.HNumber = ClsPub.isStrNull(oView.grdShow.Rows[oView.grdShow.CurrentRow.Index].Cells[ColNumber].Value);
                    oModel.HName = ClsPub.isStrNull(oView.grdShow.Rows[oView.grdShow.CurrentRow.Index].Cells[ColName].Value);
                }
                else
                {
                    oView.Dispose();
                    return false;
                }
                oView.Dispose();
                oView = null;
                return true;
            }
            catch (Exception er)
            {
                throw er;
            }
        }
    }
}
