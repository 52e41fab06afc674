using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ZENLEREX.Win.Common;
using ZENLEREX.Win.UserControl;

namespace ZENLEREX.Win.Frm
{
    /// <summary>
    /// 录入窗体基类: builds the input controls of a style code, prints a grid, and opens the
    /// form's help page (help\窗体名.html beside the program) on F1.
    /// </summary>
    public class FrmBaseInput : Form
    {
        public FrmBaseInput()
        {
            KeyPreview = true;
            PrintDocument = new PrintDocument();
            PrintDocument.BeginPrint += delegate { PrintRow = 0; };
            PrintDocument.PrintPage += PrintDocument_PrintPage;
        }

        [Category("新增"), Description("是否显示状态说明")]
        public bool StateExplain { get; set; }

        /// <summary>
        /// Raised when the user changes one of the combo boxes that CommonlyInputInitialize built.
        /// </summary>
        public event EventHandler InputComboBoxSelectedIndexChanged;

        private PrintDocument PrintDocument { get; set; }

        private GridInput PrintGrid { get; set; }

        private int PrintRow { get; set; }

        /// <summary>
        /// Builds the input controls of a style code in one line below the docked top controls,
        /// iTop pixels lower: a combo box for each control the server gives items for, else a
        /// text box, each named by its ControlName and led by its caption.
        /// </summary>
        public void CommonlyInputInitialize(string sStylesCode, int iTop)
        {
            DataSet myInDataSet = new AccessDataSet().CreatInDataSet("Frm_InputControlsStyles");
            myInDataSet.Tables.Add(CommonFunction.CreatQueryCondition());
            myInDataSet.Tables["QueryCondition"].Rows.Add("StylesCode", sStylesCode);
            DataSet myOutDataSet = null;
            if (!StaticVariable.sZENLEREXWebService.Execute(myInDataSet, ref myOutDataSet))
            {
                MessageWindow.Show(myOutDataSet.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            iTop += 8;
            foreach (Control control in Controls)
                if (control.Dock == DockStyle.Top)
                    iTop += control.Height;
            int iLeft = 10;
            foreach (DataRow myDataRow in myOutDataSet.Tables["InputControlsStyles"].Rows)
            {
                string sControlName = myDataRow["ControlName"].ToString();
                Label label = new Label();
                label.Text = myDataRow["Caption"].ToString();
                label.AutoSize = true;
                label.Location = new Point(iLeft, iTop + 4);
                Controls.Add(label);
                Control control = myOutDataSet.Tables.Contains(sControlName) ? new InputComboBox() : (Control)new TextBox();
                control.Name = sControlName;
                control.Location = new Point(iLeft + 70, iTop);
                control.Width = 120;
                Controls.Add(control);
                InputComboBox comboBox = control as InputComboBox;
                if (comboBox != null)
                {
                    DataTable myItems = myOutDataSet.Tables[sControlName];
                    comboBox.ValueMember = myItems.Columns[0].ColumnName;
                    comboBox.DisplayMember = myItems.Columns[1].ColumnName;
                    comboBox.DataSource = myItems;
                    comboBox.SelectedIndexChanged += delegate(object sender, EventArgs e)
                    {
                        if (InputComboBoxSelectedIndexChanged != null)
                            InputComboBoxSelectedIndexChanged(sender, e);
                    };
                }
                iLeft += 210;
            }
        }

        public void PrintSetupOperation(string sStylesCode)
        {
            PageSetupDialog dialog = new PageSetupDialog();
            dialog.Document = PrintDocument;
            dialog.ShowDialog(this);
        }

        public void PrintViewOperation(string sStylesCode, GridInput grid)
        {
            PrintPreviewDialog dialog = new PrintPreviewDialog();
            dialog.Document = PreparePrint(sStylesCode, grid);
            dialog.ShowDialog(this);
        }

        public void PrintOperation(string sStylesCode, GridInput grid)
        {
            PreparePrint(sStylesCode, grid).Print();
        }

        private PrintDocument PreparePrint(string sStylesCode, GridInput grid)
        {
            PrintDocument.DocumentName = sStylesCode;
            PrintGrid = grid;
            return PrintDocument;
        }

        /// <summary>
        /// Prints the grid's header and data rows, each column as wide as its widest text, the
        /// header again on each page.
        /// </summary>
        private void PrintDocument_PrintPage(object sender, PrintPageEventArgs e)
        {
            float fLineHeight = Font.GetHeight(e.Graphics) + 4;
            int iDataRows = PrintGrid.AvailabilityDataRows;
            float[] fLefts = new float[PrintGrid.Columns.Count + 1];
            fLefts[0] = e.MarginBounds.Left;
            for (int col = 0; col < PrintGrid.Columns.Count; col++)
                fLefts[col + 1] = fLefts[col] + 10 + Enumerable.Range(-1, iDataRows + 1).Max(r => e.Graphics.MeasureString(PrintText(r, col), Font).Width);
            float y = e.MarginBounds.Top;
            int row = PrintRow - 1;
            for (; row < iDataRows && (row < PrintRow || y + fLineHeight <= e.MarginBounds.Bottom); row++, y += fLineHeight)
                for (int col = 0; col < PrintGrid.Columns.Count; col++)
                    e.Graphics.DrawString(PrintText(row < PrintRow ? -1 : row, col), Font, Brushes.Black, fLefts[col], y);
            PrintRow = row;
            e.HasMorePages = PrintRow < iDataRows;
        }

        /// <summary>
        /// The text of a cell of a data row, counted from 0, or with row -1 the column's header.
        /// </summary>
        private string PrintText(int row, int col)
        {
            return row < 0 ? PrintGrid.Columns[col].HeaderText : Convert.ToString(PrintGrid[row + PrintGrid.Rows.Fixed, PrintGrid.Columns[col].Name]);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F1)
                Help.ShowHelp(this, Path.Combine(Path.GetDirectoryName(typeof(FrmBaseInput).Assembly.Location), "help", Name + ".html"));
            base.OnKeyDown(e);
        }
    }
}
