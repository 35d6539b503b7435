/*
 * Keeps the grid's rows in append order, along with which row is selected and a cached list of the
 * visible rows. Each added row gets its list position as Index and has its select and visibility
 * events hooked. Selecting a row therefore deselects the previous one, and hiding or showing a row
 * marks the cache dirty. Reading VisibleRows rebuilds the cache when it is dirty, moves the
 * selection to a nearby visible row if the selected one is hidden, and raises VisibilityChange.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace DataGridLowMemoryUse.RowDravonix
{
    public class DataRows : IEnumerable<Row>
    {
        private bool _visibilityChange = true;
        private readonly List<Row> _list = new List<Row>();
        private readonly List<Row> _visibleRows = new List<Row>();
        /// <summary>
        /// Index into _list of the selected row. NewRow_RowSelect keeps it up to date and Clear
        /// resets it to 0.
        /// </summary>
        private int _selectedRowIndex;

        public Row this[int index]
        {
            get { return _list[index]; }
        }
        /// <summary>
        /// Last and SelectedRow index the list directly, so both throw ArgumentOutOfRangeException
        /// on an empty list.
        /// </summary>
        public Row Last
        {
            get { return _list[_list.Count - 1]; }
        }
        public int Count
        {
            get { return _list.Count; }
        }

        public event EventHandler VisibilityChange;

        internal Row SelectedRow
        {
            get
            {
                return _list[_selectedRowIndex];
            }
        }
        internal List<Row> VisibleRows
        {
            get
            {
                if (!_visibilityChange)
                {
                    return _visibleRows;
                }
                _visibleRows.Clear();
                var visibleRows = _list.FindAll(x => x.Visible);
                // With no visible rows, a new empty list is returned and the dirty flag stays set,
                // so the next read scans again.
                if (visibleRows.Count == 0)
                {
                    return visibleRows;
                }
                _visibleRows.AddRange(visibleRows);
                // If no visible row is selected, search backwards from the old selection for the
                // nearest visible row, then forwards, and finally fall back to the old index.
                // Example: with five rows, row 2 selected, rows 1 and 2 hidden and row 0 visible,
                // the search gives n = 0.
                if (!visibleRows.Any(x => x.IsSelect))
                {
                    var n = _selectedRowIndex - 1;
                    while (n > -1 && !_list[n].Visible)
                    {
                        n--;
                    }
                    if (n == -1)
                    {
                        n = _selectedRowIndex + 1;
                        while (n < _list.Count && !_list[n].Visible)
                        {
                            n++;
                        }
                        if (n == _list.Count)
                        {
                            n = _selectedRowIndex;
                        }
                    }
                    // Setting IsSelect raises RowSelect, whose handler clears the old row and
                    // moves _selectedRowIndex to n.
                    _list[n].IsSelect = true;
                }
                // The flag is cleared before the event, so a handler that reads VisibleRows gets
                // the cache instead of triggering another rebuild.
                _visibilityChange = false;
                OnVisibilityChange();
                return _visibleRows;
            }
        }

        public Row Find(Predicate<Row> match)
        {
            return _list.Find(match);
        }

        public List<Row> FindAll(Predicate<Row> match)
        {
            return _list.FindAll(match);
        }

        public int IndexOf(Row row)
        {
            return _list.IndexOf(row);
        }

        public IEnumerable<Row> Where(Func<Row, bool> match)
        {
            return _list.Where(match);
        }

        #region ChangeList

        public void Add(Row newRow)
        {
            // Handlers are hooked and the row is in the list before it is selected, so the first
            // row's selection runs NewRow_RowSelect with a valid _list[_selectedRowIndex].
            newRow.VisibleChange += NewRow_VisibleChange;
            newRow.RowSelect += NewRow_RowSelect;
            newRow.Index = _list.Count;
            _list.Add(newRow);
            if (_list.Count == 1)
            {
                // The first row added becomes selected. RowSelect fires while its flag is still
                // false, so the handler's deselect of _list[0] changes nothing and the index stays
                // 0.
                newRow.IsSelect = true;
            }
            _visibilityChange = true;
        }

        private void NewRow_RowSelect(object sender, EventArgs e)
        {
            // This runs before the sender stores its new IsSelect value, so clearing the old row
            // here cannot leave the sender unselected.
            var selectedRow = sender as Row;
            _list[_selectedRowIndex].IsSelect = false;
            if (selectedRow != null)
            {
                _selectedRowIndex = selectedRow.Index;
            }
        }

        private void NewRow_VisibleChange(object sender, EventArgs e)
        {
            _visibilityChange = true;
        }

        public void Clear()
        {
            _list.Clear();
            // Resetting to 0 lets the next first Add select row 0 through the same path as an
            // initial Add.
            _selectedRowIndex = 0;
            _visibilityChange = true;
        }
        #endregion

        public IEnumerator<Row> GetEnumerator()
        {
            return new Enumerator(_list);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #region Enumerator
        /// <summary>
        /// Walks the live list without a snapshot. Reading Current past the end throws
        /// InvalidOperationException, while before the first MoveNext the list indexer rejects
        /// position -1.
        /// </summary>
        private class Enumerator : IEnumerator<Row>
        {
            private readonly List<Row> _list;
            private int _position = -1;

            public Enumerator(List<Row> list)
            {
                _list = list;
            }

            public bool MoveNext()
            {
                _position++;
                return (_position < _list.Count);
            }

            public void Reset()
            {
                _position = -1;
            }

            Row IEnumerator<Row>.Current
            {
                get
                {
                    if (_position > _list.Count - 1)
                    {
                        throw new InvalidOperationException();
                    }
                    return _list[_position];
                }
            }
            public object Current
            {
                get
                {
                    if (_position > _list.Count - 1)
                    {
                        throw new InvalidOperationException();
                    }
                    return _list[_position];
                }
            }
            public void Dispose()
            {
            }
        }
        #endregion
        protected void OnVisibilityChange()
        {
            VisibilityChange?.Invoke(this, EventArgs.Empty);
        }
    }
}
