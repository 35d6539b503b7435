/*
 * Read-only record with a timestamp, a RecordColor background, date and time strings and an index;
 * Row holds one in Record.
 */
using System;
using DravonixLibrary;

namespace DataGridLowMemoryUse
{
    public interface ILightRecord
    {
        DateTime DateTime { get; }

        RecordColor BackColor { get; }

        string Date { get; }

        string Time { get; }

        int Index { get; }
    }
}
