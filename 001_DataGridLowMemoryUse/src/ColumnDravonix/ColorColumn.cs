/*
 * A column whose cell colors come from an injected IColorTransformer, which GetColor passes each
 * cell's string value to unchanged.
 */
using System.Drawing;

namespace DataGridLowMemoryUse.ColumnDravonix
{
    public class ColorColumn : Column
    {
        internal readonly IColorTransformer Transformer;

        public ColorColumn(IColorTransformer transformer)
        {
            Transformer = transformer;
        }

        internal Color GetColor(string value)
        {
            return Transformer.GetColor(value);
        }
    }
}
