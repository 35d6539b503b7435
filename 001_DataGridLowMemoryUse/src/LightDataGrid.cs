using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DataGridLowMemoryUse.ColumnDravonix;
using DataGridLowMemoryUse.RowDravonix;
using DataGridLowMemoryUse.Scrolls;
using DravonixLibrary;

namespace DataGridLowMemoryUse
{
    /// <summary>
    /// Простая таблица на основе доступа к диску, дабы экономить ОЗУ
    /// </summary>
    public sealed class LightDataGrid : Control
    {
        /// <summary>
        /// Декорация для управления положением
        /// </summary>
        private const int ScrollThickness = 15;

        /// <summary>
        /// Ширина колонок с датой/временем по-умолчанию
        /// </summary>
        public const int DefaultColumnWidth = 70;

        #region Scrolls

        /// <summary>
        /// Требуется доопределить размер полоски прокрутки
        /// </summary>
        private bool _needToUpdateScroll = true;

        /// <summary>
        /// Вертикальная полоска прокрутки
        /// </summary>
        private readonly LightScroll _verticalScroll = new VerticalScroll();

        /// <summary>
        /// Горизонтальная полоска прокрутки
        /// </summary>
        private readonly LightScroll _horizontalScroll = new HorizontalScroll();

        #endregion

        /// <summary>
        /// Был ли произведён щелчок над областью заголовков
        /// </summary>
        private bool _mouseWasDownOnHeaders;

        /// <summary>
        /// Был ли произведен щелчок мыши по ячейке таблицы
        /// </summary>
        private bool _mouseIsDownTableField;

        /// <summary>
        /// Дата-грид
        /// </summary>
        private readonly Control _tableField = new DbControl();

        /// <summary>
        /// Шапка
        /// </summary>
        private readonly Control _headerField = new DbControl();

        /// <summary>
        /// Правая панель
        /// </summary>
        private readonly Control _rightPanel = new Control();

        /// <summary>
        /// Линия раздела
        /// </summary>
        private readonly Pen _borderCellPen = new Pen(Brushes.DarkGray);

        /// <summary>
        /// Линия раздела ячеек шапки
        /// </summary>
        private readonly Pen _borderHeaderCellPen = Pens.White;

        /// <summary>
        /// Угловой элемент
        /// </summary>
        private readonly Control _corner = new Control();
        
        /// <summary>
        /// Кисть установленного сигнала
        /// </summary>
        private readonly Brush _signalValueBrush = new SolidBrush(ColorTranslator.FromHtml("#cc6666"));

        /// <summary>
        /// Кисть выделенной строки
        /// </summary>
        private readonly Brush _selectRowBackBrush = new SolidBrush(Color.FromArgb(200, 200, 200));

        /// <summary>
        /// Шрифт выделенной строки
        /// </summary>
        private readonly Brush _selectRowForeBrush = Brushes.Black;

        /// <summary>
        /// Элемент всплывающей подсказки
        /// </summary>
        private readonly ToolTip _toolTip = new ToolTip { AutomaticDelay = 750, ReshowDelay = 750, InitialDelay = 750, ShowAlways = false, AutoPopDelay = 10000, Tag = "Empty" };
        
        /// <summary>
        /// Шрифт заголовка
        /// </summary>
        public Font HeaderFont { get; set; } = new Font("Segoe UI Semibold", 9f);

        /// <summary>
        /// Конструктор
        /// </summary>
        public LightDataGrid()
        {
            // Adding the child controls first matters for docking: Windows Forms docks children in
            // reverse order of the Controls collection, so _tableField (Fill, added first) gets
            // whatever space the header, horizontal scroll and right panel leave.
            ControlsSet();

            // Assigning Font here differs from the inherited default font, so OnFontChanged runs
            // and builds _signalFont; signal cells are drawn with _signalFont.
            Font = new Font("Segoe UI Semibold", 9f);

            // The handlers are attached after the child controls exist, because both handlers
            // recompute scroll settings from the sizes of _tableField and _rightPanel.
            Columns.ChangeVisibleWidth += Columns_ChangeVisibleWidth;
            Rows.VisibilityChange += Rows_VisibilityChange;
        }

        /// <summary>
        /// Признак того, что в таблице изменилась видимость строк
        /// </summary>
        private void Rows_VisibilityChange(object sender, EventArgs e)
        {
            // Scroll limits are recomputed before moving to the selection, because GoToRow clamps
            // against _verticalScroll.Minimum and Maximum and reads VerticalScrollingIsEnable from
            // the right panel width.
            ScrollsOptionSet();

            GoToSelectedRow();
        }

        /// <summary>
        /// При изменении размера таблицы размер полос прокрутки нуждается в коррекции
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            // Only marks the scroll bars as stale; the next Paint of the table or header
            // recomputes them, so one resize does not recompute them several times.
            _needToUpdateScroll = true;

            _tableField.Refresh();
            _headerField.Refresh();
        }

        /// <summary>
        /// Высота строки
        /// </summary>
        /// <remarks>
        /// По-умолчанию 15, но т.к. значение подбирается для отображения при масштабе 1400*1050, а иные разрешения не так возможно на это повлияют, 
        /// то необходимо учитывать masterкоэффициент с DravonixTools
        /// </remarks>
        private int _rowHeight = 15;

        /// <summary>
        /// Высота строки
        /// </summary>
        public int RowHeight
        {
            // _rowHeight is stored already scaled by DravonixTools, so the getter divides by
            // ScaleKoef and returns the unscaled value the caller set.
            get { return (int) (_rowHeight / DravonixTools.ScaleKoef); }
            set
            {
                // The incoming value is scaled before comparing, so setting the value the getter
                // returned compares equal and causes no redraw.
                var newValue = DravonixTools.GetScaledSize(value);
                if (_rowHeight == newValue)
                    return;
                _rowHeight = newValue;
                _tableField.Refresh();
            }
        }

        /// <summary>
        /// Цвет линии разделителей ячеек
        /// </summary>
        public Color MainGridColor
        {
            get { return _borderCellPen.Color; }
            set { _borderCellPen.Color = value; }
        }


        /// <summary>
        /// Цвет шапки
        /// </summary>
        private Color _headerColor = Color.FromArgb(0, 132, 165);

        /// <summary>
        /// Цвет шапки
        /// </summary>
        public Color HeaderColor
        {
            get { return _headerColor; }
            set
            {
                _headerColor = value;
                // A new brush is built for every assignment; the header is not refreshed here, so
                // the new colour appears on the next header repaint.
                _headerBrush = new SolidBrush(_headerColor);
            }
        }

