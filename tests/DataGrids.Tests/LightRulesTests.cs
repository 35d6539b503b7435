/*
 * Unit tests for the grid's row selection and visibility, its fixed and normal column split with
 * the visible width sum, and the vertical scroll bar's grip geometry, paging, dragging and arrow
 * repeat. The scroll tests host the bar in a 15 by 200 host, then draw it, click it, drag it or
 * feed it mouse input and pump time.
 */
using System.Drawing;
using System.Linq;
using DataGridLowMemoryUse.ColumnDravonix;
using DataGridLowMemoryUse.RowDravonix;
using DataGridLowMemoryUse.Scrolls;
using Xunit;

namespace DataGrids.Tests
{
    public class LightRulesTests
    {
        [Fact]
        public void DataRowsSelectOneRowAndMoveHiddenSelectionToNearestVisibleRow()
        {
            var rows = new DataRows();
            var rebuilds = 0;
            rows.VisibilityChange += (sender, e) => rebuilds++;
            for (var i = 0; i < 5; i++)
            {
                rows.Add(new RowData(null));
            }
            // The first row added comes out selected, and selecting row 3 then clears it, so only
            // one row is selected at a time.
            Assert.True(rows[0].IsSelect);
            rows[3].IsSelect = true;
            Assert.False(rows[0].IsSelect);

            rows[3].Visible = false;
            rows[2].Visible = false;
            Assert.Equal(new[] { 0, 1, 4 }, rows.VisibleRows.Select(x => x.Index));
            // Row 3 held the selection, so once rows 3 and 2 are hidden it lands on row 1.
            Assert.Same(rows[1], rows.SelectedRow);
            Assert.Same(rows.VisibleRows, rows.VisibleRows);
            // Two Visible changes raise VisibilityChange only once, and repeated reads of
            // VisibleRows return the same list instance.
            Assert.Equal(1, rebuilds);

            rows[0].IsSelect = true;
            rows[0].Visible = false;
            rows[1].Visible = false;
            Assert.Single(rows.VisibleRows);
            Assert.Same(rows[4], rows.SelectedRow);

            rows[4].Visible = false;
            Assert.Empty(rows.VisibleRows);
            // With no visible row left, the selection stays on the last row hidden.
            Assert.Same(rows[4], rows.SelectedRow);
        }

        [Fact]
        public void DataColumnsSplitFixedAndNormalByIndexAndKeepWidthSumCurrent()
        {
            var columns = new DataColumns { FixedColumnCount = 2 };
            columns.Add("F1", 30);
            columns.Add("F2", 40);
            columns.Add("N1", 50);
            columns.Add("N2", 60);
            // The width sum is 30 + 40 + 50 + 60 = 180, and hiding F2 drops it to 140.
            Assert.Equal(180, columns.VisibleColumnsSumWidth);

            columns["F2"].Visible = false;
            Assert.Equal(new[] { "F1" }, columns.GetVisibleFixedColumns().Select(x => x.Name));
            Assert.Equal(new[] { "N1", "N2" }, columns.GetVisibleNormalColumns().Select(x => x.Name));
            Assert.Equal(140, columns.VisibleColumnsSumWidth);

            columns.Add("N3", 70);
            Assert.Equal(210, columns.VisibleColumnsSumWidth);
            columns["N1"].Width = 5;
            // 175 is 210 less 35, so N1 counts as 15 px after being asked for 5.
            Assert.Equal(175, columns.VisibleColumnsSumWidth);
            columns[3] = new Column { Name = "X", Width = 20 };
            // Index 3 holds N2, so replacing it with a 20 px column gives 175 - 60 + 20 = 135.
            Assert.Equal(135, columns.VisibleColumnsSumWidth);
        }

        [Fact]
        public void LightScrollMapsPositionToGripAndPagesAndDragsWithinBounds()
        {
            // A 200 px bar: a 166 px track, and the grip at its 20 px minimum.
            var scroll = new VerticalScroll { Maximum = 100, LargeChange = 10 };
            var changes = 0;
            scroll.ChangePos += (sender, e) => changes++;
            using (new Host(scroll, 15, 200))
            {
                scroll.Position = 50;
                var drawn = Host.Draw(scroll);
                var grip = ColorTranslator.FromHtml("#CDCDCD");
                // The 17 px arrows leave a 166 px track, and 146 px of travel at Position 50 of
                // 100 puts the grip top at 73, so it covers 73 to 92.
                Assert.Equal(grip, drawn.GetPixel(7, 17 + 73));
                Assert.Equal(grip, drawn.GetPixel(7, 17 + 92));
                Assert.NotEqual(grip, drawn.GetPixel(7, 17 + 72));
                Assert.NotEqual(grip, drawn.GetPixel(7, 17 + 93));
                Assert.Equal(0, changes);

                // Clicks below and above the grip page by LargeChange, and each click raises
                // ChangePos once.
                Host.Click(scroll, 7, 150);
                Assert.Equal(60, scroll.Position);
                Host.Click(scroll, 7, 40);
                Assert.Equal(50, scroll.Position);
                Assert.Equal(2, changes);
                scroll.Position = 95;
                Host.Click(scroll, 7, 180);
                // 95 + 10 stops at Maximum 100.
                Assert.Equal(100, scroll.Position);

                // Maximum 40 makes the grip 33 px, at the end of the track's 133 px of travel.
                scroll.Maximum = 40;
                Assert.Equal(40, scroll.Position);
                Host.Drag(scroll, 7, 17 + 133 + 10, 7, 17 + 66 + 10);
                // The integer result is 66 * 40 / 133 = 19.
                Assert.Equal(66 * 40 / 133, scroll.Position);
                Host.Drag(scroll, 7, 17 + 66 + 10, 7, 0);
                // Dragging past the top stops at 0.
                Assert.Equal(0, scroll.Position);

                // Content that fits gives Maximum 0: the arrows and Position keep the grip at 0.
                scroll.Maximum = 0;
                Host.Click(scroll, 7, 200 - 8);
                scroll.Position = 5;
                Assert.Equal(grip, Host.Draw(scroll).GetPixel(7, 17));
            }
        }

        [Fact]
        public void LightScrollArrowStepsOnceThenRepeatsAfterTwoSeconds()
        {
            var scroll = new VerticalScroll { Maximum = 100, LargeChange = 10 };
            using (new Host(scroll, 15, 200))
            {
                // The mouse goes down on the down arrow, 8 px from the bottom.
                Host.Input(scroll, "mousemove {0} mousedown 1", new Point(7, 200 - 8));
                Host.Pump(500);
                // After 500 ms the arrow has stepped once.
                Assert.Equal(1, scroll.Position);
                Host.Pump(2000);
                Host.Input(scroll, "mouseup 1");
                // Holding past two seconds repeats the step, carrying Position beyond 5.
                Assert.True(scroll.Position > 5);
            }
        }
    }
}
