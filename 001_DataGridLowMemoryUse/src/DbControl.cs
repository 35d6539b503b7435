/*
 * Provides a Windows Forms control whose painting is double-buffered to reduce flicker.
 */
using System.Windows.Forms;

namespace DataGridLowMemoryUse
{
    class DbControl : Control
    {
        public DbControl()
        {
            // Background erasing is skipped and painting goes through an off-screen buffer.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        }
    }
}
