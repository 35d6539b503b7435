/*
 * Holds the grid's columns in order and caches the summed width of the visible ones. Each added
 * column gets its list position as Index and has its width event hooked. A width or visibility
 * change therefore marks the cache dirty and is passed on through the collection's own
 * ChangeVisibleWidth. Index also splits the columns into fixed ones, below FixedColumnCount, and
 * normal ones, which the filtering helpers use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace DataGridLowMemoryUse.ColumnDravonix
{
    public class DataColumns : IEnumerable<Column>
    {
        /// <summary>
        /// Columns whose Index is below this count count as fixed. With the default 3, indexes 0 to
        /// 2 are fixed and the rest are normal.
        /// </summary>
        public int FixedColumnCount = 3;
        private readonly List<Column> _list = new List<Column>();
        /// <summary>
        /// Dirty flag for the width cache. It starts true so the first read computes the sum.
        /// </summary>
        private bool _visibilityChange = true;
        private int _visibleColumnsSumWidth;

        internal event EventHandler ChangeVisibleWidth;

        /// <summary>
        /// Sum of visible widths, recomputed only after an add, or a width or visibility change.
        /// </summary>
        internal int VisibleColumnsSumWidth
        {
            get
            {
                if (!_visibilityChange)
                {
                    return _visibleColumnsSumWidth;
                }
                // Example: visible widths 60 and 70 plus a hidden 50 give 130.
                var res = _list.Where(x => x.Visible);
                _visibleColumnsSumWidth = 0;
                foreach (var t in res)
                {
                    _visibleColumnsSumWidth += t.Width;
                }
                _visibilityChange = false;
                return _visibleColumnsSumWidth;
            }
        }

        public Column this[int index]
        {
            get
            {
                return _list[index];
            }
            set
            {
                // The setter hooks the width event and marks the cache dirty, but raises no
                // ChangeVisibleWidth itself.
                value.ChangeVisibleWidth += NewColumnChangeVisibleWidth;
                value.Index = index;
                _list[index] = value;
                _visibilityChange = true;
            }
        }

        public Column this[string name]
        {
            get
            {
                // SequenceEqual compares the names character by character. The first match is
                // returned, or null when none matches.
                return _list.Find(x => x.Name.SequenceEqual(name));
            }
        }

        public int Count
        {
            get { return _list.Count; }
        }

        public List<Column> FindAll(Predicate<Column> predicate)
        {
            return _list.FindAll(predicate);
        }

        internal List<Column> GetVisibleFixedColumns()
        {
            // Fixed versus normal is decided by Index, not by list order, so these filters rely on
            // Add and the indexer keeping Index in step.
            return _list.FindAll(x => x.Visible && x.Index < FixedColumnCount);
        }
        internal List<Column> GetVisibleNormalColumns()
        {
            return _list.FindAll(x => x.Visible && x.Index >= FixedColumnCount);
        }
        internal List<Column> GetAllNormalColumns()
        {
            return _list.FindAll(x => x.Index >= FixedColumnCount);
        }
        internal List<Column> GetVisibleColumns()
        {
            return _list.FindAll(x => x.Visible);
        }

        #region Add

        /// <summary>
        /// Index is the append position. This marks the width cache dirty.
        /// </summary>
        public void Add(Column newColumn)
        {
            // The handler is attached before the column joins the list, so later width and
            // visibility changes on the column reach the collection.
            newColumn.ChangeVisibleWidth += NewColumnChangeVisibleWidth;
            newColumn.Index = _list.Count;
            _list.Add(newColumn);
            _visibilityChange = true;
        }

        private void NewColumnChangeVisibleWidth(object sender, EventArgs e)
        {
            // Marks the cache dirty and forwards the change to the collection's own listeners.
            _visibilityChange = true;
            OnChangeVisibleWidth();
        }

        public void Add(string name)
        {
            // The default width of 70 here differs from the 60 that a bare Column starts with.
            Add(new Column
            {
                Width = 70,
                Name = name
            });
        }

        public void Add(string name, int width)
        {
            Add(new Column
            {
                Width = width,
                Name = name
            });
        }
        #endregion
        public IEnumerator<Column> GetEnumerator()
        {
            return new Enumerator(_list);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #region Enumerator
        /// <summary>
        /// Walks the live list without a copy, so Count is read on each step and columns added
        /// mid-walk are seen. Reading Current before the first MoveNext fails in the list indexer
        /// at position -1.
        /// </summary>
        private class Enumerator : IEnumerator<Column>
        {
            private readonly List<Column> list;
            private int position = -1;

            public Enumerator(List<Column> list)
            {
                this.list = list;
            }

            public bool MoveNext()
            {
                position++;
                return (position < list.Count);
            }

            public void Reset()
            {
                position = -1;
            }

            Column IEnumerator<Column>.Current
            {
                get
                {
                    return list[position];
                }
            }
            public object Current
            {
                get
                {
                    return list[position];
                }
            }
            public void Dispose()
            {
            }
        }
        #endregion

        protected virtual void OnChangeVisibleWidth()
        {
            ChangeVisibleWidth?.Invoke(this, EventArgs.Empty);
        }
    }
}
