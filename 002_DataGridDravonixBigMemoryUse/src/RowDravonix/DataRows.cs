using System.Collections.Generic;
using System.Linq;

namespace DataGridDravonixBigMemoryUse.RowDravonix
{
    /// <summary>
    /// Row collection of one grid. Keeps the selected row's index and caches the list of visible
    /// rows until a row's visibility changes or rows are added.
    /// </summary>
    public class DataRows
    {
        private readonly DataGridBigMemoryUse _dataGrid;
        private readonly List<Row> _list = new List<Row>();
        private readonly List<Row> _visibleRows = new List<Row>();

        internal DataRows(DataGridBigMemoryUse dataGrid)
        {
            _dataGrid = dataGrid;
        }

        public Row Last
        {
            get { return _list[_list.Count - 1]; }
        }
        public int Count
        {
            get { return _list.Count; }
        }

        /// <summary>
        /// Set when a row is added or a row's visibility changes; the next read of VisibleRows
        /// rebuilds them.
        /// </summary>
        internal bool VisibilityChange { get; set; } = true;

        /// <summary>
        /// Index of the selected row among all rows, or -1 while none is; the first row is
        /// selected at start.
        /// </summary>
        internal int SelectedRowIndex { get; set; }

        /// <summary>
        /// Null while no row is selected; throws on an empty list.
        /// </summary>
        internal Row SelectedRow
        {
            get { return SelectedRowIndex < 0 ? null : _list[SelectedRowIndex]; }
            set { SelectedRowIndex = value.Index; }
        }

        /// <summary>
        /// Number of the first columns that hold normal cells; a RowLongText is drawn from the
        /// column at this index on.
        /// </summary>
        internal int CountOfNormalCells { get; set; }

        /// <summary>
        /// Sum of the visible widths of the normal-cell columns.
        /// </summary>
        internal int NormalCellsSumWidth
        {
            get { return _dataGrid.Columns.FindAll(x => x.Visible && x.Index < CountOfNormalCells).Sum(x => x.Width); }
        }

        internal int VisibleRowsCount
        {
            get { return VisibleRows.Count; }
        }

        /// <summary>
        /// Rebuilt only when VisibilityChange is set. Otherwise the cached list is returned.
        /// </summary>
        internal List<Row> VisibleRows
        {
            get
            {
                if (!VisibilityChange)
                {
                    return _visibleRows;
                }
                _visibleRows.Clear();
                _visibleRows.AddRange(_list.FindAll(x => x.Visible));
                VisibilityChange = false;
                // The grid's scroll settings follow the new visible rows, and a hidden selection
                // moves to a visible row.
                _dataGrid.ScrollOptionSet();
                _dataGrid.GoToSelectedRow();
                return _visibleRows;
            }
        }

        /// <summary>
        /// Index equals the list position; the row is joined to this collection's grid.
        /// </summary>
        public void Add(Row newRow)
        {
            newRow.DataGrid = _dataGrid;
            newRow.Index = _list.Count;
            _list.Add(newRow);
            VisibilityChange = true;
        }
    }
}
