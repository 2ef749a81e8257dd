using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using ClosedXML.Excel;
using MimeKit;
using BrightIdeasSoftware;
using Xunit;

namespace valbeRix.Tests
{
    /// <summary>
    /// The export dialog as the main window opens it, one export type per test, on a
    /// folder made here: an mbox of 3 messages at its top and a subfolder "Sub" of .eml files.
    /// </summary>
    public class ExportTests : IDisposable
    {
        /// <summary>
        /// A fresh GUID per test instance keeps the src and out folders of different tests apart.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "valbeRixExport" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// The exact message-box text that Export waits for as the sign of a finished run.
        /// </summary>
        private const string Finished = "Export Finished, Click Cancel to exit";

        /// <summary>
        /// Passed as the content of Mail, this makes a message whose whole body is this vCard
        /// instead of plain text.
        /// </summary>
        private const string Contact = "Content-Type: text/vcard; charset=utf-8\n\nBEGIN:VCARD\nVERSION:3.0\nN:Doe;Jane;;;\nFN:Jane Doe\n" +
            "ORG:Acme Ltd\nTEL;TYPE=WORK:+1 555 0100\nEMAIL;TYPE=INTERNET:jane@acme.example\nEND:VCARD\n";

        /// <summary>
        /// Passed as the content of Mail, this makes a message carrying a single calendar event;
        /// the ics test reads its fields back.
        /// </summary>
        private const string Appointment = "Content-Type: text/calendar; charset=utf-8; method=REQUEST\n\nBEGIN:VCALENDAR\nVERSION:2.0\n" +
            "PRODID:-//test//EN\nBEGIN:VEVENT\nUID:7@example.org\nDTSTART:20240305T090000Z\nDTEND:20240305T100000Z\n" +
            "LOCATION:Room 7\nSUMMARY:Planning\nEND:VEVENT\nEND:VCALENDAR\n";

        /// <summary>
        /// An HTML body with a two-cell table. The pdf test checks that the cell texts survive
        /// conversion.
        /// </summary>
        private const string HtmlTable = "Content-Type: text/html; charset=utf-8\n\n<html><body><p>Body text 2</p>" +
            "<table border=\"1\"><tr><td>Cell A</td><td>Cell B</td></tr></table></body></html>\n";

        /// <summary>Message n: "Subject n" from sender n; its content defaults to the text "Body text n".</summary>
        private static string Mail(int n, string content = null)
        {
            // The day is "0" + n, so n=5 gives "05 Jan 2024", which the csv test matches as
            // "2024-01-05". This only holds for single-digit n.
            return "From: Sender " + n + " <sender" + n + "@example.org>\nTo: Bob <bob@example.org>\nSubject: Subject " + n +
                "\nDate: Mon, 0" + n + " Jan 2024 10:00:00 +0000\nMessage-ID: <" + n + "@example.org>\nMIME-Version: 1.0\n" +
                (content ?? "Content-Type: text/plain; charset=utf-8\n\nBody text " + n + "\n");
        }

        public void Dispose()
        {
            // The check covers a test that fails before Source has created the root.
            if (Directory.Exists(root))
            {
                Directory.Delete(root, true);
            }
        }

        /// <summary>root\src holds Archive.mbox (the given messages) and Sub\m*.eml; root\out is the destination.</summary>
        private void Source(string[] mbox, params string[] subEmls)
        {
            Directory.CreateDirectory(Path.Combine(root, "src", "Sub"));
            // The destination is made empty up front. The no-destination test asserts that it
            // stays empty.
            Directory.CreateDirectory(Path.Combine(root, "out"));
            // Ui.Mbox joins the messages into the text of a single mbox file.
            File.WriteAllText(Path.Combine(root, "src", "Archive.mbox"), Ui.Mbox(mbox));
            for (int i = 0; i < subEmls.Length; i++)
            {
                // The files are named m0.eml, m1.eml and so on, in argument order.
                File.WriteAllText(Path.Combine(root, "src", "Sub", "m" + i + ".eml"), subEmls[i]);
            }
        }

        /// <summary>Messages 1-3 in the mbox, 4 and 5 in Sub.</summary>
        private void Standard()
        {
            Source(new[] { Mail(1), Mail(2), Mail(3) }, Mail(4), Mail(5));
        }

