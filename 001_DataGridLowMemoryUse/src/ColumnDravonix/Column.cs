/*
 * Holds one grid column's display settings: name, tag, alignment, number format, and a width and
 * visibility that notify a listener. Width and Visible both raise ChangeVisibleWidth. DataColumns
 * subscribes to that event so it can recompute its cached width sum.
 */
using System;
using System.Drawing;

namespace DataGridLowMemoryUse.ColumnDravonix
{
    public class Column
    {
        public object Tag;
        public string Name;
        /// <summary>
        /// Set by DataColumns to the column's position in its list.
        /// </summary>
        public int Index { get; internal set; }

        internal const int MinimalWidth = 15;
        internal event EventHandler ChangeVisibleWidth;
        
        private bool _visible = true;
        private int _width = 60;
        public StringAlignment LeftAligment = StringAlignment.Center;
        /// <summary>
        /// Number format of float and double cells, for example "0.00".
        /// </summary>
        public string CellsFormat;

        private void OnChangeVisibleWidth()
        {
            ChangeVisibleWidth?.Invoke(this, EventArgs.Empty);
        }

        public int Width
        {
            get { return _width; }
            set
            {
                // A width below 15 is raised to 15, so 10 becomes 15. The event fires on every
                // set, even when the value is unchanged.
                _width = value;
                if (_width < MinimalWidth)
                {
                    _width = MinimalWidth;
                }
                OnChangeVisibleWidth();
            }
        }

        public bool Visible
        {
            get { return _visible; }
            set
            {
                if (_visible == value)
                {
                    return;
                }
                _visible = value;
                OnChangeVisibleWidth();
            }
        }

    }
}
