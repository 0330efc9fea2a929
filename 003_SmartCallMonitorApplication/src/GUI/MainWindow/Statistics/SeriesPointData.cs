/*
 * Holds one timestamped value tagged with its series name, and formats all three properties into
 * one readable line for display or debugging.
 */
using System.Text;

using System;

namespace SmartCallMonitorApplication.GUI.MainWindow.Statistics {

    public class SeriesPointData {
        public DateTime Time        { get; set; }
        public long     Value       { get; set; }
        public string   SeriesName  { get; set; }

        public override string ToString()
        {
            var l=new StringBuilder();
            // A null SeriesName appears as empty text.
            l.AppendFormat("Time: {0}, Value: {1}, SeriesName: {2}", Time, Value, SeriesName);
            return l.ToString();
        }
    }

}
