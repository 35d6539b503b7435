/*
 * A left-to-right LightScroll. The track is the control width minus the two 17-pixel buttons, and
 * mouse X is shifted by one button length into track coordinates. Hover swaps each button between
 * an inactive and an active bitmap. Painting fills the grip at its track position, offset past the
 * left button, and then draws both buttons on top.
 */
using System.Drawing;
using System.Windows.Forms;
using DataGridLowMemoryUse.Properties;

namespace DataGridLowMemoryUse.Scrolls
{
    class HorizontalScroll : LightScroll
    {
        private Bitmap _currentLeftBitmap;
        private Bitmap _currentRightBitmap;
        /// <summary>
        /// Each instance copies the resource images into its own bitmaps. The current-bitmap fields
        /// point at one of these, so hover state is checked by reference.
        /// </summary>
        private readonly Bitmap _leftButtonInactive = new Bitmap(Resources.Left_InActive);
        private readonly Bitmap _leftButtonActive = new Bitmap(Resources.Left_Active);
        private readonly Bitmap _rightButtonInactive = new Bitmap(Resources.Right_InActive);
        private readonly Bitmap _rightButtonActive = new Bitmap(Resources.Right_Active);

        public HorizontalScroll()
        {
            _currentLeftBitmap = _leftButtonInactive;
            _currentRightBitmap = _rightButtonInactive;
        }

        protected override int ScaleSize
        {
            get { return Width - 2 * ButtonLength; }
        }

        protected override int GetTrackMouseCoordinate(MouseEventArgs e)
        {
            return e.X - ButtonLength;
        }

        protected override void StartButtonHover()
        {
            // Returning early when the button is already active avoids a repaint on every mouse
            // move over it.
            if (_currentLeftBitmap == _leftButtonActive)
            {
                return;
            }
            _currentLeftBitmap = _leftButtonActive;
            Refresh();
        }

        protected override void EndButtonHover()
        {
            if (_currentRightBitmap == _rightButtonActive)
            {
                return;
            }
            _currentRightBitmap = _rightButtonActive;
            Refresh();
        }

        protected override void ButtonsUnhover()
        {
            if (_currentLeftBitmap == _leftButtonInactive && _currentRightBitmap == _rightButtonInactive)
            {
                return;
            }
            _currentLeftBitmap = _leftButtonInactive;
            _currentRightBitmap = _rightButtonInactive;
            Refresh();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var g = e.Graphics;
            var gripBrush = new SolidBrush(GripColor);
            // The grip's x is shifted by ButtonLength because StartPos and EndPos are measured
            // from the track start. With StartPos 73, the grip starts at x 90.
            g.FillRectangle(gripBrush, ButtonLength + StartPos, 0, EndPos - StartPos, Height);
            gripBrush.Dispose();
            g.DrawImage(_currentLeftBitmap, new Point(0, 0));
            g.DrawImage(_currentRightBitmap, new Point(Width - ButtonLength, 0));
        }
    }
}
