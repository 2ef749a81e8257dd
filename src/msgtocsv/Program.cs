/*
 * Converts a folder of message files into a fully quoted CSV, or a CSV into a one-sheet workbook,
 * depending on whether the third argument names a directory or a file. In folder mode,
 * ReadMessages lazily yields the header and then one row per parseable file. WriteCsv consumes
 * those rows as it writes, so each file is parsed only when its row is written. In file mode,
 * ReadCsv parses the whole text into lists first, and WriteXlsx then copies them into cells. The
 * exit code is 0 on success, 1 on failure or a missing input, and 2 on a usage error.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using ClosedXML.Excel;
using MimeKit;

namespace msgtocsv
{
    /// <summary>
    /// The export helper that ExportData runs twice for a CSV export:
    /// <c>"a" &lt;out.csv&gt; &lt;staging folder&gt;</c> writes one row per staged message file,
    /// <c>"a" &lt;out.xlsx&gt; &lt;in.csv&gt;</c> writes the rows of that CSV into an .xlsx sheet.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// The order must match the fields yielded in ReadMessages. The header is written as the
        /// first row, and that is the row WriteXlsx makes bold.
        /// </summary>
        private static readonly string[] Header = { "Folder", "From", "To", "Cc", "Subject", "Date", "Body" };

        // Excel keeps at most this many characters in a cell.
        private const int MaxCellText = 32767;

        private static int Main(string[] args)
        {
            // Only the number of arguments is checked; args[0] is never read, so any first word is
            // accepted.
            if (args.Length < 3)
            {
                Console.Error.WriteLine("usage: msgtocsv a <out.csv> <staging folder> | msgtocsv a <out.xlsx> <in.csv>");
                return 2;
            }
            string output = LocalPath(args[1]);
            string input = LocalPath(args[2]);
            try
            {
                // The directory test comes first, so a path that exists as a folder always selects
                // CSV output.
                if (Directory.Exists(input))
                {
                    // ReadMessages is an iterator, so load errors surface during WriteCsv, after
                    // the output file has been opened, and are still caught below.
                    WriteCsv(output, ReadMessages(input));
                }
                else if (File.Exists(input))
                {
                    WriteXlsx(output, ReadCsv(input));
                }
                else
                {
                    Console.Error.WriteLine("msgtocsv: not found: " + input);
                    return 1;
                }
                return 0;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("msgtocsv: " + ex.Message);
                return 1;
            }
        }

        /// <summary>
        /// The caller builds paths with backslashes; off Windows they are turned into the
        /// system's separator.
        /// </summary>
        private static string LocalPath(string path)
        {
            // For example, on Linux "Mail\Inbox" becomes "Mail/Inbox"; on Windows the path is
            // returned unchanged.
            return Path.DirectorySeparatorChar == '\\' ? path : path.Replace('\\', Path.DirectorySeparatorChar);
        }

        private static IEnumerable<string[]> ReadMessages(string folder)
        {
            yield return Header;
            // The trailing separator is trimmed so that root.Length + 1 at the relative-path step
            // skips exactly one separator. For example, root "/s" and file "/s/Inbox/Sub/1.eml"
            // give the folder "Inbox/Sub".
            string root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar);
            // Ordinal sorting makes the row order independent of culture and of the file system's
            // enumeration order.
            foreach (string file in Directory.GetFiles(root, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
            {
                MimeMessage message;
                try
                {
                    // Files MimeKit cannot parse throw FormatException and are skipped; any other
                    // exception ends the run through Main's catch.
                    message = MimeMessage.Load(file);
                }
                catch (FormatException)
                {
                    continue;
                }
                // The row holds only strings, so the message can be disposed once the consumer
                // asks for the next row.
                using (message)
                {
                    string dir = Path.GetDirectoryName(file);
                    // Files directly inside the root get an empty Folder value.
                    string relative = dir.Length > root.Length ? dir.Substring(root.Length + 1) : "";
                    yield return new[]
                    {
                        relative,
                        Addresses(message.From),
                        Addresses(message.To),
                        Addresses(message.Cc),
                        message.Subject ?? "",
                        message.Date.ToString("yyyy-MM-dd HH:mm:ss zzz", CultureInfo.InvariantCulture),
                        BodyText(message)
                    };
                }
            }
        }

        private static string Addresses(InternetAddressList list)
        {
            // A named mailbox becomes "Name <address>" and an unnamed one just the address;
            // entries are joined with ", ".
            return string.Join(", ", list.Mailboxes.Select(m => string.IsNullOrEmpty(m.Name) ? m.Address : m.Name + " <" + m.Address + ">"));
        }

        private static string BodyText(MimeMessage message)
        {
            // A plain-text part is preferred; the HTML is converted only when there is none.
            string text = message.TextBody;
            if (text == null && message.HtmlBody != null)
            {
                // Script and style blocks are removed with their contents before tags are
                // stripped, or their code would be left as text. Singleline lets a block span
                // lines, and \1 requires the matching closing tag.
                text = Regex.Replace(message.HtmlBody, @"<(script|style)\b.*?</\1\s*>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
                // Line-ending tags become newlines first; every other tag then becomes a space, so
                // words on either side don't merge.
                text = Regex.Replace(text, @"<(br|/p|/div|/tr|/h\d)\b[^>]*>", "\n", RegexOptions.IgnoreCase);
                text = Regex.Replace(text, @"<[^>]*>", " ");
                // Entities are decoded after stripping, so an encoded "&lt;" in the text is never
                // taken for a tag.
                text = WebUtility.HtmlDecode(text);
                text = Regex.Replace(text, @"[ \t\u00a0]+", " ");
                // This removes a space before a newline and any spaces or blank lines after it.
                // For example, " \n \n\nx" becomes "\nx".
                text = Regex.Replace(text, @" ?\n[ \n]*", "\n");
            }
            // A message with neither body gives "".
            return (text ?? "").Trim();
        }

        private static void WriteCsv(string path, IEnumerable<string[]> rows)
        {
            // The file is overwritten, not appended, and starts with a UTF-8 byte order mark.
            using (var writer = new StreamWriter(path, false, new UTF8Encoding(true)))
            {
                foreach (string[] row in rows)
                {
                    // Every field is quoted with inner quotes doubled, so commas and line breaks
                    // stay inside the field. For example, say "x" is written as "say ""x""".
                    writer.Write(string.Join(",", row.Select(v => "\"" + v.Replace("\"", "\"\"") + "\"")));
                    writer.Write("\r\n");
                }
            }
        }

        /// <summary>
        /// Reads RFC 4180 CSV: quoted fields may hold commas, doubled quotes and line breaks.
        /// </summary>
        private static List<List<string>> ReadCsv(string path)
        {
            string text = File.ReadAllText(path, Encoding.UTF8);
            var rows = new List<List<string>>();
            var row = new List<string>();
            var field = new StringBuilder();
            // While quoted is true, commas and line breaks are field data rather than separators.
            bool quoted = false;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (quoted)
                {
                    if (c != '"')
                    {
                        field.Append(c);
                    }
                    else if (i + 1 < text.Length && text[i + 1] == '"')
                    {
                        field.Append('"');
                        i++;
                    }
                    else
                    {
                        // A lone quote ends quoting; any characters after it, up to the next
                        // comma, are appended as unquoted text.
                        quoted = false;
                    }
                }
                else if (c == '"')
                {
                    // A quote opens quoting even in the middle of a field.
                    quoted = true;
                }
                else if (c == ',')
                {
                    row.Add(field.ToString());
                    field.Clear();
                }
                else if (c == '\n')
                {
                    // LF ends a row; a CR outside quotes is dropped below, so both CRLF and LF
                    // endings work, while a CR inside quotes is kept.
                    row.Add(field.ToString());
                    field.Clear();
                    rows.Add(row);
                    row = new List<string>();
                }
                else if (c != '\r')
                {
                    field.Append(c);
                }
            }
            // This adds a last row that has no line break after it. Text ending in a newline adds
            // nothing here, so WriteCsv's output gets no trailing empty row.
            if (field.Length > 0 || row.Count > 0)
            {
                row.Add(field.ToString());
                rows.Add(row);
            }
            return rows;
        }

        private static void WriteXlsx(string path, List<List<string>> rows)
        {
            using (var workbook = new XLWorkbook())
            {
                IXLWorksheet sheet = workbook.Worksheets.Add("Messages");
                for (int r = 0; r < rows.Count; r++)
                {
                    // Each row uses its own field count, so ragged rows are written as they are.
                    for (int c = 0; c < rows[r].Count; c++)
                    {
                        string value = rows[r][c];
                        // Cells are 1-based, and text longer than Excel's limit is cut to its
                        // first 32767 characters.
                        sheet.Cell(r + 1, c + 1).Value = value.Length > MaxCellText ? value.Substring(0, MaxCellText) : value;
                    }
                }
                sheet.Row(1).Style.Font.Bold = true;
                workbook.SaveAs(path);
            }
        }
    }
}
