/*
 * Holds the UI-thread halves of the background work: setting the title and buttons from the
 * licence check, showing the evaluation dialog, expanding or toggling the folder tree, and a set
 * of small context classes. The context classes carry what a worker hands over, such as the form,
 * the message count, a shared counter object, the current message and its header. Their methods
 * push these into the form's progress callback and message list. Because the counter is a separate
 * object referenced by each per-message context, a body reads the count as it stands when the body
 * runs, not when the context was built. The login contexts copy a signed-in client and mailbox
 * list back to the form when their dialog closes.
 */
using System.Windows.Forms;
using Aspose.Email.Mapi;
using valbeRix.Properties;

namespace valbeRix
{
    /// <summary>
    /// The UI-thread bodies that the workers invoke, and the classes holding the variables those
    /// bodies capture. Each body is the branch the worker runs when no Invoke is needed.
    /// </summary>
    public partial class valbeRix : Form
    {
        /// <summary>
        /// The licence state is kept in licenseState as a string flag: "" after a passing
        /// CheckLicense and "x" after a failing one; ShowEvaluationsDialog reads this flag. A
        /// passing check disables the export and login buttons and a failing one enables them. Any
        /// exception while setting them is shown in a message box instead of being passed up.
        /// </summary>
        private void RefreshLicenseUi()
        {
            if (CheckLicense())
            {
                try
                {
                    licenseState = "";
                    this.Text = Resources.valbeRix_Text_ONLY_AVAILABLE_ON_DESKTOP;
                    exportButton.Enabled = false;
                    loginButton.Enabled = false;
                }
                catch (System.Exception ex)
                { MessageBox.Show(ex.Message); }
            }
            else
            {
                try
                {
                    licenseState = "x";
                    this.Text = Resources.valbeRix_Text_ADVANCE_MBOX_CONVERTER;
                    exportButton.Enabled = true;
                    loginButton.Enabled = true;
                }
                catch (System.Exception ex)
                { MessageBox.Show(ex.Message); }
            }
        }

        /// <summary>
        /// Runs only in the "x" state set by RefreshLicenseUi. The dialog is modal, owned by the
        /// form and given the current product through its pd field; its close handler does nothing.
        /// </summary>
        private void ShowEvaluationsDialog()
        {
            if (licenseState == "x")
            {
                EvaluationsDlg dlg = new EvaluationsDlg();
                dlg.Owner = this;
                dlg.pd = product;
                dlg.StartPosition = FormStartPosition.CenterParent;
                dlg.FormClosed += new FormClosedEventHandler(delegate (object o1, FormClosedEventArgs e1)
                {
                });
                dlg.ShowDialog();
            }
        }

        /// <summary>
        /// ExpandAll opens every level, but only the top-level nodes are checked here. Any
        /// exception is swallowed, so a failure leaves the tree as far as the loop got.
        /// </summary>
        private void ExpandAndCheckAllNodes()
        {
            try
            {
                folderTree.ExpandAll();
                foreach (TreeNode tNode in folderTree.Nodes)
                {
                    tNode.Checked = true;
                }
            }
            catch { }
        }

        private void DisableFolderTree()
        {
            folderTree.Enabled = false;
        }

        private void EnableFolderTree()
        {
            folderTree.Enabled = true;
        }

        /// <summary>
        /// Progress range for one import: Begin sets the bar from 0 to MessageCount + 1, so 50
        /// messages give a range of 0 to 51.
        /// </summary>
        private sealed class MimeImportProgress
        {
            public valbeRix Converter;
            public int MessageCount;

            public void AdvanceProgress()
            {
                Converter.progressCallback.Begin(0, MessageCount + 1);
            }
        }

        private sealed class MimeImportCounter
        {
            public int MessageNumber;
        }

        /// <summary>
        /// Per-message context. Counter and Progress are shared objects, so many of these contexts
        /// can point at the same running count and the same form.
        /// </summary>
        private sealed class MessageProgressContext
        {
            public MimeImportCounter Counter;
            public MimeImportProgress Progress;
            public MapiMessage Message;
            public clsMessageHeader Header;

            public void AddMessageToList()
            {
                Progress.Converter.messageList.AddObject(Header);
            }

