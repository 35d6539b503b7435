/*
 * Opens one form that holds both grid kinds. A LightDataGrid docked at the top draws caller
 * records through fixed Date, Time and No columns followed by normal columns. A
 * DataGridBigMemoryUse fills the rest, and its rows keep their own cell values. Both grids share
 * one StateColors mapper for their State colour columns and write row clicks and double clicks to
 * the console. EventRecord supplies the light grid's values by index, and Main fills both grids
 * before running the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DataGridDravonixBigMemoryUse;
using DataGridLowMemoryUse;
using DataGridLowMemoryUse.ColumnDravonix;
using DataGridLowMemoryUse.RowDravonix;
using DravonixLibrary;
using BigRow = DataGridDravonixBigMemoryUse.RowDravonix.Row;
using BigRowLongText = DataGridDravonixBigMemoryUse.RowDravonix.RowLongText;

namespace DataGridsExample
{
    /// <summary>
    /// A caller's record: its cells are read by column index when the grid draws them.
    /// </summary>
    class EventRecord : ILightRecord, ILightDataRecord, ILightLongText
    {
        public DateTime DateTime { get; set; }
        public RecordColor BackColor { get; set; }
        public string Date => DateTime.ToString("dd-MMM-yy");
        public string Time => DateTime.ToString("HH:mm:ss");
        public int Index { get; set; }
        public string[] Values = new string[0];
        /// <summary>
        /// The index counts the normal columns after the three fixed ones, so with Main's columns 0
        /// is Signal, 1 is Value, 2 is State and 3 to 10 are the extras. An index at or past the
        /// array's length throws IndexOutOfRangeException.
        /// </summary>
        public string this[int index] => Values[index];
        public int[] SignalColumns { get; set; }
        public string Text { get; set; }
    }

    /// <summary>
    /// Maps a state text to its swatch colour.
    /// </summary>
    class StateColors : IColorTransformer
    {
        public Color GetColor(string value)
        {
            // Matching is exact and case-sensitive, so "on", an empty text or null all fall to
            // Gray.
            switch (value)
            {
                case "ON": return Color.Green;
                case "OFF": return Color.Red;
                default: return Color.Gray;
            }
        }
    }

    static class Program
    {
        [STAThread]
        static void Main()
        {
            var form = new Form { Text = "Data grids", Width = 900, Height = 620 };
            var states = new StateColors();

            var light = new LightDataGrid { Dock = DockStyle.Top, Height = 280, ColumnResizingEnable = true };
            light.Columns.Add(new DateColumn("Date", LightDataGrid.DefaultColumnWidth));
            light.Columns.Add(new TimeColumn("Time", LightDataGrid.DefaultColumnWidth));
            light.Columns.Add("No", 40);
            light.Columns.Add("Signal", 120);
            light.Columns.Add("Value", 90);
            light.Columns.Add(new ColorColumn(states) { Name = "State", Width = 60 });
            // With these eight 90 px columns, the normal columns total 990 px: 120 + 90 + 60 +
            // 720.
            for (var i = 0; i < 8; i++)
            {
                light.Columns.Add("Extra " + i, 90);
            }
            // A record's kind cycles through these six by its index; for example, record 7 takes
            // colors[1], WARNING.
            var colors = new[] { RecordColor.GREEN, RecordColor.WARNING, RecordColor.AUTO_CHANGE_SETTINGS, RecordColor.SYSTEM_SERVER, RecordColor.REMOTE_CHANGE_SETTINGS, RecordColor.DESTRUCT_DURMEAS_WARN };
            var start = new DateTime(2024, 3, 5, 14, 0, 0);
            // Thirty records one minute apart, each made either a long-text row or a data row.
            for (var i = 0; i < 30; i++)
            {
                var record = new EventRecord { Index = i, DateTime = start.AddMinutes(i), BackColor = colors[i % colors.Length] };
                Row row;
                // Records 3, 10, 17 and 24 become long-text rows with a note and no values.
                if (i % 7 == 3)
                {
                    record.Text = "Operator note " + i + ": settings were changed";
                    row = new RowLongText(record);
                }
                else
                {
                    // Eleven values, one per normal column. The third value, ON for even records
                    // and OFF for odd ones, feeds the State column through StateColors.
                    record.Values = new[] { "Pressure " + i, (i * 1.5).ToString("0.0"), i % 2 == 0 ? "ON" : "OFF", "a", "b", "c", "d", "e", "f", "g", "h" };
                    // Column 0 is listed in SignalColumns for records 0, 5, 15, 20 and 25; the
                    // other data rows hold null.
                    record.SignalColumns = i % 5 == 0 ? new[] { 0 } : null;
                    row = new RowData(record);
                }
                row.Record = record;
                // Shown in the No column, so records are numbered from 1.
                row.FixedValue = (i + 1).ToString();
                light.Rows.Add(row);
            }
            light.RowClick += (s, e) => Console.WriteLine("LightDataGrid RowClick: row " + e.ClickedRow.Index + " " + e.ClickedRow.Record.DateTime);
            light.RowDoubleClick += (s, e) => Console.WriteLine("LightDataGrid RowDoubleClick: row " + e.ClickedRow.Index + " " + e.ClickedRow.Record.DateTime);

            // CountNormalCells = 1 leaves long-text rows one normal cell, Name, and their note is
            // drawn from the Value column on.
            var big = new DataGridBigMemoryUse { Dock = DockStyle.Fill, BackColor = Color.White, CountNormalCells = 1 };
            big.Columns.Add("Name", 120);
            big.Columns.Add(new Column { Name = "Value", Width = 90, CellsFormat = "0.00" });
            big.Columns.Add(new ColorColumn(states) { Name = "State", Width = 60 });
            for (var i = 0; i < 25; i++)
            {
                // Rows 5, 11, 17 and 23 are long-text rows; their Value and State cells stay unset
                // below.
                var row = i % 6 == 5 ? new BigRowLongText { LongText = "Note " + i + ": pump stopped for service" } : new BigRow();
                row.Cells[0] = "Pump " + i;
                if (!(row is BigRowLongText))
                {
                    // Formatted with the Value column's "0.00": row 2 holds 6.28318 and shows
                    // 6.28.
                    row.Cells[1] = i * 3.14159;
                    row.Cells[2] = i % 3 == 0 ? "OFF" : "ON";
                }
                if (i % 4 == 2)
                {
                    // Rows 2, 6, 10, 14, 18 and 22 get their own background.
                    row.BackColor = Color.LightYellow;
                }
                big.Rows.Add(row);
            }
            big.RowClick += (s, e) => Console.WriteLine("DataGridBigMemoryUse RowClick: row " + e.ClickedRow.Index + " " + e.ClickedRow.Cells[0]);
            big.RowDoubleClick += (s, e) => Console.WriteLine("DataGridBigMemoryUse RowDoubleClick: row " + e.ClickedRow.Index + " " + e.ClickedRow.Cells[0]);

            // WinForms docks controls in reverse z-order. The Fill grid added first is therefore
            // laid out after the Top grid and takes only the space left below it. Added the other
            // way round, the Fill grid would cover the whole form.
            form.Controls.Add(big);
            form.Controls.Add(light);
            Application.Run(form);
        }
    }
}