        /// <summary>
        /// Цвет фона записи об автоматическом изменении уставки
        /// </summary>
        private Color _autoChangeSettingsBackColor = ColorTranslator.FromHtml("#d7f3f7");

        /// <summary>
        /// Цвет фона записи об автоматическом изменении уставки
        /// </summary>
        public Color AutoChangeSettingColor
        {
            get { return _autoChangeSettingsBackColor; }
            set
            {
                // An equal colour returns early to avoid a needless full table repaint.
                if (_autoChangeSettingsBackColor.Equals(value))
                    return;
                _autoChangeSettingsBackColor = value;
                _tableField.Refresh();
            }
        }

        /// <summary>
        /// Цвет фона записи об удалённом изменении уставки
        /// </summary>
        private Color _remoteChangeSettingsBackColor = Color.FromArgb(50, 20, 142, 72);

        /// <summary>
        /// Цвет фона записи об удалённом изменении уставки
        /// </summary>
        public Color RemoteChangeSettingColor
        {
            get { return _remoteChangeSettingsBackColor; }
            set
            {
                if (_remoteChangeSettingsBackColor.Equals(value))
                    return;
                _remoteChangeSettingsBackColor = value;
                _tableField.Refresh();
            }
        }

        /// <summary>
        /// Кисть, необходимая для заливки шапки, чтобы два раза не кликать по событию
        /// </summary>
        private Brush _headerBrush = new SolidBrush(Color.FromArgb(0, 132, 165));


        /// <summary>
        /// Высота шапки в пикселях
        /// </summary>
        /// <remarks>
        /// По-умолчанию 15, но т.к. значение подбирается для отображения при разрешения 1400*1050, а иные разрешения не так возможно на это повлияют, 
        /// то необходимо учитывать мастеркоэффициент с DravonixTools
        /// </remarks>
        private int _headerHeight = 32;

        /// <summary>
        /// Высота шапки
        /// </summary>
        public int HeaderHeight
        {
            // As with RowHeight, the field holds the scaled height and the getter undoes the
            // scaling.
            get { return (int) (_headerHeight / DravonixTools.ScaleKoef); }
            set
            {
                _headerHeight = DravonixTools.GetScaledSize(value);
                // While the header is hidden its height stays 0; the new height is only stored and
                // applied when HeaderVisible becomes true.
                if (_headerVisible)
                    _headerField.Height = _headerHeight;
            }
        }

        /// <summary>
        /// Видимость заголовка
        /// </summary>
        private bool _headerVisible = true;

        /// <summary>
        /// Видимость заголовка
        /// </summary>
        public bool HeaderVisible
        {
            get { return _headerVisible; }
            set
            {
                _headerVisible = value;
                // A height of 0 hides the header without removing it from the layout; DrawHeaders
                // also returns early when it is hidden.
                _headerField.Height = _headerVisible ? _headerHeight : 0;
            }
        }

        /// <summary>
        /// Строки таблицы
        /// </summary>
        public readonly DataRows Rows = new DataRows();

        /// <summary>
        /// Колонки таблицы
        /// </summary>
        public readonly DataColumns Columns = new DataColumns();

        /// <summary>
        /// Выделенная строка
        /// </summary>
        public Row SelectedRow => Rows.SelectedRow;

        /// <summary>
        /// Колонка, которая должна меняться при изменении и перемещении курсора
        /// </summary>
        private Column _selectedColumn;

        /// <summary>
        /// Возможность изменения ширины колонок перетаскиванием
        /// </summary>
        public bool ColumnResizingEnable { get; set; }

        /// <summary>
        /// Строка, к которой можно обратиться для изменения на неё внимания
        /// </summary>
        private Row _oldSelectedRow;

        /// <summary>
        /// Прокрутка таблицы вниз: выбор последней строки таблицы и переход на неё
        /// </summary>
        public void ScrollDown()
        {
            ScrollsOptionSet();

            // Selecting the last row first lets GoToSelectedRow scroll to it; Rows.Last is used
            // without a check, so the row collection must not be empty here.
            Rows.Last.IsSelect = true;

            GoToSelectedRow();
        }

        /// <summary>
        /// Установить ширину таблицы, чтобы возможно более много отображалось
        /// </summary>
        public void SetWidthByColumns()
        {
            ScrollsOptionSet();

            // The extra pixel leaves room for the closing vertical border line drawn after the
            // last column.
            Width = Columns.VisibleColumnsSumWidth + _rightPanel.Width + 1;
        }

        /// <summary>
        /// Перейти к определённой строке порядково
        /// </summary>
        /// <param name="idx">Порядок строки</param>
        public void GoToRow(int idx)
        {
            // Negative or out-of-range indexes into the visible rows are ignored without changing
            // the selection.
            if (idx < 0) return;
            var rowsVisible = Rows.VisibleRows;
            if (rowsVisible.Count == 0) return;
            if (rowsVisible.Count < idx + 1) return;

            //Переходим к указанной строке.
            GoToRow(rowsVisible[idx]);
        }


        /// <summary>
        /// Перейти к конкретной строке
        /// </summary>
        /// <param name="selectedRow">Строка</param>
        public void GoToRow(Row selectedRow)
        {
            List<Row> rowsVisible = Rows.VisibleRows;

            if (rowsVisible.Count == 0)
                return;

            Row selected;
            // A hidden row cannot be shown, so the selection falls back to the last visible row
            // whose Index is below the requested one, or to the first visible row when none is
            // below.
            if (selectedRow.Visible == false)
            {
                selected = rowsVisible[0];

                for (int idx = 0; idx < rowsVisible.Count && rowsVisible[idx].Index < selectedRow.Index; idx++)
                    selected = rowsVisible[idx];

            }
            else
                selected = selectedRow;

            selected.IsSelect = true;

            // When every row fits, the right panel has width 0 and the view is pinned to the top.
            if (VerticalScrollingIsEnable == false)
            {
                _verticalScroll.Position = 0;
                _tableField.Refresh();
                return;
            }

            //Округляем с целью получения более адекватных результатов позиционирования при пролистывании 
            var baseOverhead = _tableField.Height / _rowHeight;

            //Количество переходов на меньшие значения для отображения выделенной записи.
            var delta = rowsVisible.IndexOf(selected) - baseOverhead / 2;

            // Rows near the start or end cannot be centred, so the position is clamped into the
            // scroll range.
            if (delta < _verticalScroll.Minimum)
                delta = _verticalScroll.Minimum;
            else if (delta > _verticalScroll.Maximum)
                delta = _verticalScroll.Maximum;

            _verticalScroll.Position = delta;

            _tableField.Refresh();
        }