            public void ReportMessageProgress()
            {
                // Messages without a subject neither move the bar nor change its text. Otherwise
                // the bar steps to the shared counter and the text reads, for example, "Total
                // Records from  7/50 - Hello", with the double space kept from the literal.
                if (Message.Subject != null)
                {
                    Progress.Converter.progressCallback.StepTo(Counter.MessageNumber);
                    Progress.Converter.progressCallback.SetText("Total Records from  " + Counter.MessageNumber + "/" + Progress.MessageCount + " - " + Message.Subject);
                }
            }
        }

        /// <summary>
        /// Same fields and the same 0 to MessageCount + 1 range rule as MimeImportProgress, paired
        /// with its own counter class.
        /// </summary>
        private sealed class MboxImportContext
        {
            public valbeRix Converter;
            public int MessageCount;

            public void AdvanceProgressBar()
            {
                Converter.progressCallback.Begin(0, MessageCount + 1);
            }
        }

        private sealed class MboxImportCounter
        {
            public int MessageNumber;
        }

        /// <summary>
        /// Same pattern as MessageProgressContext over the mbox counter and context. A message
        /// whose subject is null is still added to the list but leaves the progress bar untouched.
        /// </summary>
        private sealed class HeaderProgressContext
        {
            public MboxImportCounter Counter;
            public MboxImportContext Progress;
            public MapiMessage Message;
            public clsMessageHeader Header;

            public void AddHeaderToList()
            {
                Progress.Converter.messageList.AddObject(Header);
            }

            public void ReportHeaderProgress()
            {
                if (Message.Subject != null)
                {
                    Progress.Converter.progressCallback.StepTo(Counter.MessageNumber);
                    Progress.Converter.progressCallback.SetText("Total Records from  " + Counter.MessageNumber + "/" + Progress.MessageCount + " - " + Message.Subject);
                }
            }
        }

        private sealed class MessageBodyContext
        {
            public string BodyRtf;
            public string BodyHtml;
        }

        /// <summary>
        /// Writes the converted HTML back into the shared MessageBodyContext, so any code holding
        /// that object sees BodyHtml filled once ConvertBodyToHtml has run.
        /// </summary>
        private sealed class BodyConvertContext
        {
            public MessageBodyContext Body;
            public MarkupConverter.MarkupConverter Converter;

            public void ConvertBodyToHtml()
            {
                Body.BodyHtml = Converter.ConvertRtfToHtml(Body.BodyRtf);
            }
        }

        private sealed class ImapLoginContext
        {
            public valbeRix Converter;
            public IMAPLogin Login;

            /// <summary>
            /// A dialog closed without a signed-in client leaves the form's client, mailbox list,
            /// user type and default user name unchanged. Otherwise all four are copied together,
            /// so they always come from the same login.
            /// </summary>
            public void OnImapDialogClosed(object sender, FormClosedEventArgs e)
            {
                if (Login.imap_client != null)
                {
                    Converter.imap_client = Login.imap_client;
                    Converter.MailBoxList = Login.MailBoxList;
                    Converter.usertype = Login.usertype;
                    Converter.defaultusername = Login.defaultusername;
                }
            }
        }

        private sealed class ImapMigrateContext
        {
            public MigrateToGmail MigrateDialog;

            /// <summary>
            /// Disposes the dialog as soon as it closes, so nothing may use that dialog after this
            /// handler runs.
            /// </summary>
            public void OnGmailDialogClosed(object sender, FormClosedEventArgs e)
            {
                MigrateDialog.Dispose();
            }
        }

        private sealed class ExchangeLoginContext
        {
            public valbeRix Converter;
            public EWS_Office365Login Login;

            /// <summary>
            /// Same rule as the IMAP handler, keyed on exservices instead of imap_client.
            /// </summary>
            public void OnLoginDialogClosed(object sender, FormClosedEventArgs e)
            {
                if (Login.exservices != null)
                {
                    Converter.exservices = Login.exservices;
                    Converter.MailBoxList = Login.MailBoxList;
                    Converter.usertype = Login.usertype;
                    Converter.defaultusername = Login.defaultusername;
                }
            }
        }

        private sealed class ExchangeMigrateContext
        {
            public MigrateToOffice365 MigrateDialog;

            public void OnMigrateDialogClosed(object sender, FormClosedEventArgs e)
            {
                MigrateDialog.Dispose();
            }
        }
    }
}
