/*
 * Maps a cell's string value to a color; ColorColumn calls it for each cell.
 */
using System.Drawing;

namespace DataGridLowMemoryUse
{
    public interface IColorTransformer
    {
        Color GetColor(string value);
    }
}
