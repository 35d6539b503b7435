// Stand-in for the maker's DravonixLibrary, which can't be had: only the members the grids call.
using System;
using System.Windows.Forms;

namespace DravonixLibrary
{
    /// <summary>
    /// Screen scaling for sizes that were chosen for a 1400*1050 screen.
    /// </summary>
    public static class DravonixTools
    {
        /// <summary>
        /// Factor of the current screen against 1400*1050; the smaller of the two sides decides.
        /// </summary>
        public static double ScaleKoef
        {
            get
            {
                var bounds = Screen.PrimaryScreen.Bounds;
                return Math.Min(bounds.Width / 1400.0, bounds.Height / 1050.0);
            }
        }

        /// <summary>
        /// Size scaled by ScaleKoef, rounded to whole pixels.
        /// </summary>
        public static int GetScaledSize(int size)
        {
            return (int) Math.Round(size * ScaleKoef);
        }
    }
}