        /// <summary>
        /// From the main window: scans root\src with its open button, opens ExportData with its
        /// export button, picks the type, sets root\out as the browse button does (it fills both
        /// the disabled text box and ExportFolder), presses Export, waits for the end and closes
        /// the dialog. Returns the texts of the message boxes shown meanwhile (they are closed).
        /// </summary>
        private List<string> Export(string type, Action<valbeRix> scanned = null, Action<ExportData> prepare = null, bool destination = true)
        {
            List<string> boxes = new List<string>();
            bool ended = false;
            Ui.Run(() =>
            {
                // Opening main also scans root\src into the folder tree.
                valbeRix main = Ui.OpenMain(Path.Combine(root, "src"));
                // The hook runs after the scan and before the export dialog opens, for example to
                // uncheck tree nodes.
                scanned?.Invoke(main);
                // Message boxes come from the UI thread and, at the end, from the worker's: the
                // export has ended when none is left.
                Timer closer = Ui.WhenMessageBox(boxes.Add, true);
                // Registered before OnExportClick is called below, so the dialog is configured as
                // soon as it is shown.
                Ui.WhenShown<ExportData>(exp =>
                {
                    ObjectListView options = Ui.Get<FastObjectListView>(exp, "lstExportOptions");
                    // The option is picked by its name. An unknown type gives FindIndex -1.
                    options.SelectedIndex = options.Objects.Cast<ExportDataOption>().ToList().FindIndex(o => o.ExportOption == type);
                    prepare?.Invoke(exp);
                    if (destination)
                    {
                        string output = Path.Combine(root, "out");
                        Ui.Get<TextBox>(exp, "txtDestinationFolder").Text = output;
                        // Both the text box and the non-public ExportFolder field are set, and the
                        // field only by reflection. Setting just one of them would not match what
                        // the browse button does.
                        typeof(ExportData).GetField("ExportFolder", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(exp, output);
                    }
                    Ui.Click(exp, "btnExport");
                    // The export has ended once the Finished box has appeared (or, with no
                    // destination, any box at all) and no message box remains open. A null list
                    // fails the check. The limit passed to WaitFor is 120.
                    ended = Ui.WaitFor(() => (boxes.Contains(Finished) || (!destination && boxes.Count > 0)) && Ui.MessageBoxes()?.Count == 0, 120);
                    Ui.Click(exp, "btnCancel");
                });
                Ui.Call(main, "OnExportClick", null, EventArgs.Empty);
                // The closer timer is stopped before main closes, so it does not outlive the
                // test's UI run.
                closer.Stop();
                main.Close();
            });
            Assert.True(ended, "the export did not end");
            return boxes;
        }

        private string[] Files(string pattern)
        {
            // Searched recursively and sorted ordinally, so the order is stable across file
            // systems.
            string[] files = Directory.GetFiles(Path.Combine(root, "out"), pattern, SearchOption.AllDirectories);
            Array.Sort(files, StringComparer.Ordinal);
            return files;
        }

        /// <summary>The messages are those numbered, each with its own body.</summary>
        private static void AssertMessages(IEnumerable<MimeMessage> messages, params int[] numbers)
        {
            // Subjects are compared as a sorted set. "Subject 1" to "Subject 5" sort ordinally in
            // numeric order.
            Assert.Equal(numbers.Select(n => "Subject " + n), messages.Select(m => m.Subject).OrderBy(s => s, StringComparer.Ordinal));
            // Substring(8) drops "Subject ", so "Subject 4" requires "Body text 4" in that
            // message's own text body.
            Assert.All(messages, m => Assert.Contains("Body text " + m.Subject.Substring(8), m.TextBody));
        }

        /// <summary>The value of the first content line of that name in a vCard or iCalendar text.</summary>
        private static string Field(string text, string name)
        {
            // Folded continuation lines (CRLF plus a space) are joined first. The first line
            // beginning with the name followed by ';' or ':' is then split at its first colon. For
            // example, "TEL;TYPE=WORK:+1 555 0100" gives "+1 555 0100". With no match the result
            // is an empty string.
            return Regex.Match(text.Replace("\r\n ", ""), "^" + name + "[;:][^\r\n]*", RegexOptions.Multiline).Value.Split(new[] { ':' }, 2).Last();
        }

        [Fact]
        public void EmlWritesOneFilePerMessageUnderTheStoreName()
        {
            Standard();
            Export("eml");
            string[] files = Files("*.eml");
            // The first message of Sub is expected as 0001.eml inside a folder named for the
            // store, then Sub.
            Assert.Contains(Path.Combine(root, "out", "valbeRix_Removed_Corrupted_EML", "Sub", "0001.eml"), files);
            AssertMessages(files.Select(f => MimeMessage.Load(f)), 1, 2, 3, 4, 5);
        }

        [Fact]
        public void EmlxWritesByteCountMimeAndPropertyList()
        {
            Standard();
            Export("emlx");
            string[] files = Files("*.emlx");
            AssertMessages(files.Select(f =>
            {
                byte[] data = File.ReadAllBytes(f);
                // An emlx is a decimal byte count, a newline, that many bytes of MIME, and then a
                // property list. For example, "412\n" means bytes newline+1 to newline+412 are the
                // message.
                int newline = Array.IndexOf(data, (byte)'\n');
                int count = int.Parse(System.Text.Encoding.ASCII.GetString(data, 0, newline));
                // Whatever follows the counted bytes must start as XML. This shows the count marks
                // exactly where the MIME ends.
                Assert.StartsWith("<?xml", System.Text.Encoding.UTF8.GetString(data, newline + 1 + count, data.Length - newline - 1 - count));
                return MimeMessage.Load(new MemoryStream(data, newline + 1, count));
            }).ToList(), 1, 2, 3, 4, 5);
        }

        [Fact]
        public void HtmlWritesEachMessageBody()
        {
            Standard();
            Export("html");
            string[] pages = Files("*.html").Select(File.ReadAllText).ToArray();
            Assert.Equal(5, pages.Length);
            for (int n = 1; n <= 5; n++)
            {
                // Each message must appear on exactly one page, with its subject and its body
                // together.
                Assert.Single(pages, p => p.Contains("Subject " + n) && p.Contains("Body text " + n));
            }
        }

        [Fact]
        public void MsgWritesOutlookMessages()
        {
            Standard();
            Export("msg");
            string[] files = Files("*.msg");
            Assert.Equal(5, files.Length);
            foreach (string file in files)
            {
                using (MsgReader.Outlook.Storage.Message msg = new MsgReader.Outlook.Storage.Message(file))
                {
                    Assert.Matches("^Subject [1-5]$", msg.Subject);
                    Assert.Contains("Body text " + msg.Subject.Substring(8), msg.BodyText);
                    // The sender's address is rebuilt from the number in the subject, so it must
                    // come from that same message.
                    Assert.Equal("sender" + msg.Subject.Substring(8) + "@example.org", msg.Sender.Email);
                }
            }
        }

        [Fact]
        public void MboxWritesOneMboxPerSourceWithAllMessages()
        {
            Standard();
            Export("mbox");
            List<MimeMessage> messages = new List<MimeMessage>();
            foreach (string file in Files("*.mbox"))
            {
                using (FileStream stream = File.OpenRead(file))
                {
                    // The MBOX parsing mode splits the stream at each "From " separator line. The
                    // loop reads messages until the stream ends.
                    MimeParser parser = new MimeParser(stream, MimeFormat.Mbox);
                    while (!parser.IsEndOfStream)
                    {
                        messages.Add(parser.ParseMessage());
                    }
                }
            }
            // Two files are expected: one for Archive.mbox and one for the Sub folder.
            Assert.Equal(2, Files("*.mbox").Length);
            AssertMessages(messages, 1, 2, 3, 4, 5);
        }

        [Fact]
        public void UncheckedFolderIsNotExported()
        {
            Standard();
            // Nodes[0] is the scanned root. Unchecking its Sub child must leave only messages 1 to
            // 3 in the output.
            Export("eml", main => Ui.Get<TreeView>(main, "folderTree").Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text.StartsWith("Sub")).Checked = false);
            AssertMessages(Files("*.eml").Select(f => MimeMessage.Load(f)), 1, 2, 3);
        }

