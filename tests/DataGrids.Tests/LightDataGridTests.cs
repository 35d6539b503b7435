/*
 * Drives a shown LightDataGrid through Host with real pointer and key input. Each row carries a
 * Record that logs the value indices the grid reads, so FirstDrawnRow and the Read lists tell
 * which rows and normal columns were drawn. Shows compares drawn pixels with text drawn afresh,
 * and BigMemoryGridTests reuses it. The grid's Controls are taken by position: 0 is the table of
 * rows, 1 the header, 2 the horizontal scroll bar, and 3 holds the vertical one. In the table,
 * rows are 15 px high from y 0, so row i spans y 15i to 15i + 15.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DataGridLowMemoryUse;
using DataGridLowMemoryUse.ColumnDravonix;
using DataGridLowMemoryUse.RowDravonix;
using DravonixLibrary;
using Xunit;

namespace DataGrids.Tests
{
    public class LightDataGridTests
    {
        /// <summary>
        /// Fixed columns Date, Time and No (70, 70, 40), then the colour column State and A, B, C
        /// (60, 80, 80, 80); record i holds "ON" or "OFF", "a"+i, "b"+i, "c"+i and shows "n"+i.
        /// </summary>
        internal static LightDataGrid MakeGrid(int count, OnOffColors colors = null)
        {
            // The columns run Date 0 to 70, Time 70 to 140, No 140 to 180, State 180 to 240, A 240
            // to 320, B 320 to 400 and C 400 to 480. A record's value 0 belongs to State, the
            // first normal column.
            var grid = new LightDataGrid();
            grid.Columns.Add(new DateColumn("Date", 70));
            grid.Columns.Add(new TimeColumn("Time", 70));
            grid.Columns.Add("No", 40);
            grid.Columns.Add(new ColorColumn(colors ?? new OnOffColors()) { Name = "State", Width = 60 });
            grid.Columns.Add("A", 80);
            grid.Columns.Add("B", 80);
            grid.Columns.Add("C", 80);
            for (var i = 0; i < count; i++)
            {
                var record = new Record { Index = i, Values = new[] { i % 2 == 0 ? "ON" : "OFF", "a" + i, "b" + i, "c" + i } };
                // FixedValue fills the No column, and each record's Index matches its row's
                // position.
                grid.Rows.Add(new RowData(record) { Record = record, FixedValue = "n" + i });
            }
            return grid;
        }

        internal static Record RecordOf(Row row)
        {
            return (Record) row.Record;
        }

        /// <summary>
        /// Index of the first row whose cells the table reads when it is drawn.
        /// </summary>
        private static int FirstDrawnRow(LightDataGrid grid)
        {
            // The Read logs are cleared first so that only this drawing counts. Only the table is
            // drawn, and First throws InvalidOperationException if no record was read.
            foreach (var row in grid.Rows)
            {
                RecordOf(row).Read.Clear();
            }
            Host.Draw(grid.Controls[0]);
            return grid.Rows.First(x => RecordOf(x).Read.Count > 0).Index;
        }

        /// <summary>
        /// True when the text, drawn in the font in the cell on the cell's background, gives the
        /// same pixels as the cell.
        /// </summary>
        internal static bool Shows(Bitmap drawn, Rectangle cell, string text, Font font, StringAlignment alignment = StringAlignment.Center)
        {
            using (var expected = new Bitmap(drawn.Width, drawn.Height))
            using (var graphics = Graphics.FromImage(expected))
            {
                // The background is sampled 2 px inside the cell's top left, so the cell needs one
                // plain colour under its text for a match.
                graphics.Clear(drawn.GetPixel(cell.Left + 2, cell.Top + 2));
                graphics.DrawString(text, font, Brushes.Black, cell, new StringFormat { Alignment = alignment, LineAlignment = StringAlignment.Center });
                // Edge pixels are skipped: for a 70 by 15 cell at 0, 0, the loops compare x 1 to
                // 68 and y 1 to 13. The first pixel that differs returns false.
                for (var x = cell.Left + 1; x < cell.Right - 1; x++)
                {
                    for (var y = cell.Top + 1; y < cell.Bottom - 1; y++)
                    {
                        if (drawn.GetPixel(x, y) != expected.GetPixel(x, y))
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
        }

        [Fact]
        public void ShowsRecords()
        {
            var colors = new OnOffColors();
            var grid = MakeGrid(3, colors);
            // Rows 1 and 2 get other kinds, so their backgrounds differ from row 0's.
            RecordOf(grid.Rows[1]).BackColor = RecordColor.BLUE;
            RecordOf(grid.Rows[2]).BackColor = RecordColor.RED;
            using (new Host(grid))
            {
                var drawn = Host.Draw(grid.Controls[0]);
                // Row 0 shows the record's formatted date and time, followed by its FixedValue in
                // the No column.
                Assert.True(Shows(drawn, new Rectangle(0, 0, 70, 15), "05-Mar-24", grid.Font));
                Assert.True(Shows(drawn, new Rectangle(70, 0, 70, 15), "14:05:09", grid.Font));
                Assert.True(Shows(drawn, new Rectangle(140, 0, 40, 15), "n0", grid.Font));
                // The B column at x 320 shows value 2, b0.
                Assert.True(Shows(drawn, new Rectangle(320, 0, 80, 15), "b0", grid.Font));
                // Drawing row 1 reads each of its four values, in order.
                Assert.Equal(new[] { 0, 1, 2, 3 }, RecordOf(grid.Rows[1]).Read.Distinct());
                Assert.Equal(Color.FromArgb(0, 51, 153), drawn.GetPixel(3, 15 + 2));
                Assert.Equal(Color.FromArgb(153, 0, 51), drawn.GetPixel(3, 30 + 2));
                // x 210, y 22 is row 1's State cell, and OFF gives OnOffColors' red.
                Assert.Equal(Color.FromArgb(255, 0, 0), drawn.GetPixel(210, 15 + 7));
                // The header is a separate control, drawn in HeaderColor.
                Assert.Equal(grid.HeaderColor, Host.Draw(grid.Controls[1]).GetPixel(30, 3));
            }
        }

        [Fact]
        public void SelectsRowWithMouseAndRaisesClicks()
        {
            var grid = MakeGrid(10);
            var clicked = new List<Row>();
            var doubleClicked = new List<Row>();
            grid.RowClick += (sender, e) => clicked.Add(e.ClickedRow);
            grid.RowDoubleClick += (sender, e) => doubleClicked.Add(e.ClickedRow);
            using (new Host(grid))
            {
                var table = grid.Controls[0];
                // y 52 is the middle of row 3.
                Host.Click(table, 100, 3 * 15 + 7);
                Assert.Same(grid.Rows[3], grid.SelectedRow);
                Assert.Equal(new[] { grid.Rows[3] }, clicked);

                // Pressing on row 4 and releasing on row 6 leaves row 6 selected.
                Host.Drag(table, 100, 4 * 15 + 7, 100, 6 * 15 + 7);
                Assert.Same(grid.Rows[6], grid.SelectedRow);

                // A double click on row 2 reaches RowDoubleClick once.
                Host.Click(table, 100, 2 * 15 + 7, 2);
                Assert.Equal(new[] { grid.Rows[2] }, doubleClicked);
            }

            // An empty grid has no row to select or raise.
            var empty = MakeGrid(0);
            clicked.Clear();
            empty.RowClick += (sender, e) => clicked.Add(e.ClickedRow);
            empty.RowDoubleClick += (sender, e) => clicked.Add(e.ClickedRow);
            using (new Host(empty))
            {
                // With no rows, drags and double clicks must raise neither event and must throw
                // nothing, since Pump rethrows whatever a handler threw.
                Host.Drag(empty.Controls[0], 100, 7, 100, 37);
                Host.Click(empty.Controls[0], 100, 7, 2);
                Assert.Empty(clicked);
            }
        }

        [Fact]
        public void MovesSelectionAndViewVerticallyWithKeysWheelAndScrollBar()
        {
            // 40 rows, 17 of which fit: the scroll goes from 0 to 23, a page is 17 rows.
            var grid = MakeGrid(40);
            using (new Host(grid))
            {
                var table = grid.Controls[0];
                // From row 0, Down selects row 1. Page down adds 17 to reach 18, and the view
                // scrolls so that row 18 is the last of 17 rows shown, from row 2.
                Host.Key(table, "Down");
                Assert.Equal(1, grid.SelectedRow.Index);
                Host.Key(table, "Next");
                Assert.Equal(18, grid.SelectedRow.Index);
                Assert.Equal(2, FirstDrawnRow(grid));
                // Page up goes back 17 rows to row 1, which becomes the first drawn row.
                Host.Key(table, "Prior");
                Assert.Equal(1, grid.SelectedRow.Index);
                Assert.Equal(1, FirstDrawnRow(grid));
                Host.Key(table, "Up");
                Assert.Equal(0, grid.SelectedRow.Index);
                // X button 5 is the wheel turned down, and it moves the selection one row, from 0
                // to 1.
                Host.Input(table, "mousemove {0} click 5", new Point(100, 100));
                Assert.Equal(1, grid.SelectedRow.Index);

                // A click near the bar's lower end scrolls one row down from the top. A click on
                // the track higher up pages on 17 rows, to 18, and dragging from y 190 to the top
                // returns to row 0.
                var scroll = grid.Controls[3].Controls[0];
                Host.Click(scroll, 7, scroll.Height - 8);
                Assert.Equal(1, FirstDrawnRow(grid));
                Host.Click(scroll, 7, scroll.Height - 40);
                Assert.Equal(18, FirstDrawnRow(grid));
                Host.Drag(scroll, 7, 190, 7, 0);
                Assert.Equal(0, FirstDrawnRow(grid));
            }
        }

        [Fact]
        public void ScrollsNormalColumnsWithKeysAndScrollBarWhileFixedColumnsStay()
        {
            var grid = MakeGrid(3);
            using (new Host(grid, 400))
            {
                var table = grid.Controls[0];
                // Right scrolls the normal columns by one, so State's value 0 is no longer read,
                // while the fixed No column stays at x 140.
                Host.Key(table, "Right");
                FirstDrawnRow(grid);
                Assert.Equal(new[] { 1, 2, 3 }, RecordOf(grid.Rows[0]).Read.Distinct());
                Assert.True(Shows(Host.Draw(table), new Rectangle(140, 0, 40, 15), "n0", grid.Font));
                Host.Key(table, "Left");
                FirstDrawnRow(grid);
                // Left brings value 0 back.
                Assert.Equal(0, RecordOf(grid.Rows[0]).Read.Min());

                // A click near the horizontal bar's right end scrolls the normal columns like
                // Right does.
                var scroll = grid.Controls[2];
                Host.Click(scroll, scroll.Width - 8, 7);
                FirstDrawnRow(grid);
                Assert.Equal(1, RecordOf(grid.Rows[0]).Read.Min());
            }
        }

        [Fact]
        public void CopiesSelectedRecordWithCtrlCWhateverTheHorizontalScroll()
        {
            var grid = MakeGrid(3);
            // A long-text record has no values; its Text is what gets copied.
            var longText = new Record { Text = "long note" };
            grid.Rows.Add(new RowLongText(longText) { Record = longText, FixedValue = "n3" });
            using (new Host(grid, 400))
            {
                var table = grid.Controls[0];
                // The copy of the selected row 0, taken after a column scroll, still covers every
                // normal column. It is № and FixedValue, then date and time, then one "Name:
                // value" line per normal column.
                Host.Key(table, "Right ctrl+c");
                Assert.Equal("№n0 05-Mar-24 14:05:09 \nState: ON\nA: a0\nB: b0\nC: c0", Clipboard.GetText());

                // After going to row 3, the copy is the FixedValue, date and time followed by the
                // note.
                grid.GoToRow(3);
                Host.Key(table, "ctrl+c");
                Assert.Equal("№n3 05-Mar-24 14:05:09 long note", Clipboard.GetText());
            }

            var empty = MakeGrid(0);
            using (new Host(empty))
            {
                // With no rows, ctrl+c leaves the clipboard as it was.
                Host.Key(empty.Controls[0], "ctrl+c");
                Assert.Equal("№n3 05-Mar-24 14:05:09 long note", Clipboard.GetText());
            }
        }

        [Fact]
        public void HidingRowsRebuildsVisibleRowsMovesSelectionAndScrollRange()
        {
            var grid = MakeGrid(40);
            using (new Host(grid))
            {
                // Row 5 is selected and then hidden, and the selection moves to row 4 before it.
                grid.GoToRow(5);
                grid.Rows[5].Visible = false;
                grid.Refresh();
                Host.Pump();
                Assert.Same(grid.Rows[4], grid.SelectedRow);

                // Only rows 0 to 9 stay visible, and all of them fit in 17 rows, so the vertical
                // scroll area shrinks to width 0. Showing the rows again gives it back its 15 px.
                foreach (var row in grid.Rows.Where(x => x.Index >= 10))
                {
                    row.Visible = false;
                }
                grid.Refresh();
                Host.Pump();
                Assert.Equal(0, grid.Controls[3].Width);

                foreach (var row in grid.Rows.Where(x => x.Index >= 10))
                {
                    row.Visible = true;
                }
                grid.Refresh();
                Host.Pump();
                Assert.Equal(15, grid.Controls[3].Width);
            }
        }

        [Fact]
        public void GoesToRowsScrollsDownAndSetsWidthByColumns()
        {
            var grid = MakeGrid(40);
            using (new Host(grid))
            {
                // GoToRow centres row 30, so 30 - 17 / 2 = 22 is the first drawn row.
                grid.GoToRow(30);
                Assert.Same(grid.Rows[30], grid.SelectedRow);
                Assert.Equal(30 - 17 / 2, FirstDrawnRow(grid));

                grid.Rows[12].Visible = false;
                // Row 12 is hidden, so the row before it, 11, gets the selection.
                grid.GoToRow(grid.Rows[12]);
                Assert.Same(grid.Rows[11], grid.SelectedRow);

                // ScrollDown selects row 39 and puts it at the bottom, so 39 - 16 = 23 is the
                // first drawn row.
                grid.ScrollDown();
                Assert.Same(grid.Rows[39], grid.SelectedRow);
                Assert.Equal(39 - 16, FirstDrawnRow(grid));

                // With Dock cleared, SetWidthByColumns gives the 480 px of columns plus 16 px,
                // then 530 plus 16 after a 50 px column is added.
                grid.Dock = DockStyle.None;
                grid.SetWidthByColumns();
                Assert.Equal(480 + 15 + 1, grid.Width);
                grid.Columns.Add("D", 50);
                grid.SetWidthByColumns();
                Assert.Equal(530 + 15 + 1, grid.Width);
            }
        }

        [Fact]
        public void ResizesColumnsByDraggingHeaderEdgesWhileEnabled()
        {
            var grid = MakeGrid(3);
            using (new Host(grid))
            {
                var header = grid.Controls[1];
                // The grid is made without turning resizing on, and dragging A's right edge from x
                // 318 to 348 leaves A at 80.
                Host.Drag(header, 318, 10, 348, 10);
                Assert.Equal(80, grid.Columns["A"].Width);

                grid.ColumnResizingEnable = true;
                // With resizing on, the same 30 px drag widens A to 110.
                Host.Drag(header, 318, 10, 348, 10);
                Assert.Equal(110, grid.Columns["A"].Width);
                // Dragging State's right edge, at x 240, is expected to leave State at 60.
                Host.Drag(header, 238, 10, 268, 10);
                Assert.Equal(60, grid.Columns["State"].Width);
            }
        }

        [Fact]
        public void ToolTipOverColourCellShowsItsValueOnly()
        {
            var grid = MakeGrid(3);
            // Reads the private _toolTip field by reflection; GetField returns null if the name
            // doesn't match.
            var toolTip = (ToolTip) typeof(LightDataGrid).GetField("_toolTip", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(grid);
            using (new Host(grid))
            {
                var table = grid.Controls[0];
                // Row 1's State cell gives its value, OFF, as the tool tip text.
                Host.Input(table, "mousemove {0}", new Point(210, 15 + 7));
                Assert.Equal("OFF", toolTip.GetToolTip(table));
                // Over row 2's Date cell and over A's cell in row 0, the tool tip is switched off,
                // so only colour cells show one.
                Host.Input(table, "mousemove {0}", new Point(30, 2 * 15 + 7));
                Assert.False(toolTip.Active);
                Host.Input(table, "mousemove {0}", new Point(280, 7));
                Assert.False(toolTip.Active);
            }
        }
    }
}
