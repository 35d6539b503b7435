// Stand-in for the maker's DravonixLibrary, which can't be had: only the members the grids call.
namespace DravonixLibrary
{
    /// <summary>
    /// Kind of a record, which decides its background colour in the grid.
    /// </summary>
    public enum RecordColor
    {
        BLUE,
        RED,
        GREEN,
        AUTO_CHANGE_SETTINGS,
        REMOTE_CHANGE_SETTINGS,
        WARNING,
        SYSTEM_SERVER,
        DESTRUCT_DURIND_WARN,
        DESTRUCT_DURMEAS_WARN,
        DEBUG
    }
}
