/*
 * Finds material records from the view h_v_K3_Material in two ways. GetInfoByID and
 * GetInfoByNumber query the view and load the first row's full set of columns into omodel through
 * GetInfo. RefreshView and RefreshViewMul instead open a modal lookup form and build models from
 * the chosen grid rows: one into omodel, or several into omodelList. A pick fills only id, number,
 * name, model and unit fields, so the price and flag fields that GetInfo reads stay at a new
 * model's defaults. The constructor's SQL strings set the list and drop-down queries the base view
 * uses.
 */
using System;
using System.Collections.Generic;
using System.Data;
using DBUtility;
using Model;
using Pub_Class;

namespace DAL
{
    public class ClsK3_Material_View : ClsGy_Base_View
    {
        #region "====变量====="
        /// <summary>
        /// Replaced by a fresh model on each GetInfo and each pick, so callers holding the old
        /// reference keep the previous values.
        /// </summary>
        public ClsK3_Material_Model omodel = new ClsK3_Material_Model();
        /// <summary>
        /// Filled only by RefreshViewMul, with one entry per selected grid row.
        /// </summary>
        public List<ClsK3_Material_Model> omodelList = new List<ClsK3_Material_Model>();
        /// <summary>
        /// Connection helper for GetInfoByID and GetInfoByNumber; the lookup forms do not use it.
        /// </summary>
        private SQLHelper.ClsCN oCn = new SQLHelper.ClsCN();
        #endregion

        #region"=====构造函数====="
        /// <summary>
        /// 构造函数
        /// </summary>
        public ClsK3_Material_View()
        {
            //窗口名称
            MvarReportTitle = "物料设置";

            //数据库中的物料名称
            MvarItemKey = "h_v_K3_Material";

            //视图Sql
            SQLName = "Select HItemID,Hnumber 物料代码,Hname 物料名称,HModel 规格型号,HPicNo 图号,HUnitNumber 单位代码,Hunitname 计量单位,HUnitID from h_v_K3_Material where hstopflag=0  Order by 物料代码 ";
            // Selects all columns of the view, with a trailing space so more clauses can be
            // appended.
            SQLList = "Select * from " + MvarItemKey + " ";

            //物料查看运单Sql
            SQLNameForDown = " Select top 30 HItemID,HNumber 物料代码,HName 物料名称,HModel 规格型号,HUnitNumber 单位代码,HUnitName  计量单位,HUnitID from h_v_K3_Material  ";
            // The drop-down query is stored in three parts. SQLNameForDown returns at most 30
            // rows, SQLWhereForDown keeps rows with HStopflag=0 and HEndFlag<>0, and this part
            // sorts them by HNumber.
            SQLOrderForDown = "  Order by HNumber ";
            SQLWhereForDown = "  where   HStopflag=0 and HEndFlag<>0  ";
        }
        #endregion

        #region"====方法===="
        /// <summary>
        /// 函数Dispose
        /// 描述：释放所有占用过的控件
        /// 输入:
        /// 返回:
        /// 备注:
        /// 时间：2009-3-7 14:14:25
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }

        private static string EscSql(string sValue)
        {
            // Escapes a number for its quoted literal: each ' is doubled and null becomes an empty
            // string.
            return sValue == null ? "" : sValue.Replace("'", "''");
        }

