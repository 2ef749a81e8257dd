/*
 * Runs startup initialisation before any Windows Forms setup, then runs the main valbeRix form on
 * an STA thread until that form closes.
 */
using System;
using System.Windows.Forms;

namespace valbeRix
{
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            Startup.StartupHelper.Initialize();
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new valbeRix());
        }
    }
}
