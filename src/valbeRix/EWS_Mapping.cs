/*
 * Shows a drop-down of mailboxes for one source file, preselecting the current mapping.
 * MailBoxList must be set before the form loads. OK records the selection and sets changeAction;
 * Close is then called either way. The Exchange client properties are not read here.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Exchange.WebServices.Data;

namespace valbeRix
{
    /// <summary>
    /// Chooses the destination mailbox of one source file. changeAction is set when the user
    /// confirms a choice; OutlookMappingText then holds the chosen mailbox.
    /// </summary>
    public class EWS_Mapping : Form
    {
        private Label lblFile;
        private ComboBox cmbMailbox;
        private Button btnOK;
        private Button btnCancel;

        public string CurrentPSTFile { get; set; }
        public string OutlookMappingText { get; set; }
        public List<string> MailBoxList { get; set; }
        public ExchangeService destination_exchange_client_ews { get; set; }
        public Aspose.Email.Clients.Exchange.WebService.IEWSClient destination_exchange_client { get; set; }
        public bool changeAction { get; private set; }

        public EWS_Mapping()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.lblFile = new Label();
            this.cmbMailbox = new ComboBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            this.lblFile.Location = new Point(12, 12);
            this.lblFile.Size = new Size(380, 32);
            this.cmbMailbox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbMailbox.Location = new Point(12, 50);
            this.cmbMailbox.Size = new Size(380, 21);
            this.btnOK.Location = new Point(236, 84);
            this.btnOK.Size = new Size(75, 25);
            this.btnOK.Text = "OK";
            this.btnOK.Click += new EventHandler(OnOkClick);
            this.btnCancel.Location = new Point(317, 84);
            this.btnCancel.Size = new Size(75, 25);
            this.btnCancel.Text = "Cancel";
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(404, 121);
            this.Controls.AddRange(new Control[] { this.lblFile, this.cmbMailbox, this.btnOK, this.btnCancel });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Text = "Mailbox Mapping";
            this.Load += new EventHandler(OnFormLoad);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void OnFormLoad(object sender, EventArgs e)
        {
            lblFile.Text = "Destination mailbox for " + CurrentPSTFile + ":";
            // A null MailBoxList makes this loop throw, so the caller must set it before showing
            // the form.
            foreach (string mailbox in MailBoxList)
            {
                cmbMailbox.Items.Add(mailbox);
            }
            // If the current mapping is not in the list, nothing is selected and the first mailbox
            // is chosen instead.
            cmbMailbox.SelectedItem = OutlookMappingText;
            if (cmbMailbox.SelectedIndex < 0 && cmbMailbox.Items.Count > 0)
            {
                cmbMailbox.SelectedIndex = 0;
            }
        }

        private void OnOkClick(object sender, EventArgs e)
        {
            // With an empty list nothing is selected, so OK closes without changing the mapping.
            if (cmbMailbox.SelectedItem != null)
            {
                OutlookMappingText = cmbMailbox.SelectedItem.ToString();
                changeAction = true;
            }
            // Close on a modal form with no DialogResult set yields Cancel, so callers must read
            // changeAction rather than the dialog result.
            this.Close();
        }
    }
}
