/*
 * MigrationSource builds the mail folder that both the Exchange and the IMAP tests scan: an mbox
 * of three messages and a subfolder of two .eml files. ImapMigrationTests drives the IMAP sign-in
 * and migration dialogs against a real Dovecot. The Dovecot class fixture starts that server once
 * for every test in the class and stops it when the class ends. Results are read back with
 * MailKit's ImapClient, folder by folder. Because the server is shared, tests use distinct source
 * folder names where their results must not mix.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using MailKit;
using MailKit.Security;
using Xunit;

namespace valbeRix.Tests
{
    /// <summary>The program's main window with a folder of its own scanned into the tree.</summary>
    internal static class MigrationSource
    {
        /// <summary>
        /// Makes "Archive" (or the name given) with an mbox of 3 messages (box.mbox) and a subfolder
        /// "sub" with 2 .eml files, opens the main window and scans the folder through the open
        /// button's handler.
        /// </summary>
        public static valbeRix OpenMainWithMailFolder(string root, string name = "Archive")
        {
            string folder = Path.Combine(root, name);
            Directory.CreateDirectory(Path.Combine(folder, "sub"));
            // All three mbox messages share one sender, date and layout, and differ only in
            // subject.
            File.WriteAllText(Path.Combine(folder, "box.mbox"), Ui.Mbox(Enumerable.Range(1, 3).Select(i => Message("Mbox " + i))));
            for (int i = 1; i <= 2; i++)
            {
                // The .eml files get CRLF line ends, while the mbox keeps LF.
                File.WriteAllText(Path.Combine(folder, "sub", i + ".eml"), Message("Eml " + i).Replace("\n", "\r\n"));
            }
            // OpenMain scans the new folder, so its name becomes the top of the tree.
            return Ui.OpenMain(folder);
        }

        private static string Message(string subject)
        {
            // Only From, To, Subject and Date are set. The body "Body of <subject>" follows a
            // blank line.
            return "From: a@example.com\nTo: b@example.com\nSubject: " + subject + "\nDate: Mon, 1 Jan 2024 10:00:00 +0000\n\nBody of " + subject + "\n";
        }
    }

    /// <summary>
    /// IClassFixture: xUnit builds one Dovecot for the whole class and passes it to each test's
    /// constructor.
    /// </summary>
    public class ImapMigrationTests : IClassFixture<ImapMigrationTests.Dovecot>, IDisposable
    {
        /// <summary>
        /// Debian's Dovecot on 127.0.0.1 with a configuration of the tests' own: two passwd-file users,
        /// tester and full (password secret), plain login allowed, maildir under a temp folder. The user
        /// full has a quota of one byte, so the server refuses every message appended for it.
        /// </summary>
        public sealed class Dovecot : IDisposable
        {
            public readonly int Port;
            private readonly string dir = Path.Combine(Path.GetTempPath(), "valbeRix-dovecot-" + Guid.NewGuid().ToString("N"));
            private readonly Process process;

            public Dovecot()
            {
                // Listening on port 0 lets the system pick a free loopback port. The port is read
                // and the listener released so Dovecot can bind it.
                TcpListener free = new TcpListener(IPAddress.Loopback, 0);
                free.Start();
                Port = ((IPEndPoint)free.LocalEndpoint).Port;
                free.Stop();
                foreach (string sub in new[] { "run", "state", "mail" })
                {
                    Directory.CreateDirectory(Path.Combine(dir, sub));
                }
                // chmod 755 lets the server's own users reach the directory, and chmod 1777 lets
                // them create maildirs under mail.
                Process.Start("chmod", "755 \"" + dir + "\"").WaitForExit(60000);
                Process.Start("chmod", "1777 \"" + Path.Combine(dir, "mail") + "\"").WaitForExit(60000);
                // Each passwd-file line is user:{PLAIN}password. The extra fields on full's line
                // carry its one-byte storage quota rule.
                File.WriteAllText(Path.Combine(dir, "users"), "tester:{PLAIN}secret\nfull:{PLAIN}secret::::::userdb_quota_rule=*:storage=1B\n");
                // The configuration serves plain IMAP without SSL on the chosen port only (imaps
                // port 0) and allows plaintext login. It keeps maildirs in the fs layout with '/'
                // as separator, so a source folder maps to nested folders such as Archive/sub.
                File.WriteAllText(Path.Combine(dir, "dovecot.conf"), string.Join("\n",
                    "base_dir = " + dir + "/run", "state_dir = " + dir + "/state", "log_path = " + dir + "/dovecot.log",
                    "protocols = imap", "listen = 127.0.0.1", "ssl = no", "disable_plaintext_auth = no",
                    "auth_mechanisms = plain", "auth_failure_delay = 0",
                    "default_internal_user = dovecot", "default_internal_group = dovecot", "default_login_user = dovenull",
                    "first_valid_uid = 1", "mail_location = maildir:" + dir + "/mail/%u:LAYOUT=fs",
                    "mail_plugins = quota", "plugin {", "  quota = maildir:User quota", "}",
                    "namespace inbox {", "  inbox = yes", "  separator = /", "}",
                    "service imap-login {", "  inet_listener imap {", "    address = 127.0.0.1", "    port = " + Port, "  }",
                    "  inet_listener imaps {", "    port = 0", "  }", "}",
                    "service stats {", "  unix_listener stats-reader {", "    mode = 0600", "  }",
                    "  unix_listener stats-writer {", "    mode = 0600", "  }", "}",
                    "passdb {", "  driver = passwd-file", "  args = scheme=PLAIN " + dir + "/users", "}",
                    "userdb {", "  driver = static", "  args = uid=dovecot gid=dovecot home=" + dir + "/mail/%u", "}", ""));
                // -F keeps Dovecot in the foreground, so this Process is the server itself and
                // Dispose can kill it by Id.
                process = Process.Start(new ProcessStartInfo("/usr/sbin/dovecot", "-F -c \"" + dir + "/dovecot.conf\"") { UseShellExecute = false });
                // The port is polled up to 100 times, 100 ms apart, until a TCP connection
                // succeeds.
                for (int i = 0; i < 100; i++)
                {
                    try
                    {
                        new TcpClient("127.0.0.1", Port).Close();
                        return;
                    }
                    catch (SocketException)
                    {
                        Thread.Sleep(100);
                    }
                }
                // The log's text is put into the failure, so the reason the server did not start
                // is visible.
                throw new Exception("dovecot did not start: " + File.ReadAllText(Path.Combine(dir, "dovecot.log")));
            }

            /// <summary>Each folder of the user's mailbox with the subjects of its messages.</summary>
            public Dictionary<string, string[]> Folders(string user = "tester")
            {
                Dictionary<string, string[]> folders = new Dictionary<string, string[]>();
                using (MailKit.Net.Imap.ImapClient client = new MailKit.Net.Imap.ImapClient())
                {
                    client.Connect("127.0.0.1", Port, SecureSocketOptions.None);
                    client.Authenticate(user, "secret");
                    // Only the first personal namespace is listed.
                    foreach (IMailFolder folder in client.GetFolders(client.PersonalNamespaces[0]))
                    {
                        // Folders marked NoSelect cannot be opened and are left out of the result.
                        if ((folder.Attributes & FolderAttributes.NoSelect) == 0)
                        {
                            folder.Open(FolderAccess.ReadOnly);
                            // Fetch(0, -1) reads envelopes for every message. Subjects are sorted
                            // so the comparisons ignore server order.
                            folders[folder.FullName] = folder.Fetch(0, -1, MessageSummaryItems.Envelope).Select(m => m.Envelope.Subject).OrderBy(s => s).ToArray();
                        }
                    }
                }
                return folders;
            }

            public void Dispose()
            {
                // kill without a signal option sends SIGTERM. The server is given up to 10 s to
                // exit before its files are deleted.
                Process.Start("kill", process.Id.ToString()).WaitForExit(60000);
                process.WaitForExit(10000);
                Directory.Delete(dir, true);
            }
        }

        private readonly Dovecot dovecot;
        private readonly string root = Path.Combine(Path.GetTempPath(), "valbeRix-imap-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// The shared server is kept for SignIn's port and for reading mailboxes back.
        /// </summary>
        public ImapMigrationTests(Dovecot dovecot)
        {
            this.dovecot = dovecot;
        }

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        /// <summary>
        /// SSL is left off, matching ssl = no in the server's configuration.
        /// </summary>
        private void SignIn(IMAPLogin login, string password, string user = "tester")
        {
            Ui.Get<TextBox>(login, "txtHost").Text = "127.0.0.1";
            Ui.Get<TextBox>(login, "txtPort").Text = dovecot.Port.ToString();
            Ui.Get<TextBox>(login, "txtUser").Text = user;
            Ui.Get<TextBox>(login, "txtPassword").Text = password;
            Ui.Get<CheckBox>(login, "chkSsl").Checked = false;
            Ui.Get<Button>(login, "btnLogin").PerformClick();
        }

        [Fact]
        public void MigrateCopiesEachSourceFolderToAnImapFolder()
        {
            bool done = false;
            Ui.Run(() =>
            {
                valbeRix main = MigrationSource.OpenMainWithMailFolder(root);
                Ui.WhenShown<IMAPLogin>(login => SignIn(login, "secret"));
                Ui.WhenShown<MigrateToGmail>(migrate =>
                {
                    // In this dialog btnCancel starts the migration. The final btnSave click ends
                    // the flow once the run has finished.
                    Ui.Click(migrate, "btnCancel");
                    done = Ui.WaitFor(() => Finished(migrate), 60);
                    Ui.Click(migrate, "btnSave");
                });
                Ui.Call(main, "OnImapMigrateClick", null, EventArgs.Empty);
            });
            Assert.True(done);
            Dictionary<string, string[]> folders = dovecot.Folders();
            Assert.Equal(new[] { "Mbox 1", "Mbox 2", "Mbox 3" }, folders["Archive/Archive/box"]);
            Assert.Equal(new[] { "Eml 1", "Eml 2" }, folders["Archive/sub"]);
        }

        private static bool Finished(MigrateToGmail migrate)
        {
            // A run is finished when btnSave reads "Save" again and every row of the source file
            // list has the status Completed.
            return Ui.Get<Button>(migrate, "btnSave").Text == "Save" && Ui.Get<List<sourceFileList>>(migrate, "sourceFileListData").All(f => f.Status == "Completed");
        }

        [Fact]
        public void MigrateClickedTwiceRunsOnceAndRunsAgainAfterStop()
        {
            bool once = false;
            bool again = false;
            Dictionary<string, string[]> folders = null;
            Ui.Run(() =>
            {
                // The name "Twice" keeps this test's folders apart from the Archive folders that
                // other tests leave on the shared server.
                valbeRix main = MigrationSource.OpenMainWithMailFolder(root, "Twice");
                Ui.WhenShown<IMAPLogin>(login => SignIn(login, "secret"));
                Ui.WhenShown<MigrateToGmail>(migrate =>
                {
                    Ui.Click(migrate, "btnCancel");
                    // A second click while the first run is going. The counts asserted below show
                    // it must not add a second copy.
                    Ui.Click(migrate, "btnCancel");
                    once = Ui.WaitFor(() => Finished(migrate), 60);
                    // The folders are read after the first run and before the second, so the
                    // asserts see only the first run's messages.
                    folders = dovecot.Folders();
                    // The third sequence: start, wait until the button reads Stop, stop the run,
                    // wait for Save, then start once more.
                    Ui.Click(migrate, "btnCancel");
                    Ui.WaitFor(() => Ui.Get<Button>(migrate, "btnSave").Text == "Stop");
                    Ui.Click(migrate, "btnSave");
                    Ui.WaitFor(() => Ui.Get<Button>(migrate, "btnSave").Text == "Save");
                    Ui.Click(migrate, "btnCancel");
                    // The run after the stop must also reach Finished, here within a limit of 30.
                    again = Ui.WaitFor(() => Finished(migrate), 30);
                    Ui.Click(migrate, "btnSave");
                });
                Ui.Call(main, "OnImapMigrateClick", null, EventArgs.Empty);
            });
            Assert.True(once);
            Assert.Equal(new[] { "Mbox 1", "Mbox 2", "Mbox 3" }, folders["Twice/Twice/box"]);
            Assert.Equal(new[] { "Eml 1", "Eml 2" }, folders["Twice/sub"]);
            Assert.True(again);
        }

        [Fact]
        public void MessagesTheServerRefusesAreNotCountedAsSaved()
        {
            bool done = false;
            List<string> rows = null;
            Ui.Run(() =>
            {
                valbeRix main = MigrationSource.OpenMainWithMailFolder(root);
                // The user full has a one-byte quota, so the server refuses every append.
                Ui.WhenShown<IMAPLogin>(login => SignIn(login, "secret", "full"));
                Ui.WhenShown<MigrateToGmail>(migrate =>
                {
                    Ui.Click(migrate, "btnCancel");
                    done = Ui.WaitFor(() => Finished(migrate), 60);
                    rows = Ui.Get<BrightIdeasSoftware.FastObjectListView>(migrate, "fileProcessView").Objects.Cast<savingLogProgress>()
                        .Select(r => r.loaded_message_count + "/" + r.saved_message_count).ToList();
                    Ui.Click(migrate, "btnSave");
                });
                Ui.Call(main, "OnImapMigrateClick", null, EventArgs.Empty);
            });
            Assert.True(done);
            // No folder of full may hold any message.
            Assert.Empty(dovecot.Folders("full").SelectMany(f => f.Value));
            // Three messages were read from box.mbox and none were saved, so the refused appends
            // count as unsaved.
            Assert.Contains("3/0", rows);
            Assert.Contains("2/0", rows);
        }

        [Fact]
        public void WrongPasswordShowsTheRefusalAndMigratesNothing()
        {
            string shown = null;
            bool stayedOpen = false;
            bool migrateShown = false;
            Ui.Run(() =>
            {
                valbeRix main = MigrationSource.OpenMainWithMailFolder(root);
                Ui.WhenShown<IMAPLogin>(login =>
                {
                    // Records the text of the message box shown for the refused login.
                    Ui.WhenMessageBox(text => shown = text, false);
                    SignIn(login, "wrong");
                    stayedOpen = login.Visible;
                    Ui.Get<Button>(login, "btnCancel").PerformClick();
                });
                // This only trips the flag if the migration dialog opens anyway, and then closes
                // it.
                Ui.WhenShown<MigrateToGmail>(migrate =>
                {
                    migrateShown = true;
                    migrate.Close();
                });
                Ui.Call(main, "OnImapMigrateClick", null, EventArgs.Empty);
                // After the refusal and the cancel, main must hold no IMAP client.
                Assert.Null(Ui.Get<object>(main, "imap_client"));
            });
            Assert.Contains("Authentication failed", shown);
            Assert.True(stayedOpen);
            Assert.False(migrateShown);
        }
    }
}
