/*
 * A worker drives the window through IProgressCallback while the UI thread shows it modally. Once
 * the handle exists, calls are marshalled with BeginInvoke; before that they run directly. The
 * shown and ended flags, both guarded by one lock, settle the race between End and the first
 * display, so the window closes whichever happens first. Cancel only sets a flag that the worker
 * must poll through IsAborting.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace valbeRix
{
    /// <summary>
    /// What a worker reports its progress to, and how it learns that the user cancelled.
    /// </summary>
    public interface IProgressCallback
    {
        void Begin(int minimum, int maximum);
        void StepTo(int val);
        void SetText(string text);
        bool IsAborting { get; }
        void End();
    }

    /// <summary>
    /// A modal progress window for a worker thread: every call may come from that thread, and
    /// End closes the window even when it comes before the window is shown.
    /// </summary>
    public class ProgressWindow : Form, IProgressCallback
    {
        private Label lblText;
        private ProgressBar pbProgress;
        private Button btnCancel;
        private readonly object sync = new object();
        private bool shown;
        private bool ended;
        /// <summary>
        /// Marked volatile so the worker thread sees the flag set by the UI thread without taking a
        /// lock.
        /// </summary>
        private volatile bool aborting;

        public ProgressWindow()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.lblText = new Label();
            this.pbProgress = new ProgressBar();
            this.btnCancel = new Button();
            this.SuspendLayout();
            this.lblText.Location = new Point(12, 12);
            this.lblText.Size = new Size(396, 36);
            this.pbProgress.Location = new Point(12, 52);
            this.pbProgress.Size = new Size(396, 20);
            this.btnCancel.Location = new Point(333, 82);
            this.btnCancel.Size = new Size(75, 25);
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new EventHandler(OnCancelClick);
            this.ClientSize = new Size(420, 116);
            this.Controls.Add(this.lblText);
            this.Controls.Add(this.pbProgress);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.ControlBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }

        public bool IsAborting
        {
            get { return aborting; }
        }

        public void Begin(int minimum, int maximum)
        {
            Run(delegate
            {
                pbProgress.Minimum = minimum;
                // If the caller passes a smaller maximum, it is raised to the minimum: Begin(10,
                // 5) gives a range of 10 to 10.
                pbProgress.Maximum = Math.Max(minimum, maximum);
                pbProgress.Value = minimum;
            });
        }

        public void StepTo(int val)
        {
            // Values are clamped into the range because setting Value outside it throws. For
            // example, 150 with a maximum of 100 shows 100.
            Run(delegate { pbProgress.Value = Math.Max(pbProgress.Minimum, Math.Min(pbProgress.Maximum, val)); });
        }

        public void SetText(string text)
        {
            Run(delegate { lblText.Text = text; });
        }

        public void End()
        {
            lock (sync)
            {
                ended = true;
                if (!shown)
                {
                    return;
                }
            }
            // Reached only after OnShown has set shown, so Close goes through Run to the UI
            // thread.
            Run(Close);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            lock (sync)
            {
                shown = true;
                // End arrived before the window appeared, so the window closes as soon as it is
                // shown.
                if (ended)
                {
                    Close();
                }
            }
        }

        private void OnCancelClick(object sender, EventArgs e)
        {
            aborting = true;
            btnCancel.Enabled = false;
        }

        private void Run(MethodInvoker action)
        {
            // Before the handle exists, the action runs directly on the calling thread, even when
            // that is the worker thread.
            if (InvokeRequired && IsHandleCreated)
            {
                BeginInvoke(action);
            }
            else
            {
                action();
            }
        }
    }
}
