/*
 * Read-only record giving string cells by column index, plus an int array named SignalColumns.
 */
namespace DataGridLowMemoryUse
{
    public interface ILightDataRecord
    {
        string this[int index] { get; }
        int[] SignalColumns { get; }
    }
}
