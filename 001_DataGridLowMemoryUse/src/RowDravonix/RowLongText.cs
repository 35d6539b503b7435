/*
 * A row that shows one long text, read from its ILightLongText on every access and drawn in
 * FontColor, which defaults to black.
 */
using System.Drawing;

namespace DataGridLowMemoryUse.RowDravonix
{
    public class RowLongText : Row
    {
        private readonly ILightLongText _lightText;
        public Color FontColor = Color.Black;

        public string LongText
        {
            get
            {
                return _lightText.Text;
            }
        }

        public RowLongText(ILightLongText lightText)
        {
            _lightText = lightText;
        }
    }
}