        /// <summary>
        /// 函数GetInfoByID
        /// 描述：通过主键获取该信息各字段的信息
        /// 输入:sItemID：主键
        /// 返回:True:成功
        ///      False:失败
        /// 备注:
        /// 时间：2009-3-7 14:14:11
        /// </summary>
        /// <param name="sItemID">主键</param>
        public override bool GetInfoByID(Int64 sItemID)
        {
            try
            {
                // The id goes between quotes as digits, e.g. HItemID='2048'.
                DataSet ds = oCn.RunProcReturn("Select * from " + MvarItemKey + " Where HItemID='" + sItemID + "'", MvarItemKey, ref ClsPub.sExeReturnInfo);
                // GetInfo needs a Rows[0], so an empty result stops here with false.
                if (ds.Tables[0].Rows.Count == 0)
                {
                    return false;
                }
                return GetInfo(ds);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 函数GetInfoByNumber
        /// 描述：通过编号获取该信息各字段的信息
        /// 输入:sNumber：编号
        /// 返回:True:成功
        ///      False:失败
        /// 备注:
        /// 时间：2010-1-25 15:25:15
        /// </summary>
        /// <param name="sNumber">编号</param>
        public override bool GetInfoByNumber(string sNumber)
        {
            try
            {
                // The number is escaped before being quoted, so a code containing ' still matches
                // its own row.
                DataSet ds = oCn.RunProcReturn("Select * from " + MvarItemKey + " Where HNumber='" + EscSql(sNumber) + "'", MvarItemKey, ref ClsPub.sExeReturnInfo);
                if (ds.Tables[0].Rows.Count == 0)
                {
                    return false;
                }
                return GetInfo(ds);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 函数GetInfo
        /// 描述：把ds中数据给到每个字段上
        /// 输入:ds:数据集
        /// 返回:True:成功
        ///      False:失败
        /// 备注:
        /// 时间：2009-3-7 18:00:10
        /// </summary>
        public override bool GetInfo(DataSet DS)
        {
            // Only the first row is read, into a new model. HItemID uses Convert.ToInt64 and
            // throws on DBNull, while text columns use ToString and Trim, which turn DBNull into
            // an empty string.
            try
            {
                /////*******清空*******/
                omodel = new ClsK3_Material_Model();

                /////*******基本信息*******/
                omodel.HItemID = Convert.ToInt64(DS.Tables[0].Rows[0]["HItemID"]);
                omodel.HNumber = DS.Tables[0].Rows[0]["HNumber"].ToString().Trim();
                omodel.HName = DS.Tables[0].Rows[0]["HName"].ToString().Trim();
                omodel.HModel = DS.Tables[0].Rows[0]["HModel"].ToString().Trim();
                omodel.HStopflag = ClsPub.isBool(DS.Tables[0].Rows[0]["HStopflag"]);
                //备注
                omodel.HRemark = DS.Tables[0].Rows[0]["HRemark"].ToString().Trim();
                omodel.HhgNumber = DS.Tables[0].Rows[0]["HhgNumber"].ToString().Trim();
                omodel.HBarCode = DS.Tables[0].Rows[0]["HBarCode"].ToString().Trim();
                omodel.HPhaseFlag = ClsPub.isBool(DS.Tables[0].Rows[0]["HPhaseFlag"]);
                omodel.HUnitID = ClsPub.isLong(DS.Tables[0].Rows[0]["HUnitID"]);
                omodel.HQtyDecimal = ClsPub.isLong(DS.Tables[0].Rows[0]["HQtyDecimal"]);
                omodel.HPriceDecimal = ClsPub.isLong(DS.Tables[0].Rows[0]["HPriceDecimal"]);
                omodel.HProcID = ClsPub.isLong(DS.Tables[0].Rows[0]["HProcID"]);
                // The pack and card prices are read as single-precision values through isSingle,
                // and the decimal-place counts above through isLong.
                omodel.HBigPackPrice = ClsPub.isSingle(DS.Tables[0].Rows[0]["HBigPackPrice"]);
                omodel.HColorMidPackPrice = ClsPub.isSingle(DS.Tables[0].Rows[0]["HColorMidPackPrice"]);
                omodel.HWhiteMidPackPrice = ClsPub.isSingle(DS.Tables[0].Rows[0]["HWhiteMidPackPrice"]);
                omodel.HColorSmlPackPrice = ClsPub.isSingle(DS.Tables[0].Rows[0]["HColorSmlPackPrice"]);
                omodel.HWhiteSmlPackPrice = ClsPub.isSingle(DS.Tables[0].Rows[0]["HWhiteSmlPackPrice"]);
                omodel.HPaperCardPrice = ClsPub.isSingle(DS.Tables[0].Rows[0]["HPaperCardPrice"]);
                omodel.HPlasticBagPrice = ClsPub.isSingle(DS.Tables[0].Rows[0]["HPlasticBagPrice"]);
                omodel.HPlasticCardPrice = ClsPub.isSingle(DS.Tables[0].Rows[0]["HPlasticCardPrice"]);
                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 函数RefreshView
        /// 描述：刷新视图
        /// 输入:
        /// 返回:
        /// 备注:
        /// 时间：2009-3-7 18:20:17
        /// </summary>
        /// 初始化SQL
        public override bool RefreshView()
        {
            try
            {
                // Each call builds a new lookup form, shows it modally, and disposes it before
                // returning.
                Pub_Control.frmHlpInfo l_HlpInfoFrm = new Pub_Control.frmHlpInfo();
                l_HlpInfoFrm.sTitle = MvarReportTitle;
                l_HlpInfoFrm.sBill = "h_v_K3_Material";
                // The search box starts with the inherited WherePart, so any filter already set
                // shows up in the form.
                l_HlpInfoFrm.txtFindInfo.Text = WherePart;
                l_HlpInfoFrm.sOtherItem = "";
                l_HlpInfoFrm.grdShow.RowTemplate.Height = 20;
                l_HlpInfoFrm.ShowDialog();

                // Only an OkShow result is a confirmed pick; any other result goes to the else
                // branch.
                if (l_HlpInfoFrm.OKTag == ClsPub.Enum_OKTag.OkShow)
                {
                    // Confirming with no current row returns false and leaves omodel as it was.
                    if (l_HlpInfoFrm.grdShow.CurrentRow == null)
                    {
                        l_HlpInfoFrm.Dispose();
                        return false;
                    }
                    // The pick replaces the model, as GetInfo does, so nothing of a material
                    // loaded before stays in it.
                    omodel = new ClsK3_Material_Model();
                    // Cell indexes follow the column order of SQLNameForDown: 0 is HItemID, 1
                    // number, 2 name, 3 model, 4 unit number, 5 unit name and 6 HUnitID.
                    omodel.HItemID = ClsPub.isLong(l_HlpInfoFrm.grdShow.Rows[l_HlpInfoFrm.grdShow.CurrentRow.Index].Cells[0].Value);
                    //物料代码
                    omodel.HNumber = ClsPub.isStrNull(l_HlpInfoFrm.grdShow.Rows[l_HlpInfoFrm.grdShow.CurrentRow.Index].Cells[1].Value);
                    //物料名称
                    omodel.HName = ClsPub.isStrNull(l_HlpInfoFrm.grdShow.Rows[l_HlpInfoFrm.grdShow.CurrentRow.Index].Cells[2].Value);
                    // The HUnitID line below calls ToString on cell 6's value before isLong, so
                    // that cell must hold a non-null value or the call throws.
                    omodel.HModel = ClsPub.isStrNull(l_HlpInfoFrm.grdShow.Rows[l_HlpInfoFrm.grdShow.CurrentRow.Index].Cells[3].Value);
                    //单位代码
                    omodel.HUnitID = ClsPub.isLong(l_HlpInfoFrm.grdShow.Rows[l_HlpInfoFrm.grdShow.CurrentRow.Index].Cells[6].Value.ToString());
                    omodel.HUnitNumber = ClsPub.isStrNull(l_HlpInfoFrm.grdShow.Rows[l_HlpInfoFrm.grdShow.CurrentRow.Index].Cells[4].Value);
                    //基本单位
                    omodel.HUnitName = ClsPub.isStrNull(l_HlpInfoFrm.grdShow.Rows[l_HlpInfoFrm.grdShow.CurrentRow.Index].Cells[5].Value);
                }
                else
                {
                    // When the form is cancelled, both omodel and the earlier pick stay unchanged.
                    l_HlpInfoFrm.Dispose();
                    return false;
                }
                // The form is disposed only after every cell has been read, because the values
                // come from its grid.
                l_HlpInfoFrm.Dispose();
                l_HlpInfoFrm = null;
                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        //刷新视图
        //可以多选
        public bool RefreshViewMul()
        {
            try
            {
                // Same form setup as RefreshView, but every selected row is read rather than only
                // the current one.
                Pub_Control.frmHlpInfo l_HlpInfoFrm = new Pub_Control.frmHlpInfo();
                l_HlpInfoFrm.sTitle = MvarReportTitle;
                l_HlpInfoFrm.sBill = "h_v_K3_Material";
                l_HlpInfoFrm.txtFindInfo.Text = WherePart;
                l_HlpInfoFrm.sOtherItem = "";
                l_HlpInfoFrm.grdShow.RowTemplate.Height = 20;
                l_HlpInfoFrm.ShowDialog();

                if (l_HlpInfoFrm.OKTag == ClsPub.Enum_OKTag.OkShow)
                {
                    if (l_HlpInfoFrm.grdShow.SelectedRows == null)
                    {
                        l_HlpInfoFrm.Dispose();
                        return false;
                    }
                    // The list is cleared only after a confirmed pick, so it holds just this
                    // pick's rows; a cancel leaves the earlier list in place.
                    omodelList.Clear();
                    // If no rows are selected the loop never runs, the list stays empty, and the
                    // method still returns true.
                    for (int i = 0; i < l_HlpInfoFrm.grdShow.SelectedRows.Count; i++)
                    {
                        // A new model for each row keeps the list entries distinct; after the loop
                        // omodel refers to the last entry added.
                        omodel = new ClsK3_Material_Model();
                        omodel.HItemID = ClsPub.isLong(l_HlpInfoFrm.grdShow.Rows[l_HlpInfoFrm.grdShow.SelectedRows[i].Index].Cells[0].Value);
                        //物料代码
                        omodel.HNumber = ClsPub.isStrNull(l_HlpInfoFrm.grdShow.Rows[l_HlpInfoFrm.grdShow.SelectedRows[i].Index].Cells[1].Value);
                        //物料名称
                        omodel.HName = ClsPub.isStrNull(l_HlpInfoFrm.grdShow.Rows[l_HlpInfoFrm.grdShow.SelectedRows[i].Index].Cells[2].Value);
                        omodel.HModel = ClsPub.isStrNull(l_HlpInfoFrm.grdShow.Rows[l_HlpInfoFrm.grdShow.SelectedRows[i].Index].Cells[3].Value);
                        //单位代码
                        omodel.HUnitID = ClsPub.isLong(l_HlpInfoFrm.grdShow.Rows[l_HlpInfoFrm.grdShow.SelectedRows[i].Index].Cells[6].Value.ToString());
                        // Cells are read with the same index layout as in RefreshView, including
                        // the ToString call on cell 6 just above.
                        omodel.HUnitNumber = ClsPub.isStrNull(l_HlpInfoFrm.grdShow.Rows[l_HlpInfoFrm.grdShow.SelectedRows[i].Index].Cells[4].Value);
                        //基本单位
                        omodel.HUnitName = ClsPub.isStrNull(l_HlpInfoFrm.grdShow.Rows[l_HlpInfoFrm.grdShow.SelectedRows[i].Index].Cells[5].Value);
                        omodelList.Add(omodel);
                    }
                }
                else
                {
                    // A cancel returns false without touching omodelList.
                    l_HlpInfoFrm.Dispose();
                    return false;
                }
                l_HlpInfoFrm.Dispose();
                l_HlpInfoFrm = null;
                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion
    }
}
