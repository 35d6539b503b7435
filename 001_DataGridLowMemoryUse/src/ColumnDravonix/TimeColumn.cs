/*
 * A column tagged with the fixed time format HH:mm:ss. The one-argument constructor keeps the base
 * class width of 60.
 */
namespace DataGridLowMemoryUse.ColumnDravonix
{
    public class TimeColumn : Column
    {
        internal readonly string Format ;

        public TimeColumn(string name, int width)
        {
            Format = "HH:mm:ss";
            Name = name;
            Width = width;
        }

        public TimeColumn(string name)
        {
            Format = "HH:mm:ss";
            Name = name;
        }
    }
}