        [Fact]
        public void ExportWithoutDestinationAsksForOneAndWritesNothing()
        {
            Standard();
            // With no destination, Export stops waiting at the first message box, since Finished
            // never comes.
            List<string> boxes = Export("eml", destination: false);
            Assert.Contains("Please select a folder to save the exported files.", boxes);
            Assert.DoesNotContain(Finished, boxes);
            Assert.Empty(Directory.GetFileSystemEntries(Path.Combine(root, "out")));
        }

        [Fact]
        public void VcardWritesTheContactOnly()
        {
            // Of the three messages, only 2 is a contact and only 3 an appointment.
            Source(new[] { Mail(1), Mail(2, Contact), Mail(3, Appointment) });
            Export("vcard");
            // Single: exactly one vcard file, so plain mail and the appointment produce none.
            string card = File.ReadAllText(Files("*.vcard").Single());
            Assert.Equal("Jane Doe", Field(card, "FN"));
            // Only the start is checked, which allows any trailing text on the ORG line.
            Assert.StartsWith("Acme Ltd", Field(card, "ORG"));
            Assert.Equal("+1 555 0100", Field(card, "TEL"));
            Assert.Equal("jane@acme.example", Field(card, "EMAIL"));
        }

        [Fact]
        public void IcsWritesTheAppointmentOnly()
        {
            Source(new[] { Mail(1), Mail(2, Contact), Mail(3, Appointment) });
            Export("ics");
            string ics = File.ReadAllText(Files("*.ics").Single());
            Assert.Equal("20240305T090000Z", Field(ics, "DTSTART"));
            Assert.Equal("20240305T100000Z", Field(ics, "DTEND"));
            Assert.Equal("Room 7", Field(ics, "LOCATION"));
            Assert.Equal("Planning", Field(ics, "SUMMARY"));
        }

