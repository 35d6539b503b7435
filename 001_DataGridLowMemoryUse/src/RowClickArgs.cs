/*
 * Event arguments that carry the Row that was clicked to click handlers.
 */
using System;

namespace DataGridLowMemoryUse
{
    public class RowClickArgs : EventArgs
    {
        public readonly RowDravonix.Row ClickedRow;

        public RowClickArgs(RowDravonix.Row clickedRow)
        {
            ClickedRow = clickedRow;
        }
    }
}
