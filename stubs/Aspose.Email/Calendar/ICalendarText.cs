// Stand-in for Aspose.Email's iCalendar reading and writing (the paid library is not used): own small code over ContentLine fills MapiCalendar from a VEVENT and MapiTask from a VTODO, and writes a MapiCalendar as an .ics VEVENT.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using Aspose.Email.Mapi;

namespace Aspose.Email.Calendar
{
    internal static class ICalendarText
    {
        private const string UtcFormat = "yyyyMMdd'T'HHmmss'Z'";

        // The lines of the first component of the given kind (VEVENT, VTODO), without nested ones such as VALARM.
        private static Dictionary<string, ContentLine> Component(string text, string kind)
        {
            Dictionary<string, ContentLine> fields = new Dictionary<string, ContentLine>();
            int depth = 0;

            foreach (ContentLine line in ContentLine.Parse(text))
            {
                if (line.Name == "BEGIN")
                {
                    if (depth > 0 || line.Value.Trim().ToUpperInvariant() == kind)
                    {
                        depth++;
                    }
                }
                else if (line.Name == "END" && depth > 0)
                {
                    depth--;

                    if (depth == 0)
                    {
                        break;
                    }
                }
                else if (depth == 1 && !fields.ContainsKey(line.Name))
                {
                    fields[line.Name] = line;
                }
            }

            return fields;
        }

        public static MapiCalendar ReadEvent(string text)
        {
            Dictionary<string, ContentLine> fields = Component(text, "VEVENT");
            MapiCalendar calendar = new MapiCalendar();

            calendar.StartDate = Date(fields, "DTSTART");
            calendar.EndDate = Date(fields, "DTEND");

            if (!fields.ContainsKey("DTEND") && fields.ContainsKey("DURATION"))
            {
                try
                {
                    calendar.EndDate = calendar.StartDate + XmlConvert.ToTimeSpan(fields["DURATION"].Value.Trim());
                }
                catch (FormatException)
                {
                }
            }

            calendar.Location = Text(fields, "LOCATION");
            calendar.Subject = Text(fields, "SUMMARY");
            calendar.Body = Text(fields, "DESCRIPTION");
            return calendar;
        }

        public static MapiTask ReadTask(string text)
        {
            Dictionary<string, ContentLine> fields = Component(text, "VTODO");
            MapiTask task = new MapiTask();

            task.StartDate = Date(fields, "DTSTART");
            task.DueDate = Date(fields, "DUE");
            task.Subject = Text(fields, "SUMMARY");
            task.Body = Text(fields, "DESCRIPTION");
            return task;
        }

        public static void WriteEvent(string path, MapiCalendar calendar)
        {
            StringBuilder output = new StringBuilder();

            output.Append("BEGIN:VCALENDAR\r\nVERSION:2.0\r\nPRODID:-//valbeRix//Aspose.Email stand-in//EN\r\nBEGIN:VEVENT\r\n");
            ContentLine.Write(output, "UID", Guid.NewGuid().ToString());
            ContentLine.Write(output, "DTSTAMP", DateTime.UtcNow.ToString(UtcFormat, CultureInfo.InvariantCulture));
            ContentLine.Write(output, "DTSTART", calendar.StartDate.ToUniversalTime().ToString(UtcFormat, CultureInfo.InvariantCulture));
            ContentLine.Write(output, "DTEND", calendar.EndDate.ToUniversalTime().ToString(UtcFormat, CultureInfo.InvariantCulture));

            if (!string.IsNullOrEmpty(calendar.Location))
            {
                ContentLine.Write(output, "LOCATION", ContentLine.Escape(calendar.Location));
            }

            ContentLine.Write(output, "SUMMARY", ContentLine.Escape(calendar.Subject));

            if (!string.IsNullOrEmpty(calendar.Body))
            {
                ContentLine.Write(output, "DESCRIPTION", ContentLine.Escape(calendar.Body));
            }

            output.Append("END:VEVENT\r\nEND:VCALENDAR\r\n");
            File.WriteAllText(path, output.ToString(), new UTF8Encoding(false));
        }

        private static string Text(Dictionary<string, ContentLine> fields, string name)
        {
            ContentLine line;

            return fields.TryGetValue(name, out line) ? line.Value : null;
        }

        // A DATE or DATE-TIME value as local time: UTC ("Z") and TZID times are converted, floating times kept.
        private static DateTime Date(Dictionary<string, ContentLine> fields, string name)
        {
            ContentLine line;

            if (!fields.TryGetValue(name, out line))
            {
                return DateTime.MinValue;
            }

            string value = line.Value.Trim();
            bool utc = value.EndsWith("Z", StringComparison.OrdinalIgnoreCase);
            DateTime date;

            if (!DateTime.TryParseExact(value.TrimEnd('Z', 'z'), new[] { "yyyyMMdd'T'HHmmss", "yyyyMMdd'T'HHmm", "yyyyMMdd" },
                CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
            {
                return DateTime.MinValue;
            }

            if (utc)
            {
                return DateTime.SpecifyKind(date, DateTimeKind.Utc).ToLocalTime();
            }

            string zone;

            if (line.Parameters.TryGetValue("TZID", out zone))
            {
                try
                {
                    return TimeZoneInfo.ConvertTime(date, TimeZoneInfo.FindSystemTimeZoneById(zone), TimeZoneInfo.Local);
                }
                catch (Exception)
                {
                    // A zone the system does not know (e.g. a Windows name under Mono) leaves the time as written.
                }
            }

            return date;
        }
    }
}
