/*
 * Drives the main window through its activation dialog and its export dialog to check how the
 * program treats a made-up licence key and an empty one. Each test runs inside WithMainForm, which
 * deletes the program's registry key before and after the body, so a stored key does not leak from
 * one test into the next. Dialog handlers are queued with Ui.WhenShown before the handler that
 * opens the dialog is called, because the dialogs are modal and that call returns only once they
 * close. The first test writes 31 mails and expects 30 to come out of the export.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using BrightIdeasSoftware;
using Xunit;

namespace valbeRix.Tests
{
    public class LicenceTests
    {
        [Fact]
        public void MadeUpKeyLeavesTheProgramUnlicensedAndTheExportCapped()
        {
            // A GUID in the folder name keeps each run's mails apart; the folder and everything
            // under it is removed at the end.
            string root = Path.Combine(Path.GetTempPath(), "valbeRixLicence" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(root, "src"));
            Directory.CreateDirectory(Path.Combine(root, "out"));
            // Thirty-one mails, m1.eml to m31.eml: one more than the 30 files the export is
            // expected to write, so the count shows whether a cap applied.
            for (int n = 1; n <= 31; n++)
            {
                File.WriteAllText(Path.Combine(root, "src", "m" + n + ".eml"), "From: a@example.org\nSubject: Subject " + n + "\n\nBody " + n + "\n");
            }
            WithMainForm(main =>
            {
                // Queued before the handler runs because ActivateSoftware is shown modally; the
                // timer finds the dialog, types the key and presses activate.
                Ui.WhenShown<ActivateSoftware>(st =>
                {
                    Ui.Get<TextBox>(st, "txtKey").Text = "MADE-UP-KEY-0001";
                    Ui.Click(st, "btnActivate");
                });
                Ui.Call(main, "OnActivateClick", null, EventArgs.Empty);
                // The condition is never true, so this pumps messages for a fixed two seconds and
                // lets the activation's work finish.
                Ui.WaitFor(() => false, 2);
                RegistryKey key = Registry.CurrentUser.OpenSubKey(Ui.Get<string>(main, "registryKeyPath"));
                // The key is searched for among all values under the program's registry path, so
                // the test does not depend on which value name holds it.
                Assert.Contains("MADE-UP-KEY-0001", key.GetValueNames().Select(n => key.GetValue(n)));
                Assert.NotEqual("", Ui.Get<string>(main, "licenseState"));

                Ui.AddFolder(main, Path.Combine(root, "src"));
                List<string> boxes = new List<string>();
                // With every set to true, each message box is read into boxes and then closed, so
                // the export's finish message can be awaited below.
                Ui.WhenMessageBox(boxes.Add, true);
                string softwareAs = null;
                Ui.WhenShown<ExportData>(exp =>
                {
                    softwareAs = exp.SoftwareAs;
                    ObjectListView options = Ui.Get<FastObjectListView>(exp, "lstExportOptions");
                    // Selects the row whose ExportOption is "eml"; FindIndex gives -1 if no such
                    // option is listed.
                    options.SelectedIndex = options.Objects.Cast<ExportDataOption>().ToList().FindIndex(o => o.ExportOption == "eml");
                    // ExportFolder is a non-public instance field, set by reflection so that the
                    // export writes into the test's out folder.
                    typeof(ExportData).GetField("ExportFolder", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(exp, Path.Combine(root, "out"));
                    Ui.Click(exp, "btnExport");
                    // Pumps messages for up to 30 seconds until the finish text has been read from
                    // a box.
                    Ui.WaitFor(() => boxes.Contains("Export Finished, Click Cancel to exit"), 30);
                    Ui.Click(exp, "btnCancel");
                });
                Ui.Call(main, "OnExportClick", null, EventArgs.Empty);
                Assert.NotEqual("Trial", softwareAs);
                // Counts the .eml files in out and in all of its subfolders.
                Assert.Equal(30, Directory.GetFiles(Path.Combine(root, "out"), "*.eml", SearchOption.AllDirectories).Length);
            });
            // This is reached only if the body returned without throwing.
            Directory.Delete(root, true);
        }

        [Fact]
        public void EmptyKeyIsRefused()
        {
            WithMainForm(main =>
            {
                string message = null;
                bool stayedOpen = false;
                Ui.WhenShown<ActivateSoftware>(st =>
                {
                    // Registered inside the dialog action, so it reads the box raised by pressing
                    // activate; with every set to false, it stops after that first box.
                    Ui.WhenMessageBox(text => message = text, false);
                    Ui.Get<TextBox>(st, "txtKey").Text = "";
                    Ui.Click(st, "btnActivate");
                    // The dialog should still be visible with no DialogResult, meaning the empty
                    // key did not close it.
                    stayedOpen = st.Visible && st.DialogResult == DialogResult.None;
                    Ui.Click(st, "btnCancel");
                });
                Ui.Call(main, "OnActivateMenuClick", null, EventArgs.Empty);
                Assert.Equal("Please enter a licence key.", message);
                Assert.True(stayedOpen);
                // WithMainForm deleted the key beforehand, so null means nothing was stored.
                Assert.Null(Registry.CurrentUser.OpenSubKey(Ui.Get<string>(main, "registryKeyPath")));
                Assert.NotEqual("", Ui.Get<string>(main, "licenseState"));
            });
        }

        /// <summary>
        /// Shows the main form, runs the body, and removes the key the program may have stored
        /// under its registry path (Mono keeps it in a file under ~/.mono/registry).
        /// </summary>
        private static void WithMainForm(Action<valbeRix> body)
        {
            Ui.Run(() =>
            {
                valbeRix main = new valbeRix();
                string path = Ui.Get<string>(main, "registryKeyPath");
                // With false as the second argument, DeleteSubKeyTree does not throw when the key
                // is absent.
                Registry.CurrentUser.DeleteSubKeyTree(path, false);
                try
                {
                    main.Show();
                    // Pumps messages for two seconds after Show so the form has finished loading
                    // before the body runs.
                    Ui.WaitFor(() => false, 2);
                    body(main);
                }
                finally
                {
                    Registry.CurrentUser.DeleteSubKeyTree(path, false);
                }
            });
        }
    }
}
