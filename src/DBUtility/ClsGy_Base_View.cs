using System.Data;
using Model;
using Pub_Class;
using Pub_Control;
using SQLHelper;

namespace DBUtility
{
    /// <summary>
    /// Base of the lookup classes: the table or view of the records, the pick-list SQL, the
    /// look-ups a class overrides, and the lookup dialog.
    /// </summary>
    public class ClsGy_Base_View
    {
        public string MvarItemKey = "";
        public string MvarReportTitle = "";
        public string SQLName = "";
        public string SQLList = "";
        public string SQLNameByRelation = "";
        public string SQLNameForDown = "";
        public string SQLWhereForDown = "";
        public string SQLOrderForDown = "";
        public string ViewNameForWeb = "";
        public string WherePart = "";
        public ClsGy_Base_Model oModel = new ClsGy_Base_Model();

        public ClsGy_Base_View()
        {
        }

        public virtual bool GetInfoByID(long sItemID)
        {
            return false;
        }

        public virtual bool GetInfoByNumber(string sNumber)
        {
            return false;
        }

        public virtual bool GetInfo(DataSet Ds)
        {
            return false;
        }

        /// <summary>
        /// Shows the rows of SQLName (of the whole table when it is empty) in the lookup dialog.
        /// On OK the pick goes into oModel from cells 0-2 (ID, code, name) and the record is loaded
        /// through GetInfoByID; on cancel the models stay as they were and false is returned.
        /// </summary>
        public virtual bool RefreshView()
        {
            string sSql = SQLName == "" ? "Select * from " + MvarItemKey : SQLName;
            DataSet ds = new ClsCN().RunProcReturn(sSql, MvarItemKey);
            using (frmHlpInfo oView = new frmHlpInfo())
            {
                oView.sTitle = MvarReportTitle;
                oView.sBill = MvarItemKey;
                oView.txtFindInfo.Text = WherePart;
                oView.grdShow.DataSource = ds.Tables[0].DefaultView;
                oView.ShowDialog();
                if (oView.OKTag != ClsPub.Enum_OKTag.OkShow)
                {
                    return false;
                }
                ReadPick(oView);
            }
            return GetInfoByID(oModel.HItemID);
        }

        private void ReadPick(frmHlpInfo oView)
        {
            System.Windows.Forms.DataGridViewRow oRow = oView.grdShow.CurrentRow;
            oModel = new ClsGy_Base_Model();
            oModel.HItemID = ClsPub.isLong(oRow.Cells[0].Value);
            oModel.HNumber = ClsPub.isStrNull(oRow.Cells[1].Value);
            oModel.HName = ClsPub.isStrNull(oRow.Cells[2].Value);
        }
    }
}