        /// <summary>
        /// Событие двойного щелчка по строке
        /// </summary>
        public event EventHandler<RowClickArgs> RowDoubleClick;

        /// <summary>
        /// Событие щелчка по строке
        /// </summary>
        public event EventHandler<RowClickArgs> RowClick;

        /// <summary>
        /// Установить свойства контролов
        /// </summary>
        private void ControlsSet()
        {
            Controls.Add(_tableField);
            Controls.Add(_headerField);
            Controls.Add(_horizontalScroll);
            Controls.Add(_rightPanel);
            _rightPanel.Controls.Add(_verticalScroll);
            _rightPanel.Controls.Add(_corner);
            // The corner fills the square below the vertical scroll bar next to the horizontal
            // one, so it takes the scroll grip colour.
            _corner.BackColor = _horizontalScroll.GripColor;
            _rightPanel.Dock = DockStyle.Right;
            _tableField.Dock = DockStyle.Fill;
            _verticalScroll.Dock = DockStyle.Fill;
            _corner.Dock = DockStyle.Bottom;
            _horizontalScroll.Dock = DockStyle.Bottom;
            _headerField.Dock = DockStyle.Top;
            _headerField.Height = _headerHeight;

            // The corner height matches the horizontal scroll thickness so the bottom edges line
            // up; HorizontalScrollSet sets both to 0 together.
            _corner.Height = ScrollThickness;

            _tableField.Paint += _tableField_Paint;
            _tableField.MouseMove += _tableField_MouseMove;
            _tableField.MouseDown += _tableField_MouseDown;
            _tableField.MouseUp += _tableField_MouseUp;
            _tableField.MouseDoubleClick += _tableField_MouseDoubleClick;
            
            _headerField.Paint += _headerField_Paint;
            _headerField.MouseDown += _headerField_MouseDown;
            _headerField.MouseUp += _headerField_MouseUp;
            _headerField.MouseMove += _headerField_MouseMove;

            _verticalScroll.ChangePos += _verticalScroll_ChangePos;
            _horizontalScroll.ChangePos += _horizontalScroll_ChangePos;
        }

