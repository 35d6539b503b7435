/*
 * Checks the DataRows and RowCells rules through a grid that is never shown. It covers the indices
 * and grid links given on Add, the single selection, the cached visible rows, the width of the
 * normal-cell columns and how RowCells grows.
 */
using System.Collections.Generic;
using System.Linq;
using DataGridDravonixBigMemoryUse;
using DataGridDravonixBigMemoryUse.RowDravonix;
using Xunit;

namespace DataGrids.Tests
{
    public class BigMemoryRulesTests
    {
        [Fact]
        public void DataRowsJoinRowsToTheirGridAndKeepOneSelection()
        {
            var grid = new DataGridBigMemoryUse();
            grid.Columns.Add("A", 30);
            grid.Columns.Add("B", 40);
            grid.Columns.Add("C", 50);
            var rows = new List<Row>();
            for (var i = 0; i < 4; i++)
            {
                rows.Add(new Row());
                grid.Rows.Add(rows[i]);
            }
            Assert.Equal(new[] { 0, 1, 2, 3 }, rows.Select(x => x.Index));
            Assert.All(rows, x => Assert.Same(grid, x.DataGrid));
            // SelectedRowIndex starts at 0, so the first row added is selected.
            Assert.True(rows[0].IsSelect);

            rows[2].IsSelect = true;
            Assert.False(rows[0].IsSelect);
            Assert.Same(rows[2], grid.SelectedRow);
            // Clearing a row that isn't selected leaves the selection as it is; clearing the
            // selected row leaves none, and SelectedRow reads null.
            rows[3].IsSelect = false;
            Assert.Same(rows[2], grid.SelectedRow);
            rows[2].IsSelect = false;
            Assert.Null(grid.SelectedRow);
            Assert.DoesNotContain(rows, x => x.IsSelect);

            rows[1].Visible = false;
            Assert.Equal(new[] { rows[0], rows[2], rows[3] }, grid.Rows.VisibleRows);
            Assert.Equal(3, grid.Rows.VisibleRowsCount);
            Assert.Same(rows[3], grid.Rows.Last);

            // The first two columns, A at 30 px and B at 40 px, make 70; hiding A leaves 40.
            grid.CountNormalCells = 2;
            Assert.Equal(70, grid.Rows.NormalCellsSumWidth);
            grid.Columns["A"].Visible = false;
            Assert.Equal(40, grid.Rows.NormalCellsSumWidth);
        }

        [Fact]
        public void RowCellsReadNullUntilSetAndCountToTheLastSetCell()
        {
            var cells = new Row().Cells;
            Assert.Equal(0, cells.Count);
            Assert.Null(cells[2]);
            // Setting index 3 fills indices 0 to 2 with null, so Count becomes 4. Setting index 1
            // later replaces a null and leaves Count at 4.
            cells[3] = 1.5;
            Assert.Equal(4, cells.Count);
            Assert.Null(cells[1]);
            Assert.Equal(1.5, cells[3]);
            cells[1] = "x";
            Assert.Equal(4, cells.Count);
            Assert.Equal("x", cells[1]);
        }
    }
}
