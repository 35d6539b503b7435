/*
 * A row whose cell values come from an ILightDataRecord fixed at construction.
 */
namespace DataGridLowMemoryUse.RowDravonix
{
    public class RowData : Row
    {
        public readonly ILightDataRecord DataRecord;

        public RowData(ILightDataRecord dataRecord)
        {
            DataRecord = dataRecord;
        }
    }
}
