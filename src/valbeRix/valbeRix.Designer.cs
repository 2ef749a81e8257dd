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
                exp.FormClosed += new System.Windows.Forms.FormClosedEventHandler(OnExportClosed);
                exp.ShowDialog();
            }
        }
        private void addMailBoxFileBtn_Click(object sender, EventArgs e) {
            OnBrowseButtonClick(null, null);
        }
        private void PopulateSourceList() {
            // Nothing is loaded at start: the list fills when the user adds a folder.
        }
        private void OnBrowseDialogClosed(object sender, FormClosedEventArgs e) {
            BrowseLoadDialog bdlg = (BrowseLoadDialog)sender;
            if (bdlg.DialogResult == DialogResult.OK && !string.IsNullOrEmpty(bdlg.EMLFilePath)) {
                currentSourceFilePath = bdlg.EMLFilePath;
            }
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
                MigrateToOffice365_fm.LicenseProduct = product;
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
            info.FormClosed += new System.Windows.Forms.FormClosedEventHandler(OnProductInfoClosed);
            info.ShowDialog();
        }
        private void OnReviewClick(object sender, EventArgs e) {
            ReviewForm review = new ReviewForm();
            review.StartPosition = FormStartPosition.CenterParent;
            review.pd = product;
            review.lc = license;
            review.SoftwareAs = licenseState;
            review.FormClosed += new System.Windows.Forms.FormClosedEventHandler(OnReviewClosed);
            review.ShowDialog();
        }
        private void OnImapMigrateClick(object sender, EventArgs e) {
            if (imap_client == null) {
                ImapLoginContext loginContext = new ImapLoginContext();
                loginContext.Converter = this;
                IMAPLogin imap_login = new IMAPLogin();
                loginContext.Login = imap_login;
                imap_login.Owner = this;
                imap_login.box_title = this.Text;
                imap_login.StartPosition = FormStartPosition.CenterScreen;
                imap_login.FormClosed += new System.Windows.Forms.FormClosedEventHandler(loginContext.OnImapDialogClosed);
                imap_login.ShowDialog();
            }
            if (imap_client != null) {
                ImapMigrateContext migrateContext = new ImapMigrateContext();
                MigrateToGmail MigrateToGmail_fm = new MigrateToGmail();
                migrateContext.MigrateDialog = MigrateToGmail_fm;
                MigrateToGmail_fm.StartPosition = FormStartPosition.CenterParent;
                MigrateToGmail_fm.tempPath = outputFolder;
                MigrateToGmail_fm.sourceFileListData = sourceFiles;
                MigrateToGmail_fm.treeView = folderTree;
                MigrateToGmail_fm.ProductInfo = product;
                MigrateToGmail_fm.imapclientservices = imap_client;
                MigrateToGmail_fm.MailBoxList = MailBoxList;
                MigrateToGmail_fm.usertype = usertype;
                MigrateToGmail_fm.defaultusername = defaultusername;
                MigrateToGmail_fm.connecting_thread = true;
                MigrateToGmail_fm.SoftwareAs = this.licenseState;
                MigrateToGmail_fm.treeView = this.folderTree;
                MigrateToGmail_fm.FolderList = this.folderList;
                MigrateToGmail_fm.FormClosed += new System.Windows.Forms.FormClosedEventHandler(migrateContext.OnGmailDialogClosed);
                MigrateToGmail_fm.ShowDialog();
            }
        }
        private TextBox ccTextBox;
        private Label ccLabel;
        private ToolStripMenuItem reviewMenuItem;
        private ToolStripMenuItem quitMenuItem;

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.mainMenu = new MenuStrip();
            this.fileMenuItem = new ToolStripMenuItem();
            this.exportMenuItem = new ToolStripMenuItem();
            this.exitMenuItem = new ToolStripMenuItem();
            this.editMenuItem = new ToolStripMenuItem();
            this.viewMenuItem = new ToolStripMenuItem();
            this.toolsMenuItem = new ToolStripMenuItem();
            this.productInfoMenuItem = new ToolStripMenuItem();
            this.purchaseMenuItem = new ToolStripMenuItem();
            this.reviewMenuItem = new ToolStripMenuItem();
            this.helpMenuItem = new ToolStripMenuItem();
            this.registerMenuItem = new ToolStripMenuItem();
            this.aboutMenuItem = new ToolStripMenuItem();
            this.quitMenuItem = new ToolStripMenuItem();
            this.mainToolStrip = new ToolStrip();
            this.openButton = new ToolStripButton();
            this.separator1 = new ToolStripSeparator();
            this.saveButton = new ToolStripButton();
            this.separator2 = new ToolStripSeparator();
            this.loginButton = new ToolStripButton();
            this.separator3 = new ToolStripSeparator();
            this.exportButton = new ToolStripButton();
            this.separator4 = new ToolStripSeparator();
            this.activateButton = new ToolStripButton();
            this.separator5 = new ToolStripSeparator();
            this.buyButton = new ToolStripButton();
            this.separator6 = new ToolStripSeparator();
            this.helpButton = new ToolStripButton();
            this.statusStrip = new StatusStrip();
            this.statusLabel = new ToolStripStatusLabel();
            this.progressBar = new ToolStripProgressBar();
            this.mainSplitter = new SplitContainer();
            this.detailSplitter = new SplitContainer();
            this.folderTree = new TreeView();
            this.messageList = new BrightIdeasSoftware.FastObjectListView();
            this.statusColumn = new BrightIdeasSoftware.OLVColumn();
            this.typeColumn = new BrightIdeasSoftware.OLVColumn();
            this.subjectColumn = new BrightIdeasSoftware.OLVColumn();
            this.dateColumn = new BrightIdeasSoftware.OLVColumn();
            this.sizeColumn = new BrightIdeasSoftware.OLVColumn();
            this.fromColumn = new BrightIdeasSoftware.OLVColumn();
            this.headerPanel = new Panel();
            this.fromLabel = new Label();
            this.fromTextBox = new TextBox();
            this.toLabel = new Label();
            this.toTextBox = new TextBox();
            this.ccLabel = new Label();
            this.ccTextBox = new TextBox();
            this.subjectLabel = new Label();
            this.subjectTextBox = new TextBox();
            this.dateLabel = new Label();
            this.dateTextBox = new TextBox();
            this.sizeLabel = new Label();
            this.sizeTextBox = new TextBox();
            this.iconView = new ListView();
            this.logoBox = new PictureBox();
            this.previewPanel = new Panel();
            this.htmlBrowser = new WebBrowser();
            this.toolbarImages = new ImageList(this.components);
            this.treeImages = new ImageList(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.mainSplitter)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.detailSplitter)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.messageList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.logoBox)).BeginInit();
            this.mainSplitter.SuspendLayout();
            this.detailSplitter.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainMenu
            // 
            this.fileMenuItem.Text = "&File";
            this.fileMenuItem.DropDownItems.AddRange(new ToolStripItem[] { this.exportMenuItem, this.exitMenuItem });
            this.exportMenuItem.Text = "&Export...";
            this.exportMenuItem.Click += new EventHandler(this.OnExportMenuClick);
            this.exitMenuItem.Text = "E&xit";
            this.exitMenuItem.Click += new EventHandler(this.OnExitClick);
            this.editMenuItem.Text = "&Edit";
            this.editMenuItem.Click += new EventHandler(this.OnPlaceholderClick);
            this.viewMenuItem.Text = "&View";
            this.viewMenuItem.Click += new EventHandler(this.OnPlaceholderClick);
            this.toolsMenuItem.Text = "&Tools";
            this.toolsMenuItem.DropDownItems.AddRange(new ToolStripItem[] { this.productInfoMenuItem, this.purchaseMenuItem, this.reviewMenuItem });
            this.productInfoMenuItem.Text = "Product &Information";
            this.productInfoMenuItem.Click += new EventHandler(this.OnAnalyzeClick);
            this.purchaseMenuItem.Text = "&Purchase";
            this.purchaseMenuItem.Click += new EventHandler(this.OnPurchaseClick);
            this.reviewMenuItem.Text = "Write a &Review";
            this.reviewMenuItem.Click += new EventHandler(this.OnReviewClick);
            this.helpMenuItem.Text = "&Help";
            this.helpMenuItem.DropDownItems.AddRange(new ToolStripItem[] { this.registerMenuItem, this.aboutMenuItem, this.quitMenuItem });
            this.registerMenuItem.Text = "&Activate...";
            this.registerMenuItem.Click += new EventHandler(this.OnActivateMenuClick);
            this.aboutMenuItem.Text = "A&bout";
            this.aboutMenuItem.Click += new EventHandler(this.OnAboutClick);
            this.quitMenuItem.Text = "&Quit";
            this.quitMenuItem.Click += new EventHandler(this.OnQuitClick);
            this.mainMenu.Items.AddRange(new ToolStripItem[] { this.fileMenuItem, this.editMenuItem, this.viewMenuItem, this.toolsMenuItem, this.helpMenuItem });
            this.mainMenu.Dock = DockStyle.Top;
            // 
            // mainToolStrip
            // 
            this.toolbarImages.ColorDepth = ColorDepth.Depth32Bit;
            this.toolbarImages.ImageSize = new System.Drawing.Size(16, 16);
            this.mainToolStrip.ImageList = this.toolbarImages;
            this.openButton.Text = "Open";
            this.openButton.Click += new EventHandler(this.addMailBoxFileBtn_Click);
            this.saveButton.Text = "Save to IMAP";
            this.saveButton.Click += new EventHandler(this.OnImapMigrateClick);
            this.loginButton.Text = "Office 365 Login";
            this.loginButton.Click += new EventHandler(this.OnExchangeMigrateClick);
            this.exportButton.Text = "Export";
            this.exportButton.Click += new EventHandler(this.OnExportClick);
            this.activateButton.Text = "Activate";
            this.activateButton.Click += new EventHandler(this.OnActivateClick);
            this.buyButton.Text = "Buy Now";
            this.buyButton.Click += new EventHandler(this.OnBuyClick);
            this.helpButton.Text = "Help";
            this.helpButton.Click += new EventHandler(this.OnHelpClick);
            this.mainToolStrip.Items.AddRange(new ToolStripItem[] { this.openButton, this.separator1, this.saveButton, this.separator2, this.loginButton, this.separator3, this.exportButton, this.separator4, this.activateButton, this.separator5, this.buyButton, this.separator6, this.helpButton });
            this.mainToolStrip.Dock = DockStyle.Top;
            // 
            // statusStrip
            // 
            this.statusLabel.Spring = true;
            this.statusLabel.Text = "Ready";
            this.statusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.statusStrip.Items.AddRange(new ToolStripItem[] { this.statusLabel, this.progressBar });
            // 
            // folderTree
            // 
            this.treeImages.ColorDepth = ColorDepth.Depth32Bit;
            this.treeImages.ImageSize = new System.Drawing.Size(16, 16);
            this.folderTree.CheckBoxes = true;
            this.folderTree.Dock = DockStyle.Fill;
            this.folderTree.HideSelection = false;
            this.folderTree.ImageList = this.treeImages;
            this.folderTree.PathSeparator = System.IO.Path.DirectorySeparatorChar.ToString();
            this.folderTree.AfterSelect += new TreeViewEventHandler(this.OnFolderTreeAfterSelect);
            this.folderTree.AfterCheck += new TreeViewEventHandler(this.OnFolderTreeAfterCheck);
            // 
            // messageList
            // 
            this.statusColumn.AspectName = "szATTSTAT";
            this.statusColumn.Text = "";
            this.typeColumn.AspectName = "szTYPE";
            this.typeColumn.Text = "Type";
            this.subjectColumn.AspectName = "szSubject";
            this.subjectColumn.Text = "Subject";
            this.dateColumn.AspectName = "szDate";
            this.dateColumn.Text = "Date";
            this.sizeColumn.AspectName = "szSize";
            this.sizeColumn.Text = "Size";
            this.fromColumn.AspectName = "szFrom";
            this.fromColumn.Text = "From";
            this.messageList.AllColumns.AddRange(new BrightIdeasSoftware.OLVColumn[] { this.statusColumn, this.typeColumn, this.subjectColumn, this.dateColumn, this.sizeColumn, this.fromColumn });
            this.messageList.Columns.AddRange(new ColumnHeader[] { this.statusColumn, this.typeColumn, this.subjectColumn, this.dateColumn, this.sizeColumn, this.fromColumn });
            this.messageList.Dock = DockStyle.Fill;
            this.messageList.FullRowSelect = true;
            this.messageList.HideSelection = false;
            this.messageList.MultiSelect = false;
            this.messageList.SmallImageList = this.smallImages;
            this.messageList.UseCompatibleStateImageBehavior = false;
            this.messageList.View = View.Details;
            this.messageList.VirtualMode = true;
            this.messageList.SelectedIndexChanged += new EventHandler(this.OnMessageSelected);
            // 
            // headerPanel
            // 
            this.headerPanel.Dock = DockStyle.Top;
            this.headerPanel.Size = new System.Drawing.Size(836, 150);
            AddHeaderRow(this.fromLabel, "From:", this.fromTextBox, 6);
            AddHeaderRow(this.toLabel, "To:", this.toTextBox, 30);
            AddHeaderRow(this.ccLabel, "Cc:", this.ccTextBox, 54);
            AddHeaderRow(this.subjectLabel, "Subject:", this.subjectTextBox, 78);
            AddHeaderRow(this.dateLabel, "Date:", this.dateTextBox, 102);
            this.sizeLabel.Text = "Size:";
            this.sizeLabel.Visible = false;
            this.sizeTextBox.Visible = false;
            this.iconView.Location = new System.Drawing.Point(70, 126);
            this.iconView.Size = new System.Drawing.Size(this.headerPanel.Width - 76, 22);
            this.iconView.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.iconView.View = View.List;
            this.logoBox.Location = new System.Drawing.Point(6, 126);
            this.logoBox.Size = new System.Drawing.Size(20, 20);
            this.headerPanel.Controls.AddRange(new Control[] { this.sizeLabel, this.sizeTextBox, this.iconView, this.logoBox });
            // 
            // previewPanel
            // 
            this.previewPanel.Dock = DockStyle.Fill;
            this.htmlBrowser.Dock = DockStyle.Fill;
            this.previewPanel.Controls.Add(this.htmlBrowser);
            // 
            // splitters
            // 
            this.detailSplitter.Dock = DockStyle.Fill;
            this.detailSplitter.Size = new System.Drawing.Size(836, 630);
            this.detailSplitter.Orientation = Orientation.Horizontal;
            this.detailSplitter.SplitterDistance = 220;
            this.detailSplitter.Panel1.Controls.Add(this.messageList);
            this.detailSplitter.Panel2.Controls.Add(this.previewPanel);
            this.detailSplitter.Panel2.Controls.Add(this.headerPanel);
            this.mainSplitter.Dock = DockStyle.Fill;
            this.mainSplitter.Size = new System.Drawing.Size(1100, 630);
            this.mainSplitter.SplitterDistance = 260;
            this.mainSplitter.Panel1.Controls.Add(this.folderTree);
            this.mainSplitter.Panel2.Controls.Add(this.detailSplitter);
            // 
            // valbeRix
            // 
            this.ClientSize = new System.Drawing.Size(1100, 700);
            this.Controls.Add(this.mainSplitter);
            this.Controls.Add(this.statusStrip);
            this.Controls.Add(this.mainToolStrip);
            this.Controls.Add(this.mainMenu);
            this.MainMenuStrip = this.mainMenu;
            this.Name = "valbeRix";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "valbeRix";
            this.Load += new EventHandler(this.HandleFormLoad);
            ((System.ComponentModel.ISupportInitialize)(this.mainSplitter)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.detailSplitter)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.messageList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.logoBox)).EndInit();
            this.mainSplitter.ResumeLayout(false);
            this.detailSplitter.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void AddHeaderRow(Label label, string caption, TextBox box, int top) {
            label.Text = caption;
            label.Location = new System.Drawing.Point(6, top + 3);
            label.Size = new System.Drawing.Size(60, 18);
            box.Location = new System.Drawing.Point(70, top);
            box.Size = new System.Drawing.Size(this.headerPanel.Width - 76, 20);
            box.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            box.ReadOnly = true;
            this.headerPanel.Controls.Add(label);
            this.headerPanel.Controls.Add(box);
        }
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