        /// <summary>
        /// Двойной щёлчок курсора мыши по элементу таблицы
        /// </summary>
        private void _tableField_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            OnRowDoubleClick();
        }

        /// <summary>
        /// Двигают курсор по шапке
        /// </summary>
        private void _headerField_MouseMove(object sender, MouseEventArgs e)
        {
            // Resizing is only tracked while enabled; otherwise header drags have no effect.
            if (ColumnResizingEnable)
                ResizeColumn(e);
        }

        /// <summary>
        /// Отжатие мыши над шапкой
        /// </summary>
        private void _headerField_MouseUp(object sender, MouseEventArgs e)
        {
            _mouseWasDownOnHeaders = false;
            // Clearing the column ends the drag and lets Columns_ChangeVisibleWidth reset
            // horizontal scrolling again.
            _selectedColumn = null;
            _tableField.Refresh();
        }

        /// <summary>
        /// Отжатие мыши над таблицей
        /// </summary>
        private void _tableField_MouseUp(object sender, MouseEventArgs e)
        {
            _mouseIsDownTableField = false;
        }

        /// <summary>
        /// Нажатие мыши над шапкой
        /// </summary>
        private void _headerField_MouseDown(object sender, MouseEventArgs e)
        {
            // Stores the start X so each move applies only the distance since the previous move.
            _mouseWasDownOnHeaders = true;
            _startMouseDownX = e.X;
        }

        /// <summary>
        /// Старые координаты нажатия мыши над шапкой
        /// </summary>
        private int _startMouseDownX;

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);

            _signalFont = new Font(Font, FontStyle.Bold);
        }

        /// <summary>
        /// Жирный шрифт для отображения сигналов
        /// </summary>
        private Font _signalFont;

        /// <summary>
        /// Событие использования колёсико мыши над таблицей
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            // Wheel Delta comes in steps of 120 per notch, so one notch up gives +SmallChange
            // rows; positive values move the selection towards the top.
            var overhead = e.Delta / 120 * _verticalScroll.SmallChange;
            TryVerticalMoveTable(overhead);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // Taking focus on hover lets the wheel and keys reach this control without a click
            // first.
            Select();
        }

        protected override bool IsInputKey(Keys keyData)
        {
            // Arrow keys are claimed as input keys so they arrive in OnKeyDown instead of moving
            // focus to the next control.
            if (keyData == Keys.Up || keyData == Keys.Down || keyData == Keys.Left || keyData == Keys.Right)
                return true;
            return base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            // Ctrl+C copies the selected record as text: its fixed value, date and time, then
            // either its long text or one line per column. An empty grid has nothing to copy.
            if (ModifierKeys == Keys.Control && e.KeyCode == Keys.C && Rows.Count > 0)
            {
                string buffer = "№" + SelectedRow.FixedValue;
                buffer += SelectedRow.Record.DateTime.ToString(" dd-MMM-yy HH:mm:ss ");
                if(!(SelectedRow is RowLongText r))
                {
                    RowData rd = SelectedRow as RowData;
                    List<Column> columns = Columns.GetAllNormalColumns();
                    if(rd != null)
                    {
                        // Every normal column is copied, whatever the horizontal scroll position.
                        for(int i = 0; i < columns.Count; ++i)
                        {
                            Column column = columns[i];
                            // Record values are stored without the fixed columns, so the column
                            // Index is shifted down by FixedColumnCount to index DataRecord.
                            int index = column.Index - Columns.FixedColumnCount;
                            buffer += "\n" + column.Name + ": " + rd.DataRecord[index];
                        }
                    }
                }
                else
                    buffer += r.LongText;
                Clipboard.SetText(buffer);
            }

            int scrolling;

            // The sign is +1 for moves towards the top or towards later columns and -1 for the
            // opposite; Home and End are not handled.
            switch (e.KeyCode)
            {
                case Keys.PageUp:
                case Keys.Up:
                case Keys.Right:
                    scrolling = 1;
                    break;

                case Keys.PageDown:
                case Keys.Left:
                case Keys.Down:
                    scrolling = -1;
                    break;

                case Keys.End:
                case Keys.Home:
                    return;

                default:
                    return;
            }



            int overhead;
            switch (e.KeyCode)
            {
                case Keys.Up:
                case Keys.Down:
                    // A positive value moves the selection up, matching the wheel convention.
                    overhead = _verticalScroll.SmallChange * scrolling;
                    TryVerticalMoveTable(overhead);
                    break;

                case Keys.Left:
                case Keys.Right:

                    overhead = _horizontalScroll.SmallChange * scrolling;
                    // The sign is flipped because TryHorizontalMoveTable subtracts its argument:
                    // Right gives Position + SmallChange, Left gives Position - SmallChange.
                    TryHorizontalMoveTable(-overhead);
                    break;

                case Keys.PageUp:
                case Keys.PageDown:

                    // Page keys move by LargeChange, which VerticalScrollSet sets to the number of
                    // rows that fit in view.
                    overhead = _verticalScroll.LargeChange * scrolling;
                    TryVerticalMoveTable(overhead);
                    break;

                case Keys.End:
                case Keys.Home:
                    return;

                default:
                    return;
            }

        }

        /// <summary>
        /// Подбор колонки с целью перетаскивания её ширины перетаскиванием её в шапке
        /// </summary>
        private void ResizeColumn(MouseEventArgs e)
        {
            //Для того, чтобы знать коллекцию заголовка, где искать перетаскиваемую колонку, используем Rectangle в качестве курсора поика заголовка
            var findingColumn = new Rectangle(0, 0, 0, 0);

            var fixedColumns = Columns.GetVisibleFixedColumns();

            for (var idx = 0; idx < fixedColumns.Count; idx++)
            {
                var column = fixedColumns[idx];
                if (column.Visible == false)
                    continue;
                // Colour columns are skipped as drag targets but their width still advances the
                // cursor.
                if (column is ColorColumn)
                {
                    findingColumn.Offset(column.Width, 0);
                    continue;
                }
                // A right edge within 15 px of the mouse counts as a grab zone; the first column
                // found while the button is down is kept until the button is released.
                if (Math.Abs(findingColumn.X + column.Width - e.X) < 15)
                {
                    //Способ подчеркнуть колонку, чтобы изменение её размера было понятнее для пользователя, т.к. приходится держать место пока не будет установлен нужный размер
                    Cursor.Current = Cursors.SizeWE;

                    //Пыталось для колонки
                    if (_mouseWasDownOnHeaders && _selectedColumn == null)
                        _selectedColumn = column;
                }

                findingColumn.Offset(column.Width, 0);
            }
            //Колекция видимых колонок
            var columns = Columns.GetVisibleNormalColumns();

            //Если это не фиксированная колонка, то её можно изменять сдвигом
            if (_selectedColumn == null)
                for (var idx = _horizontalScroll.Position; idx < columns.Count; idx++)
                {
                    var column = columns[idx];
                    if (column.Visible == false)
                        continue;

                    //Обходим цветовую колонку, т.к. нельзя её сдвинуть
                    if (column is ColorColumn)
                    {
                        findingColumn.Offset(column.Width, 0);
                        continue;
                    }

                    if (Math.Abs(findingColumn.X + column.Width - e.X) < 15)
                    {
                        //Способ подчеркнуть колонку, чтобы изменение её размера было понятнее для пользователя, т.к. приходится держать место пока не будет установлен нужный размер
                        Cursor.Current = Cursors.SizeWE;

                        //Пыталось для колонки
                        if (_mouseWasDownOnHeaders && _selectedColumn == null)
                            _selectedColumn = column;
                    }

                    findingColumn.Offset(column.Width, 0);
                }

            if (_selectedColumn == null || !_mouseWasDownOnHeaders)
                return;
            var moveDirection = e.X - _startMouseDownX;
            // A column is never made 15 px or narrower; reaching that limit ends the drag until
            // the next mouse down.
            if (_selectedColumn.Width + moveDirection > Column.MinimalWidth)
                _selectedColumn.Width += moveDirection;
            else
            {
                _mouseWasDownOnHeaders = false;
                Cursor.Current = Cursors.Arrow;
                return;
            }
            // The start point moves with each applied step so the width changes by the incremental
            // mouse movement, not the total since mouse down.
            _startMouseDownX = e.X;
            _headerField.Refresh();
            _tableField.Refresh();
        }


        #region ToolTipHelp

        /// <summary>
        /// Старый индекс строки
        /// </summary>
        private int _toolTipIndexRow;

        /// <summary>
        /// Установить toolTip
        /// </summary>
        private void SetToolTip(MouseEventArgs mouseEventArgs)
        {
            // Maps the mouse Y to an index into the visible rows, counting from the first row
            // shown.
            var rowIndex = _verticalScroll.Position + mouseEventArgs.Y / _rowHeight;

            if (rowIndex >= Rows.VisibleRows.Count || rowIndex < 0)
                return;

            var verticalCell = 0;

            // Only data rows carry per-column values, so long text rows get no tooltip.
            if (!(Rows.VisibleRows[rowIndex] is RowData row))
                return;

            var fixedColumnSumWidth = Columns.GetVisibleFixedColumns().Sum(x => x.Width);
            //Если в зоне фиксированной колонки, то незначительный интерес из-за невозможности отобразить данные
            if (mouseEventArgs.X < fixedColumnSumWidth)
            {
                ToolTipFree();
                return;
            }

            verticalCell += fixedColumnSumWidth;
            var normalColumns = Columns.GetVisibleNormalColumns();

            for (var idx = _horizontalScroll.Position; idx < normalColumns.Count; idx++)
            {
                Column column = normalColumns[idx];
                verticalCell += column.Width;

                //Дошли до конца видимой таблицы: незачем рассматривать дальше
                if (verticalCell > _tableField.Width)
                {
                    ToolTipFree();
                    return;
                }

                // Walks column right edges until the one containing the mouse X is found.
                if (verticalCell <= mouseEventArgs.X)
                    continue;

                //Если не понравится, то можно через название колонки оживлять какие-то другие колонки
                if (column is ColorColumn)
                {

                    // For a colour column the cell value itself becomes the tooltip text.
                    var foreColor = row.DataRecord[column.Index - Columns.FixedColumnCount];

                    // The tooltip is only rebuilt when the text or the row changes, so mouse moves
                    // inside one cell do not restart its delay.
                    if (_toolTip.Tag.ToString() != foreColor || _toolTipIndexRow != rowIndex)
                    {
                        _toolTip.Tag = foreColor;

                        _toolTip.RemoveAll();

                        _toolTip.SetToolTip(_tableField, foreColor);
                        _toolTip.Active = true;
                    }
                }
                else
                {
                    ToolTipFree();
                }
                // The row is remembered so the same colour text on another row still re-shows the
                // tooltip.
                _toolTipIndexRow = rowIndex;

                return;
            }
        }

        /// <summary>
        /// Отключить toolTip
        /// </summary>
        private void ToolTipFree()
        {
            // The "nothing" tag marks the tooltip as already cleared, so repeated calls do no
            // work.
            if (_toolTip.Tag?.ToString() == "nothing")
                return;
            
            _toolTip.RemoveAll();

            _toolTip.SetToolTip(_tableField, "nothing");
            _toolTip.Active = false;
            _toolTip.Tag = "nothing";
        }

        #endregion

        /// <summary>
        /// Событие перетаскивания ползунка горизонтальной полосы
        /// </summary>
        private void _horizontalScroll_ChangePos(object sender, EventArgs e)
        {
            _headerField.Refresh();
            _tableField.Refresh();
        }

        /// <summary>
        /// Попытка передвинуть таблицу по горизонтали
        /// </summary>
        /// <param name="delta">Сдвиг</param>
        private void TryHorizontalMoveTable(int delta)
        {
            //Недостаточный сдвиг влево
            if (_horizontalScroll.Position - delta < _horizontalScroll.Minimum)
                _horizontalScroll.Position = _horizontalScroll.Minimum;
            //Недостаточный сдвиг вправо
            else if (_horizontalScroll.Position - delta > _horizontalScroll.Maximum)
                _horizontalScroll.Position = _horizontalScroll.Maximum;
            else
                _horizontalScroll.Position -= delta;
            _headerField.Refresh();
            _tableField.Refresh();
        }

        /// <summary>
        /// Попытка передвинуть выделение и таблицу по вертикали
        /// </summary>
        /// <param name="delta">Сдвиг</param>
        private void TryVerticalMoveTable(int delta)
        {
            if (Rows.VisibleRows.Count == 0)
                return;

            var overhead = 0;
            // The target is the selected row's index among visible rows minus delta, since
            // positive delta means moving up.
            var newIndex = Rows.VisibleRows.IndexOf(SelectedRow) - delta;

            if (delta > 0)
            {
                // At the top the selection stops at the first row; the view scrolls only when the
                // new row is above the first shown row.
                if (newIndex < 0)
                    newIndex = 0;
                //Выделение ушло выше видимой области
                if (newIndex < _verticalScroll.Position)
                    overhead = _verticalScroll.Position - newIndex;
            }
            else
            {
                // The index is clamped to the last row and, for an empty selection lookup, to 0.
                if (newIndex >= Rows.VisibleRows.Count)
                    newIndex = Rows.VisibleRows.Count - 1;
                if (newIndex < 0)
                    newIndex = 0;
                // The last fully shown row: with Position 40 and 20 rows fitting it is 59.
                var lastVisibleIndex = _verticalScroll.Position + _tableField.Height / _rowHeight - 1;
                //Выделение ушло ниже видимой области
                if (newIndex > lastVisibleIndex)
                    overhead = lastVisibleIndex - newIndex;
            }

            // Setting IsSelect selects the row in the collection, so SelectedRow follows it.
            Rows.VisibleRows[newIndex].IsSelect = true;

            // A scroll larger than the step itself happens when the selection was outside the
            // view; in that case the view is left where it is.
            if (Math.Abs(overhead) > Math.Abs(delta))
                overhead = 0;

            // Overhead is positive when scrolling up and negative when scrolling down, so
            // subtracting it moves the view the right way.
            var position = _verticalScroll.Position - overhead;
            if (position > _verticalScroll.Maximum)
                position = _verticalScroll.Maximum;
            else if (position < _verticalScroll.Minimum)
                position = _verticalScroll.Minimum;

            _verticalScroll.Position = position;
            _tableField.Refresh();
        }

        /// <summary>
        /// Событие, при котором перераспределились ширины колонок
        /// </summary>
        private void Columns_ChangeVisibleWidth(object sender, EventArgs e)
        {
            // New column widths invalidate the horizontal position, but during a header drag the
            // position is kept so the dragged column stays under the mouse.
            if (_selectedColumn == null)
                _horizontalScroll.Position = 0;

            _needToUpdateScroll = true;
        }

        /// <summary>
        /// Получить, есть ли необходимость в вертикальном пролистывании
        /// </summary>
        private bool VerticalScrollingIsEnable => _rightPanel.Width != 0;

        /// <summary>
        /// Получить, есть ли необходимость в горизонтальном пролистывании
        /// </summary>
        private bool HorizontalScrollingIsEnable => _horizontalScroll.Width != 0;

        /// <summary>
        /// Перейти к выделенной строке, при необходимости
        /// </summary>
        private void GoToSelectedRow()
        {
            // Returns without scrolling when there are no rows or the selected row lies strictly
            // between the first shown row and the end of the rows that fit whole in the table field.
            if (Rows.Count == 0 || (Rows.VisibleRows.IndexOf(SelectedRow) > _verticalScroll.Position && Rows.VisibleRows.IndexOf(SelectedRow) < _verticalScroll.Position + _tableField.Height / _rowHeight)) //Если выделенная строка видна (чтобы не перескакивать)
                return;
            // Иначе прокрутить, чтобы дошло до выделенной строки
            GoToRow(SelectedRow);
        }

        /// <summary>
        /// Событие, при котором было произведено нажатие мыши на таблице
        /// </summary>
        private void _tableField_MouseDown(object sender, MouseEventArgs e)
        {
            // Selection happens before RowClick is raised so handlers receive the newly clicked
            // row.
            SelectRow(e);
            OnRowClick();
            // Dragging with the button held keeps selecting rows in _tableField_MouseMove until
            // mouse up.
            _mouseIsDownTableField = true;
            _tableField.Refresh();
        }

        /// <summary>
        /// Событие перетаскивания ползунка вертикальной полосы
        /// </summary>
        private void _verticalScroll_ChangePos(object sender, EventArgs e)
        {
            _tableField.Refresh();
        }

        /// <summary>
        /// Событие, при котором был передвинут курсор мыши над областью таблицы 
        /// </summary>
        private void _tableField_MouseMove(object sender, MouseEventArgs e)
        {
            // Forwarding the move runs OnMouseMove, which focuses the control while the mouse is
            // over the table.
            OnMouseMove(e);

            if (_mouseIsDownTableField && Rows.Count > 0)
            {
                SelectRow(e);

                // The table is repainted only when the selection actually changed, to avoid a
                // repaint on each mouse move.
                if (SelectedRow != _oldSelectedRow)
                {
                    _tableField.Refresh();
                    _oldSelectedRow = SelectedRow;
                }
            }

            SetToolTip(e);
        }

        /// <summary>
        /// Событие перерисовки клиентской области таблицы
        /// </summary>
        private void _tableField_Paint(object sender, PaintEventArgs e)
        {
            // Scroll settings depend on the final sizes of the child controls, so they are
            // recomputed lazily at the first paint after a change.
            if (_needToUpdateScroll)
            {
                ScrollsOptionSet();

                _needToUpdateScroll = false;
            }

            DrawRows(e.Graphics);
        }

        /// <summary>
        /// Событие перерисовки шапки
        /// </summary>
        private void _headerField_Paint(object sender, PaintEventArgs e)
        {
            if (_needToUpdateScroll)
            {
                ScrollsOptionSet();

                _needToUpdateScroll = false;
            }

            DrawHeaders(e);
        }

        /// <summary>
        /// Определить настройки полос прокруток в зависимости от размера полей, отображающие данные и размера элемента управления
        /// </summary>
        private void ScrollsOptionSet()
        {
            HorizontalScrollSet();
            VerticalScrollSet();
        }

        /// <summary>
        /// Выбрать строку
        /// </summary>
        /// <param name="e">Аргументы выбора строки</param>
        private void SelectRow(MouseEventArgs e)
        {
            // Row selection is suppressed while a header column drag is in progress.
            if (_mouseWasDownOnHeaders)
                return;

            var sampleRows = Rows.VisibleRows;

            // The probe rectangle covers one full row and steps down one row height per visible
            // row until it contains the mouse point.
            var findRect = new Rectangle(0, 0, _tableField.Width, _rowHeight);

            for (var idx = _verticalScroll.Position; idx < sampleRows.Count; idx++)
            {
                var sampleRow = sampleRows[idx];
                // Stops once the rows would be drawn below the table field.
                if ((idx - _verticalScroll.Position) * _rowHeight > _tableField.Height)
                    break;

                if (findRect.Contains(e.X, e.Y) == false)
                {
                    findRect.Offset(0, _rowHeight);
                    continue;
                }
                sampleRow.IsSelect = true;
                return;
            }
        }

        /// <summary>
        /// Установить настройки вертикальной полосы прокрутки
        /// </summary>
        private void VerticalScrollSet()
        {
            var sampleRows = Rows.VisibleRows;

            // Whole rows only, e.g. 310 px with 15 px rows gives 20.
            var visibleRowsCount = _tableField.Height / _rowHeight;

            if (visibleRowsCount >= sampleRows.Count)
            {
                // All rows fit, so the panel collapses; width 0 is what VerticalScrollingIsEnable
                // tests.
                _rightPanel.Width = 0;
                return;
            }

            if (_rightPanel.Width != ScrollThickness)
                _rightPanel.Width = ScrollThickness;

            // The scroll position is the index of the first shown row, so 100 rows with 20 fitting
            // give Maximum 80.
            _verticalScroll.Maximum = sampleRows.Count - visibleRowsCount;
            _verticalScroll.LargeChange = visibleRowsCount;
        }

        /// <summary>
        /// Установить настройки горизонтальной полосы прокрутки
        /// </summary>
        private void HorizontalScrollSet()
        {
            var sampleColumns = Columns.GetVisibleNormalColumns();
            var fixedColumns = Columns.GetVisibleFixedColumns();


            // The list holds the scrollable columns followed by the fixed ones; the total width
            // decides whether horizontal scrolling is needed at all.
            var usedWidth = 0;
            var overhead = 0;
            var findingColumns = new List<Column>();
            findingColumns.AddRange(sampleColumns);
            findingColumns.AddRange(fixedColumns);

            if (_tableField.Width >= findingColumns.Sum(x => x.Width))
            {
                // Hiding by height 0 also makes the corner collapse so the right panel reaches the
                // bottom.
                _horizontalScroll.Height = 0;
                _corner.Height = 0;
                return;
            }

            // Counts how many columns from the end of the list fit fully in the field width; index
            // 0 is never counted.
            for (var idx = findingColumns.Count - 1; idx > 0; idx--)
            {
                var column = findingColumns[idx];

                var total = usedWidth + column.Width;
                if (total > _tableField.Width)
                    break;
                overhead++;
                usedWidth = total;
            }

            if (_horizontalScroll.Height != ScrollThickness)
            {
                _horizontalScroll.Height = ScrollThickness;
                _corner.Height = ScrollThickness;
            }

            // E.g. 10 columns of which the last 4 fit gives Maximum 6 and LargeChange 4.
            _horizontalScroll.Maximum = findingColumns.Count - overhead;
            _horizontalScroll.LargeChange = overhead;
        }

        /// <summary>
        /// Нарисовать шапку колонок
        /// </summary>
        private void DrawHeaders(PaintEventArgs e)
        {
            //Если параметр видимости выставлен на false, то отрисовка шапки не производится!!
            if (!HeaderVisible)
                return;
            if (Columns.Count == 0)
                return;

            var graphics = e.Graphics;

            // The first rectangle takes its width from Columns[0]; DrawColumnHeader resets the
            // width for each column it draws.
            var headerCellRectangle = new Rectangle(0, 0, Columns[0].Width, _headerHeight);

            var stringFormat = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };

            var fixedColumns = Columns.GetVisibleFixedColumns();

            var sampleColumns = Columns.GetVisibleNormalColumns();

            // Left border before the first header cell.
            graphics.DrawLine(_borderCellPen, headerCellRectangle.X, headerCellRectangle.Y, headerCellRectangle.X, headerCellRectangle.Y + headerCellRectangle.Height);

            for (var idx = 0; idx < fixedColumns.Count; idx++)
            {
                var column = fixedColumns[idx];
                DrawColumnHeader(column, idx, ref headerCellRectangle, graphics, stringFormat);
            }

            for (var idx = _horizontalScroll.Position; idx < sampleColumns.Count; idx++)
            {
                var column = sampleColumns[idx];
                // Stops once the next header cell would begin past the control's right edge.
                if (headerCellRectangle.Left > Width)
                    break;
                DrawColumnHeader(column, idx, ref headerCellRectangle, graphics, stringFormat);
            }
            // Closing border after the last drawn header cell, at the rectangle's advanced X.
            graphics.DrawLine(_borderCellPen, headerCellRectangle.X, headerCellRectangle.Y, headerCellRectangle.X, headerCellRectangle.Y + headerCellRectangle.Height);
            stringFormat.Dispose();
        }

        /// <summary>
        /// Нарисовать конкретную ячейку шапки таблицы
        /// </summary>
        /// <param name="column">Колонка</param>
        /// <param name="index">Порядковый номер в текущем отображении</param>
        /// <param name="headerCellRectangle">Прямоугольник ячейки шапки</param>
        /// <param name="graphics">Элемент отрисовки</param>
        /// <param name="format">Формат текста</param>
        private void DrawColumnHeader(Column column, int index, ref Rectangle headerCellRectangle, Graphics graphics, StringFormat format)
        {
            headerCellRectangle.Width = column.Width;
            graphics.FillRectangle(_headerBrush, headerCellRectangle);

            // White separator on the left side of each header cell.
            graphics.DrawLine(_borderHeaderCellPen, headerCellRectangle.X, headerCellRectangle.Y, headerCellRectangle.X, headerCellRectangle.Y + headerCellRectangle.Height);

            graphics.DrawString(column.Name, HeaderFont, Brushes.White, headerCellRectangle, format);

            // Advances the shared rectangle so the next cell starts at this cell's right edge.
            headerCellRectangle.Offset(column.Width, 0);
        }

        /// <summary>
        /// Нарисовать все строки
        /// </summary>
        /// <param name="graphics">Элемент отрисовки</param>
        private void DrawRows(Graphics graphics)
        {
            Rectangle cellRectangle = new Rectangle(0, 0, 0, 0);

            RectangleF cellFRectangle;

            StringFormat stringFormat = new StringFormat() { Alignment = StringAlignment.Near, LineAlignment = StringAlignment.Center };

            List<Row> rows = Rows.VisibleRows;

            var rowsCount = _verticalScroll.Position;

            var normalColumns = Columns.GetVisibleNormalColumns();
            var longLength = 0;
            // Width of the scrollable columns that fit fully from the scroll position; long text
            // rows span exactly this width.
            for(var index = _horizontalScroll.Position; index < normalColumns.Count; index++)
            {
                int tempLength = longLength + normalColumns[index].Width;
                if(tempLength > _tableField.Width)
                    break;
                longLength = tempLength;
            }
            
            for(var row = rowsCount; row < rows.Count; row++)
            {
                var dataRow = rows[row];

                // Stops once the row would start below the control height, counted from the first
                // shown row.
                if (Height + rowsCount * _rowHeight < row * _rowHeight)
                    break;

                Brush cellBackBrush, cellForeBrush;
                if (dataRow.IsSelect)
                {
                    cellBackBrush = _selectRowBackBrush;
                    cellForeBrush = _selectRowForeBrush;
                }
                else
                {
                    // Unselected rows take their background from the record's colour kind; a new
                    // brush is made per row and released after it. Debug rows are black, so their
                    // text is white.
                    cellBackBrush = new SolidBrush(GetRealColor(dataRow.Record.BackColor));
                    cellForeBrush = dataRow.Record.BackColor == RecordColor.DEBUG ? Brushes.White : Brushes.Black;
                }
                cellRectangle.Height = _rowHeight;


                var fixedColumns = Columns.GetVisibleFixedColumns();

                //Отрисовка фиксированных колонок
                foreach (var column in fixedColumns)
                {

                    cellRectangle.Width = column.Width;

                    graphics.FillRectangle(cellBackBrush, cellRectangle);

                    graphics.DrawRectangle(_borderCellPen, cellRectangle);

                    // Draws a left border at x = 0 when a cell starts left of the visible area.
                    if (cellRectangle.X < 0)
                    {
                        graphics.DrawLine(_borderCellPen, 0, cellRectangle.Y, 0, cellRectangle.Y + cellRectangle.Width);
                    }

                    string cellText = "";

                    DateColumn dateColumn = column as DateColumn;
                    TimeColumn timeColumn = column as TimeColumn;
                    ILightRecord record = dataRow.Record;
                    if (dateColumn != null)
                    {
                        cellText = record.DateTime.ToString(dateColumn.Format);
                    }

                    if (timeColumn != null)
                    {
                        cellText = record.DateTime.ToString(timeColumn.Format);
                    }
                    // Fixed columns other than date and time show the row's fixed value.
                    if (dateColumn == null && timeColumn == null)
                    {
                        cellText = dataRow.FixedValue;
                    }
                    StringFormat sFormat = new StringFormat() { Alignment = column.LeftAligment, LineAlignment = StringAlignment.Center };

                    RectangleIntToFloat(cellRectangle, out cellFRectangle);
                    graphics.DrawString(cellText, this.Font, cellForeBrush, cellFRectangle, sFormat);
                    sFormat.Dispose();

                    cellRectangle.Offset(column.Width, 0);
                }

                
                //Если это длинная текстовая строка
                if (dataRow is RowLongText longRow)
                {
                    var textColor = new SolidBrush(longRow.FontColor);

                    cellRectangle.Width = longLength;
                    RectangleIntToFloat(cellRectangle, out cellFRectangle);
                    // The text starts 5 px right of the cell edge.
                    cellFRectangle.X += 5f;

                    graphics.FillRectangle(cellBackBrush, cellRectangle);
                    var txtLength = graphics.MeasureString(longRow.LongText, this.Font).Width;

                    cellFRectangle.Width = txtLength + 5;

                    graphics.DrawLine(_borderCellPen, cellRectangle.X, cellRectangle.Y, cellRectangle.X, cellRectangle.Y + cellRectangle.Height);
                    graphics.DrawLine(_borderCellPen, cellRectangle.X, cellRectangle.Y, cellRectangle.X + longLength, cellRectangle.Y);
                    graphics.DrawLine(_borderCellPen, cellRectangle.X, cellRectangle.Y + cellRectangle.Height, cellRectangle.X + longLength, cellRectangle.Y + cellRectangle.Height);
                    // The right border is drawn only when the measured text is narrower than the
                    // spanned width.
                    if (txtLength < longLength)
                    {
                        graphics.DrawLine(_borderCellPen, cellRectangle.X + longLength, cellRectangle.Y, cellRectangle.X + longLength, cellRectangle.Y + cellRectangle.Height);
                    }

                    graphics.DrawString(longRow.LongText, this.Font, textColor, cellFRectangle, stringFormat);
                    textColor.Dispose();
                }
                else
                {
                    // Any row that is not long text is treated as RowData here.
                    RowData dataRowData = dataRow as RowData;

                    var signalColumns = dataRowData.DataRecord.SignalColumns;

                    //Отрисовка обыкновенных полей
                    for (var idx = _horizontalScroll.Position; idx < normalColumns.Count; idx++)
                    {
                        if (cellRectangle.X > _tableField.Width)
                            break;
                        var column = normalColumns[idx];

                        //Хм, по сути, фиксированными можно обходиться, т.к. старые колонки целы останутся!!!
                        var realIndex = column.Index - Columns.FixedColumnCount;

                        cellRectangle.Width = column.Width;

                        graphics.FillRectangle(cellBackBrush, cellRectangle);

                        graphics.DrawRectangle(_borderCellPen, cellRectangle);

                        if (cellRectangle.X < 0)
                        {
                            graphics.DrawLine(_borderCellPen, 0, cellRectangle.Y, 0, cellRectangle.Y + cellRectangle.Width);
                        }

                        RectangleIntToFloat(cellRectangle, out cellFRectangle);
                        var cellValue = dataRowData.DataRecord[realIndex];

                        StringFormat sFormat = new StringFormat { Alignment = column.LeftAligment, LineAlignment = StringAlignment.Center };
                        //Если эта ячейка цветовая, то цвет устанавливается в зависимости от сообщения. Если ячейка элементом пароля, то отображается нормально + жирный шрифт
                        if (column is ColorColumn colorColumn)
                        {
                            Color textColor = colorColumn.GetColor(cellValue);
                            FillColorCell(cellFRectangle, graphics, textColor);
                        }
                        else
                        {
                            Brush cellTextBrush = cellForeBrush;
                            Font cellTextFont = this.Font;
                            // Columns listed in SignalColumns are drawn in bold with the signal
                            // colour instead of the row colours.
                            if (signalColumns != null && signalColumns.Contains(realIndex))
                            {
                                cellTextBrush = _signalValueBrush;
                                cellTextFont = _signalFont;
                            }
                            graphics.DrawString(cellValue, cellTextFont, cellTextBrush, cellFRectangle, sFormat);
                        }
                        sFormat.Dispose();
                        cellRectangle.Offset(column.Width, 0);
                    }
                }

                if (cellBackBrush != _selectRowBackBrush)
                    cellBackBrush.Dispose();

                // Moves down one row and back to the left edge for the next row.
                cellRectangle.Offset(0, _rowHeight);
                cellRectangle.X = 0;
            }
            stringFormat.Dispose();
        }

        /// <summary>
        /// Получить цвет события в соответствии с таблицей константам 
        /// </summary>
        private Color GetRealColor(RecordColor recordColor)
        {
            switch (recordColor)
            {
                //Аварийная или Индикаторная
                case RecordColor.BLUE:
                    return Color.FromArgb(0, 51, 153);

                //Предупреждение
                case RecordColor.RED:
                    return Color.FromArgb(153, 0, 51);

                //Возврат в норму
                case RecordColor.GREEN:
                    return Color.FromArgb(0, 153, 51);

                //Событие от автоматического изменения уставки
                case RecordColor.AUTO_CHANGE_SETTINGS:
                    return _autoChangeSettingsBackColor;

                //Событие от изменения уставки по сети
                case RecordColor.REMOTE_CHANGE_SETTINGS:
                    return _remoteChangeSettingsBackColor;

                //Предупреждение в список предупреждений
                case RecordColor.WARNING:
                    return Color.FromArgb(180, 255, 216, 216);

                //Системное сообщение в список предупреждений
                case RecordColor.SYSTEM_SERVER:
                    return Color.FromArgb(240, 240, 240);
                
                //Предупреждение в автомате в список срабатываний
                case RecordColor.DESTRUCT_DURIND_WARN:
                    return Color.FromArgb(255, 255, 255);

                //Предупреждение на ступень в список срабатываний
                case RecordColor.DESTRUCT_DURMEAS_WARN:
                    return Color.FromArgb(255, 248, 231);
                
                // Every RecordColor not listed falls to the default background.
                case RecordColor.DEBUG:
                    return Color.Black;

                //Типовое событие
                default:
                    return Color.FromArgb(255, 231, 231);
            }
        }

        /// <summary>
        /// Событие щелчка по таблице
        /// </summary>
        private void OnRowClick()
        {
            // Passes the current selection, which may be unchanged when the click hit no row; an
            // empty grid raises nothing.
            if (Rows.Count > 0)
                RowClick?.Invoke(this, new RowClickArgs(SelectedRow));
        }

        /// <summary>
        /// Событие двойного щелчка по таблице
        /// </summary>
        private void OnRowDoubleClick()
        {
            if (Rows.Count > 0)
                RowDoubleClick?.Invoke(this, new RowClickArgs(SelectedRow));
        }

        #region Methods

        /// <summary>
        /// Преобразовать Rectangle в RectangleF
        /// </summary>
        /// <param name="cellRectangle">Исходный</param>
        /// <param name="cellFRectangle">Результирующий</param>
        private static void RectangleIntToFloat(Rectangle cellRectangle, out RectangleF cellFRectangle)
        {
            cellFRectangle = new RectangleF();
            cellFRectangle.X = cellRectangle.X;
            cellFRectangle.Y = cellRectangle.Y;
            cellFRectangle.Width = cellRectangle.Width;
            cellFRectangle.Height = cellRectangle.Height;
        }

        /// <summary>
        /// Нарисовать цветное поле
        /// </summary>
        /// <param name="cellFRectangle">Ячейка, в которой прописано цветовое поле</param>
        /// <param name="graphics">Элемент отрисовки</param>
        /// <param name="color">Цвет</param>
        private static void FillColorCell(RectangleF cellFRectangle, Graphics graphics, Color color)
        {
            // Vertical inset: the top moves down 6 px and the height shrinks by 11 px, so a 15 px
            // row leaves a 4 px high swatch.
            var space = 5;
            cellFRectangle.Y += space + 1;
            cellFRectangle.Height -= 2 * space + 1;

            // Horizontal inset: the left moves 4 px and the width shrinks by 7 px, so a 70 px
            // column leaves 63 px.
            space = 3;
            cellFRectangle.X += space + 1;
            cellFRectangle.Width -= 2 * space + 1;
            var colorBrush = new SolidBrush(color);
            graphics.FillRectangle(colorBrush, cellFRectangle);
            colorBrush.Dispose();
        }

        #endregion
    }
}
