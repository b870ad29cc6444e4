/*
 * Backs a customer-file list view. The constructor sets the report title, the view name and the
 * list query. GetInfoByID fetches one row of that view by HMainID and passes the result to
 * GetInfo, which copies its first row into a fresh omodel. omodel holds data only after
 * GetInfoByID succeeds or GetInfo is given a filled DataSet.
 */
using System;
using System.Data;
using System.Windows.Forms;

using SQLHelper;
using Pub_Class;
using Model;

namespace DAL
{
    public class ClsCrm_CustomerFile_View:DBUtility.ClsGy_Base_View
    {

        /// <summary>
        /// 构造方法
        /// </summary>
        public ClsCrm_CustomerFile_View()
        {
            MvarReportTitle = "客户档案设置";

            MvarItemKey = "h_v_Crm_CustomerFileList";
            // List query, sorted by HMainID; only these five columns are selected.
            SQLName = "Select HMainID,HCusID,客户名称,客户简称,客户分类 from h_v_Crm_CustomerFileList Order by HMainID ";
        }
        #region 类变量
        
        /// <summary>
        /// GetInfo replaces this with a new instance on every call, so a reference taken earlier
        /// keeps the old values.
        /// </summary>
        public Model.ClsCrm_CustomerFileMain omodel = new Model.ClsCrm_CustomerFileMain();
        SQLHelper.ClsCN oCn = new SQLHelper.ClsCN();
        #endregion

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            // Only suppresses finalization; nothing else is released here.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// 获取指定ID的数据
        /// </summary>
        /// <param name="sItemID">指定ID的数据号</param>
        /// <returns>成功true 失败false</returns>
        public override bool GetInfoByID(long sItemID)
        {
            try
            {
                // The long id is written inside quotes, e.g. 25 gives Where HMainID='25'; the view
                // name comes from MvarItemKey.
                DataSet Ds = oCn.RunProcReturn("Select * from " + MvarItemKey + " Where HMainID='" + sItemID + "'"
                    , MvarItemKey, ref ClsPub.sExeReturnInfo);
                // An empty result returns false instead of reaching GetInfo, which reads row 0
                // without checking.
                if (Ds.Tables[0].Rows.Count == 0)
                    return false;

                return GetInfo(Ds);
            }
            catch (Exception Err)
            {
                throw Err;
            }
        }

        /// <summary>
        /// 查询到数据后,实例化单据类
        /// </summary>
        /// <returns>成功true 失败 false</returns>
        /// <param name="Ds">存有查询记录的数据集</param>
        public override bool GetInfo(DataSet Ds)
        {
            try
            {
                // A fresh model, so no value from an earlier lookup survives.
                omodel=new ClsCrm_CustomerFileMain ();

                omodel.HInterID = ClsPub.isLong(Ds.Tables[0].Rows[0]["HMainID"]);
                omodel.HName = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["姓名"]);

                return true;

            }
            catch (Exception Err)
            {
                throw Err;
            }

        }

    }
}
