/*
 * Lets the user type or browse to a folder. OK and Cancel close the dialog through their
 * DialogResult values, and EMLFilePath returns the typed text without trailing separators, except
 * for drive and root paths.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace valbeRix
{
    /// <summary>
    /// Asks for the folder of mailbox files to load. EMLFilePath holds the chosen folder once the
    /// dialog closes with OK.
    /// </summary>
    public class BrowseLoadDialog : Form
    {
        private Label lblPath;
        private TextBox txtPath;
        private Button btnBrowse;
        private Button btnOK;
        private Button btnCancel;

        public BrowseLoadDialog()
        {
            InitializeComponent();
        }

        public string EMLFilePath
        {
            get
            {
                // A typed path may end with a separator (path completion leaves one); the tree's
                // node paths are joined to the folder's without it.
                string path = txtPath.Text.TrimEnd('\\', '/');
                // For example, "C:\Mail\" gives "C:\Mail". "C:\" trims to "C:", which ends with
                // ":", so "C:\" is returned as typed, and "/" trims to "", so "/" is returned.
                return path.Length == 0 || path.EndsWith(":") ? txtPath.Text : path;
            }
            set { txtPath.Text = value; }
        }

        private void InitializeComponent()
        {
            this.lblPath = new Label();
            this.txtPath = new TextBox();
            this.btnBrowse = new Button();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            this.lblPath.Location = new Point(12, 15);
            this.lblPath.Size = new Size(120, 18);
            this.lblPath.Text = "Mailbox folder:";
            this.txtPath.Name = "txtPath";
            this.txtPath.Location = new Point(12, 36);
            this.txtPath.Size = new Size(380, 20);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Location = new Point(398, 34);
            this.btnBrowse.Size = new Size(75, 24);
            this.btnBrowse.Text = "Browse...";
            this.btnBrowse.Click += new EventHandler(OnBrowseClick);
            this.btnOK.Name = "btnOK";
            this.btnOK.Location = new Point(317, 72);
            this.btnOK.Size = new Size(75, 24);
            this.btnOK.Text = "OK";
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Location = new Point(398, 72);
            this.btnCancel.Size = new Size(75, 24);
            this.btnCancel.Text = "Cancel";
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(485, 108);
            this.Controls.AddRange(new Control[] { this.lblPath, this.txtPath, this.btnBrowse, this.btnOK, this.btnCancel });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Text = "Add Mailbox Folder";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void OnBrowseClick(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dlg = new FolderBrowserDialog())
            {
                // Browsing starts at the typed path; cancelling the browser leaves the text
                // unchanged.
                dlg.SelectedPath = txtPath.Text;
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    txtPath.Text = dlg.SelectedPath;
                }
            }
        }
    }
}
