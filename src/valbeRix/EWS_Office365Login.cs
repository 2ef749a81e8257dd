/*
 * Checks credentials by connecting an EWS service and binding to the mailbox's root folder. Office
 * 365 uses a fixed endpoint, and other servers are found by autodiscover. Only after a successful
 * bind are the service, a one-entry mailbox list and the user type published, and the dialog
 * closes with OK. Any failure shows its message and leaves the dialog open with those properties
 * unset.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Exchange.WebServices.Data;

namespace valbeRix
{
    /// <summary>
    /// Signs in to an Exchange or Office 365 mailbox over EWS. On success exservices holds the
    /// signed-in service and the dialog closes; a refused sign-in keeps the dialog open.
    /// </summary>
    public class EWS_Office365Login : Form
    {
        private Label lblUser;
        private TextBox txtUser;
        private Label lblPassword;
        private TextBox txtPassword;
        private Button btnLogin;
        private Button btnCancel;

        public bool isOffice365 { get; set; }
        public ExchangeService exservices { get; private set; }
        public List<string> MailBoxList { get; private set; }
        public string usertype { get; private set; }
        public string defaultusername { get; private set; }

        public EWS_Office365Login()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.lblUser = new Label();
            this.txtUser = new TextBox();
            this.lblPassword = new Label();
            this.txtPassword = new TextBox();
            this.btnLogin = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            this.lblUser.Location = new Point(12, 15);
            this.lblUser.Size = new Size(95, 18);
            this.lblUser.Text = "E-mail:";
            this.txtUser.Location = new Point(110, 12);
            this.txtUser.Size = new Size(240, 20);
            this.lblPassword.Location = new Point(12, 43);
            this.lblPassword.Size = new Size(95, 18);
            this.lblPassword.Text = "Password:";
            this.txtPassword.Location = new Point(110, 40);
            this.txtPassword.Size = new Size(240, 20);
            this.txtPassword.UseSystemPasswordChar = true;
            this.btnLogin.Location = new Point(194, 74);
            this.btnLogin.Size = new Size(75, 25);
            this.btnLogin.Text = "Login";
            this.btnLogin.Click += new EventHandler(OnLoginClick);
            this.btnCancel.Location = new Point(275, 74);
            this.btnCancel.Size = new Size(75, 25);
            this.btnCancel.Text = "Cancel";
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.AcceptButton = this.btnLogin;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(362, 111);
            this.Controls.AddRange(new Control[] { this.lblUser, this.txtUser, this.lblPassword, this.txtPassword, this.btnLogin, this.btnCancel });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Text = "Office 365 Login";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void OnLoginClick(object sender, EventArgs e)
        {
            string user = txtUser.Text.Trim();
            // The password is not trimmed, so a password of only spaces is accepted.
            if (user == "" || txtPassword.Text == "")
            {
                MessageBox.Show("Please enter the e-mail address and the password.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            ExchangeService service = new ExchangeService();
            service.Credentials = new WebCredentials(user, txtPassword.Text);
            try
            {
                this.Cursor = Cursors.WaitCursor;
                if (isOffice365)
                {
                    service.Url = new Uri("https://outlook.office365.com/EWS/Exchange.asmx");
                }
                else
                {
                    // The redirection callback accepts only https autodiscover URLs.
                    service.AutodiscoverUrl(user, delegate (string url) { return url.StartsWith("https://"); });
                }
                // The bind makes the first authenticated request, so bad credentials or an
                // unreachable server throw here.
                Folder.Bind(service, WellKnownFolderName.MsgFolderRoot);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            finally
            {
                // The cursor is restored on both success and failure.
                this.Cursor = Cursors.Default;
            }
            exservices = service;
            // The list holds only the signed-in address.
            MailBoxList = new List<string> { user };
            usertype = isOffice365 ? "office365" : "exchange";
            defaultusername = user;
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