        [Fact]
        public void PstWritesTheStoreWithItsFoldersAndMessages()
        {
            Standard();
            Export("pst");
            // The .pst output is read here as a zip archive, with a store.txt entry and one entry
            // per folder and message.
            using (ZipArchive pst = ZipFile.OpenRead(Path.Combine(root, "out", "valbeRix_Removed_Corrupted_PST.pst")))
            {
                List<string> names = pst.Entries.Select(e => e.FullName).ToList();
                using (StreamReader store = new StreamReader(pst.GetEntry("store.txt").Open()))
                {
                    Assert.Equal("valbeRix_Removed_Corrupted_PST", store.ReadToEnd());
                }
                // Subset: each of the seven default folders must have a ".folder" entry among the
                // archive's names.
                Assert.Subset(new HashSet<string>(names), new HashSet<string>(new[] { "Inbox", "Sent Items", "Deleted Items", "Contacts", "Tasks", "Notes", "Journal" }.Select(f => f + "/.folder")));
                // Messages are stored under "%/" plus the source name: three from the mbox and two
                // from Sub.
                Assert.Equal(3, names.Count(n => Regex.IsMatch(n, "^%/Archive.mbox/[0-9]+.eml$")));
                Assert.Equal(2, names.Count(n => Regex.IsMatch(n, "^%/Sub/[0-9]+.eml$")));
            }
        }

        [Fact]
        public void PstSplitPartIsNamedPart0()
        {
            Standard();
            // With auto-split on, the only file expected is the first part, whose name ends in
            // _Part0.
            Export("pst", prepare: exp => Ui.Get<CheckBox>(exp, "chkAutoSplit").Checked = true);
            Assert.Equal(new[] { Path.Combine(root, "out", "valbeRix_Removed_Corrupted_PST_Part0.pst") }, Files("*.pst"));
        }

        [Fact]
        public void PdfWritesEachMessageThroughTheHelper()
        {
            Ui.PlaceHelpersBesideHost();
            Source(new[] { Mail(1), Mail(2, HtmlTable), Mail(3) });
            Export("pdf");
            string[] texts = Files("*.pdf").Select(f =>
            {
                // The "-" argument makes pdftotext write the text to standard output, which is
                // read in full.
                using (Process text = Process.Start(new ProcessStartInfo("pdftotext", "\"" + f + "\" -") { UseShellExecute = false, RedirectStandardOutput = true }))
                {
                    return text.StandardOutput.ReadToEnd();
                }
            }).ToArray();
            Assert.Equal(3, texts.Length);
            for (int n = 1; n <= 3; n++)
            {
                Assert.Single(texts, t => t.Contains("Subject " + n) && t.Contains("Body text " + n));
            }
            // At least one PDF must keep the text of both table cells from message 2.
            Assert.Contains(texts, t => t.Contains("Cell A") && t.Contains("Cell B"));
        }

        [Fact]
        public void CsvLeavesAnXlsxWithOneRowPerMessage()
        {
            Ui.PlaceHelpersBesideHost();
            Standard();
            Export("csv");
            // The out folder must hold exactly one entry, an .xlsx file, even though the option is
            // csv.
            Assert.Equal(new[] { "valbeRix_Removed_Corrupted_CSV_file.xlsx" }, Directory.GetFileSystemEntries(Path.Combine(root, "out")).Select(Path.GetFileName));
            using (XLWorkbook book = new XLWorkbook(Path.Combine(root, "out", "valbeRix_Removed_Corrupted_CSV_file.xlsx")))
            {
                List<IXLRow> rows = book.Worksheet(1).RowsUsed().ToList();
                // Six rows: one header row and one row per message.
                Assert.Equal(6, rows.Count);
                Assert.Contains("From", rows[0].Cells().Select(c => c.GetString()));
                for (int n = 1; n <= 5; n++)
                {
                    // A row matches a message by its sender address, its exact subject and a date
                    // cell beginning 2024-01-0n. Single requires exactly one such row.
                    Assert.Single(rows, r => r.Cells().Any(c => c.GetString().Contains("sender" + n + "@example.org")) &&
                        r.Cells().Any(c => c.GetString() == "Subject " + n) && r.Cells().Any(c => c.GetString().StartsWith("2024-01-0" + n)));
                }
            }
        }
    }
}
