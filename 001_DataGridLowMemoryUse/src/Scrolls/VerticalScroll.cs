/*
 * A top-to-bottom LightScroll. The track is the control height minus the two 17-pixel buttons, and
 * mouse Y is shifted by one button length into track coordinates. Hover swaps each button between
 * an inactive and an active bitmap. Painting fills the grip at its track position, offset below
 * the top button, and then draws both buttons over the ends.
 */
using System.Drawing;
using System.Windows.Forms;
using DataGridLowMemoryUse.Properties;

namespace DataGridLowMemoryUse.Scrolls
{
    class VerticalScroll : LightScroll
    {
        private Bitmap _currentTopBitmap;
        private Bitmap _currentBottomBitmap;
        /// <summary>
        /// Each instance copies the resource images into its own bitmaps. The current-bitmap fields
        /// point at one of these, so hover state is compared by reference.
        /// </summary>
        private readonly Bitmap _topButtonInactive = new Bitmap(Resources.Up_InActive);
        private readonly Bitmap _topButtonActive = new Bitmap(Resources.Up_Active);
        private readonly Bitmap _bottomButtonInactive = new Bitmap(Resources.Down_InActive);
        private readonly Bitmap _bottomButtonActive = new Bitmap(Resources.Down_Active);
        public VerticalScroll()
        {
            _currentTopBitmap = _topButtonInactive;
            _currentBottomBitmap = _bottomButtonInactive;
        }

        protected override int ScaleSize
        {
            get { return Height - 2 * ButtonLength; }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var g = e.Graphics;
            var gripBrush = new SolidBrush(GripColor);
            // The grip's y is shifted by ButtonLength because StartPos and EndPos are measured
            // from the track start. With StartPos 73, the grip starts at y 90 and spans the full
            // width.
            g.FillRectangle(gripBrush, 0, StartPos + ButtonLength, Width, EndPos - StartPos);
            gripBrush.Dispose();
            g.DrawImage(_currentTopBitmap, new Point(0, 0));
            g.DrawImage(_currentBottomBitmap, new Point(0, Height - ButtonLength));
        }

        protected override int GetTrackMouseCoordinate(MouseEventArgs e)
        {
            return e.Y - ButtonLength;
        }

        protected override void StartButtonHover()
        {
            // Returning early when the button is already active avoids a repaint on every mouse
            // move over it.
            if (_currentTopBitmap == _topButtonActive)
            {
                return;
            }
            _currentTopBitmap = _topButtonActive;
            Refresh();
        }

        protected override void EndButtonHover()
        {
            if (_currentBottomBitmap == _bottomButtonActive)
            {
                return;
            }
            _currentBottomBitmap = _bottomButtonActive;
            Refresh();
        }

        protected override void ButtonsUnhover()
        {
            if (_currentTopBitmap == _topButtonInactive && _currentBottomBitmap == _bottomButtonInactive)
            {
                return;
            }
            _currentTopBitmap = _topButtonInactive;
            _currentBottomBitmap = _bottomButtonInactive;
            Refresh();
        }
    }
}
