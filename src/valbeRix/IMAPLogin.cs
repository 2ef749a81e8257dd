/*
 * Collects the server, port, address and password, and checks them locally before any network
 * call. Only after Login succeeds does it publish the client, the mailbox list, the user type and
 * the default user name. The caller reads these once ShowDialog returns OK. Cancel and Escape
 * close the form with DialogResult.Cancel and leave those properties null. If box_title is set
 * before the form loads, it is placed in front of the window caption.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Aspose.Email.Clients;
using Aspose.Email.Clients.Imap;

namespace valbeRix
{
    /// <summary>
    /// Signs in to an IMAP mailbox (Gmail's server by default). On success imap_client holds the
    /// signed-in client and the dialog closes; a refused sign-in shows the server's answer and
    /// the dialog stays open.
    /// </summary>
    public class IMAPLogin : Form
    {
        private Label lblHost;
        private TextBox txtHost;
        private Label lblPort;
        private TextBox txtPort;
        private Label lblUser;
        private TextBox txtUser;
        private Label lblPassword;
        private TextBox txtPassword;
        private CheckBox chkSsl;
        private Button btnLogin;
        private Button btnCancel;

        public string box_title { get; set; }
        public ImapClient imap_client { get; private set; }
        public List<string> MailBoxList { get; private set; }
        public string usertype { get; private set; }
        public string defaultusername { get; private set; }

        public IMAPLogin()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.lblHost = new Label();
            this.txtHost = new TextBox();
            this.lblPort = new Label();
            this.txtPort = new TextBox();
            this.lblUser = new Label();
            this.txtUser = new TextBox();
            this.lblPassword = new Label();
            this.txtPassword = new TextBox();
            this.chkSsl = new CheckBox();
            this.btnLogin = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            AddField(this.lblHost, "IMAP server:", this.txtHost, 12);
            AddField(this.lblPort, "Port:", this.txtPort, 40);
            AddField(this.lblUser, "E-mail:", this.txtUser, 68);
            AddField(this.lblPassword, "Password:", this.txtPassword, 96);
            this.txtHost.Text = "imap.gmail.com";
            this.txtPort.Text = "993";
            this.txtPassword.UseSystemPasswordChar = true;
            this.chkSsl.Location = new Point(110, 124);
            this.chkSsl.Size = new Size(200, 20);
            this.chkSsl.Text = "Use SSL";
            this.chkSsl.Checked = true;
            this.btnLogin.Location = new Point(194, 156);
            this.btnLogin.Size = new Size(75, 25);
            this.btnLogin.Text = "Login";
            this.btnLogin.Click += new EventHandler(OnLoginClick);
            this.btnCancel.Location = new Point(275, 156);
            this.btnCancel.Size = new Size(75, 25);
            this.btnCancel.Text = "Cancel";
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.AcceptButton = this.btnLogin;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(362, 193);
            this.Controls.AddRange(new Control[] { this.chkSsl, this.btnLogin, this.btnCancel });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Text = "IMAP Login";
            this.Load += new EventHandler(OnFormLoad);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Each label sits 3 pixels below the top of its text box so the two line up. Rows are
        /// placed 28 pixels apart: a top of 40 puts the box at y 40 and the label at y 43.
        /// </summary>
        private void AddField(Label label, string caption, TextBox box, int top)
        {
            label.Text = caption;
            label.Location = new Point(12, top + 3);
            label.Size = new Size(95, 18);
            box.Location = new Point(110, top);
            box.Size = new Size(240, 20);
            this.Controls.Add(label);
            this.Controls.Add(box);
        }

        private void OnFormLoad(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(box_title))
            {
                this.Text = box_title + " - IMAP Login";
            }
        }

        private void OnLoginClick(object sender, EventArgs e)
        {
            int port;
            // Host and user are checked after trimming, but the password is checked as typed, so
            // spaces count as text. The port only has to parse as an integer.
            if (txtHost.Text.Trim() == "" || txtUser.Text.Trim() == "" || txtPassword.Text == "" || !int.TryParse(txtPort.Text, out port))
            {
                MessageBox.Show("Please enter the server, a port number, the e-mail address and the password.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // With the box unchecked the client is given SecurityOptions.None. The default port
            // 993 is the standard port for IMAP over implicit SSL.
            ImapClient client = new ImapClient(txtHost.Text.Trim(), port, txtUser.Text.Trim(), txtPassword.Text, chkSsl.Checked ? SecurityOptions.SSLImplicit : SecurityOptions.None);
            try
            {
                this.Cursor = Cursors.WaitCursor;
                client.Login();
            }
            catch (Exception ex)
            {
                // The client that failed is disposed here. imap_client keeps its earlier value and
                // the dialog stays open, so the user can correct the fields and try again.
                client.Dispose();
                MessageBox.Show(ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            finally
            {
                // This runs after the catch's message box has been dismissed, so the wait cursor
                // is reset on both the success and failure paths.
                this.Cursor = Cursors.Default;
            }
            imap_client = client;
            MailBoxList = new List<string> { txtUser.Text.Trim() };
            usertype = "imap";
            defaultusername = txtUser.Text.Trim();
            // DialogResult is set before Close so that ShowDialog returns OK. The dialog never
            // disposes the signed-in client; the caller that reads imap_client owns it.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
