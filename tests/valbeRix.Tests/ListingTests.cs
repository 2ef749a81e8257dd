/*
 * Builds mail folders on disk and drives the main window's folder tree and message list to check
 * what gets listed. Mail writes a message with fixed To and Date headers, either plain or with a
 * base64 PDF part. MakeMailboxFolder puts three such messages in an mbox, and two .eml files plus
 * a text file in a Sent subfolder. Folders are added through Ui.OpenMain, which answers the browse
 * dialog, and Select sets the tree's SelectedNode so that AfterSelect fills messageList. The last
 * test calls AddRootFolder and AddFolderPath directly, once on the UI thread and once on a worker,
 * to check that the tree and folderList come out the same either way.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace valbeRix.Tests
{
    public class ListingTests
    {
        // A mail as text: the headers given, then a plain body or, with an attachment, a multipart body.
        internal static string Mail(string from, string subject, string attachment = null, string headers = "")
        {
            // The headers argument is appended after MIME-Version as given, so any extra header
            // must end with its own CRLF, as the Cc passed by PreviewTests does.
            string top = "From: " + from + "\r\nTo: Bob <bob@example.com>\r\nSubject: " + subject +
                "\r\nDate: Tue, 02 Jan 2024 10:00:00 +0000\r\nMIME-Version: 1.0\r\n" + headers;
            if (attachment == null)
            {
                return top + "Content-Type: text/plain\r\n\r\nText of " + subject + "\r\n";
            }
            // The body has boundary b: a text part, then an application/pdf part whose name and
            // filename are the attachment argument.
            return top + "Content-Type: multipart/mixed; boundary=\"b\"\r\n\r\n--b\r\nContent-Type: text/plain\r\n\r\nText of " + subject +
                "\r\n--b\r\nContent-Type: application/pdf; name=\"" + attachment + "\"\r\nContent-Disposition: attachment; filename=\"" + attachment +
                "\"\r\nContent-Transfer-Encoding: base64\r\n\r\nJVBERi0xLjQK\r\n--b--\r\n";
        }

        internal static string NewFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "valbeRix-list-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        // Selects the node as a click does (AfterSelect runs the import) and gives the rows listed.
        internal static List<clsMessageHeader> Select(valbeRix main, TreeNode node)
        {
            Ui.Get<TreeView>(main, "folderTree").SelectedNode = node;
            // The rows are read straight after SelectedNode is set, so the import has to finish
            // inside the selection handler for them to be listed.
            return Ui.Get<BrightIdeasSoftware.FastObjectListView>(main, "messageList").Objects.Cast<clsMessageHeader>().ToList();
        }

        private static string MakeMailboxFolder()
        {
            string dir = NewFolder();
            // Mail produces CRLF line ends; each message is converted to LF and placed after a
            // "From " separator line, with a newline after each message but the last.
            File.WriteAllText(Path.Combine(dir, "inbox.mbox"),
                "From alice@example.com Tue Jan  2 10:00:00 2024\n" + Mail("Alice <alice@example.com>", "One").Replace("\r\n", "\n") + "\n" +
                "From carol@example.com Tue Jan  2 10:00:00 2024\n" + Mail("Carol <carol@example.com>", "Two", "a.pdf").Replace("\r\n", "\n") + "\n" +
                "From dave@example.com Tue Jan  2 10:00:00 2024\n" + Mail("dave@example.com", "Three").Replace("\r\n", "\n"));
            string sub = Path.Combine(dir, "Sent");
            Directory.CreateDirectory(sub);
            File.WriteAllText(Path.Combine(sub, "a.eml"), Mail("Erin <erin@example.com>", "Four", "report.pdf"));
            File.WriteAllText(Path.Combine(sub, "b.eml"), Mail("Frank <frank@example.com>", "Five"));
            // A non-mail file beside the two mails; the test expects it to be absent from the
            // folder's MimeFileList.
            File.WriteAllText(Path.Combine(sub, "notes.txt"), "Shopping list\nmilk\n");
            return dir;
        }

        [Fact]
        public void AddingAFolderShowsItsMboxAndSubfolderChecked()
        {
            Ui.Run(() =>
            {
                string dir = MakeMailboxFolder();
                valbeRix main = Ui.OpenMain(dir);
                TreeView tree = Ui.Get<TreeView>(main, "folderTree");

                Assert.Single(tree.Nodes);
                TreeNode root = tree.Nodes[0];
                Assert.Equal(dir, root.Text);
                // The children are compared after sorting, so their order in the tree does not
                // matter; the subfolder's text carries a count in parentheses.
                Assert.Equal(new[] { "inbox.mbox", "Sent (3)" }, root.Nodes.Cast<TreeNode>().Select(n => n.Text).OrderBy(t => t));
                Assert.True(root.Checked && root.Nodes.Cast<TreeNode>().All(n => n.Checked && n.IsVisible));
                List<clsFolderList> folders = Ui.Get<List<clsFolderList>>(main, "folderList");
                // folderList[0] is expected to be the added folder with its one mbox path, and
                // folderList[1] the Sent subfolder with its two mails.
                Assert.Equal(new[] { Path.Combine(dir, "inbox.mbox") }, folders[0].MboxFileList);
                Assert.Equal(new[] { "a.eml", "b.eml" }, folders[1].MimeFileList.Select(Path.GetFileName).OrderBy(n => n));

                // Cancelling the dialog keeps the folder and its tree.
                Ui.AddFolder(main, "", "btnCancel");
                Assert.Equal(dir, tree.Nodes.Cast<TreeNode>().Single().Text);
                // The added folder also keeps its two children.
                Assert.Equal(2, tree.Nodes[0].Nodes.Count);
            });
        }

        [Fact]
        public void SelectingTheMboxAndTheSubfolderListsTheirMessages()
        {
            Ui.Run(() =>
            {
                string dir = MakeMailboxFolder();
                // Typed with a trailing separator, as path completion leaves it.
                valbeRix main = Ui.OpenMain(dir + Path.DirectorySeparatorChar);
                TreeNode root = Ui.Get<TreeView>(main, "folderTree").Nodes[0];

                // The nodes are looked up by key: the mbox node's Name is its file name, and the
                // subfolder's Name is "Sent" even though its text includes a count.
                List<clsMessageHeader> rows = Select(main, root.Nodes["inbox.mbox"]);
                Assert.Equal(new[] { "One", "Two", "Three" }, rows.Select(r => r.szSubject));
                // The From column reads "name  -  address"; a bare address fills both sides, as
                // dave's row shows.
                Assert.Equal(new[] { "Alice  -  alice@example.com", "Carol  -  carol@example.com", "dave@example.com  -  dave@example.com" }, rows.Select(r => r.szFrom));
                // Rows for mails with an attachment show 0xa0090007; rows without one show
                // 00000000.
                Assert.Equal(new[] { "00000000", "0xa0090007", "00000000" }, rows.Select(r => r.szATTSTAT));
                Assert.All(rows, r => Assert.Equal("IPM.Note", r.szTYPE));

                // Sorted by subject because the order in which a folder's files are read is not
                // fixed.
                rows = Select(main, root.Nodes["Sent"]).OrderBy(r => r.szSubject).ToList();
                Assert.Equal(new[] { "Five", "Four" }, rows.Select(r => r.szSubject));
                Assert.Equal(new[] { "Frank  -  frank@example.com", "Erin  -  erin@example.com" }, rows.Select(r => r.szFrom));
                Assert.Equal(new[] { "00000000", "0xa0090007" }, rows.Select(r => r.szATTSTAT));
            });
        }

        // Runs the work on a thread of its own, as the scans run, while this UI thread serves its Invoke calls.
        private static void OnWorker(Action work)
        {
            Thread worker = new Thread(() => work());
            worker.Start();
            // WaitFor pumps messages for up to 30 seconds, so the worker's Invoke calls get
            // served; the assert fails if the worker is still running.
            Assert.True(Ui.WaitFor(() => !worker.IsAlive));
        }

        [Fact]
        public void ScanningAFolderTreeListsItsMailboxFilesAtEveryLevel()
        {
            Ui.Run(() =>
            {
                valbeRix main = new valbeRix();
                main.Show();
                TreeView tree = Ui.Get<TreeView>(main, "folderTree");
                // One mbox text is reused for all three mailbox files below.
                string mbox = Ui.Mbox(new[] { Mail("Ann <ann@example.com>", "One") });

                // A folder holding only a mailbox and a mail, scanned on the UI thread.
                string flat = NewFolder();
                File.WriteAllText(Path.Combine(flat, "inbox.mbox"), mbox);
                File.WriteAllText(Path.Combine(flat, "a.eml"), Mail("Ann <ann@example.com>", "Two"));
                // AddRootFolder is given the path and a fresh top-level node, and it runs here on
                // the UI thread.
                Ui.Call(main, "AddRootFolder", flat, tree.Nodes.Add(flat));

                // Mailboxes in the folder and in two subfolders, scanned on a worker thread.
                string deep = NewFolder();
                File.WriteAllText(Path.Combine(deep, "inbox.mbox"), mbox);
                foreach (string sub in new[] { "A", "B" })
                {
                    Directory.CreateDirectory(Path.Combine(deep, sub));
                    File.WriteAllText(Path.Combine(deep, sub, sub + ".mbox"), mbox);
                }
                TreeNode root = tree.Nodes.Add(deep);
                // The same call, made from a worker thread, has to reach the tree through the
                // form's Invoke.
                OnWorker(() => Ui.Call(main, "AddRootFolder", deep, root));

                // For the flat folder, the mbox and the mail both hang directly under its node.
                Assert.Equal(new[] { "a.eml", "inbox.mbox" }, tree.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text).OrderBy(t => t));
                // The deep root gets inbox.mbox plus the A and B folder nodes.
                Assert.Equal(3, root.Nodes.Count);
                // Lists the "file" entries from both scans as tree level and text: level 1 for
                // files directly under a root, level 2 for the mbox inside A or B. The ordinal
                // sort puts "1 a.eml" before "1 inbox.mbox".
                Assert.Equal(new[] { "1 a.eml", "1 inbox.mbox", "1 inbox.mbox", "2 A.mbox", "2 B.mbox" }, Ui.Get<List<clsFolderList>>(main, "folderList")
                    .Where(f => f.type == "file").Select(f => f.TreeNode.Level + " " + f.TreeNode.Text).OrderBy(t => t, StringComparer.Ordinal));

                // A folder path placed from a worker thread gets the mapped folder type.
                clsFolderList trash = new clsFolderList();
                // Splits "INBOX/Trash" on '/' below root and fills the given entry with its node
                // and its type.
                OnWorker(() => Ui.Call(main, "AddFolderPath", root, "INBOX/Trash", '/', trash));
                Assert.Equal("deletedemails", trash.type);
                // The node's Name is the whole path with a trailing separator.
                Assert.Equal("INBOX/Trash/", trash.TreeNode.Name);
            });
        }
    }
}
