using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace valbeRix.Tests
{
    /// <summary>
    /// Runs a test's window work on a UI thread of its own, and reaches the forms' private
    /// members the way the program's own handlers do.
    /// </summary>
    internal static class Ui
    {
        private const BindingFlags All = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        public static void Run(Action body)
        {
            Exception failure = null;
            Thread thread = new Thread(() =>
            {
                try
                {
                    body();
                }
                catch (Exception ex)
                {
                    failure = ex;
                }
                finally
                {
                    foreach (Form open in Application.OpenForms.Cast<Form>().ToList())
                    {
                        open.Dispose();
                    }
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            // A UI thread left stuck by a failed test must not keep the test host alive.
            thread.IsBackground = true;
            thread.Start();
            if (!thread.Join(TimeSpan.FromMinutes(3)))
            {
                throw new TimeoutException("the UI work did not finish");
            }
            if (failure != null)
            {
                throw new Exception("UI thread failed", failure);
            }
        }

        /// <summary>
        /// Once a form of type T is shown (a modal dialog, say), hands it to the action on the UI
        /// thread. The action usually fills the form and presses its buttons.
        /// </summary>
        public static void WhenShown<T>(Action<T> action) where T : Form
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += delegate
            {
                T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (form != null)
                {
                    timer.Stop();
                    timer.Dispose();
                    action(form);
                }
            };
            timer.Start();
        }

        /// <summary>Waits, pumping messages, until the condition holds or the time runs out.</summary>
        public static bool WaitFor(Func<bool> condition, int seconds = 30)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.Now > end)
                {
                    return false;
                }
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return true;
        }

        public static T Get<T>(object target, string name)
        {
            Type type = target as Type ?? target.GetType();
            for (; type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, All);
                if (field != null)
                {
                    return (T)field.GetValue(target is Type ? null : target);
                }
                PropertyInfo property = type.GetProperty(name, All);
                if (property != null)
                {
                    return (T)property.GetValue(target is Type ? null : target);
                }
            }
            throw new MissingMemberException(target.ToString(), name);
        }

        public static object Call(object target, string name, params object[] args)
        {
            Type type = target as Type ?? target.GetType();
            MethodInfo method = type.GetMethods(All).First(m => m.Name == name && m.GetParameters().Length == args.Length);
            try
            {
                return method.Invoke(target is Type ? null : target, args);
            }
            catch (TargetInvocationException ex)
            {
                throw ex.InnerException;
            }
        }

        /// <summary>
        /// In the test host the program's folder (Application.StartupPath) is the host's own, not
        /// the build output beside valbeRix.exe. The helper programs the code starts from there
        /// are linked into it, and their libraries are found through MONO_PATH.
        /// </summary>
        public static void PlaceHelpersBesideHost()
        {
            string output = System.IO.Path.GetDirectoryName(typeof(valbeRix).Assembly.Location);
            foreach (string name in new[] { "msgtocsv.exe", "msgtocsv.exe.config", valbeRix.PdName })
            {
                string link = System.IO.Path.Combine(Application.StartupPath, name);
                System.Diagnostics.Process.Start("ln", "-sf \"" + System.IO.Path.Combine(output, name) + "\" \"" + link + "\"").WaitForExit(60000);
            }
            Environment.SetEnvironmentVariable("MONO_PATH", output);
        }

        public static void Click(Form form, string buttonName)
        {
            Button button = (Button)form.Controls.Find(buttonName, true).Single();
            button.PerformClick();
        }

        /// <summary>
        /// The main window from its own start (Show runs HandleFormLoad), with the folder added
        /// through the open button's handler.
        /// </summary>
        public static valbeRix OpenMain(string folder)
        {
            valbeRix main = new valbeRix();
            main.Show();
            AddFolder(main, folder);
            return main;
        }

        /// <summary>Runs the open button's handler; its BrowseLoadDialog gets the folder and is left with the button.</summary>
        public static void AddFolder(valbeRix main, string folder, string button = "btnOK")
        {
            WhenShown<BrowseLoadDialog>(dialog =>
            {
                dialog.EMLFilePath = folder;
                Click(dialog, button);
            });
            Call(main, "addMailBoxFileBtn_Click", null, EventArgs.Empty);
        }

        /// <summary>
        /// Hands the text of each of Mono's message boxes (MessageBoxForm) to the action once and
        /// closes the box on its own thread (boxes also come from workers); with every false, only
        /// the first box. Stop the timer returned to leave later boxes open.
        /// </summary>
        public static System.Windows.Forms.Timer WhenMessageBox(Action<string> read, bool every)
        {
            HashSet<Form> seen = new HashSet<Form>();
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += delegate
            {
                foreach (Form box in MessageBoxes() ?? new List<Form>())
                {
                    if (seen.Add(box))
                    {
                        read(Get<string>(box, "msgbox_text"));
                    }
                    try
                    {
                        box.BeginInvoke(new MethodInvoker(() =>
                        {
                            if (!box.IsDisposed && box.Visible)
                            {
                                box.Close();
                            }
                        }));
                        if (!every)
                        {
                            timer.Stop();
                        }
                    }
                    catch (InvalidOperationException)
                    {
                        // Its window is not made yet, or already gone: the next tick looks again.
                    }
                    if (!every)
                    {
                        break;
                    }
                }
            };
            timer.Start();
            return timer;
        }

        /// <summary>The message boxes on screen, or null when the list of forms changed meanwhile.</summary>
        public static List<Form> MessageBoxes()
        {
            try
            {
                return Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm" && f.Visible).ToList();
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }

        /// <summary>An mbox of the mails (with \n line ends), each after a "From " line and followed by a blank line.</summary>
        public static string Mbox(IEnumerable<string> mails)
        {
            return string.Concat(mails.Select(m => "From x@example.org Mon Jan  1 10:00:00 2024\n" + m + "\n"));
        }
    }
}
