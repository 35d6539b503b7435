/*
 * Read-only source of the text that RowLongText shows.
 */
namespace DataGridLowMemoryUse
{
    public interface ILightLongText
    {
        string Text { get; }
    }
}
