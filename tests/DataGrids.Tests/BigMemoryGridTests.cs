/*
 * Drives a shown DataGridBigMemoryUse through Host with real pointer and key input, then checks
 * selection, scroll positions, widths and the pixels it draws. LightDataGridTests.Shows compares
 * drawn text, and OnOffColors records the values the colour column converts. MakeGrid builds each
 * grid and hands back the same Row objects in a list, so the tests compare rows by reference.
 * Within a Host of the default 500 by 300 px, the coordinates assume a 35 px header with rows of
 * 20 px below it, so row i spans y 35 + 20i to 55 + 20i.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using DataGridDravonixBigMemoryUse;
using DataGridDravonixBigMemoryUse.RowDravonix;
using DataGridLowMemoryUse.ColumnDravonix;
using Xunit;
using static DataGrids.Tests.LightDataGridTests;

namespace DataGrids.Tests
{
    public class BigMemoryGridTests
    {
        /// <summary>
        /// Columns Name, Value (format "0.00") and the colour column State (100, 80, 60); row i
        /// holds "p"+i, i + 0.25 and "ON" or "OFF".
        /// </summary>
        internal static DataGridBigMemoryUse MakeGrid(int count, List<Row> rows, OnOffColors colors = null)
        {
            var grid = new DataGridBigMemoryUse();
            // The three columns total 240 px: Name runs from 0 to 100, Value from 100 to 180 and
            // State from 180 to 240.
            grid.Columns.Add("Name", 100);
            grid.Columns.Add(new Column { Name = "Value", Width = 80, CellsFormat = "0.00" });
            grid.Columns.Add(new ColorColumn(colors ?? new OnOffColors()) { Name = "State", Width = 60 });
            // Rows go to the fresh grid and to the caller's list in the same order, so rows[i]
            // gets Index i.
            for (var i = 0; i < count; i++)
            {
                var row = new Row();
                row.Cells[0] = "p" + i;
                row.Cells[1] = i + 0.25;
                row.Cells[2] = i % 2 == 0 ? "ON" : "OFF";
                grid.Rows.Add(row);
                rows.Add(row);
            }
            return grid;
        }

        [Fact]
        public void ShowsRowsHeldInMemory()
        {
            var colors = new OnOffColors();
            var grid = MakeGrid(1, new List<Row>(), colors);
            // Long-text rows now keep one normal cell, Name, and draw their text from Value on.
            grid.CountNormalCells = 1;
            // Only the Value cell is set; Name and State read null.
            var unset = new Row();
            unset.Cells[1] = 2.5f;
            var longText = new RowLongText { LongText = "note" };
            longText.Cells[0] = "p2";
            var colored = new Row { BackColor = Color.Yellow };
            // Row 0 comes from MakeGrid; after it, unset is drawn at y 55, longText at y 75 and
            // colored at y 95.
            grid.Rows.Add(unset);
            grid.Rows.Add(longText);
            grid.Rows.Add(colored);
            using (new Host(grid))
            {
                var drawn = Host.Draw(grid);
                // A fixed colour is expected inside the header at y 3.
                Assert.Equal(Color.FromArgb(0, 132, 165), drawn.GetPixel(50, 3));
                Assert.True(Shows(drawn, new Rectangle(0, 35, 100, 20), "p0", grid.Font));
                Assert.True(Shows(drawn, new Rectangle(100, 35, 80, 20), "0.25", grid.Font));
                // The centre of row 0's State cell must be OnOffColors' colour for ON.
                Assert.Equal(Color.FromArgb(0, 255, 0), drawn.GetPixel(210, 35 + 10));
                // The unset Name cell is expected to draw as "0", and the unset State value
                // reaches the colour transformer as "0" too.
                Assert.True(Shows(drawn, new Rectangle(0, 55, 100, 20), "0", grid.Font));
                // The float 2.5 goes through the column's "0.00" format.
                Assert.True(Shows(drawn, new Rectangle(100, 55, 80, 20), "2.50", grid.Font));
                Assert.Contains("0", colors.Given);
                Assert.True(Shows(drawn, new Rectangle(0, 75, 100, 20), "p2", grid.Font));
                // The note starts 5 px into the Value column and runs left-aligned to x 240, where
                // the columns end.
                Assert.True(Shows(drawn, new Rectangle(105, 75, 135, 20), "note", grid.Font, StringAlignment.Near));
                Assert.Equal(Color.Yellow.ToArgb(), drawn.GetPixel(3, 95 + 3).ToArgb());

                // Without the header, row 0 moves up to y 0.
                grid.HeaderVisible = false;
                Assert.True(Shows(Host.Draw(grid), new Rectangle(100, 0, 80, 20), "0.25", grid.Font));
            }
        }

        [Fact]
        public void SelectsRowWithMouseAndRaisesClicks()
        {
            var rows = new List<Row>();
            var grid = MakeGrid(10, rows);
            var clicked = new List<Row>();
            var doubleClicked = new List<Row>();
            grid.RowClick += (sender, e) => clicked.Add(e.ClickedRow);
            grid.RowDoubleClick += (sender, e) => doubleClicked.Add(e.ClickedRow);
            using (new Host(grid))
            {
                // y 85 is the middle of row 2: 35 + 2 * 20 + 10.
                Host.Click(grid, 50, 35 + 2 * 20 + 10);
                Assert.Same(rows[2], grid.SelectedRow);
                Assert.Equal(new[] { rows[2] }, clicked);

                // Two clicks 80 ms apart in the middle of row 5 must reach RowDoubleClick once
                // with that row.
                Host.Click(grid, 50, 35 + 5 * 20 + 10, 2);
                Assert.Equal(new[] { rows[5] }, doubleClicked);
            }
        }

        [Fact]
        public void MovesSelectionAndViewVerticallyWithKeysWheelAndScrollBar()
        {
            // 40 rows of 20 px under a 35 px header in 300 px: a page is 245 px, 12 rows.
            var rows = new List<Row>();
            var grid = MakeGrid(40, rows);
            var positions = new List<int>();
            grid.VerticalScrollPosChange += (sender, e) => positions.Add(e.NewPosition);
            using (new Host(grid))
            {
                // Down moves the selection from row 0, which is selected at start, to row 1.
                Host.Key(grid, "Down");
                Assert.Same(rows[1], grid.SelectedRow);
                // Page down moves the selection one page, 12 rows, to row 13, and the view
                // follows.
                Host.Key(grid, "Next");
                Assert.Same(rows[13], grid.SelectedRow);
                Assert.Equal(15, positions[positions.Count - 1]);
                // X button 4 is the wheel turned up, and it moves the selection back one row, to
                // 12.
                Host.Input(grid, "mousemove {0} click 4", new Point(50, 100));
                Assert.Same(rows[12], grid.SelectedRow);
                // Page up from row 12 lands on row 0 and returns the view to the top.
                Host.Key(grid, "Prior");
                Assert.Same(rows[0], grid.SelectedRow);
                Assert.Equal(0, positions[positions.Count - 1]);

                // Controls[0] is the vertical bar. A click near its lower end moves the view 20
                // px, the height of one row.
                var scroll = grid.Controls[0];
                Host.Click(scroll, scroll.Width / 2, scroll.Height - 5);
                Assert.Equal(20, positions[positions.Count - 1]);
            }
        }

        [Fact]
        public void ScrollsColumnsWithKeysAndScrollBar()
        {
            // 240 px of columns in 200 px: a page, and so a step, is 24 px.
            var grid = MakeGrid(3, new List<Row>());
            using (new Host(grid, 200))
            {
                // Right scrolls the columns one 24 px step, so Value, normally at x 100, is drawn
                // at x 76; Left undoes it.
                Host.Key(grid, "Right");
                Assert.True(Shows(Host.Draw(grid), new Rectangle(100 - 24, 35, 80, 20), "0.25", grid.Font));
                Host.Key(grid, "Left");
                Assert.True(Shows(Host.Draw(grid), new Rectangle(100, 35, 80, 20), "0.25", grid.Font));

                // Controls[1] is the horizontal bar; a click near its right end moves Value away
                // from x 100.
                var scroll = grid.Controls[1];
                Host.Click(scroll, scroll.Width - 5, scroll.Height / 2);
                Assert.False(Shows(Host.Draw(grid), new Rectangle(100, 35, 80, 20), "0.25", grid.Font));
            }
        }

        [Fact]
        public void AddingAndHidingRowsUpdatesScrollSettingsAndSelection()
        {
            var rows = new List<Row>();
            var grid = MakeGrid(5, rows);
            using (new Host(grid))
            {
                var scroll = grid.Controls[0];
                // Five rows need 100 px, which fits in 245 px, so the vertical bar starts hidden.
                Assert.False(scroll.Visible);
                for (var i = 0; i < 20; i++)
                {
                    var row = new Row();
                    grid.Rows.Add(row);
                    rows.Add(row);
                }
                // Rows.Add only marks the visible rows stale, and the rebuild of them and of the
                // scroll settings waits for the next read of VisibleRows. The test therefore
                // repaints and pumps before it checks; by then 25 rows, 500 px, need the bar.
                grid.Refresh();
                Host.Pump();
                Assert.True(scroll.Visible);

                // Row 20 is selected, and then rows 5 to 24 are hidden, the selected row among
                // them.
                grid.GoToRow(rows[20]);
                foreach (var row in rows.GetRange(5, 20))
                {
                    row.Visible = false;
                }
                grid.Refresh();
                Host.Pump();
                // Five visible rows fit again, so the bar hides. The selection moves to row 4, the
                // last visible row above the hidden one.
                Assert.False(scroll.Visible);
                Assert.Same(rows[4], grid.SelectedRow);
            }
        }

        [Fact]
        public void GoesToRowsScrollsDownAndSetsWidth()
        {
            // The view's top may go from 0 to 780 - 245 px (760 - 245 with a row hidden); GoToRow
            // centres the row in 265 px.
            var rows = new List<Row>();
            var grid = MakeGrid(40, rows);
            using (new Host(grid))
            {
                var scroll = (ScrollBar) grid.Controls[0];
                // GoToRow centres row 30: its top at 600 px, less half of 265 in integer division
                // (132), gives 468.
                grid.GoToRow(rows[30]);
                Assert.Same(rows[30], grid.SelectedRow);
                Assert.Equal(30 * 20 - 265 / 2, scroll.Value);

                rows[12].Visible = false;
                // Row 12 is hidden, so GoToRow selects row 11 before it.
                grid.GoToRow(rows[12]);
                Assert.Same(rows[11], grid.SelectedRow);

                // ScrollDown selects the last row and scrolls to the end of the range: with one
                // row hidden, 760 - 245 = 515.
                grid.ScrollDown();
                Assert.Same(rows[39], grid.SelectedRow);
                Assert.Equal(760 - 245, scroll.Value);

                // Dock is cleared so the form's layout no longer sizes the grid. SetWidth then
                // gives the 240 px of columns plus the vertical bar's width, and 290 px plus the
                // bar after a 50 px column is added.
                grid.Dock = DockStyle.None;
                grid.SetWidth();
                Assert.Equal(240 + grid.VerticalScrollBarWidth, grid.Width);
                grid.Columns.Add("Note", 50);
                grid.SetWidth();
                Assert.Equal(290 + grid.VerticalScrollBarWidth, grid.Width);
            }
        }

        [Fact]
        public void ResizesColumnsByDraggingHeaderEdgesWhileEnabled()
        {
            var grid = MakeGrid(3, new List<Row>());
            // Resizing is switched off first. A drag in the header from x 98, 2 px left of Name's
            // right edge, to x 128 must leave Name at 100.
            grid.ColumnResizingEnable = false;
            using (new Host(grid))
            {
                Host.Drag(grid, 98, 10, 128, 10);
                Assert.Equal(100, grid.Columns["Name"].Width);

                grid.ColumnResizingEnable = true;
                // With resizing on, the same 30 px drag widens Name to 130.
                Host.Drag(grid, 98, 10, 128, 10);
                Assert.Equal(130, grid.Columns["Name"].Width);
                // With Name at 130, State spans 210 to 270, and dragging from its right edge is
                // expected to leave it at 60.
                Host.Drag(grid, 268, 10, 298, 10);
                Assert.Equal(60, grid.Columns["State"].Width);
            }
        }

        [Fact]
        public void ToolTipOverColourCellShowsItsValue()
        {
            var grid = MakeGrid(3, new List<Row>());
            // Reads the grid's private _toolTip field by reflection; GetField returns null if the
            // name doesn't match.
            var toolTip = (ToolTip) typeof(DataGridBigMemoryUse).GetField("_toolTip", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(grid);
            using (new Host(grid))
            {
                // x 210, y 65 is the middle of row 1's State cell, which holds OFF.
                Host.Input(grid, "mousemove {0}", new Point(210, 35 + 20 + 10));
                Assert.Equal("OFF", toolTip.GetToolTip(grid));
                // Over the Name cell, the tool tip is expected to be switched off.
                Host.Input(grid, "mousemove {0}", new Point(50, 35 + 20 + 10));
                Assert.False(toolTip.Active);
            }
        }
    }
}
