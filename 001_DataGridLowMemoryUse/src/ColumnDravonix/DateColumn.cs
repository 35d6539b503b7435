/*
 * A column tagged with the fixed date format dd-MMM-yy. The one-argument constructor keeps the
 * base class width of 60.
 */
namespace DataGridLowMemoryUse.ColumnDravonix
{
    public class DateColumn : Column
    {
        internal readonly string Format;

        public DateColumn(string name, int width)
        {
            Format = "dd-MMM-yy";
            Width = width;
            Name = name;
        }

        public DateColumn(string name)
        {
            Format = "dd-MMM-yy";
            Name = name;
        }
    }
}
