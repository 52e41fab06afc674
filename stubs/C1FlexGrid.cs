// Stand-in for the C1FlexGrid grid control (not served by NuGet), built on the framework's
// DataGridView, with only the members the client calls. Row numbers count the fixed (header)
// row: with Rows.Fixed 1 the first data row is 1.
using System.Windows.Forms;

namespace C1.Win.C1FlexGrid
{
    public enum AllowMergingEnum { None, Spill }

    public enum AllowSortingEnum { None }

    public enum KeyActionEnum { None }

    public class C1FlexGrid : DataGridView
    {
        public C1FlexGrid()
        {
            Rows = new RowCollection(this);
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
        }

        public AllowMergingEnum AllowMerging { get; set; }

        public AllowSortingEnum AllowSorting { get; set; }

        public string ColumnInfo { get; set; }

        public string StyleInfo { get; set; }

        public KeyActionEnum KeyActionEnter { get; set; }

        public new RowCollection Rows { get; private set; }

        /// <summary>
        /// The DataGridView's own rows, without the fixed row.
        /// </summary>
        protected DataGridViewRowCollection GridRows
        {
            get { return base.Rows; }
        }

        public DataGridViewColumnCollection Cols
        {
            get { return Columns; }
        }

        /// <summary>
        /// The cursor's row; Rows.Fixed - 1 when no cell is current.
        /// </summary>
        public int Row
        {
            get { return CurrentCellAddress.Y + Rows.Fixed; }
            set { CurrentCell = base.Rows[value - Rows.Fixed].Cells[System.Math.Max(CurrentCellAddress.X, 0)]; }
        }

        public int Col
        {
            get { return CurrentCellAddress.X; }
            set { CurrentCell = base.Rows[CurrentCellAddress.Y].Cells[value]; }
        }
    }

    public class RowCollection
    {
        public RowCollection(DataGridView grid)
        {
            Grid = grid;
        }

        private DataGridView Grid { get; set; }

        public int Fixed
        {
            get { return 1; }
        }

        public int Count
        {
            get { return Grid.RowCount + Fixed; }
            set { if (Grid.ColumnCount > 0) Grid.RowCount = value - Fixed; }
        }

        public int DefaultSize
        {
            get { return Grid.RowTemplate.Height; }
            set { Grid.RowTemplate.Height = value; }
        }

        public Row this[int index]
        {
            get { return new Row(Grid.Rows[index - Fixed]); }
        }
    }

    public class Row
    {
        public Row(DataGridViewRow gridRow)
        {
            GridRow = gridRow;
        }

        private DataGridViewRow GridRow { get; set; }

        public bool AllowEditing
        {
            get { return !GridRow.ReadOnly; }
            set { GridRow.ReadOnly = !value; }
        }
    }
}
