using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using DataGridLowMemoryUse;
using DravonixLibrary;
using Xunit;

// The grids share one X display and one pointer, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DataGrids.Tests
{
    /// <summary>
    /// Shows a grid on a form at the screen's top left and drives it with real X input from xdotool.
    /// </summary>
    sealed class Host : IDisposable
    {
        private readonly Form _form;

        /// <summary>
        /// What a grid's handler threw while messages were handled; Pump throws it on.
        /// </summary>
        private static Exception _thrown;

        static Host()
        {
            Application.ThreadException += (sender, e) => _thrown = e.Exception;
        }

        public Host(Control grid, int width = 500, int height = 300)
        {
            _form = new Form { StartPosition = FormStartPosition.Manual, Location = Point.Empty, FormBorderStyle = FormBorderStyle.None, ClientSize = new Size(width, height) };
            grid.Dock = DockStyle.Fill;
            _form.Controls.Add(grid);
            _form.Show();
            Pump();
        }

        /// <summary>
        /// Handles the window messages that arrive within the given time.
        /// </summary>
        public static void Pump(int milliseconds = 150)
        {
            var end = DateTime.Now.AddMilliseconds(milliseconds);
            do
            {
                Application.DoEvents();
                Thread.Sleep(5);
            } while (DateTime.Now < end);
            if (_thrown != null)
            {
                var thrown = _thrown;
                _thrown = null;
                throw new InvalidOperationException("A handler threw", thrown);
            }
        }

        /// <summary>
        /// Runs xdotool with the given commands; "x,y" in them are points of the control, made
        /// screen points here.
        /// </summary>
        public static void Input(Control control, string commands, params Point[] points)
        {
            var args = new List<object>();
            foreach (var point in points)
            {
                var screen = control.PointToScreen(point);
                args.Add(screen.X + " " + screen.Y);
            }
            using (var process = Process.Start(new ProcessStartInfo("xdotool", string.Format(commands, args.ToArray())) { UseShellExecute = false }))
            {
                process.WaitForExit();
            }
            Pump();
        }

        public static void Click(Control control, int x, int y, int repeat = 1)
        {
            Input(control, "mousemove {0} click --repeat " + repeat + " --delay 80 1", new Point(x, y));
        }

        /// <summary>
        /// Presses at the first point, moves one pixel right as a hand does, then to the second
        /// point and releases; each step is handled before the next, as X merges pointer moves.
        /// </summary>
        public static void Drag(Control control, int x1, int y1, int x2, int y2)
        {
            Input(control, "mousemove {0} mousedown 1", new Point(x1, y1));
            Input(control, "mousemove {0}", new Point(x1 + 1, y1));
            Input(control, "mousemove {0} mouseup 1", new Point(x2, y2));
        }

        public static void Key(Control control, string keys)
        {
            Input(control, "mousemove {0} key " + keys, new Point(control.Width / 2, control.Height / 2));
        }

        /// <summary>
        /// What the control's own paint draws, as a bitmap.
        /// </summary>
        public static Bitmap Draw(Control control)
        {
            var bitmap = new Bitmap(control.Width, control.Height);
            control.DrawToBitmap(bitmap, new Rectangle(Point.Empty, control.Size));
            return bitmap;
        }

        public void Dispose()
        {
            _form.Dispose();
            Pump(50);
        }
    }

    /// <summary>
    /// A caller's record that notes which cells the grid reads.
    /// </summary>
    class Record : ILightRecord, ILightDataRecord, ILightLongText
    {
        public readonly List<int> Read = new List<int>();
        public string[] Values = new string[0];

        public DateTime DateTime { get; set; } = new DateTime(2024, 3, 5, 14, 5, 9);
        public RecordColor BackColor { get; set; } = RecordColor.SYSTEM_SERVER;
        public string Date => DateTime.ToString("dd-MMM-yy");
        public string Time => DateTime.ToString("HH:mm:ss");
        public int Index { get; set; }
        public int[] SignalColumns { get; set; }
        public string Text { get; set; }

        public string this[int index]
        {
            get
            {
                Read.Add(index);
                return Values[index];
            }
        }
    }

    /// <summary>
    /// Colours "ON" green and anything else red, and notes the values it was given.
    /// </summary>
    class OnOffColors : IColorTransformer
    {
        public readonly List<string> Given = new List<string>();

        public Color GetColor(string value)
        {
            Given.Add(value);
            return value == "ON" ? Color.FromArgb(0, 255, 0) : Color.FromArgb(255, 0, 0);
        }
    }
}
