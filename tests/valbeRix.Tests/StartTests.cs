/*
 * Runs the program's own Main on a UI thread and checks that the window it opens starts in
 * evaluation, with six list columns and a checkbox folder tree.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace valbeRix.Tests
{
    public class StartTests
    {
        [Fact]
        public void MainOpensTheMainWindowUnlicensed()
        {
            Ui.Run(() =>
            {
                valbeRix main = null;
                // Main blocks in its message loop, so this Idle handler takes the window the first
                // time it is open, pumps messages for two seconds and then closes it, which lets
                // Main return.
                Application.Idle += delegate
                {
                    if (main == null)
                    {
                        main = Application.OpenForms.OfType<valbeRix>().FirstOrDefault();
                        if (main != null)
                        {
                            Ui.WaitFor(() => false, 2);
                            main.Close();
                        }
                    }
                };
                Ui.Call(typeof(valbeRix).Assembly.GetType("valbeRix.Program"), "Main");
                Assert.NotNull(main);
                Assert.Equal("Evaluation", Ui.Get<string>(main, "licenseState"));
                Assert.Equal(6, Ui.Get<BrightIdeasSoftware.FastObjectListView>(main, "messageList").Columns.Count);
                Assert.True(Ui.Get<TreeView>(main, "folderTree").CheckBoxes);
            });
        }
    }
}
