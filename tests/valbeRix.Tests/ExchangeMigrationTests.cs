using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace valbeRix.Tests
{
    public class ExchangeMigrationTests : IDisposable
    {
        /// <summary>
        /// A new GUID per instance, and xUnit builds one instance per test, so no two tests share a
        /// tree.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "valbeRix-ews-" + Guid.NewGuid().ToString("N"));
        private readonly string mailbox;

        public ExchangeMigrationTests()
        {
            // The mailbox folder is named by the address that SignIn types. The refusal and
            // mapping tests assert that it stays empty.
            mailbox = Path.Combine(root, "ews", "tester@example.com");
            Directory.CreateDirectory(mailbox);
            Environment.SetEnvironmentVariable("VALBERIX_EWS_ROOT", Path.Combine(root, "ews"));
        }

        public void Dispose()
        {
            // Cleared before the delete so that no later test in the process sees a root that no
            // longer exists.
            Environment.SetEnvironmentVariable("VALBERIX_EWS_ROOT", null);
            Directory.Delete(root, true);
        }

        /// <summary>
        /// Only the user name varies; the password is always "secret". The click runs the login
        /// synchronously inside the WhenShown callback.
        /// </summary>
        private static void SignIn(EWS_Office365Login login, string user)
        {
            Ui.Get<TextBox>(login, "txtUser").Text = user;
            Ui.Get<TextBox>(login, "txtPassword").Text = "secret";
            Ui.Get<Button>(login, "btnLogin").PerformClick();
        }

        /// <summary>The subjects of the MIME items under a folder path of the mailbox.</summary>
        private string[] Subjects(params string[] path)
        {
            // The path segments are appended under the mailbox folder, so ("Archive", "sub") reads
            // mailbox\Archive\sub. Subjects are sorted so the comparison does not depend on file
            // order.
            string dir = Path.Combine(new[] { mailbox }.Concat(path).ToArray());
            return Directory.GetFiles(dir, "*.eml").Select(f => MimeKit.MimeMessage.Load(f).Subject).OrderBy(s => s).ToArray();
        }

        [Fact]
        public void SaveToOffice365CopiesEachSourceFolderToTheMailbox()
        {
            bool done = false;
            List<string> rows = null;
            Ui.Run(() =>
            {
                valbeRix main = MigrationSource.OpenMainWithMailFolder(root);
                // Registered before OnExchangeMigrateClick is called below, so the handlers are
                // waiting when each dialog opens.
                Ui.WhenShown<EWS_Office365Login>(login => SignIn(login, "tester@example.com"));
                Ui.WhenShown<MigrateToOffice365>(migrate =>
                {
                    Ui.Click(migrate, "btnAction");
                    // The run counts as finished only when both button texts have changed. WaitFor
                    // is given 60 as its limit, and done stays false if that limit passes.
                    done = Ui.WaitFor(() => Ui.Get<Button>(migrate, "btnAction").Text == "Completed" && Ui.Get<Button>(migrate, "btnCancel").Text == "OK", 60);
                    // Each row becomes "loaded/saved", for example "3/3" when all three messages
                    // of box.mbox were read and written.
                    rows = Ui.Get<BrightIdeasSoftware.FastObjectListView>(migrate, "lstsaveUpdate").Objects.Cast<savingLogProgress>()
                        .Select(r => r.loaded_message_count + "/" + r.saved_message_count).ToList();
                    Ui.Click(migrate, "btnCancel");
                });
                // The private click handler is invoked directly, with a null sender.
                Ui.Call(main, "OnExchangeMigrateClick", null, EventArgs.Empty);
            });
            Assert.True(done);
            // The mbox inside the scanned folder Archive is expected at Archive/Archive/box, and
            // its subfolder at Archive/sub.
            Assert.Equal(new[] { "Mbox 1", "Mbox 2", "Mbox 3" }, Subjects("Archive", "Archive", "box"));
            Assert.Equal(new[] { "Eml 1", "Eml 2" }, Subjects("Archive", "sub"));
            Assert.Contains("3/3", rows);
            Assert.Contains("2/2", rows);
        }

        [Fact]
        public void SaveClickedTwiceSavesOnceToTheMailboxTheFileIsMappedTo()
        {
            // A second mailbox folder, which the mapping dialog is told to target instead of the
            // signed-in one.
            string other = Path.Combine(root, "ews", "other@example.com");
            Directory.CreateDirectory(other);
            bool done = false;
            Ui.Run(() =>
            {
                valbeRix main = MigrationSource.OpenMainWithMailFolder(root);
                Ui.WhenShown<EWS_Office365Login>(login => SignIn(login, "tester@example.com"));
                Ui.WhenShown<MigrateToOffice365>(migrate =>
                {
                    // Added to the dialog's list before the mapping opens, so that the combo box
                    // can offer this address.
                    migrate.MailBoxList.Add("other@example.com");
                    Ui.WhenShown<EWS_Mapping>(mapping =>
                    {
                        Ui.Get<ComboBox>(mapping, "cmbMailbox").SelectedItem = "other@example.com";
                        Ui.Get<Button>(mapping, "btnOK").PerformClick();
                    });
                    Ui.Click(migrate, "btnOutlookMapping");
                    // Two clicks in a row. The exact counts asserted below (2 and 3 files) show
                    // that the second click must not start a second save.
                    Ui.Click(migrate, "btnAction");
                    Ui.Click(migrate, "btnAction");
                    done = Ui.WaitFor(() => Ui.Get<Button>(migrate, "btnAction").Text == "Completed" && Ui.Get<Button>(migrate, "btnCancel").Text == "OK", 60);
                    Ui.Click(migrate, "btnCancel");
                });
                Ui.Call(main, "OnExchangeMigrateClick", null, EventArgs.Empty);
            });
            Assert.True(done);
            Assert.Equal(2, Directory.GetFiles(Path.Combine(other, "Archive", "sub"), "*.eml").Length);
            Assert.Equal(3, Directory.GetFiles(Path.Combine(other, "Archive", "Archive", "box"), "*.eml").Length);
            // Nothing may land in the signed-in mailbox once the file is mapped elsewhere.
            Assert.Empty(Directory.GetFileSystemEntries(mailbox));
        }

        [Fact]
        public void UnknownMailboxIsRefusedAtSignIn()
        {
            string shown = null;
            bool stayedOpen = false;
            Ui.Run(() =>
            {
                valbeRix main = MigrationSource.OpenMainWithMailFolder(root);
                Ui.WhenShown<EWS_Office365Login>(login =>
                {
                    // Records the text of the message box that the refused sign-in raises.
                    Ui.WhenMessageBox(text => shown = text, false);
                    SignIn(login, "nobody@example.com");
                    // Read after the click: a refused sign-in must leave the login dialog open.
                    stayedOpen = login.Visible;
                    Ui.Get<Button>(login, "btnCancel").PerformClick();
                });
                Ui.Call(main, "OnExchangeMigrateClick", null, EventArgs.Empty);
                // Cancelling after the refusal must leave the main window without an Exchange
                // service object.
                Assert.Null(Ui.Get<object>(main, "exservices"));
            });
            Assert.Contains("mailbox not found", shown);
            Assert.True(stayedOpen);
            Assert.Empty(Directory.GetFileSystemEntries(mailbox));
        }
    }
}
