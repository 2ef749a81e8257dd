// Stand-in for the content-line reading and writing that Aspose.Email does for vCard and iCalendar (the paid library is not used): own small code, as Ical.Net and FolkerKinzel.VCards cannot be restored; used by VCardText and ICalendarText.
using System;
using System.Collections.Generic;
using System.Text;

namespace Aspose.Email.Calendar
{
    internal class ContentLine
    {
        private string raw;

        // Property name in upper case, without its group prefix ("item1.TEL" gives "TEL").
        public string Name { get; private set; }

        // Parameters by upper-case name; TYPE values and bare vCard 2.1 parameters are in Types.
        public Dictionary<string, string> Parameters { get; } = new Dictionary<string, string>();

        public HashSet<string> Types { get; } = new HashSet<string>();

        public string Value
        {
            get { return Unescape(raw); }
        }

        // The parts of a structured value (N, ADR, ORG), split at unescaped semicolons.
        public string[] Parts(int count)
        {
            List<string> parts = new List<string>();
            StringBuilder part = new StringBuilder();

            for (int i = 0; i < raw.Length; i++)
            {
                if (raw[i] == '\\' && i + 1 < raw.Length)
                {
                    part.Append(raw, i, 2);
                    i++;
                }
                else if (raw[i] == ';')
                {
                    parts.Add(Unescape(part.ToString()));
                    part.Clear();
                }
                else
                {
                    part.Append(raw[i]);
                }
            }

            parts.Add(Unescape(part.ToString()));

            while (parts.Count < count)
            {
                parts.Add("");
            }

            return parts.ToArray();
        }

        public static List<ContentLine> Parse(string text)
        {
            List<ContentLine> lines = new List<ContentLine>();
            string[] physical = text.Replace("\r\n", "\n").Replace('\r', '\n').Split('\n');
            StringBuilder logical = null;

            foreach (string line in physical)
            {
                if (logical != null && line.Length > 0 && (line[0] == ' ' || line[0] == '\t'))
                {
                    logical.Append(line, 1, line.Length - 1);
                    continue;
                }

                // vCard 2.1 quoted-printable values continue after a line ending in '='.
                if (logical != null && logical.Length > 0 && logical[logical.Length - 1] == '=' &&
                    logical.ToString().ToUpperInvariant().Contains("QUOTED-PRINTABLE"))
                {
                    logical.Length--;
                    logical.Append(line);
                    continue;
                }

                Add(lines, logical);
                logical = new StringBuilder(line);
            }

            Add(lines, logical);
            return lines;
        }

        private static void Add(List<ContentLine> lines, StringBuilder logical)
        {
            if (logical == null)
            {
                return;
            }

            string text = logical.ToString();
            int colon = -1;
            bool quoted = false;

            for (int i = 0; i < text.Length && colon < 0; i++)
            {
                if (text[i] == '"')
                {
                    quoted = !quoted;
                }
                else if (text[i] == ':' && !quoted)
                {
                    colon = i;
                }
            }

            if (colon <= 0)
            {
                return;
            }

            ContentLine line = new ContentLine();
            string[] head = text.Substring(0, colon).Split(';');
            string name = head[0].ToUpperInvariant();

            line.Name = name.Substring(name.LastIndexOf('.') + 1);
            line.raw = text.Substring(colon + 1);

            for (int i = 1; i < head.Length; i++)
            {
                int eq = head[i].IndexOf('=');
                string key = (eq < 0 ? "TYPE" : head[i].Substring(0, eq)).ToUpperInvariant();
                string value = (eq < 0 ? head[i] : head[i].Substring(eq + 1)).Trim('"');

                line.Parameters[key] = value;

                if (key == "TYPE")
                {
                    foreach (string type in value.Split(','))
                    {
                        line.Types.Add(type.ToLowerInvariant());
                    }
                }
            }

            string encoding;

            if (line.Parameters.TryGetValue("ENCODING", out encoding) && encoding.ToUpperInvariant() == "QUOTED-PRINTABLE")
            {
                string charset;

                line.Parameters.TryGetValue("CHARSET", out charset);
                line.raw = DecodeQuotedPrintable(line.raw, charset);
            }

            lines.Add(line);
        }

        private static string DecodeQuotedPrintable(string text, string charset)
        {
            List<byte> bytes = new List<byte>();

            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '=' && i + 2 < text.Length && Uri.IsHexDigit(text[i + 1]) && Uri.IsHexDigit(text[i + 2]))
                {
                    bytes.Add(Convert.ToByte(text.Substring(i + 1, 2), 16));
                    i += 2;
                }
                else
                {
                    bytes.AddRange(Encoding.UTF8.GetBytes(text[i].ToString()));
                }
            }

            Encoding encoding = Encoding.UTF8;

            try
            {
                if (!string.IsNullOrEmpty(charset))
                {
                    encoding = Encoding.GetEncoding(charset);
                }
            }
            catch (ArgumentException)
            {
            }

            return encoding.GetString(bytes.ToArray());
        }

        private static string Unescape(string value)
        {
            StringBuilder result = new StringBuilder();

            for (int i = 0; i < value.Length; i++)
            {
                if (value[i] == '\\' && i + 1 < value.Length)
                {
                    i++;
                    result.Append(value[i] == 'n' || value[i] == 'N' ? '\n' : value[i]);
                }
                else
                {
                    result.Append(value[i]);
                }
            }

            return result.ToString();
        }

        public static string Escape(string value)
        {
            return (value ?? "").Replace("\\", "\\\\").Replace(";", "\\;").Replace(",", "\\,")
                .Replace("\r\n", "\n").Replace("\n", "\\n");
        }

        // Writes "NAME:value" folded at 75 characters, as both formats ask.
        public static void Write(StringBuilder output, string name, string value)
        {
            string line = name + ":" + value;

            while (line.Length > 75)
            {
                output.Append(line, 0, 75).Append("\r\n ");
                line = line.Substring(75);
            }

            output.Append(line).Append("\r\n");
        }
    }
}
