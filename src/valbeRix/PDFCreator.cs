using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Aspose.Email.Mapi;

namespace valbeRix
{
    /// <summary>
    /// Writes a message as a PDF: the message's headers and its HTML body go into an HTML page
    /// under <see cref="tempPath"/>, and the HTML-to-PDF helper named by
    /// <see cref="valbeRix.PdName"/> in the program's folder turns that page into the PDF.
    /// </summary>
    public class PDFCreator
    {
        public string tempPath { get; set; }

        public void CreatePDFFromHTMLFile(MapiMessage message, string fileName)
        {
            string folder = string.IsNullOrEmpty(tempPath) ? Path.GetTempPath() : tempPath;
            string htmlFile = Path.Combine(folder, Guid.NewGuid().ToString("N") + ".html");

            try
            {
                message.Save(htmlFile, Aspose.Email.SaveOptions.CreateSaveOptions(Aspose.Email.MailMessageSaveType.HtmlFormat));
                File.WriteAllText(htmlFile, AddHeaders(File.ReadAllText(htmlFile), message), new UTF8Encoding(true));

                ProcessStartInfo start = new ProcessStartInfo();
                start.FileName = Path.Combine(System.Windows.Forms.Application.StartupPath, valbeRix.PdName);
                start.Arguments = "--quiet " + Quote(htmlFile) + " " + Quote(fileName);
                start.UseShellExecute = false;
                start.CreateNoWindow = true;

                using (Process process = Process.Start(start))
                {
                    process.WaitForExit();
                }
            }
            finally
            {
                File.Delete(htmlFile);
            }
        }

        /// <summary>
        /// Puts a table of From, To, Cc, Subject and Date at the start of the page's body.
        /// </summary>
        private static string AddHeaders(string html, MapiMessage message)
        {
            List<string> to = new List<string>();
            List<string> cc = new List<string>();

            foreach (MapiRecipient recipient in message.Recipients)
            {
                string name = Address(recipient.DisplayName, recipient.EmailAddress);

                if (recipient.RecipientType == MapiRecipientType.MAPI_TO)
                {
                    to.Add(name);
                }
                else if (recipient.RecipientType == MapiRecipientType.MAPI_CC)
                {
                    cc.Add(name);
                }
            }

            StringBuilder table = new StringBuilder("<table style=\"font-family:sans-serif;font-size:10pt;margin-bottom:12px\">");

            AddRow(table, "From", Address(message.SenderName, message.SenderEmailAddress));
            AddRow(table, "To", string.Join("; ", to));
            AddRow(table, "Cc", string.Join("; ", cc));
            AddRow(table, "Subject", message.Subject);
            AddRow(table, "Date", message.DeliveryTime == DateTime.MinValue ? "" : message.DeliveryTime.ToString("f"));
            table.Append("</table><hr>");

            Match body = Regex.Match(html, "<body[^>]*>", RegexOptions.IgnoreCase);

            if (body.Success)
            {
                return html.Insert(body.Index + body.Length, table.ToString());
            }

            return "<meta charset=\"utf-8\">" + table + html;
        }

        private static void AddRow(StringBuilder table, string name, string value)
        {
            table.Append("<tr><td style=\"vertical-align:top\"><b>" + name + ":</b></td><td>" + WebUtility.HtmlEncode(value) + "</td></tr>");
        }

        private static string Address(string name, string address)
        {
            if (string.IsNullOrEmpty(address) || name == address)
            {
                return name;
            }

            return string.IsNullOrEmpty(name) ? address : name + " <" + address + ">";
        }

        /// <summary>
        /// The helper is a native program, so off Windows a path built with backslashes is
        /// given with the system's separator.
        /// </summary>
        private static string Quote(string path)
        {
            if (Path.DirectorySeparatorChar != '\\')
            {
                path = path.Replace('\\', Path.DirectorySeparatorChar);
            }

            return "\"" + path.Replace("\"", "\\\"") + "\"";
        }
    }
}
