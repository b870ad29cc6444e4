using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Pub_Class;
using SQLHelper;

namespace Pub_Control
{
    /// <summary>
    /// The lookup dialog: a find box over a grid of records. A caller that binds no rows gets
    /// the rows of sBill (narrowed by sOtherItem, an extra condition starting with " and ");
    /// a bound grid is shown as bound. The find box filters the rows shown. OK with a current row
    /// sets OKTag to OkShow.
    /// </summary>
    public class frmHlpInfo : Form
    {
        public string sTitle = "";
        public string sBill = "";
        public string sOtherItem = "";
        public ClsPub.Enum_OKTag OKTag;
        public TextBox txtFindInfo = new TextBox();
        public DataGridView grdShow = new DataGridView();
        private readonly Button btnOK = new Button();
        private readonly Button btnCancel = new Button();
        private readonly List<string> oHiddenColumns = new List<string>();

        public frmHlpInfo()
        {
            txtFindInfo.Dock = DockStyle.Top;
            txtFindInfo.TextChanged += (s, e) => FilterRows();
            grdShow.Dock = DockStyle.Fill;
            grdShow.ReadOnly = true;
            grdShow.AllowUserToAddRows = false;
            grdShow.MultiSelect = true;
            grdShow.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            grdShow.CellDoubleClick += (s, e) =>
            {
                if (e.RowIndex >= 0)
                {
                    Confirm();
                }
            };
            btnOK.Text = "确定";
            btnOK.Click += (s, e) => Confirm();
            btnCancel.Text = "取消";
            btnCancel.Click += (s, e) => Close();
            FlowLayoutPanel pnlButtons = new FlowLayoutPanel();
            pnlButtons.Dock = DockStyle.Bottom;
            pnlButtons.FlowDirection = FlowDirection.RightToLeft;
            pnlButtons.Height = 36;
            pnlButtons.Controls.Add(btnCancel);
            pnlButtons.Controls.Add(btnOK);
            Controls.Add(grdShow);
            Controls.Add(txtFindInfo);
            Controls.Add(pnlButtons);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            StartPosition = FormStartPosition.CenterScreen;
            Size = new Size(640, 480);
        }

        /// <summary>
        /// Notes the columns the caller hid: Mono's grid makes its columns anew when its own handle
        /// is created, after this one.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            foreach (DataGridViewColumn oColumn in grdShow.Columns)
            {
                if (!oColumn.Visible)
                {
                    oHiddenColumns.Add(oColumn.DataPropertyName);
                }
            }
            base.OnHandleCreated(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Text = sTitle;
            if (grdShow.DataSource == null)
            {
                DataSet ds = new ClsCN().RunProcReturn("Select * from " + sBill + " where 1=1 " + sOtherItem, sBill);
                grdShow.DataSource = ds.Tables[0].DefaultView;
            }
            foreach (DataGridViewColumn oColumn in grdShow.Columns)
            {
                if (oHiddenColumns.Contains(oColumn.DataPropertyName))
                {
                    oColumn.Visible = false;
                }
            }
            grdShow.ResumeLayout();
            FilterRows();
        }

        /// <summary>
        /// Shows only the rows whose text columns contain the find text.
        /// </summary>
        private void FilterRows()
        {
            DataView oView = grdShow.DataSource as DataView;
            if (oView == null)
            {
                return;
            }
            string sFind = txtFindInfo.Text.Trim().Replace("'", "''").Replace("[", "[[]").Replace("*", "[*]").Replace("%", "[%]");
            string sFilter = "";
            if (sFind != "")
            {
                foreach (DataColumn oColumn in oView.Table.Columns)
                {
                    if (oColumn.DataType == typeof(string))
                    {
                        sFilter += (sFilter == "" ? "" : " or ") + "[" + oColumn.ColumnName.Replace("]", "\\]") + "] like '%" + sFind + "%'";
                    }
                }
            }
            oView.RowFilter = sFilter;
        }

        private void Confirm()
        {
            if (grdShow.CurrentRow == null)
            {
                return;
            }
            OKTag = ClsPub.Enum_OKTag.OkShow;
            Close();
        }
    }
}
