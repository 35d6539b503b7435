using System.Collections.Generic;
using DataGridDravonixBigMemoryUse.RowDravonix;

namespace DataGridDravonixBigMemoryUse.CellDravonix
{
    /// <summary>
    /// Cell values of one row, held in memory by column index. A cell never set reads as null.
    /// </summary>
    public class RowCells
    {
        private readonly List<object> _list = new List<object>();

        /// <summary>
        /// Made by its row; the cells start empty.
        /// </summary>
        public RowCells(Row row)
        {
        }

        public object this[int index]
        {
            get
            {
                return index < _list.Count ? _list[index] : null;
            }
            set
            {
                // Setting a cell past the end fills the cells before it with null.
                while (_list.Count <= index)
                {
                    _list.Add(null);
                }
                _list[index] = value;
            }
        }

        /// <summary>
        /// One more than the highest index set.
        /// </summary>
        public int Count
        {
            get { return _list.Count; }
        }
    }
}
