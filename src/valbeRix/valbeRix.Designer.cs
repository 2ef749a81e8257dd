using System;
using System.Windows.Forms;

namespace valbeRix {
    public partial class valbeRix : System.Windows.Forms.Form {
        private void OnExitClick(object sender, EventArgs e) {
            Application.Exit();
        }
        private void OnQuitClick(object sender, EventArgs e) {
            Application.Exit();
        }
        private void OnActivateClick(object sender, EventArgs e) {
            ActivateSoftware st = new ActivateSoftware();
            st.StartPosition = FormStartPosition.CenterParent;
            st.pd = product;
            st.lc = license;
            st.FormClosed += new System.Windows.Forms.FormClosedEventHandler(OnBrowseClosed);
            st.ShowDialog();
        }
        private void OnExportClick(object sender, EventArgs e) {
            if (folderTree.Nodes.Count == 0)
                return;
            if (sourceFiles.Count > 0) {
                ExportData exp = new ExportData();
                exp.StartPosition = FormStartPosition.CenterParent;
                exp.tempPath = outputFolder;
                exp.treeView = folderTree;
                exp.pd = product;
                exp.SoftwareAs = this.licenseState;
                exp.sourceFileListData = this.sourceFiles;
                exp.treeView = this.folderTree;
                exp.FolderList = this.folderList;
                exp.FormClosed += new System.Windows.Forms.FormClosedEventHandler(OnImportClosed);
                exp.ShowDialog();
            }
        }
        private void addMailBoxFileBtn_Click(object sender, EventArgs e) {
            OnBrowseButtonClick(null, null);
        }
        private void OnPlaceholderClick(object sender, EventArgs e) {
        }
        private void OnBuyClick(object sender, EventArgs e) {
            if (product.pd_buyurl != "") {
                System.Diagnostics.Process.Start(product.pd_buyurl);
            }
        }
        private void OnHelpClick(object sender, EventArgs e) {
            System.Diagnostics.Process.Start(product.pd_helpurl);
        }
        private void OnPurchaseClick(object sender, EventArgs e) {
            System.Diagnostics.Process.Start(product.pd_buyurl);
        }
        private void OnAboutClick(object sender, EventArgs e) {
            System.Diagnostics.Process.Start(product.pd_about_url);
        }
        private void OnExportMenuClick(object sender, EventArgs e) {
            OnExportClick(null, null);
        }
        private void OnActivateMenuClick(object sender, EventArgs e) {
            ActivateSoftware st = new ActivateSoftware();
            st.StartPosition = FormStartPosition.CenterParent;
            st.pd = product;
            st.lc = license;
            st.FormClosed += new System.Windows.Forms.FormClosedEventHandler(OnLoginClosed);
            st.ShowDialog();
        }
        int CountCheckedLeaves(TreeNodeCollection nds) {
            int selectedvalue = 0;
            if (nds != null) {
                foreach (TreeNode childNodes in nds) {
                    if (childNodes.Nodes.Count == 0 && childNodes.Checked == true) {
                        selectedvalue = selectedvalue + 1;
                    } else if (childNodes.Nodes.Count > 0) {
                        selectedvalue = selectedvalue + CountCheckedLeaves(childNodes.Nodes);
                    }
                }
            }
            return selectedvalue;
        }
        private void OnExchangeMigrateClick(object sender, EventArgs e) {
            if (this.exservices == null) {
                ExchangeLoginContext loginContext = new ExchangeLoginContext();
                loginContext.Converter = this;
                EWS_Office365Login ews_login = new EWS_Office365Login();
                loginContext.Login = ews_login;
                ews_login.isOffice365 = true;
                ews_login.StartPosition = FormStartPosition.CenterScreen;
                ews_login.FormClosed += new System.Windows.Forms.FormClosedEventHandler(loginContext.OnLoginDialogClosed);
                ews_login.ShowDialog();
            }
            if (this.exservices != null) {
                ExchangeMigrateContext migrateContext = new ExchangeMigrateContext();
                MigrateToOffice365 MigrateToOffice365_fm = new MigrateToOffice365();
                migrateContext.MigrateDialog = MigrateToOffice365_fm;
                MigrateToOffice365_fm.StartPosition = FormStartPosition.CenterParent;
                MigrateToOffice365_fm.tempPath = outputFolder;
                MigrateToOffice365_fm.sourceFileListData = sourceFiles;
                MigrateToOffice365_fm.treeView = folderTree;
                MigrateToOffice365_fm.pd = product;
                MigrateToOffice365_fm.destination_exchange_client_ews = exservices;
                MigrateToOffice365_fm.destination_exchange_client = exchange_client;
                MigrateToOffice365_fm.MailBoxList = MailBoxList;
                MigrateToOffice365_fm.usertype = usertype;
                MigrateToOffice365_fm.defaultusername = defaultusername;
                MigrateToOffice365_fm.connecting_thread = true;
                MigrateToOffice365_fm.SoftwareAs = this.licenseState;
                MigrateToOffice365_fm.treeView = this.folderTree;
                MigrateToOffice365_fm.FolderList = this.folderList;
                MigrateToOffice365_fm.FormClosed += new System.Windows.Forms.FormClosedEventHandler(migrateContext.OnMigrateDialogClosed);
                MigrateToOffice365_fm.ShowDialog();
            }
        }
        private void OnAnalyzeClick(object sender, EventArgs e) {
            ProductInfoForm info = new ProductInfoForm();
            info.StartPosition = FormStartPosition.CenterParent;
            info.SetProduct(product);
            info.SetLicense(license);
            info.SetLicenseState(licenseState);
            info.FormClosed += new System.Windows.Forms.FormClosedEventHandler(OnMigrateClosed);
            info.ShowDialog();
        }
        private void OnReviewClick(object sender, EventArgs e) {
            ReviewForm review = new ReviewForm();
            review.StartPosition = FormStartPosition.CenterParent;
            review.pd = product;
            review.lc = license;
            review.SoftwareAs = licenseState;
            review.FormClosed += new System.Windows.Forms.FormClosedEventHandler(OnSettingsClosed);
            review.ShowDialog();
        }
        private void OnImapMigrateClick(object sender, EventArgs e) {
            if (imap_client == null) {
                ImapLoginContext loginContext = new ImapLoginContext();
                loginContext.Converter = this;
                IMAPLogin imap_fn = new IMAPLogin();
                loginContext.Login = imap_fn;
                imap_fn.Owner = this;
                imap_fn.box_title = this.Text;
                imap_fn.StartPosition = FormStartPosition.CenterScreen;
                imap_fn.FormClosed += new System.Windows.Forms.FormClosedEventHandler(loginContext.OnImapDialogClosed);
                imap_fn.ShowDialog();
            }
            if (imap_client != null) {
                ImapMigrateContext migrateContext = new ImapMigrateContext();
                MigrateToGmail MigrateToExchange_fm = new MigrateToGmail();
                migrateContext.MigrateDialog = MigrateToExchange_fm;
                MigrateToExchange_fm.StartPosition = FormStartPosition.CenterParent;
                MigrateToExchange_fm.tempPath = outputFolder;
                MigrateToExchange_fm.sourceFileListData = sourceFiles;
                MigrateToExchange_fm.treeView = folderTree;
                MigrateToExchange_fm.pd = product;
                MigrateToExchange_fm.imapclientservices = imap_client;
                MigrateToExchange_fm.MailBoxList = MailBoxList;
                MigrateToExchange_fm.usertype = usertype;
                MigrateToExchange_fm.defaultusername = defaultusername;
                MigrateToExchange_fm.connecting_thread = true;
                MigrateToExchange_fm.SoftwareAs = this.licenseState;
                MigrateToExchange_fm.treeView = this.folderTree;
                MigrateToExchange_fm.FolderList = this.folderList;
                MigrateToExchange_fm.FormClosed += new System.Windows.Forms.FormClosedEventHandler(migrateContext.OnGmailDialogClosed);
                MigrateToExchange_fm.ShowDialog();
            }
        }
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
