/*
 * A Windows Forms control that draws a scrollable grid of rows and columns itself, keeping a pixel
 * offset (_tablePosition) that the scroll bars, keyboard, wheel and mouse handlers update before
 * calling Refresh. ScrollOptionSet works out the scroll bar ranges from the visible row count, row
 * height, header height and summed visible column widths. GoToRow, GoToSelectedRow and
 * TryVerticalMoveTable then clamp against those limits, so ranges are recomputed after size or
 * content changes. OnPaint draws the rows first and the header band after them. Selection is held
 * in the Rows collection, and input handlers change it and raise the RowClick, RowDoubleClick and
 * VerticalScrollPosChange events.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DataGridLowMemoryUse.ColumnDravonix;
using DataGridDravonixBigMemoryUse.RowDravonix;
using static DravonixLibrary.DravonixTools;

namespace DataGridDravonixBigMemoryUse
{
    /// <summary>
    /// Представляет элемент управления DataGridDravonix.
    /// </summary>
    public sealed class DataGridBigMemoryUse : Control
    {

        /// <summary>
        /// Row collection, created with a back reference to this control; it holds the selection
        /// (SelectedRow, SelectedRowIndex) and the VisibleRows list that every paint, scroll and
        /// hit-test calculation indexes into.
        /// </summary>
        public readonly DataRows Rows;
        /// <summary>
        /// Set when a press starts inside the header band; while true, SelectRow does nothing and
        /// ResizeColumn may drag a column edge, until the button is released or the column reaches
        /// its minimal width.
        /// </summary>
        private bool _mouseWasDownOnHeaders;
        /// <summary>
        /// True between OnMouseDown and OnMouseUp; OnMouseMove uses it to move the selection to
        /// whatever row the pointer is dragged over.
        /// </summary>
        private bool _mouseIsDown;
        /// <summary>
        /// Pointer X at press time, then reset after each resize step, so ResizeColumn applies only
        /// the movement since the previous mouse move.
        /// </summary>
        private int _startMouseDownX;
        /// <summary>
        /// Row for which the tooltip was last set; together with the tooltip Tag it keeps the
        /// tooltip from being reset while the pointer stays on the same colour cell.
        /// </summary>
        private int _toolTipIndexRow;

        /// <summary>
        /// Row height in scaled pixels; RowHeight converts to and from caller units with ScaleKoef
        /// and GetScaledSize, and all layout maths uses this scaled value.
        /// </summary>
        private int _rowHeight;

        // под столбцами:
        private int _headerHeight;

        public const int DefaultColumnWidth = 70;

        /// <summary>
        /// Значение высоты строки.
        /// </summary>
        public int RowHeight
        {
            get { return (int)(_rowHeight / ScaleKoef); }
            set
            {
                var newHeight = GetScaledSize(value);
                // The incoming value is scaled before the comparison, so setting the same logical
                // height again causes no repaint.
                if (_rowHeight == newHeight)
                    return;
                _rowHeight = newHeight;                
                Refresh();
            }
        }

        /// <summary>
        /// Основное цвет таблицы.
        /// </summary>
        public Color MainGridColor
        {
            get { return _borderCellPen.Color; }
            set
            {
                // The pen is shared by all cell borders and the outer header lines; the setter
                // does not repaint, so the new colour appears on the next paint.
                _borderCellPen.Color = value;
            }
        }

        /// <summary>
        /// Высота верхнего столбца.
        /// </summary>
        public int HeaderHeight
        {
            get { return (int)(_headerHeight / ScaleKoef); }
            // Unlike RowHeight, this setter neither repaints nor recomputes scroll ranges; both
            // happen only on the next Refresh or ScrollOptionSet.
            set { _headerHeight = GetScaledSize(value); }
        }

        /// <summary>
        /// Шрифт верхнего столбца.
        /// </summary>
        public Font HeaderFont { get; set; }

        /// <summary>
        /// Включен ли верхний столбец.
        /// </summary>
        public bool HeaderVisible { get; set; }

        /// <summary>
        /// Вкл/выкл возможность менять ширину столбцов.
        /// </summary>
        public bool ColumnResizingEnable { get; set; }

        /// <summary>
        /// Raised with the current vertical offset after keyboard and wheel moves, scroll bar drags
        /// and every ScrollOptionSet run.
        /// </summary>
        public event EventHandler<ScrollPosChangeArgs> VerticalScrollPosChange;

        public event EventHandler<RowClickArgs> RowDoubleClick;
        public event EventHandler<RowClickArgs> RowClick;

        /// <summary>
        /// Внутренний метод срабатывания события RowClick.
        /// </summary>
        private void OnRowClick(RowClickArgs e)
        {
            RowClick?.Invoke(this, e);
        }

        /// <summary>
        /// Внутренний метод срабатывания события RowDoubleClick.
        /// </summary>
        private void OnRowDoubleClick(RowClickArgs e)
        {
            RowDoubleClick?.Invoke(this, e);
        }

        /// <summary>
        /// The argument carries _tablePosition.Y after it has been applied, in the same scaled
        /// pixels as the row height.
        /// </summary>
        private void OnVerticalScrollPosChange()
        {
            var e = new ScrollPosChangeArgs(_tablePosition.Y);
            VerticalScrollPosChange?.Invoke(this, e);
        }

        /// <summary>
        /// Взаимодействие со столбцами.
        /// </summary>
        public DataColumns Columns { get; private set; }

        /// <summary>
        /// Read straight from Rows; it may be null, which GoToSelectedRow and the click handlers
        /// check before using it.
        /// </summary>
        public Row SelectedRow => Rows.SelectedRow;

        /// <summary>
        /// Ширина видимой области грида.
        /// </summary>
        public int FullViewWidth
        {
            get
            {
                if (Columns.Count == 0)
                    return 0;
                // With a vertical bar its width is added; otherwise one pixel is added so the
                // closing right border line fits, e.g. two 70 px columns give 141.
                return VerticalScrollingIsNeeded
                    ? Columns.VisibleColumnsSumWidth + _verticalScrollBar.Width
                    : Columns.VisibleColumnsSumWidth + 1;
            }
        }

        /// <summary>
        /// Ширина вертикального ползунка.
        /// </summary>
        public int VerticalScrollBarWidth => _verticalScrollBar.Width;

        /// <summary>
        /// Количество обычных столбцов в таблице.
        /// </summary>
        public int CountNormalCells
        {
            // Number of leading columns painted as ordinary cells; for a RowLongText, DrawRows
            // spreads LongText over the first visible column whose index is at or beyond this
            // count.
            get { return Rows.CountOfNormalCells; }
            set { Rows.CountOfNormalCells = value; }
        }

        private int VisibleColumnsSumWidth => Columns.VisibleColumnsSumWidth;

        /// <summary>
        /// True when all visible rows plus the header are taller than the control; e.g. 20 rows of
        /// 20 px with a 35 px header need 435 px, so a 400 px high control scrolls.
        /// </summary>
        private bool VerticalScrollingIsNeeded => Rows.VisibleRows.Count * _rowHeight + _headerHeight > Height;

        /// <summary>
        /// Pixel offset of the view into the whole table: Y is kept in step with the vertical
        /// scroll bar value and X with the horizontal one, and both are subtracted when drawing and
        /// hit-testing.
        /// </summary>
        private Point _tablePosition = new Point(0, 0);

        /// <summary>
        /// Перо для отображения границ ячеек.
        /// </summary>
        private readonly Pen _borderCellPen = new Pen(Brushes.DarkGray);

        /// <summary>
        /// Перо для отображения границ ячеек столбцов.
        /// </summary>
        private readonly Pen _borderHeaderCellPen = Pens.White;

        /// <summary>
        /// Цвет фона заголовков таблицы.
        /// </summary>
        private readonly Brush _headerBrush = new SolidBrush(Color.FromArgb(0, 132, 165));

        /// <summary>
        /// Docked child scroll bars; ScrollOptionSet sets whether they are shown, and
        /// MaxYVisibleCoordinate subtracts the horizontal bar's height when it is visible.
        /// </summary>
        private readonly VScrollBar _verticalScrollBar = new VScrollBar();
        private readonly HScrollBar _horizontalScrollBar = new HScrollBar();

        /// <summary>
        /// Цвет фона выделеноой строки.
        /// </summary>
        private readonly Brush _selectRowBackBrush = new SolidBrush(Color.FromArgb(200, 200, 200));

        /// <summary>
        /// Текст фона выделеноой строки.
        /// </summary>
        private readonly Brush _selectRowForeBrush = Brushes.Black;

        private readonly ToolTip _toolTip = new ToolTip
        {
            AutomaticDelay = 750,
            ReshowDelay = 750,
            InitialDelay = 750,
            ShowAlways = false,
            AutoPopDelay = 10000
        };//задает паузу перед появлением подсказки в таблице

        /// <summary>
        /// Largest row top, in table pixels, whose row still fits whole in the body: offset plus
        /// height, minus header and one row; e.g. Y 100, height 400, header 35, rows 20 gives 445,
        /// less the horizontal bar height when it is shown.
        /// </summary>
        private int MaxYVisibleCoordinate
        {
            get
            {
                var addY = _tablePosition.Y + Height - _headerHeight - _rowHeight;
                if (_horizontalScrollBar.Visible)
                    addY -= _horizontalScrollBar.Height;
                return addY;
            }
        }

        /// <summary>
        /// Column being resized by a header drag; ResizeColumn picks it when a header press lies
        /// near its right edge, and OnMouseUp clears it.
        /// </summary>
        private Column _selectedColumn;

        public DataGridBigMemoryUse()
        {
            Font = new Font("Segoe UI Semibold", 9);
            HeaderVisible = true;
            _headerHeight = 35;
            ColumnResizingEnable = true;

            // All painting happens in OnPaint, which redraws the whole grid on each Refresh;
            // double buffering keeps these full redraws from flickering.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);

            Rows = new DataRows(this);
            Columns = new DataColumns();

            Controls.Add(_verticalScrollBar);
            _verticalScrollBar.Dock = DockStyle.Right;
            _verticalScrollBar.Scroll += VerticalScrolling;
            // _rowHeight is still 0 here because it is set further down; ScrollOptionSet assigns
            // the working LargeChange from the view height.
            _verticalScrollBar.LargeChange = _rowHeight;

            Controls.Add(_horizontalScrollBar);
            _horizontalScrollBar.Dock = DockStyle.Bottom;
            _horizontalScrollBar.Scroll += HorizontalScrolling;

            // HeaderFont starts as the same Font object assigned above; changing Font later does
            // not change it.
            HeaderFont = Font;
            _rowHeight = 20;
        }

        /// <summary>
        /// Scroll ranges are recomputed first so FullViewWidth knows whether vertical scrolling is
        /// needed; the control is then sized to the visible columns plus the vertical bar or a
        /// one-pixel border.
        /// </summary>
        public void SetWidth()
        {
            ScrollOptionSet();
            Width = FullViewWidth;
        }

        /// <summary>
        /// Selects the given row if it is visible; otherwise it selects the last visible row whose
        /// Index is below it, or the first visible row. It then scrolls so that row sits near the
        /// middle of the body.
        /// </summary>
        public void GoToRow(Row selectedRow)
        {
            var visibleRows = Rows.VisibleRows;
            if (visibleRows.Count == 0)
                return;
            Row firstVisibleRow;
            if (selectedRow.Visible)
                firstVisibleRow = selectedRow;
            else
            {
                firstVisibleRow = visibleRows[0];
                // The loop keeps the last visible row whose Index is smaller; e.g. with visible
                // indexes 2, 5 and 9 and a hidden row with Index 7, it stops at 9 and leaves row
                // 5.
                for (int i = 0; i < visibleRows.Count && visibleRows[i].Index < selectedRow.Index; i++)
                {
                    firstVisibleRow = visibleRows[i];
                }
            }
            firstVisibleRow.IsSelect = true;
            if (!VerticalScrollingIsNeeded)
            {
                Refresh();
                return;
            }
            // Row top minus half the body height centres the row; e.g. list position 30, 20 px
            // rows, height 400 and header 35 give 600 - 182 = 418. The result is then clamped to
            // the range Minimum to Maximum - LargeChange.
            var resPosition = visibleRows.IndexOf(firstVisibleRow) * _rowHeight - (Height - _headerHeight) / 2;
            if (resPosition < _verticalScrollBar.Minimum)
                resPosition = _verticalScrollBar.Minimum;
            else if (resPosition > _verticalScrollBar.Maximum - _verticalScrollBar.LargeChange)
                resPosition = _verticalScrollBar.Maximum - _verticalScrollBar.LargeChange;

            // Maximum - LargeChange can be negative when the rows barely overflow, so the result
            // is also floored at 0.
            if (resPosition < 0)
                resPosition = 0;
            _verticalScrollBar.Value = resPosition;
            // The thumb and the offset get the same value so the drawn rows match the scroll bar.
            _tablePosition.Y = resPosition;
            Refresh();
        }

        /// <summary>
        /// Selects the last row and brings it into view; ranges are refreshed first so
        /// GoToSelectedRow tests against current limits.
        /// </summary>
        public void ScrollDown()
        {
            ScrollOptionSet();
            Rows.Last.IsSelect = true;
            GoToSelectedRow();
        }

        /// <summary>
        /// Shows or hides each scroll bar, sets its range and step sizes, and pulls the offsets
        /// back inside the new ranges; callers run it after changes to size, rows or columns.
        /// </summary>
        internal void ScrollOptionSet()
        {
            var visibleRowsSumHeight = Rows.VisibleRows.Count * _rowHeight;
            _verticalScrollBar.Visible = VerticalScrollingIsNeeded;
            _horizontalScrollBar.Visible = VisibleColumnsSumWidth > Width;

            if (VerticalScrollingIsNeeded)
            {
                // Body height minus one row, the same span MaxYVisibleCoordinate uses; it becomes
                // the page size of the vertical bar.
                var viewHeight = Height - _headerHeight - _rowHeight;
                if (_horizontalScrollBar.Visible)
                    viewHeight -= _horizontalScrollBar.Height;
                _verticalScrollBar.Minimum = 0;
                // The height terms cancel and the horizontal bar height added below cancels its
                // subtraction above, so Maximum is the summed row height minus one row; e.g. 50
                // rows of 20 px give 980.
                _verticalScrollBar.Maximum = visibleRowsSumHeight - Height + viewHeight + _headerHeight;
                if (_horizontalScrollBar.Visible)
                {
                    _verticalScrollBar.Maximum += _horizontalScrollBar.Height;
                }
                // A control shorter than header plus one row gives a negative view height, so
                // LargeChange is kept at least 1.
                if (viewHeight < 0)
                    viewHeight = 1;
                _verticalScrollBar.LargeChange = viewHeight;
                // If the offset now runs past the end, for example after the control grew, it is
                // pulled back to Maximum - LargeChange, but not below 0.
                if (_tablePosition.Y + _verticalScrollBar.LargeChange > _verticalScrollBar.Maximum)
                {
                    _tablePosition.Y = _verticalScrollBar.Maximum - _verticalScrollBar.LargeChange;
                    if (_tablePosition.Y < 0)
                        _tablePosition.Y = 0;
                }
            }
            else
            {
                // When all rows fit, both the offset and the thumb return to the top.
                _tablePosition.Y = 0;
                _verticalScrollBar.Value = _verticalScrollBar.Minimum;
            }
            _verticalScrollBar.SmallChange = _rowHeight;

            if (VisibleColumnsSumWidth > Width)
            {
                // The page step is a tenth of the summed column width, e.g. 100 for 1000 px;
                // Maximum is the overflow plus that step, plus the vertical bar width when that
                // bar is shown.
                _horizontalScrollBar.LargeChange = VisibleColumnsSumWidth / 10;
                if (VerticalScrollingIsNeeded)
                    _horizontalScrollBar.Maximum = VisibleColumnsSumWidth - Width + _horizontalScrollBar.LargeChange + _verticalScrollBar.Width;
                else
                    _horizontalScrollBar.Maximum = VisibleColumnsSumWidth - Width + _horizontalScrollBar.LargeChange;
                // The small step is the summed visible width divided by the count of all columns,
                // so it is the average column width only when every column is visible.
                _horizontalScrollBar.SmallChange = VisibleColumnsSumWidth / Columns.Count;
                if (_tablePosition.X + _horizontalScrollBar.LargeChange > _horizontalScrollBar.Maximum)
                {
                    _tablePosition.X = _horizontalScrollBar.Maximum - _horizontalScrollBar.LargeChange;
                }
            }
            // Raised on every recalculation, whether or not Y changed.
            OnVerticalScrollPosChange();
            // Without a horizontal bar the X offset returns to 0 so the columns draw from the left
            // edge.
            if (!_horizontalScrollBar.Visible)
                if (_tablePosition.X > 0)
                    _tablePosition.X = 0;

        }

        /// <summary>
        /// Переходит к выделенной строке.
        /// </summary>
        internal void GoToSelectedRow()
        {
            if (Rows.Count == 0 || SelectedRow == null)
                return;
            // Pixel top of the selected row among visible rows; the view moves only when the row
            // does not fit whole between the top of the view and the last fully shown row.
            var y = _rowHeight * Rows.VisibleRows.IndexOf(SelectedRow);
            if (y >= _tablePosition.Y && y <= MaxYVisibleCoordinate)
                return;
            GoToRow(SelectedRow);

        }

        /// <summary>
        /// To call PreviewKeyDown event.
        /// </summary>
        /// <param name="keyData"></param>
        /// <returns></returns>
        protected override bool IsInputKey(Keys keyData)
        {
            // Arrow keys are reported as input keys so they reach OnKeyDown instead of moving
            // focus to another control.
            switch (keyData)
            {
                case Keys.Up:
                case Keys.Down:
                case Keys.Left:
                case Keys.Right:
                    return true;
                default:
                    return base.IsInputKey(keyData);
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            int delta;
            // Sign of the step: +1 for Up, Right and PageUp, -1 for Down, Left and PageDown; any
            // other key ends the handler here.
            switch (e.KeyCode)
            {
                case Keys.PageUp:
                case Keys.Up:
                case Keys.Right:
                    delta = 1;
                    break;
                case Keys.PageDown:
                case Keys.Left:
                case Keys.Down:
                    delta = -1;
                    break;
                case Keys.End:
                case Keys.Home:
                default:
                    return;
            }
            int realDelta;
            switch (e.KeyCode)
            {
                case Keys.Up:
                case Keys.Down:
                    // Up and Down move by SmallChange, which ScrollOptionSet sets to one row;
                    // PageUp and PageDown move by the page size. A positive value means upward in
                    // TryVerticalMoveTable.
                    realDelta = _verticalScrollBar.SmallChange * delta;
                    TryVerticalMoveTable(realDelta);
                    break;
                case Keys.Left:
                case Keys.Right:
                    realDelta = _horizontalScrollBar.SmallChange * delta;
                    // The sign is flipped because TryHorizontalMoveTable subtracts its argument:
                    // Right gives -SmallChange, so the thumb value grows and the view moves right.
                    TryHorizontalMoveTable(-realDelta);
                    break;
                case Keys.PageUp:
                case Keys.PageDown:
                    realDelta = _verticalScrollBar.LargeChange * delta;
                    TryVerticalMoveTable(realDelta);
                    break;
                default:
                    return;
            }
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            // Each wheel notch of 120 units is one row step; e.g. Delta 240 with 20 px rows gives
            // 40, moving the selection up two rows. A partial notch below 120 gives 0.
            var changeScrollPosition = e.Delta / 120 * _verticalScrollBar.SmallChange;
            TryVerticalMoveTable(changeScrollPosition);
        }

        /// <summary>
        /// Сдвигает таблицу на delta пикселей вверх (отрицательный delta - вниз).
        /// </summary>
        /// <param name="realDelta">Сдвиг в пикселях.</param>
        private void TryVerticalMoveTable(int realDelta)
        {
            if (Rows.VisibleRows.Count == 0)
                return;

            // The pixel step becomes whole rows; the selection moves by that many rows, and the
            // view moves only as far as needed to keep the new row shown.
            var rowIndexDelta = realDelta / _rowHeight;
            var tableDelta = 0;

            var selectedIndexRow = Rows.VisibleRows.IndexOf(SelectedRow) - rowIndexDelta;
            // A positive step moves the selection up, floored at row 0. If the row's top is above
            // the offset, the view moves by the gap; e.g. Y 100, rows 20, moving from 5 to 4 gives
            // a top of 80 and a shift of 20.
            if (rowIndexDelta > 0)
            {
                if (selectedIndexRow < 0)
                    selectedIndexRow = 0;
                if (selectedIndexRow * _rowHeight < _tablePosition.Y)
                    tableDelta = _tablePosition.Y - selectedIndexRow * _rowHeight;
                Rows.SelectedRow = Rows.VisibleRows[selectedIndexRow];
            }
            else
            {
                // A zero or negative step moves the selection down, capped at the last visible
                // row; if the row passes MaxYVisibleCoordinate, the shift is that negative
                // overshoot.
                if (selectedIndexRow >= Rows.VisibleRows.Count)
                    selectedIndexRow = Rows.VisibleRows.Count - 1;
                if (selectedIndexRow * _rowHeight > MaxYVisibleCoordinate)
                    tableDelta = MaxYVisibleCoordinate - selectedIndexRow * _rowHeight;
                Rows.SelectedRow = Rows.VisibleRows[selectedIndexRow];
            }
            // A shift larger than the step itself happens when the selection was far out of view;
            // it is dropped, so only the selection moves.
            if (Math.Abs(tableDelta) > Math.Abs(realDelta))
                tableDelta = 0;
            // The thumb value is clamped into Minimum to Maximum, because ScrollBar.Value throws
            // for values outside its range.
            var newPosition = _verticalScrollBar.Value - tableDelta;
            if (newPosition > _verticalScrollBar.Maximum)
                newPosition = _verticalScrollBar.Maximum;
            else if (newPosition < _verticalScrollBar.Minimum)
                newPosition = _verticalScrollBar.Minimum;

            _verticalScrollBar.Value = newPosition;
            _tablePosition.Y -= tableDelta;

            // Landing on the first or last row snaps the thumb to the matching end of its range.
            if (selectedIndexRow == 0)
                _verticalScrollBar.Value = _verticalScrollBar.Minimum;
            else if (selectedIndexRow == Rows.VisibleRowsCount - 1)
                _verticalScrollBar.Value = _verticalScrollBar.Maximum;
            Refresh();
            OnVerticalScrollPosChange();
        }

        /// <summary>
        /// Сдвигает таблицу на delta пикселей по горизонтали.
        /// </summary>
        /// <param name="delta">Сдвиг в пикселях</param>
        private void TryHorizontalMoveTable(int delta)
        {
            // Without a horizontal bar there is nothing to scroll, so arrow keys do nothing
            // horizontally.
            if (!_horizontalScrollBar.Visible)
                return;
            // The new value, Value - delta, is clamped to the range Minimum to Maximum -
            // LargeChange, and the X offset takes the same value; e.g. Value 50 and delta -20 give
            // 70 when that is in range.
            if (_horizontalScrollBar.Value - delta < _horizontalScrollBar.Minimum)
            {
                _horizontalScrollBar.Value = _horizontalScrollBar.Minimum;
                _tablePosition.X = _horizontalScrollBar.Minimum;
            }
            else if (_horizontalScrollBar.Value - delta > _horizontalScrollBar.Maximum - _horizontalScrollBar.LargeChange)
            {
                _horizontalScrollBar.Value = _horizontalScrollBar.Maximum - _horizontalScrollBar.LargeChange;
                _tablePosition.X = _horizontalScrollBar.Maximum - _horizontalScrollBar.LargeChange;
            }
            else
            {
                _horizontalScrollBar.Value -= delta;
                _tablePosition.X -= delta;
            }

            Refresh();
        }

        private void HorizontalScrolling(object sender, ScrollEventArgs e)
        {

            // A scroll bar drag writes its new value straight into the offset; the vertical
            // handler below also raises VerticalScrollPosChange.
            _tablePosition.X = e.NewValue;
            Refresh();
        }

        private void VerticalScrolling(object sender, ScrollEventArgs e)
        {
            _tablePosition.Y = e.NewValue;
            Refresh();
            OnVerticalScrollPosChange();
        }

        /// <summary>
        /// Смещение по Y для отрисовки тела таблицы 
        /// </summary>
        private int HeaderOffset => HeaderVisible ? _headerHeight : 0;

        /// <summary>
        /// Once the grid has rows, ranges are recomputed for the new size and the view is moved if
        /// the selected row no longer fits.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (Rows.Count == 0)
                return;
            ScrollOptionSet();
            GoToSelectedRow();
            Refresh();
        }

        /// <summary>
        /// Событие отрисовки элемента. Для обновления греда вызовите Refresh().
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Nothing is drawn, not even headers, while columns or rows are empty; rows are drawn
            // before the header band.
            base.OnPaint(e);
            if (Columns.Count == 0)
                return;
            if (Rows.Count == 0)
                return;

            DrawRows(e);
            DrawHeaders(e);
        }

        /// <summary>
        /// Отрисовка столбцов
        /// </summary>
        private void DrawHeaders(PaintEventArgs e)
        {
            if (!HeaderVisible)
                return;
            // Headers start at -X so they scroll sideways with the body, but always sit at the
            // top, whatever the vertical offset.
            var cellRectangle = new Rectangle(-_tablePosition.X, 0, Columns[0].Width, _headerHeight);
            var cellFRectangle = new RectangleF();
            var stringFormat = new StringFormat
            {
                Alignment = StringAlignment.Center,
                LineAlignment = StringAlignment.Center
            };
            
            var visibleColumns = Columns.FindAll(i => i.Visible);
            for (var j = 0; j < visibleColumns.Count; j++)
            {
                var column = visibleColumns[j];
                cellRectangle.Width = column.Width;
                e.Graphics.FillRectangle(_headerBrush, cellRectangle);
                Pen borderPen = _borderHeaderCellPen;
                // The first column's left edge uses the grid pen and the last column gets a
                // closing right line in it; inner dividers use the white pen.
                if (j == 0)
                    borderPen = _borderCellPen;
                if (j == visibleColumns.Count - 1)
                    e.Graphics.DrawLine(_borderCellPen, cellRectangle.X + column.Width, cellRectangle.Y, cellRectangle.X + column.Width, cellRectangle.Y + cellRectangle.Height);
                e.Graphics.DrawLine(borderPen, cellRectangle.X, cellRectangle.Y, cellRectangle.X, cellRectangle.Y + cellRectangle.Height);
                cellFRectangle.X = cellRectangle.X;
                cellFRectangle.Y = cellRectangle.Y;
                cellFRectangle.Width = cellRectangle.Width;
                cellFRectangle.Height = cellRectangle.Height;
                e.Graphics.DrawString(column.Name, HeaderFont, Brushes.White, cellFRectangle, stringFormat);
                cellRectangle.Offset(column.Width, 0);

            }
            stringFormat.Dispose();
        }

        /// <summary>
        /// Отрисовка строк
        /// </summary>
        private void DrawRows(PaintEventArgs e)
        {
            var cellRectangle = new Rectangle(-_tablePosition.X, HeaderOffset, 0, 0);
            var cellFRectangle = new RectangleF();
            var cellStringFormat = new StringFormat
            {
                Alignment = StringAlignment.Near,
                LineAlignment = StringAlignment.Center
            };



            var visibleRows = Rows.VisibleRows;
            // The first drawn row is ceil(Y / row height), so a partly scrolled-off row is skipped
            // and drawing starts at the body top; e.g. Y 45 with 20 px rows starts at row 3.
            for (var rowIndex = (int)Math.Ceiling((double)_tablePosition.Y / _rowHeight); rowIndex < visibleRows.Count; rowIndex++)
            {
                var row = visibleRows[rowIndex];
                // Drawing stops once a row's top lies below the bottom of the view in table
                // pixels.
                if (Height + _tablePosition.Y < rowIndex * _rowHeight)
                    break;
                Brush cellBackBrush;
                Brush cellForeBrush;
                // Selected rows use the shared grey background and black text brushes; other rows
                // use their own BackColor when set, else the control's.
                if (!row.IsSelect)
                {
                    // A new brush is made for each unselected row and disposed after it.
                    cellBackBrush = new SolidBrush(row.BackColor ?? BackColor);
                    cellForeBrush = Brushes.Black;
                }
                else
                {
                    cellBackBrush = _selectRowBackBrush;
                    cellForeBrush = _selectRowForeBrush;
                }
                cellRectangle.Height = _rowHeight;
                foreach (var column in Columns.Where(column => column.Visible))
                {
                    cellRectangle.Width = column.Width;
                    // Only columns that overlap 0 to Width are painted; off-screen columns still
                    // move the X position on.
                    if (cellRectangle.X + cellRectangle.Width > 0 && cellRectangle.X < Width)
                    {

                        // For a RowLongText, the first visible on-screen column at or past
                        // CountNormalCells starts one wide cell that runs to the right end of the
                        // visible columns; the break stops the remaining columns of that row.
                        if (row is RowLongText rowLongText && CountNormalCells <= column.Index)
                        {
                            var fontBrush = new SolidBrush(rowLongText.FontColor);
                            // Once scrolled past the normal cells, the wide cell is pinned to the
                            // left edge of the control.
                            if (_tablePosition.X > Rows.NormalCellsSumWidth)
                                cellRectangle.X = 0;
                            cellRectangle.Width = Columns.VisibleColumnsSumWidth - cellRectangle.X;
                            RectangleIntToFloat(ref cellRectangle, ref cellFRectangle);
                            cellFRectangle.X += 5;
                            e.Graphics.FillRectangle(cellBackBrush, cellRectangle);
                            cellFRectangle.Width = 3100;
                            e.Graphics.DrawString(rowLongText.LongText, Font, fontBrush, cellFRectangle, cellStringFormat);
                            e.Graphics.DrawLine(_borderCellPen, cellRectangle.X, cellRectangle.Y, cellRectangle.X, cellRectangle.Y + cellRectangle.Height);
                            e.Graphics.DrawLine(_borderCellPen, 0, cellRectangle.Y, Columns.VisibleColumnsSumWidth, cellRectangle.Y);
                            e.Graphics.DrawLine(_borderCellPen, 0, cellRectangle.Y + cellRectangle.Height, Columns.VisibleColumnsSumWidth, cellRectangle.Y + cellRectangle.Height);
                            var textWidth = e.Graphics.MeasureString(rowLongText.LongText, Font).Width;
                            // A right border is drawn only when the text ends before the right
                            // edge of the table.
                            if (cellRectangle.X + textWidth < Columns.VisibleColumnsSumWidth)
                                e.Graphics.DrawLine(_borderCellPen, Columns.VisibleColumnsSumWidth, cellRectangle.Y, Columns.VisibleColumnsSumWidth, cellRectangle.Y + cellRectangle.Height);
                            fontBrush.Dispose();
                            break;
                        }
                        e.Graphics.FillRectangle(cellBackBrush, cellRectangle);
                        e.Graphics.DrawRectangle(_borderCellPen, cellRectangle);
                        // A cell starting left of 0 has its left border off-screen, so a line is
                        // drawn at x 0 instead.
                        if (cellRectangle.X < 0)
                            e.Graphics.DrawLine(_borderCellPen, 0, cellRectangle.Y, 0, cellRectangle.Y + cellRectangle.Height);

                        RectangleIntToFloat(ref cellRectangle, ref cellFRectangle);
                        var cellValueObj = row.Cells[column.Index];
                        string cellValue;
                        // Null cells show "0"; float and double values use the column's
                        // CellsFormat; any other value uses ToString.
                        if (cellValueObj == null)
                            cellValue = "0";
                        else if (cellValueObj is float floatValue)
                            cellValue = floatValue.ToString(column.CellsFormat);
                        else if (cellValueObj is double doubleValue)
                            cellValue = doubleValue.ToString(column.CellsFormat);
                        else
                            cellValue = cellValueObj.ToString();

                        var columnCellStringFormat = new StringFormat
                        {
                            Alignment = column.LeftAligment,
                            LineAlignment = StringAlignment.Center
                        };

                        // ColorColumn cells show a swatch in the colour GetColor returns for the
                        // cell text, instead of the text itself.
                        if (column is ColorColumn columnColor)
                        {
                            var color = columnColor.GetColor(cellValue);
                            FillColorCell(cellFRectangle, e.Graphics, color);
                        }
                        else
                        {
                            e.Graphics.DrawString(cellValue, Font, cellForeBrush, cellFRectangle, columnCellStringFormat);
                        }
                        columnCellStringFormat.Dispose();
                    }
                    cellRectangle.Offset(column.Width, 0);
                }
                // Only the per-row brush made above is disposed; the shared selection brushes stay
                // alive.
                if (!row.IsSelect)
                    cellBackBrush.Dispose();
                // Moves down one row and resets X to the left edge of the table.
                cellRectangle.Offset(0, _rowHeight);
                cellRectangle.X = -_tablePosition.X;
            }

            cellStringFormat.Dispose();
        }

        private static void FillColorCell(RectangleF cellFRectangle, Graphics graphics, Color color)
        {
            // Insets the swatch by 6 px at the top and 5 at the bottom (height minus 11), and by 4
            // px on the left and 3 on the right (width minus 7).
            var space = 5;
            cellFRectangle.Y += space + 1;
            cellFRectangle.Height -= 2 * space + 1;
            space = 3;
            cellFRectangle.X += space + 1;
            cellFRectangle.Width -= 2 * space + 1;
            var colorBrush = new SolidBrush(color);
            graphics.FillRectangle(colorBrush, cellFRectangle);
            colorBrush.Dispose();
        }

        /// <summary>
        /// Copies the integer cell rectangle into the reused float rectangle that DrawString and
        /// the swatch fill take.
        /// </summary>
        private static void RectangleIntToFloat(ref Rectangle cellRectangle, ref RectangleF cellFRectangle)
        {
            cellFRectangle.X = cellRectangle.X;
            cellFRectangle.Y = cellRectangle.Y;
            cellFRectangle.Width = cellRectangle.Width;
            cellFRectangle.Height = cellRectangle.Height;
        }

        /// <summary>
        /// Each move runs the resize check, moves the selection while the button is held, updates
        /// the tooltip, then takes focus so later key presses reach OnKeyDown.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (ColumnResizingEnable)
                ResizeColumn(e);
            if (_mouseIsDown)
                SelectRow(e);
            SetToolTip(e);
            Select();
        }

        private void SetToolTip(MouseEventArgs mouseEventArgs)
        {
            // Row under the pointer counted from the first drawn row, as DrawRows does; with an
            // offset of 45, a header of 35, rows of 20 and Y = 75, that is row 3 + 2 = 5.
            var rowIndex = (int)Math.Ceiling((double)_tablePosition.Y / _rowHeight) + (mouseEventArgs.Y - HeaderOffset) / _rowHeight;
            // Pointer positions outside the row range leave the tooltip as it is.
            if (rowIndex >= Rows.VisibleRowsCount || rowIndex < 0)
                return;
            var width = 0;
            // Column right edges are summed over visible columns; the first edge to the right of
            // the pointer, after subtracting X, marks the column under it.
            for (var i = 0; i < Columns.Count; i++)
            {
                var column = Columns[i];
                if (column.Visible)
                {
                    width += column.Width;
                    // A row with fewer cells than this column's index ends the search without
                    // changing the tooltip.
                    if (Rows.VisibleRows[rowIndex].Cells.Count <= i)
                        return;
                    if (width - _tablePosition.X > mouseEventArgs.X)
                    {
                        if (Columns[i] is ColorColumn)
                        {
                            var colorValue = Rows.VisibleRows[rowIndex].Cells[i];
                            // The tooltip is reset only when the value or the row differs, so a
                            // pointer resting on one cell does not restart the delay.
                            if (_toolTip.Tag != colorValue || _toolTipIndexRow != rowIndex)
                            {
                                _toolTip.Tag = colorValue;
                                _toolTip.RemoveAll();
                                _toolTip.SetToolTip(this, colorValue?.ToString());
                                _toolTip.Active = true;
                                _toolTipIndexRow = rowIndex;
                            }
                        }
                        else
                        {
                            // Other columns switch the tooltip off and mark it with a placeholder
                            // Tag, so moving back onto a colour cell sets it again.
                            _toolTip.RemoveAll();
                            _toolTip.SetToolTip(this, "nothing");
                            _toolTip.Active = false;
                            _toolTip.Tag = "nothing";
                            _toolTipIndexRow = rowIndex;
                        }
                        return;
                    }
                }

            }
        }

        private void SelectRow(MouseEventArgs e)
        {
            // A press that began in the header is a resize drag, so it never changes the
            // selection.
            if (_mouseWasDownOnHeaders)
                return;
            var visibleRows = Rows.VisibleRows;
            var rectangle = new Rectangle(0, HeaderOffset, Width, 0);
            for (int index = 0; index < visibleRows.Count; index++)
            {
                var row = visibleRows[index];
                if (Height + _tablePosition.Y < index * _rowHeight)
                    break;
                // Rows above the offset are skipped, so the first row tested is the one DrawRows
                // places at the body top; the test rectangle then moves down one row per row
                // tested.
                if (_tablePosition.Y <= index * _rowHeight)
                {
                    rectangle.Height = _rowHeight;
                    if (rectangle.Contains(e.X, e.Y))
                    {
                        // Setting IsSelect stores this row's Index as the grid's selected index.
                        row.IsSelect = true;
                        Refresh();
                        return;
                    }
                    rectangle.Offset(0, _rowHeight);
                }

            }
        }

        private void ResizeColumn(MouseEventArgs e)
        {
            var cellRectangle = new Rectangle(-_tablePosition.X, 0, 0, 0);

            for (int i = 0; i < Columns.Count; i++)
            {
                if (Columns[i].Visible)
                {
                    // ColorColumn edges cannot be dragged; their width only moves the edge
                    // position on.
                    if (Columns[i] is ColorColumn)
                    {
                        cellRectangle.Offset(Columns[i].Width, 0);
                        continue;
                    }

                    // Below the header no edge is detected, but a drag already under way still
                    // continues below the loop.
                    if (e.Y > _headerHeight)
                        break;
                    // Within 15 px of a column's right edge the resize cursor is shown; during a
                    // header press that column becomes the drag target.
                    if (Math.Abs(cellRectangle.X + Columns[i].Width - e.X) < 15)
                    {
                        Cursor.Current = Cursors.SizeWE;
                        if (_mouseWasDownOnHeaders)
                            _selectedColumn = Columns[i];
                    }
                    cellRectangle.Offset(Columns[i].Width, 0);

                }
            }
            if (_selectedColumn != null && _mouseWasDownOnHeaders)
            {
                // The width grows by the movement since the last event; e.g. a press at 200 and a
                // move to 212 add 12, and the start becomes 212.
                var deltaMove = e.X - _startMouseDownX;
                // A step that would take the width to MinimalWidth or below ends the drag instead
                // of applying it.
                if (_selectedColumn.Width + deltaMove > Column.MinimalWidth)
                    _selectedColumn.Width += deltaMove;
                else
                {
                    _mouseWasDownOnHeaders = false;
                    Cursor.Current = Cursors.Arrow;
                    return;
                }
                _startMouseDownX = e.X;
                Refresh();
            }
        }


        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // A press above the header height marks a header press for the resize logic.
            if (e.Y < _headerHeight)
                _mouseWasDownOnHeaders = true;
            // The selection also changes on the press, so OnClick and OnDoubleClick report the row
            // that was pressed.
            SelectRow(e);
            _mouseIsDown = true;
            _startMouseDownX = e.X;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // Releasing the button ends both row dragging and column resizing.
            _mouseWasDownOnHeaders = false;
            _mouseIsDown = false;
            _selectedColumn = null;
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            SelectRow(e);
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);
            if (Rows.VisibleRowsCount > 0 && SelectedRow != null)
                OnRowDoubleClick(new RowClickArgs(SelectedRow));
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            // Raised only when some row is visible and a row is selected; the argument is the
            // current selection.
            if (Rows.VisibleRowsCount > 0 && SelectedRow != null)
                OnRowClick(new RowClickArgs(SelectedRow));
        }
    }

    /// <summary>
    /// Carries the row that was selected when the click or double click was raised.
    /// </summary>
    public class RowClickArgs : EventArgs
    {
        public readonly Row ClickedRow;

        public RowClickArgs(Row clickedRow)
        {
            ClickedRow = clickedRow;
        }
    }

    /// <summary>
    /// Carries the new vertical offset in the same scaled pixels as the row height.
    /// </summary>
    public class ScrollPosChangeArgs : EventArgs
    {
        public readonly int NewPosition;

        public ScrollPosChangeArgs(int newPosition)
        {
            NewPosition = newPosition;
        }
    }
}
