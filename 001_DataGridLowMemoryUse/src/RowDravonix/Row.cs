/*
 * Base for a grid row: a record, a tag, a fixed text value, and selection and visibility flags
 * that raise events. DataRows hooks RowSelect and VisibleChange to keep a single selected row and
 * to keep its visible-row cache current.
 */
using System;

namespace DataGridLowMemoryUse.RowDravonix
{
    public abstract class Row
    {
        public object Tag;
        public ILightRecord Record;
        public string FixedValue;
        private bool _isSelect;
        private bool _visible = true;

        public event EventHandler RowSelect;
        public event EventHandler VisibleChange;

        public int Index { get; internal set; }
        public bool IsSelect
        {
            get { return _isSelect; }
            set
            {
                // RowSelect fires only on a false-to-true change, and before the new value is
                // stored. Deselecting raises nothing.
                if (value != _isSelect & value)
                {
                    OnRowSelect();
                }
                _isSelect = value;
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
                OnVisibleChange();
            }
        }

        private void OnRowSelect()
        {
            RowSelect?.Invoke(this, EventArgs.Empty);
        }

        private void OnVisibleChange()
        {
            VisibleChange?.Invoke(this, EventArgs.Empty);
        }
    }
}
