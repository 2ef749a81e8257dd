/*
 * Checks what selecting a row in the message list shows: the header text boxes, the attachment
 * icons, the HTML preview page, and the details page written for contacts and appointments.
 * ListFolder writes name and text pairs into a new folder, opens that folder through Ui.OpenMain
 * and selects its node so the list is filled. Preview then selects one row by subject and reads
 * back the page that the selection writes at a fixed temp path. CleanText is called by reflection
 * to check that each listed string is replaced.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace valbeRix.Tests
{
    public class PreviewTests
    {
        private const string Date = "Tue, 02 Jan 2024 10:00:00 +0000";

        private static string SinglePartMail(string subject, string type, string body)
        {
            // A single-part message with the given Content-Type and the fixed Date that the date
            // box is checked against.
            return "From: Ann <ann@example.com>\r\nTo: Bob <bob@example.com>\r\nSubject: " + subject + "\r\nDate: " + Date +
                "\r\nMIME-Version: 1.0\r\nContent-Type: " + type + "\r\n\r\n" + body + "\r\n";
        }

        // A folder of the given mails (name, text), added from the program's start and listed by selecting its node.
        private static valbeRix ListFolder(params string[] mails)
        {
            string dir = ListingTests.NewFolder();
            // mails alternates file names and texts, so i steps by 2; an odd count would index
            // past the end.
            for (int i = 0; i < mails.Length; i += 2)
            {
                File.WriteAllText(Path.Combine(dir, mails[i]), mails[i + 1]);
            }
            valbeRix main = Ui.OpenMain(dir);
            // Selecting the folder must list one row per name and text pair.
            Assert.Equal(mails.Length / 2, ListingTests.Select(main, Ui.Get<TreeView>(main, "folderTree").Nodes[0]).Count);
            return main;
        }

        // Selects the row of the subject, as a click does, and gives the preview page written.
        private static string Preview(valbeRix main, string subject)
        {
            string page = Path.Combine(Path.GetTempPath(), "_$$index.html");
            // Deleted first so the text read back is the page written for this selection;
            // ReadAllText throws if the selection writes none.
            File.Delete(page);
            BrightIdeasSoftware.FastObjectListView list = Ui.Get<BrightIdeasSoftware.FastObjectListView>(main, "messageList");
            // Single throws unless exactly one row has the subject.
            list.SelectedItem = list.Items.Cast<BrightIdeasSoftware.OLVListItem>().Single(i => ((clsMessageHeader)i.RowObject).szSubject == subject);
            return File.ReadAllText(page);
        }

        private static string Box(valbeRix main, string name)
        {
            return Ui.Get<TextBox>(main, name).Text;
        }

        [Fact]
        public void SelectingAMailShowsItsHeadersAttachmentAndBody()
        {
            Ui.Run(() =>
            {
                // Replaces the text part with an HTML one, while keeping the PDF attachment and
                // adding a Cc header.
                string html = ListingTests.Mail("Ann <ann@example.com>", "Invoice", "invoice.pdf", "Cc: Carol <carol@example.com>\r\n")
                    .Replace("Content-Type: text/plain\r\n\r\nText of Invoice", "Content-Type: text/html\r\n\r\n<html><body><p>Pay <b>now</b></p></body></html>");
                valbeRix main = ListFolder(
                    "html.eml", html,
                    "plain.eml", SinglePartMail("Plain", "text/plain", "Use <b> & <i>\r\nnext line"),
                    "rtf.eml", SinglePartMail("Rich", "text/rtf", @"{\rtf1\ansi{\fonttbl{\f0 Arial;}}\f0 Rich {\b bold} text\par}"));

                Assert.Contains("<p>Pay <b>now</b></p>", Preview(main, "Invoice"));
                Assert.Equal("Ann  -  ann@example.com", Box(main, "fromTextBox"));
                // Each recipient is followed by a semicolon, even when there is only one.
                Assert.Equal("Bob <bob@example.com>;", Box(main, "toTextBox"));
                Assert.Equal("Carol <carol@example.com>;", Box(main, "ccTextBox"));
                Assert.Equal("Invoice", Box(main, "subjectTextBox"));
                // The expected text is the Date converted to local time in the default format, so
                // it follows the machine's time zone and culture.
                Assert.Equal(DateTimeOffset.Parse(Date).LocalDateTime.ToString(), Box(main, "dateTextBox"));
                Assert.Equal(new[] { "invoice.pdf" }, Ui.Get<ListView>(main, "iconView").Items.Cast<ListViewItem>().Select(i => i.Text));

                // Plain text is HTML-escaped, and each line ends with <br>; Trim drops any
                // whitespace around the page.
                Assert.Equal("Use &lt;b&gt; &amp; &lt;i&gt;<br>\nnext line<br>", Preview(main, "Plain").Trim());
                // Either tag is accepted for the RTF bold run.
                Assert.Matches("<strong>bold</strong>|<b>bold</b>", Preview(main, "Rich"));
                // After the Rich row is selected, the icon view is empty again, so the invoice's
                // icon does not carry over.
                Assert.Empty(Ui.Get<ListView>(main, "iconView").Items);
            });
        }

        [Fact]
        public void CleaningABodyReplacesEveryListedString()
        {
            // The result is read from args[0], which reflection writes back only because
            // CleanText's first parameter is by reference.
            object[] args = { "see cid:a and cid:b", new System.Collections.Generic.List<string> { "cid:a", "cid:b" }, "img.png", ".png" };
            Ui.Call(typeof(valbeRix), "CleanText", args);
            // Both cid:a and cid:b become img.png.
            Assert.Equal("see img.png and img.png", args[0]);
            args = new object[] { "see cid:a", new System.Collections.Generic.List<string> { "cid:a" }, "img.png", ".png" };
            Ui.Call(typeof(valbeRix), "CleanText", args);
            Assert.Equal("see img.png", args[0]);
        }

        [Fact]
        public void SelectingAContactOrAnAppointmentWritesItsDetailsPage()
        {
            Ui.Run(() =>
            {
                valbeRix main = ListFolder(
                    "card.eml", SinglePartMail("Card", "text/vcard", "BEGIN:VCARD\r\nVERSION:3.0\r\nFN:Jane Roe\r\nN:Roe;Jane;;;\r\nORG:Acme Ltd\r\nTEL;TYPE=WORK:+1 555 0100\r\nEND:VCARD"),
                    "meet.eml", SinglePartMail("Meeting", "text/calendar; method=REQUEST", "BEGIN:VCALENDAR\r\nVERSION:2.0\r\nBEGIN:VEVENT\r\nUID:1\r\n" +
                        "DTSTART:20240305T090000\r\nDTEND:20240305T103000\r\nLOCATION:Room 4\r\nSUMMARY:Plan\r\nEND:VEVENT\r\nEND:VCALENDAR"));
                // The contact and the appointment write to the same file, so each read follows its
                // own selection.
                string details = Path.Combine(Ui.Get<string>(main, "outputFolder"), "vcard_file.html");

                Preview(main, "Card");
                string page = File.ReadAllText(details);
                Assert.Contains("Jane Roe", page);
                Assert.Contains("<b>Company : </b>Acme Ltd", page);
                Assert.Contains("<b>Business No. : </b>+1 555 0100", page);

                Preview(main, "Meeting");
                page = File.ReadAllText(details);
                // The expected dates use DateTime's default ToString, so the format follows the
                // current culture; the DTSTART and DTEND times are expected unchanged.
                Assert.Contains("<b>Started : </b>" + new DateTime(2024, 3, 5, 9, 0, 0), page);
                Assert.Contains("<b>Completed : </b>" + new DateTime(2024, 3, 5, 10, 30, 0), page);
                Assert.Contains("<b>Location : </b>Room 4", page);
            });
        }
    }
}
