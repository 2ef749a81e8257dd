/*
 * Opens the export dialog on its own and checks the list of export types: ten options in a fixed
 * order, with pst checked at first. Checking another row must move the check mark, the row's
 * exportcheck flag and the selection to it, so exactly one type stays chosen.
 */
using System.Linq;
using System.Windows.Forms;
using BrightIdeasSoftware;
using Xunit;

namespace valbeRix.Tests
{
    public class ExportOptionsTests
    {
        [Fact]
        public void TheExportDialogListsTenOptionsAndKeepsOneChecked()
        {
            Ui.Run(() =>
            {
                ExportData export = new ExportData();
                // Given a tree before Show, so the dialog is not left without one when it opens.
                export.treeView = new TreeView();
                export.Show();
                FastObjectListView options = Ui.Get<FastObjectListView>(export, "lstExportOptions");

                Assert.Equal(new[] { "pst", "mbox", "pdf", "msg", "eml", "emlx", "html", "vcard", "ics", "csv" },
                    options.Objects.Cast<ExportDataOption>().Select(o => o.ExportOption));
                Assert.Equal(new[] { "CONVERT TO PST", "CONVERT TO MBOX" }, options.Items.Cast<ListViewItem>().Take(2).Select(i => i.SubItems[1].Text));
                // At first only row 0 (pst) is checked.
                Assert.Equal(new[] { 0 }, options.Items.Cast<ListViewItem>().Where(i => i.Checked).Select(i => i.Index));

                // Checking row 4 (eml) must uncheck pst, move the exportcheck flag to eml and make
                // row 4 the selection, as the next three asserts show.
                options.Items[4].Checked = true;
                Assert.Equal(new[] { 4 }, options.Items.Cast<ListViewItem>().Where(i => i.Checked).Select(i => i.Index));
                Assert.Equal(new[] { "eml" }, options.Objects.Cast<ExportDataOption>().Where(o => o.exportcheck).Select(o => o.ExportOption));
                Assert.Equal(4, options.SelectedIndex);
            });
        }
    }
}
