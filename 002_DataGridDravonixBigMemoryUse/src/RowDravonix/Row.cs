/*
 * Holds one grid row: its cell values, its position Index, optional colours and a back reference
 * to the owning grid. Selection and visibility changes are written into that grid's Rows
 * collection. RowLongText adds a text that the grid paints as one wide cell past the normal
 * columns.
 */
using System;
using System.Drawing;
using DataGridDravonixBigMemoryUse.CellDravonix;

namespace DataGridDravonixBigMemoryUse.RowDravonix
{
    public class Row
    {
        public readonly RowCells Cells;
        public int Index { get; internal set; }
        public Color? BackColor;
        private bool _visible = true;

        public Row()
        {
            Cells = new RowCells(this);
        }

        public bool IsSelect
        {
            // Selection is compared by Index, so two rows that share an Index would both report
            // being selected.
            get { return DataGrid.Rows.SelectedRowIndex == Index; }
            // Deselecting the selected row leaves no row selected; deselecting another row does
            // nothing.
            set
            {
                if (value)
                    DataGrid.Rows.SelectedRowIndex = Index;
                else if (IsSelect)
                    DataGrid.Rows.SelectedRowIndex = -1;
            }
        }

        public bool Visible
        {
            get { return _visible; }
            set
            {
                // Only a real change sets VisibilityChange on the grid's Rows.
                if (_visible == value)
                    return;
                _visible = value;
                DataGrid.Rows.VisibilityChange = true;
            }
        }

        public DataGridBigMemoryUse DataGrid { get; internal set; }

        public object Tag;
    }

    public class RowLongText : Row
    {
        public string LongText;
        public Color FontColor = Color.Black;
    }
}
