/*
 * A custom scroll bar control that keeps an integer position between 0 and Maximum in step with a
 * grip drawn on a track between two buttons. Position and pixels are mapped both ways: SetGripSize
 * and SetGripByPos place the grip from the position, while dragging in MoveGripByPix turns the
 * grip's pixels back into a position. Mouse handling uses the track coordinate to decide whether a
 * press hits the grip, a button or the track, and button presses auto-repeat through a timer.
 * User-driven moves raise ChangePos. Subclasses supply the track length, the coordinate
 * conversion, the hover images and the painting.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DataGridLowMemoryUse.Scrolls
{
    abstract class LightScroll : Control
    {
        /// <summary>
        /// Grip extent in pixels along the track, measured from the end of the start button.
        /// SetGripSize, SetGripByPos and MoveGripByPix keep it in step with _position.
        /// </summary>
        protected int StartPos;
        protected int EndPos = 30;
        private int _maxPosition = 100;
        private int _gripSize = 30;
        private int _largeChange = 10;
        /// <summary>
        /// True while the grip is being dragged. _lastMouseDownPos holds the previous track
        /// coordinate, so each move applies only the change since then.
        /// </summary>
        private bool _capture;
        private int _lastMouseDownPos;
        private int _position = 0;
        /// <summary>
        /// Direction of the auto-repeat for the arrow buttons: -1 moves towards Minimum and 1
        /// towards Maximum.
        /// </summary>
        private int _upOrDown = 1;
        /// <summary>
        /// A Windows Forms timer, so Tick runs on the UI thread. It starts with a 2000 ms delay and
        /// drops to 80 ms after the first tick.
        /// </summary>
        private readonly Timer _loopTimer;
        private readonly Color _normalGripColor = ColorTranslator.FromHtml("#CDCDCD");
        private readonly Color _hoverGripColor = ColorTranslator.FromHtml("#A6A6A6");
        private readonly Color _captureGripColor = ColorTranslator.FromHtml("#606060");
        protected const int ButtonLength = 17;
        private const int GripSizeMin = 20;

        public event EventHandler ChangePos;

        protected LightScroll()
        {
            _loopTimer = new Timer { Interval = 2000, Enabled = false };
            _loopTimer.Tick += _loopTimer_Tick;
            // Doing all painting in WM_PAINT with double buffering keeps the frequent Refresh
            // calls from flickering.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            BackColor = ColorTranslator.FromHtml("#F0F0F0");
        }
        /// <summary>
        /// Track length in pixels between the two buttons; subclasses derive it from Width or
        /// Height.
        /// </summary>
        protected abstract int ScaleSize { get; }
        public Color GripColor { get; private set; } = ColorTranslator.FromHtml("#CDCDCD");

        /// <summary>
        /// Converts a mouse point to a track coordinate. Below 0 is the start button, and above
        /// ScaleSize is the end button.
        /// </summary>
        protected abstract int GetTrackMouseCoordinate(MouseEventArgs e);

        protected abstract void StartButtonHover();

        protected abstract void EndButtonHover();

        protected abstract void ButtonsUnhover();

        #region Properties

        public int Maximum
        {
            get
            {
                return _maxPosition;
            }
            set
            {
                if (_maxPosition == value)
                {
                    return;
                }
                _maxPosition = value;
                // Lowering Maximum pulls the position down to it without raising ChangePos.
                if (_position > _maxPosition)
                {
                    _position = _maxPosition;
                }
                SetGripSize();
                Refresh();
            }
        }

        public int Position
        {
            get { return Math.Abs(_position); }
            set
            {
                if (_position == value)
                {
                    return;
                }
                // Setting Position only moves the grip and repaints. Only mouse-driven moves raise
                // ChangePos, so a ChangePos handler can set Position without looping.
                _position = value;
                SetGripByPos();
                Refresh();
            }
        }

        public int LargeChange
        {
            get
            {
                return _largeChange;
            }
            set
            {
                if (_largeChange == value)
                {
                    return;
                }
                _largeChange = value;
                // LargeChange sets both the page step for track clicks and the grip's share of the
                // track.
                SetGripSize();
                Refresh();
            }
        }

        public int SmallChange
        {
            get
            {
                return 1;
            }
        }

        public int Minimum
        {
            get
            {
                return 0;
            }
        }
        #endregion


        #region Mouse Events
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            var coordinate = GetTrackMouseCoordinate(e);
            // The checks run grip first, then the buttons, then the track on either side. A click
            // exactly on StartPos or EndPos matches none of them and only records the coordinate.
            if (coordinate > StartPos && coordinate < EndPos)
            {
                _capture = true;
                SetNewGripColor(_captureGripColor);
            }
            else if (coordinate < 0)
            {
                _upOrDown = -1;
                // A button press steps by one at once. The timer then repeats the step after 2000
                // ms and every 80 ms after that, until mouse up.
                MoveGripByPos(SmallChange * _upOrDown);
                _loopTimer.Enabled = true;
            }
            else if (coordinate > ScaleSize)
            {
                _upOrDown = 1;
                MoveGripByPos(SmallChange * _upOrDown);
                _loopTimer.Enabled = true;
            }
            else if (coordinate < StartPos)
            {
                // A track click beside the grip pages by LargeChange towards the click.
                MoveGripByPos(-LargeChange);
            }
            else if (coordinate > EndPos)
            {
                MoveGripByPos(LargeChange);
            }
            _lastMouseDownPos = coordinate;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            int coordinate = GetTrackMouseCoordinate(e);
            // Without a drag, the pointer's region only sets hover colors and bitmaps. During a
            // drag, each move shifts the grip by the pixels moved since the last event.
            if (!_capture)
            {
                if (coordinate > StartPos && coordinate < EndPos)
                {
                    SetNewGripColor(_hoverGripColor);
                    ButtonsUnhover();
                }
                else if (coordinate < 0)
                {
                    StartButtonHover();
                    SetNewGripColor(_normalGripColor);
                }
                else if (coordinate > ScaleSize)
                {
                    EndButtonHover();
                    SetNewGripColor(_normalGripColor);
                }
                else
                {
                    ButtonsUnhover();
                    SetNewGripColor(_normalGripColor);
                }
            }
            else
            {
                MoveGripByPix(coordinate - _lastMouseDownPos);
                _lastMouseDownPos = coordinate;
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            // Leaving the control ends a drag.
            _capture = false;
            SetNewGripColor(_normalGripColor);
            ButtonsUnhover();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            _loopTimer.Enabled = false;
            // Restoring 2000 ms gives the next button press its initial delay again.
            _loopTimer.Interval = 2000;
            _capture = false;
            SetNewGripColor(_normalGripColor);
        }
        #endregion

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // ScaleSize follows the control's size, so the grip's size and place are recomputed.
            SetGripSize();
            Refresh();
        }

        private void _loopTimer_Tick(object sender, EventArgs e)
        {
            MoveGripByPos(SmallChange * _upOrDown);
            _loopTimer.Interval = 80;
        }

        private void MoveGripByPix(int downMovePix)
        {
            if (downMovePix == 0)
            {
                return;
            }
            StartPos += downMovePix;
            EndPos += downMovePix;
            // Clamping keeps the grip's size: dragging 10 pixels past the start puts StartPos at 0
            // and EndPos at _gripSize.
            if (StartPos < 0)
            {
                StartPos = 0;
                EndPos = _gripSize;
            }
            if (EndPos > ScaleSize)
            {
                StartPos = ScaleSize - _gripSize;
                EndPos = ScaleSize;
            }
            // Pixels map back to a position: with Maximum 100, track 166 and grip 30, StartPos 68
            // gives 68*100/136 = 50. A grip that fills the track stays at position 0.
            var newPosition = ScaleSize == _gripSize ? 0 : StartPos * _maxPosition / (ScaleSize - _gripSize);
            // ChangePos fires only when the mapped position actually changes, so drags smaller
            // than one step raise nothing.
            if (newPosition != _position)
            {
                _position = newPosition;
                OnChangePos();
            }
            Refresh();
        }

        private void MoveGripByPos(int downMovePos)
        {
            if (downMovePos == 0)
            {
                return;
            }
            // The position is clamped to Minimum..Maximum. ChangePos is still raised when clamping
            // leaves it unchanged, for example when the end button is pressed at Maximum.
            _position += downMovePos;
            if (_position < Minimum)
            {
                _position = Minimum;
            }
            if (_position > Maximum)
            {
                _position = Maximum;
            }
            SetGripByPos();
            OnChangePos();
            Refresh();
        }

        private void SetGripSize()
        {
            // A Maximum of zero or less leaves the grip as it was, which also keeps the division
            // by _maxPosition below from running.
            if (_maxPosition <= 0)
            {
                return;
            }
            // The grip gets LargeChange's share of Maximum plus LargeChange. Example: LargeChange
            // 10, track 166 and Maximum 100 give 1660/110 = 15, which is raised to the 20 minimum.
            // Position 50 then starts at 50*146/100 = 73 and ends at 93.
            _gripSize = _largeChange * ScaleSize / (_maxPosition + LargeChange);
            if (_gripSize < GripSizeMin)
            {
                _gripSize = GripSizeMin;
            }
            var scale = ScaleSize - _gripSize;
            StartPos = _position * scale / _maxPosition;
            EndPos = StartPos + _gripSize;
        }

        private void SetGripByPos()
        {
            // Uses the same mapping as SetGripSize but keeps the current grip size.
            var scale = ScaleSize - _gripSize;
            // With Maximum 0 the grip stays at the start of the track.
            var start = _maxPosition == 0 ? 0 : _position * scale / _maxPosition;
            StartPos = start;
            EndPos = start + _gripSize;
        }

        private void OnChangePos()
        {
            ChangePos?.Invoke(this, EventArgs.Empty);
        }

        private void SetNewGripColor(Color newColor)
        {
            // Repaints only on a real color change, since mouse moves call this constantly.
            if (GripColor == newColor)
            {
                return;
            }
            GripColor = newColor;
            Refresh();
        }
    }
}
