/*
 * Copies mail from local source files into Office 365 mailboxes through a Windows Forms dialog. On
 * load, each source file without a mailbox gets one by matching the text before '@' in its file
 * name against the known mailboxes. The caller's folder tree is also flattened so that checked
 * folders can be looked up by path. The action button runs worker_DoWork on a BackgroundWorker,
 * which walks every checked folder of every source file, builds the matching folder path in the
 * target mailbox and uploads each EML file and MBOX message. Uploads go through the EWS managed
 * API when destination_exchange_client_ews is set, otherwise through the Aspose EWS client. The
 * worker shares fields such as tempRow, targetMailbox and the destination folder with the helpers,
 * marshals its UI updates with Invoke, and polls isCancel between items.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Aspose.Email;
using Aspose.Email.Clients.Exchange;
using Aspose.Email.Mapi;
using Aspose.Email.Storage.Mbox;
using Ews = Microsoft.Exchange.WebServices.Data;
using BrightIdeasSoftware;
namespace valbeRix
{
    /// <summary>
    /// One form holds both the designer layout and the migration logic. The public properties below
    /// are the inputs that the opener fills in before showing it.
    /// </summary>
    public class MigrateToOffice365 : Form
    {
        private System.ComponentModel.IContainer components = null;
        private Label lblTitle;
        private Label lbl_saved_message;
        private FastObjectListView lstMapping;
        private OLVColumn olvColumnFile;
        private OLVColumn olvColumnMailbox;
        private OLVColumn olvColumnStatus;
        private FastObjectListView lstsaveUpdate;
        private OLVColumn olvColumnFolder;
        private OLVColumn olvColumnLoaded;
        private OLVColumn olvColumnSaved;
        private Button btnCancel;
        private Button btnAction;
        private Label lblprocessing;
        private ProgressBar progressBar1;
        private Panel panel1;
        private Panel pnlBottom;
        private Panel pnlTop;
        private Panel pnlMapping;
        private Button btnOutlookMapping;
        private Label lblMappingHint;

        private sourceFileList currentSourceFile;
        /// <summary>
        /// Set to true only by btnCancel_Click while a run is active, and reset to false when
        /// worker_DoWork starts. The worker checks it between items and folders, so the item being
        /// saved when Cancel is clicked still finishes.
        /// </summary>
        private bool isCancel;
        /// <summary>
        /// Non-null only while the mapping dialog is open. OpenMappingDialog refuses to open a
        /// second one until frm_ews_mapping_FormClosed clears this field.
        /// </summary>
        private EWS_Mapping frm_ews_mapping;
        /// <summary>
        /// Folder that the EWS path writes into. worker_DoWork replaces it for every folder that
        /// has EML files and again for every MBOX file, so it always refers to the most recently
        /// created target.
        /// </summary>
        private Ews.Folder destination_ews_folder;
        /// <summary>
        /// Mailbox of the source file being migrated, copied from sourceFileList.Mailbox per file.
        /// CreateImapFolderEWSProcess starts its folder walk in this mailbox, and when it is empty
        /// the walk starts in the service's own mailbox.
        /// </summary>
        private string targetMailbox;
        /// <summary>
        /// Every node of treeView in depth-first order, filled once in the Load handler and
        /// searched by IsFolderChecked.
        /// </summary>
        private List<TreeNode> TreeViewNodes;
        /// <summary>
        /// Set by CreateImapFolderEWSProcess to the last sibling of class IPF.Journal or
        /// IPF.Appointment seen while walking a path that contains "journal" or "calendar";
        /// calendarFolder below works the same way.
        /// </summary>
        private Ews.Folder journalFolder;
        private Ews.Folder calendarFolder;
        /// <summary>
        /// Name of the current source file. It is the top-level folder of the target path and the
        /// mailbox_name of each progress row.
        /// </summary>
        private string _source_outlook_filename;
        private string _filePath;
        private List<savingLogProgress> savingLogProgressData;
        /// <summary>
        /// Progress row being filled right now. AddProgressRow replaces it, the worker increments
        /// its saved_message_count after each save, and updateStatus redraws it.
        /// </summary>
        private savingLogProgress tempRow;
        /// <summary>
        /// Aspose counterpart of destination_ews_folder, set by CreateExchangeFolder when no EWS
        /// service is present.
        /// </summary>
        private ExchangeFolderInfo destination_folderinfo;
        /// <summary>
        /// When this is "trial", the worker stops after 30 items per folder and per MBOX file.
        /// </summary>
        private string _softwareAs;
        private Product _licenseProduct;
        private List<clsFolderList> folderlist;
        private string _userName;
        /// <summary>
        /// A value of "1" makes CreateExchangeFolder skip impersonation and use the client's own
        /// rights on the target mailbox.
        /// </summary>
        private string _userType;
        /// <summary>
        /// Directory for the temporary MIME files written by SaveItemExEWS, joined to the file name
        /// with a backslash.
        /// </summary>
        private string _tempPath;
        private TreeView treeview;
        private List<sourceFileList> _sourceFileListData;
        private List<string> _MailBoxList;
        private bool _connecting_thread;
        /// <summary>
        /// When this EWS service is set, it takes precedence over the Aspose client in every upload
        /// branch of worker_DoWork.
        /// </summary>
        private Ews.ExchangeService _destination_exchange_client_ews;
        private Aspose.Email.Clients.Exchange.WebService.IEWSClient _destination_exchange_client;

        /// <summary>
        /// GDI call returning a region handle for a rectangle with rounded corners. The last two
        /// arguments are the width and height of the corner ellipse.
        /// </summary>
        [DllImport("Gdi32.dll")]
        private static extern IntPtr CreateRoundRectRgn
       (int x, int y, int w, int h, int width, int height);

        /// <summary>
        /// Releases the designer container when disposing explicitly. The base Form then disposes
        /// the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-generated layout. Both lists are virtual FastObjectListViews whose columns
        /// bind, through AspectName, to FilePath, Mailbox and Status on sourceFileList and to
        /// folder_path, loaded_message_count and saved_message_count on savingLogProgress, so
        /// renaming those properties blanks the columns. The starting captions "OK" and "Save To
        /// Office 365" act as state in the click handlers, so editing them here changes behaviour.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MigrateToOffice365));
            this.lblTitle = new System.Windows.Forms.Label();
            this.lstMapping = new BrightIdeasSoftware.FastObjectListView();
            this.olvColumnFile = new BrightIdeasSoftware.OLVColumn();
            this.olvColumnMailbox = new BrightIdeasSoftware.OLVColumn();
            this.olvColumnStatus = new BrightIdeasSoftware.OLVColumn();
            this.lstsaveUpdate = new BrightIdeasSoftware.FastObjectListView();
            this.olvColumnFolder = new BrightIdeasSoftware.OLVColumn();
            this.olvColumnLoaded = new BrightIdeasSoftware.OLVColumn();
            this.olvColumnSaved = new BrightIdeasSoftware.OLVColumn();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnAction = new System.Windows.Forms.Button();
            this.lblprocessing = new System.Windows.Forms.Label();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.panel1 = new System.Windows.Forms.Panel();
            this.pnlMapping = new System.Windows.Forms.Panel();
            this.btnOutlookMapping = new System.Windows.Forms.Button();
            this.lblMappingHint = new System.Windows.Forms.Label();
            this.lbl_saved_message = new System.Windows.Forms.Label();
            this.pnlBottom = new System.Windows.Forms.Panel();
            this.pnlTop = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.lstMapping)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lstsaveUpdate)).BeginInit();
            this.panel1.SuspendLayout();
            this.pnlMapping.SuspendLayout();
            this.pnlBottom.SuspendLayout();
            this.pnlTop.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblTitle.Location = new System.Drawing.Point(21, 14);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(364, 19);
            this.lblTitle.TabIndex = 76;
            this.lblTitle.Text = "Map each source file to an Office 365 mailbox";
            // 
            // lstMapping
            // 
            this.lstMapping.AllColumns.Add(this.olvColumnFile);
            this.lstMapping.AllColumns.Add(this.olvColumnMailbox);
            this.lstMapping.AllColumns.Add(this.olvColumnStatus);
            this.lstMapping.AllowColumnReorder = true;
            this.lstMapping.AllowDrop = true;
            this.lstMapping.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.lstMapping.CellEditUseWholeCell = false;
            this.lstMapping.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.olvColumnFile,
            this.olvColumnMailbox,
            this.olvColumnStatus});
            this.lstMapping.Cursor = System.Windows.Forms.Cursors.Default;
            this.lstMapping.Dock = System.Windows.Forms.DockStyle.Top;
            this.lstMapping.FullRowSelect = true;
            this.lstMapping.GridLines = true;
            this.lstMapping.HeaderUsesThemes = true;
            this.lstMapping.HeaderWordWrap = true;
            this.lstMapping.HideSelection = false;
            this.lstMapping.HighlightBackgroundColor = System.Drawing.Color.Empty;
            this.lstMapping.HighlightForegroundColor = System.Drawing.Color.Empty;
            this.lstMapping.IncludeColumnHeadersInCopy = true;
            this.lstMapping.Location = new System.Drawing.Point(0, 43);
            this.lstMapping.Name = "lstMapping";
            this.lstMapping.RowHeight = 20;
            this.lstMapping.SelectColumnsOnRightClickBehaviour = BrightIdeasSoftware.ObjectListView.ColumnSelectBehaviour.Submenu;
            this.lstMapping.ShowGroups = false;
            this.lstMapping.ShowImagesOnSubItems = true;
            this.lstMapping.Size = new System.Drawing.Size(556, 135);
            this.lstMapping.TabIndex = 4;
            this.lstMapping.UseCompatibleStateImageBehavior = false;
            this.lstMapping.UseSubItemCheckBoxes = true;
            this.lstMapping.View = System.Windows.Forms.View.Details;
            this.lstMapping.VirtualMode = true;
            this.lstMapping.Click += new System.EventHandler(this.lstMapping_Click);
            this.lstMapping.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.lstMapping_KeyPress);
            // 
            // olvColumnFile
            // 
            this.olvColumnFile.AspectName = "FilePath";
            this.olvColumnFile.Text = "Source File";
            this.olvColumnFile.Width = 215;
            // 
            // olvColumnMailbox
            // 
            this.olvColumnMailbox.AspectName = "Mailbox";
            this.olvColumnMailbox.Text = "Target Mailbox";
            this.olvColumnMailbox.Width = 189;
            // 
            // olvColumnStatus
            // 
            this.olvColumnStatus.AspectName = "Status";
            this.olvColumnStatus.Text = "Status";
            this.olvColumnStatus.Width = 64;
            // 
            // lstsaveUpdate
            // 
            this.lstsaveUpdate.AllColumns.Add(this.olvColumnFolder);
            this.lstsaveUpdate.AllColumns.Add(this.olvColumnLoaded);
            this.lstsaveUpdate.AllColumns.Add(this.olvColumnSaved);
            this.lstsaveUpdate.AllowColumnReorder = true;
            this.lstsaveUpdate.AllowDrop = true;
            this.lstsaveUpdate.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.lstsaveUpdate.CellEditUseWholeCell = false;
            this.lstsaveUpdate.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.olvColumnFolder,
            this.olvColumnLoaded,
            this.olvColumnSaved});
            this.lstsaveUpdate.Cursor = System.Windows.Forms.Cursors.Default;
            this.lstsaveUpdate.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lstsaveUpdate.FullRowSelect = true;
            this.lstsaveUpdate.GridLines = true;
            this.lstsaveUpdate.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lstsaveUpdate.HeaderUsesThemes = true;
            this.lstsaveUpdate.HeaderWordWrap = true;
            this.lstsaveUpdate.HideSelection = false;
            this.lstsaveUpdate.HighlightBackgroundColor = System.Drawing.Color.Empty;
            this.lstsaveUpdate.HighlightForegroundColor = System.Drawing.Color.Empty;
            this.lstsaveUpdate.IncludeColumnHeadersInCopy = true;
            this.lstsaveUpdate.Location = new System.Drawing.Point(0, 244);
            this.lstsaveUpdate.Name = "lstsaveUpdate";
            this.lstsaveUpdate.SelectColumnsOnRightClickBehaviour = BrightIdeasSoftware.ObjectListView.ColumnSelectBehaviour.Submenu;
            this.lstsaveUpdate.ShowGroups = false;
            this.lstsaveUpdate.ShowImagesOnSubItems = true;
            this.lstsaveUpdate.Size = new System.Drawing.Size(556, 178);
            this.lstsaveUpdate.TabIndex = 7;
            this.lstsaveUpdate.UseCompatibleStateImageBehavior = false;
            this.lstsaveUpdate.UseExplorerTheme = true;
            this.lstsaveUpdate.UseFiltering = true;
            this.lstsaveUpdate.View = System.Windows.Forms.View.Details;
            this.lstsaveUpdate.VirtualMode = true;
            // 
            // olvColumnFolder
            // 
            this.olvColumnFolder.AspectName = "folder_path";
            this.olvColumnFolder.FillsFreeSpace = true;
            this.olvColumnFolder.Text = "Folder Path";
            this.olvColumnFolder.Width = 181;
            // 
            // olvColumnLoaded
            // 
            this.olvColumnLoaded.AspectName = "loaded_message_count";
            this.olvColumnLoaded.Text = "Loaded Items";
            this.olvColumnLoaded.Width = 120;
            // 
            // olvColumnSaved
            // 
            this.olvColumnSaved.AspectName = "saved_message_count";
            this.olvColumnSaved.Text = "Saved Items";
            this.olvColumnSaved.Width = 120;
            // 
            // btnCancel
            // 
            this.btnCancel.BackColor = System.Drawing.Color.Gray;
            this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnCancel.ForeColor = System.Drawing.Color.White;
            this.btnCancel.Location = new System.Drawing.Point(300, 3);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(96, 38);
            this.btnCancel.TabIndex = 74;
            this.btnCancel.Text = "OK";
            this.btnCancel.UseVisualStyleBackColor = false;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnAction
            // 
            this.btnAction.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(140)))), ((int)(((byte)(186)))));
            this.btnAction.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAction.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnAction.ForeColor = System.Drawing.Color.White;
            this.btnAction.Location = new System.Drawing.Point(167, 3);
            this.btnAction.Name = "btnAction";
            this.btnAction.Size = new System.Drawing.Size(127, 38);
            this.btnAction.TabIndex = 73;
            this.btnAction.Text = "Save To Office 365";
            this.btnAction.UseVisualStyleBackColor = false;
            this.btnAction.Click += new System.EventHandler(this.btnAction_Click);
            // 
            // lblprocessing
            // 
            this.lblprocessing.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(184)))), ((int)(((byte)(224)))), ((int)(((byte)(255)))));
            this.lblprocessing.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lblprocessing.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.lblprocessing.Location = new System.Drawing.Point(0, 500);
            this.lblprocessing.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblprocessing.Name = "lblprocessing";
            this.lblprocessing.Size = new System.Drawing.Size(571, 30);
            this.lblprocessing.TabIndex = 72;
            this.lblprocessing.Text = "Ready";
            this.lblprocessing.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // progressBar1
            // 
            this.progressBar1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.progressBar1.Location = new System.Drawing.Point(0, 495);
            this.progressBar1.Margin = new System.Windows.Forms.Padding(2);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(571, 5);
            this.progressBar1.TabIndex = 71;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(184)))), ((int)(((byte)(224)))), ((int)(((byte)(255)))));
            this.panel1.Controls.Add(this.pnlMapping);
            this.panel1.Controls.Add(this.lbl_saved_message);
            this.panel1.Controls.Add(this.lstMapping);
            this.panel1.Controls.Add(this.lstsaveUpdate);
            this.panel1.Controls.Add(this.pnlBottom);
            this.panel1.Controls.Add(this.pnlTop);
            this.panel1.Location = new System.Drawing.Point(7, 12);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(556, 467);
            this.panel1.TabIndex = 77;
            // 
            // pnlMapping
            // 
            this.pnlMapping.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(131)))), ((int)(((byte)(200)))), ((int)(((byte)(252)))));
            this.pnlMapping.Controls.Add(this.btnOutlookMapping);
            this.pnlMapping.Controls.Add(this.lblMappingHint);
            this.pnlMapping.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlMapping.Location = new System.Drawing.Point(0, 178);
            this.pnlMapping.Name = "pnlMapping";
            this.pnlMapping.Size = new System.Drawing.Size(556, 35);
            this.pnlMapping.TabIndex = 9;
            // 
            // btnOutlookMapping
            // 
            this.btnOutlookMapping.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this.btnOutlookMapping.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnOutlookMapping.Location = new System.Drawing.Point(473, 6);
            this.btnOutlookMapping.Name = "btnOutlookMapping";
            this.btnOutlookMapping.Size = new System.Drawing.Size(75, 23);
            this.btnOutlookMapping.TabIndex = 1;
            this.btnOutlookMapping.Text = "Change";
            this.btnOutlookMapping.UseVisualStyleBackColor = true;
            this.btnOutlookMapping.Click += new System.EventHandler(this.btnOutlookMapping_Click);
            // 
            // lblMappingHint
            // 
            this.lblMappingHint.AutoSize = true;
            this.lblMappingHint.Location = new System.Drawing.Point(249, 10);
            this.lblMappingHint.Name = "lblMappingHint";
            this.lblMappingHint.Size = new System.Drawing.Size(218, 13);
            this.lblMappingHint.TabIndex = 0;
            this.lblMappingHint.Text = "Select a file to change its target mailbox";
            // 
            // lbl_saved_message
            // 
            this.lbl_saved_message.AutoSize = true;
            this.lbl_saved_message.Location = new System.Drawing.Point(5, 219);
            this.lbl_saved_message.Name = "lbl_saved_message";
            this.lbl_saved_message.Size = new System.Drawing.Size(115, 13);
            this.lbl_saved_message.TabIndex = 8;
            this.lbl_saved_message.Text = "Migration progress";
            // 
            // pnlBottom
            // 
            this.pnlBottom.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(131)))), ((int)(((byte)(200)))), ((int)(((byte)(252)))));
            this.pnlBottom.Controls.Add(this.btnCancel);
            this.pnlBottom.Controls.Add(this.btnAction);
            this.pnlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlBottom.Location = new System.Drawing.Point(0, 422);
            this.pnlBottom.Name = "pnlBottom";
            this.pnlBottom.Size = new System.Drawing.Size(556, 45);
            this.pnlBottom.TabIndex = 1;
            this.pnlBottom.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlBottom_Paint);
            // 
            // pnlTop
            // 
            this.pnlTop.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(131)))), ((int)(((byte)(200)))), ((int)(((byte)(252)))));
            this.pnlTop.Controls.Add(this.lblTitle);
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTop.Location = new System.Drawing.Point(0, 0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(556, 43);
            this.pnlTop.TabIndex = 0;
            // 
            // MigrateToOffice365
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(571, 530);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.lblprocessing);
            this.Controls.Add(this.panel1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "MigrateToOffice365";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Migrate To Office 365";
            this.Load += new System.EventHandler(this.MigrateToOffice365_Load);
            ((System.ComponentModel.ISupportInitialize)(this.lstMapping)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lstsaveUpdate)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.pnlMapping.ResumeLayout(false);
            this.pnlMapping.PerformLayout();
            this.pnlBottom.ResumeLayout(false);
            this.pnlTop.ResumeLayout(false);
            this.pnlTop.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Compared against "trial" in both upload loops to cap the number of items copied.
        /// </summary>
        public string SoftwareAs
        {
            get { return _softwareAs; }
            set { _softwareAs = value; }
        }

        public Product LicenseProduct
        {
            get { return _licenseProduct; }
            set { _licenseProduct = value; }
        }

        /// <summary>
        /// Reassigned by worker_DoWork to each source file's folder list in turn, so its value
        /// after a run belongs to the last file processed.
        /// </summary>
        public List<clsFolderList> FolderList
        {
            get { return folderlist; }
            set { folderlist = value; }
        }

        /// <summary>
        /// Mailbox given to any source file whose name matches none in MailBoxList during Load.
        /// </summary>
        public string defaultusername
        {
            get { return _userName; }
            set { _userName = value; }
        }

        /// <summary>
        /// Read by CreateExchangeFolder, where "1" skips impersonation.
        /// </summary>
        public string usertype
        {
            get { return _userType; }
            set { _userType = value; }
        }

        public string tempPath
        {
            get { return _tempPath; }
            set { _tempPath = value; }
        }

        /// <summary>
        /// Checked nodes in this tree decide which folders migrate; the match is made on
        /// TreeNode.FullPath.
        /// </summary>
        public TreeView treeView
        {
            get { return treeview; }
            set { treeview = value; }
        }

        /// <summary>
        /// Each entry supplies FilePath, FileName, Mailbox, FolderList and Status. Load fills empty
        /// Mailbox values, and the worker writes Status.
        /// </summary>
        public List<sourceFileList> sourceFileListData
        {
            get { return _sourceFileListData; }
            set { _sourceFileListData = value; }
        }

        /// <summary>
        /// Candidate target mailboxes. When the list is empty, neither the mapping dialog nor
        /// ChangeMappingField changes anything.
        /// </summary>
        public List<string> MailBoxList
        {
            get { return _MailBoxList; }
            set { _MailBoxList = value; }
        }

        public bool connecting_thread
        {
            get { return _connecting_thread; }
            set { _connecting_thread = value; }
        }

        /// <summary>
        /// Passed on to the mapping dialog and used for all EWS uploads and folder creation.
        /// </summary>
        public Ews.ExchangeService destination_exchange_client_ews
        {
            get { return _destination_exchange_client_ews; }
            set { _destination_exchange_client_ews = value; }
        }

        public Aspose.Email.Clients.Exchange.WebService.IEWSClient destination_exchange_client
        {
            get { return _destination_exchange_client; }
            set { _destination_exchange_client = value; }
        }
        /// <summary>
        /// The string fields are set before InitializeComponent. The rounded region is applied
        /// after it, because panel1 only exists once the designer code has run, and it uses the
        /// panel's size at that moment with 4-pixel corners.
        /// </summary>
        public MigrateToOffice365()
        {
           
            targetMailbox = "";
            TreeViewNodes = new List<TreeNode>();

            _source_outlook_filename = "";
            _filePath = "";
            
            InitializeComponent();
            panel1.Region =Region.FromHrgn
           (CreateRoundRectRgn(0, 0,
           panel1.Width, panel1.Height, 4, 4));

        }
        #region [ Events and Methods]
        private void MigrateToOffice365_Load(object sender, EventArgs e)
        {
            try
            {
                foreach (sourceFileList sourceFile in sourceFileListData)
                {
                    // Files that already carry a mailbox keep it, so mappings made before the form
                    // opens survive.
                    if (string.IsNullOrEmpty(sourceFile.Mailbox))
                    {
                        try
                        {
                            sourceFile.Status = "Selecting a mailbox";
                            bool isFound = false; 
                            string outlookFileName = sourceFile.FileName;
                            // Without an '@', the whole file name is compared.
                            string[] fileNameParts = outlookFileName.Split('@');
                            if (fileNameParts.Count() > 1)
                            {
                                outlookFileName = fileNameParts[0];
                            }
                            foreach (string item in MailBoxList)
                            {
                                try
                                {
                                    string mailboxName = "";
                                    // A mailbox entry without '@' leaves mailboxName empty, so it
                                    // can match only a file name that starts with '@'.
                                    string[] mailboxParts = item.Split('@');
                                    if (mailboxParts.Count() > 1)
                                    {
                                        mailboxName = mailboxParts[0];
                                    }
                                    
                                    if (outlookFileName.ToLower() == mailboxName.ToLower())
                                    {
                                        isFound = true;
                                        sourceFile.Mailbox = item;
                                        break;
                                    }
                                }
                                catch
                                { }
                            }
                            if (!isFound)
                            {
                                sourceFile.Mailbox = defaultusername;
                            }
                        }
                        catch
                        { }
                    }
                }
            }
            catch
            { }
            // Added after the matching so that the list shows the chosen mailboxes. An exception
            // in the matching loop is swallowed, and the list is still filled.
            lstMapping.AddObjects(sourceFileListData);

            // Every tree node is flattened once at load so IsFolderChecked can look up a node's
            // checked state by full path.
            foreach (TreeNode item in treeView.Nodes)
            {
                // Each root is added before its descendants, giving a pre-order list.
                TreeViewNodes.Add(item);
                BuildTreeNodeList(TreeViewNodes, item);
            }

        }
        /// <summary>
        /// Appends every descendant of Node to Nodes depth-first, each parent ahead of its
        /// children. It only appends, so calling it twice for the same node adds duplicates.
        /// </summary>
        public void BuildTreeNodeList(List<TreeNode> Nodes, TreeNode Node)
        {
            foreach (TreeNode child in Node.Nodes)
            {
                Nodes.Add(child);
                BuildTreeNodeList(Nodes, child);
            }
        }
        /// <summary>
        /// Behaves according to the caption. While worker_DoWork runs, the caption is "Cancel" and
        /// a click only raises isCancel. Otherwise the caption is "OK" and the form closes.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            if (btnCancel.Text == "Cancel")
            {
                isCancel = true;
            }
            else
            {
                this.Close();

            }

        }
        /// <summary>
        /// Linear search by exact FilePath that returns the first match. When nothing matches, it
        /// returns a new, empty sourceFileList rather than null.
        /// </summary>
        public sourceFileList getSourceFileNode(string filepath)
        {
            sourceFileList sourceNode = new sourceFileList();
            foreach (sourceFileList sourceFile in sourceFileListData)
            {
                try
                {
                    if (sourceFile.FilePath == filepath)
                    {
                        sourceNode = sourceFile;
                        break;
                    }


                }
                catch { }
            }
            return sourceNode;
        }
        /// <summary>
        /// Sets the mailbox on every entry whose FilePath equals source, duplicates included, and
        /// redraws each changed row. Nothing changes when MailBoxList is empty.
        /// </summary>
        public void ChangeMappingField(string source, string destination)
        { 
            if (MailBoxList.Count > 0)
            {
                foreach (sourceFileList sourceFile in sourceFileListData)
                {
                    if (sourceFile.FilePath == source)
                    {
                        sourceFile.Mailbox = destination;
                        lstMapping.RefreshObject(sourceFile);
                    }
                }

            }
        }
        /// <summary>
        /// When no row is selected, the first row is selected so that the dialog always has a file
        /// to work on. The first column holds the file path and the second holds the mailbox, which
        /// is why Text and SubItems[1] are read.
        /// </summary>
        public void OpenMappingDialog()
        {
            if (lstMapping.Items.Count > 0)
            {
                if (lstMapping.SelectedItem == null)
                {
                    this.lstMapping.Items[0].Selected = true;
                    this.lstMapping.Select();
                }
                if (lstMapping.SelectedItem != null)
                {
                    string CurrentPSTFile = this.lstMapping.SelectedItem.Text;
                    string OutlookMappingText = this.lstMapping.SelectedItem.SubItems[1].Text;
                    // The null check on frm_ews_mapping stops a second dialog from opening while
                    // one is still up. An empty file path or an empty MailBoxList opens nothing.
                    if (CurrentPSTFile != "" && MailBoxList.Count > 0 && this.frm_ews_mapping == null)
                    {
                        sourceFileList sourceNode = getSourceFileNode(CurrentPSTFile);

                        frm_ews_mapping = new EWS_Mapping();
                        frm_ews_mapping.Owner = this;
                        frm_ews_mapping.CurrentPSTFile = CurrentPSTFile;
                        frm_ews_mapping.OutlookMappingText = OutlookMappingText;
                        frm_ews_mapping.MailBoxList = MailBoxList;
                        frm_ews_mapping.destination_exchange_client_ews = destination_exchange_client_ews;
                        frm_ews_mapping.destination_exchange_client = destination_exchange_client;

                        frm_ews_mapping.StartPosition = FormStartPosition.CenterParent;
                        // Hooked before ShowDialog, because ShowDialog blocks until the dialog
                        // closes and the handler then writes the new mapping back.
                        frm_ews_mapping.FormClosed += new FormClosedEventHandler(frm_ews_mapping_FormClosed);
                        frm_ews_mapping.ShowDialog();
                    }
                }
            }
        }
        /// <summary>
        /// Only Enter opens the dialog; other keys pass through.
        /// </summary>
        private void lstMapping_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == Convert.ToChar(Keys.Enter))
            {
                this.OpenMappingDialog();
            }
        }
        private void lstMapping_Click(object sender, EventArgs e)
        {
            this.OpenMappingDialog();
        }
        /// <summary>
        /// Both bounds are exclusive. With p_from at 1 May and p_to at 3 May, 2 May gives true,
        /// while 1 May and 3 May give false.
        /// </summary>
        private bool InInterval(DateTime date, DateTime p_from, DateTime p_to)
        {
            return p_from < date && date < p_to;
        }
        /// <summary>
        /// The first node whose FullPath equals folderpath decides the result. When no node
        /// matches, the result is false, so that folder is skipped.
        /// </summary>
        private bool IsFolderChecked(string folderpath)
        {
            bool isChecked = false;
            foreach (TreeNode item in TreeViewNodes)
            {
                if (item.FullPath == folderpath)
                {
                    if (item.Checked)
                    {
                        isChecked = true;
                        break;
                    }
                    else
                    {
                        isChecked = false;
                        break;
                    }
                }
            }
            return isChecked;
        }
        /// <summary>
        /// Appends each non-empty piece of subfolderpath to folderpath. For example, "a" and
        /// "\\Inbox\\2020" give "a\\Inbox\\2020" on Windows, and a null or empty subfolderpath
        /// returns folderpath unchanged.
        /// </summary>
        private string CombineFolderPath(string folderpath, string subfolderpath)
        {
            if (!string.IsNullOrEmpty(subfolderpath))
            {
                // The folder tree's paths use the system's separator ('/' under Mono) as well.
                string[] subfolderList = subfolderpath.Split('\\', Path.DirectorySeparatorChar);
                foreach (string subfoldername in subfolderList)
                {
                    if (!string.IsNullOrEmpty(subfoldername))
                    {
                        // Splitting first and combining piece by piece means that a leading
                        // separator in subfolderpath cannot make Path.Combine treat it as rooted
                        // and drop folderpath.
                        folderpath = Path.Combine(folderpath, subfoldername);
                    }
                }
            }

            return folderpath;
        }
        /// <summary>
        /// Deletes the files, then the subdirectories when recursive is true, then the folder
        /// itself. Each failing file, subfolder or final delete is skipped silently. It returns
        /// false when the folder does not exist and true otherwise, even if some items remained.
        /// </summary>
        public static bool EraseDirectory(string folderPath, bool recursive)
        {
            try
            {
                if (!Directory.Exists(folderPath))
                    return false;
                try
                {
                    //Delete all files in the folder
                    foreach (var file in Directory.GetFiles(folderPath))
                    {
                        try
                        {
                            File.Delete(file);
                        }
                        catch
                        { }
                    }
                }
                catch
                { }
                if (recursive)
                {
                    try
                    {
                        //Recursion directories
                        foreach (var subDir in Directory.GetDirectories(folderPath))
                        {
                            try
                            {
                                EraseDirectory(subDir, recursive);
                            }
                            catch
                            { }
                        }
                    }
                    catch
                    { }
                }
                //Delete input folder
                try
                {
                    // Deletes non-recursively, so it succeeds only once the earlier steps have
                    // emptied the folder.
                    Directory.Delete(folderPath);

                }
                catch
                { }
            }
            catch
            {
                return false;
            }
            return true;

        }
        public string GetLastPathSegment(string path)
        {
            // Both single and doubled backslashes split the path, and empty parts are dropped, so
            // a trailing slash still yields the last name. An empty path gives null.
            // The system's separator ('/' under Mono) splits it as well.
            string lastSegment = path
                .Split(new[] {@"\\", @"\", Path.DirectorySeparatorChar.ToString()},
                    StringSplitOptions.RemoveEmptyEntries)
                .LastOrDefault();
            // For example, "C:\\mail\\Old.mbox" gives "Old.mbox". A null path throws, because
            // Split is called on it directly.
            return lastSegment;
        }

        /// <summary>
        /// Aspose counterpart of CreateImapFolderEWSProcess. It starts at the root of the username
        /// mailbox (or the client's own mailbox when username is empty), finds each path segment by
        /// name ignoring case, and creates missing segments with the given folder type.
        /// Appointment, Contact, Journal and Task types return that mailbox's standard folder at
        /// once and ignore the path. The result is null when the root cannot be read.
        /// </summary>
        private ExchangeFolderInfo CreateExchangeFolder(Aspose.Email.Clients.Exchange.WebService.IEWSClient client, string folderpath, ExchangeFolderType foldertype, string username)
        {    //We need to build the tree
            try
            {
                // Splits on single and doubled backslashes only, unlike the EWS version, so '/'
                // stays inside a segment. None keeps empty pieces, and the walk below skips them.
                string[] folderList = folderpath.Split(new[] { @"\\", @"\" }, StringSplitOptions.None);
                ExchangeFolderInfo folderInfo = null;
                try
                {
                    if (!string.IsNullOrEmpty(username))
                    {
                        try
                        {
                            // Impersonation is attempted unless usertype is "1". If it fails, the
                            // error is written to the console and the root lookup still runs
                            // without it.
                            if (usertype != "1")
                            {
                                client.ImpersonateUser(Aspose.Email.Clients.Exchange.WebService.ItemChoice.SmtpAddress, username);
                            }
                        }
                        catch (Exception ex3)
                        {
                            Console.WriteLine(ex3.Message);
                        }
                        folderInfo = client.GetFolderInfo(client.GetMailboxInfo(username).RootUri);
                    }
                    else
                    {
                        folderInfo = client.GetFolderInfo(client.MailboxInfo.RootUri);
                    }
                }
                catch (Exception ex2)
                {
                    Console.WriteLine(ex2.Message);
                }
                // A failed root lookup leaves folderInfo null, so the method returns null and the
                // worker's Aspose uploads for that folder are skipped.
                if (folderInfo != null)
                {
                    ExchangeFolderInfoCollection folderInfoCollection = null;
                    bool isFolderFound = false;


                    try
                    {
                        // For these four types, success returns the mailbox's well-known folder.
                        // If that lookup throws, control falls through to the path walk below.
                        if (foldertype == ExchangeFolderType.Appointment)
                        {
                            try
                            {
                                if (!string.IsNullOrEmpty(username))
                                {
                                    folderInfo = client.GetFolderInfo(client.GetMailboxInfo(username).CalendarUri);
                                }
                                else
                                {
                                    folderInfo = client.GetFolderInfo(client.MailboxInfo.CalendarUri);
                                }
                                isFolderFound = true;
                                return folderInfo;
                            }
                            catch
                            { }
                        }
                        else if (foldertype == ExchangeFolderType.Contact)
                        {
                            try
                            {
                                if (!string.IsNullOrEmpty(username))
                                {
                                    folderInfo = client.GetFolderInfo(client.GetMailboxInfo(username).ContactsUri);
                                }
                                else
                                {
                                    folderInfo = client.GetFolderInfo(client.MailboxInfo.ContactsUri);
                                }
                                isFolderFound = true;
                                return folderInfo;
                            }
                            catch
                            { }
                        }
                        else if (foldertype == ExchangeFolderType.Journal)
                        {
                            try
                            {
                                if (!string.IsNullOrEmpty(username))
                                {
                                    folderInfo = client.GetFolderInfo(client.GetMailboxInfo(username).JournalUri);
                                }
                                else
                                {
                                    folderInfo = client.GetFolderInfo(client.MailboxInfo.JournalUri);
                                }
                                isFolderFound = true;
                                return folderInfo;
                            }
                            catch
                            { }
                        }
                        else if (foldertype == ExchangeFolderType.Task)
                        {
                            try
                            {
                                if (!string.IsNullOrEmpty(username))
                                {
                                    folderInfo = client.GetFolderInfo(client.GetMailboxInfo(username).TasksUri);
                                }
                                else
                                {
                                    folderInfo = client.GetFolderInfo(client.MailboxInfo.TasksUri);
                                }
                                isFolderFound = true;
                                return folderInfo;
                            }
                            catch
                            { }
                        }
                    }
                    catch { }

                    // Enumerate the folder tree
                    foreach (string itemFolderName in folderList)
                    {
                        if (!string.IsNullOrEmpty(itemFolderName))
                        {
                            if (client != null)
                            {
                                try
                                {
                                    // Each segment costs one ListSubFolders call on the server, so
                                    // a path of three segments lists three times.
                                    folderInfoCollection = client.ListSubFolders(folderInfo);
                                    isFolderFound = false;
                                    foreach (var childFolder in folderInfoCollection)
                                    {
                                        // The inner loop does not stop at a match, so if two
                                        // children match ignoring case, the one listed later is
                                        // kept.
                                        if (childFolder.DisplayName.ToLower() == itemFolderName.ToLower())
                                        {
                                            isFolderFound = true;
                                            folderInfo = childFolder;
                                        }

                                        if (foldertype == ExchangeFolderType.Appointment)
                                        {
                                            isFolderFound = true;
                                            folderInfo = childFolder;
                                            break;
                                        }
                                        else if (foldertype == ExchangeFolderType.Contact)
                                        {
                                            isFolderFound = true;
                                            folderInfo = childFolder;
                                            break;
                                        }
                                        else if (foldertype == ExchangeFolderType.Journal)
                                        {
                                            isFolderFound = true;
                                            folderInfo = childFolder;
                                            break;
                                        }
                                        else if (foldertype == ExchangeFolderType.Task)
                                        {
                                            isFolderFound = true;
                                            folderInfo = childFolder;
                                            break;
                                        }
                                    }
                                    // A missing segment is created under the current folder and
                                    // becomes the parent of the next segment.
                                    if (!isFolderFound)
                                    {
                                        ExchangeFolderInfo childFolder = client.CreateFolder(folderInfo.Uri, itemFolderName, foldertype);
                                        folderInfo = childFolder;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // A segment that fails to list or create leaves folderInfo at
                                    // its parent, so the remaining segments are looked up or
                                    // created one level higher.
                                    Console.WriteLine(ex.Message);
                                }
                            }

                        }
                    }
                }

                return folderInfo;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return null;

        }
        /// <summary>
        /// Creates the contact through the Aspose client when one is set. Errors are caught and
        /// dropped, so the caller gets no signal.
        /// </summary>
        private void SaveContactInExchange(ExchangeFolderInfo folderInfo, MapiContact msg)
        {
            try
            {
                if (destination_exchange_client != null)
                {
                    destination_exchange_client.CreateContact(msg);
                }
            }
            catch (Exception ex)
            { }

        }
        /// <summary>
        /// Converts the message to its typed item and casts it to MapiCalendar. A message of
        /// another kind throws on the cast, and that exception, like a null folderInfo or a server
        /// error, is caught and dropped.
        /// </summary>
        private void SaveAppointmentInExchange(ExchangeFolderInfo folderInfo, MapiMessage msg1)
        {
            try
            {
                if (destination_exchange_client != null)
                {
                    MapiCalendar apt = (MapiCalendar)msg1.ToMapiMessageItem();
                    destination_exchange_client.CreateAppointment(apt, folderInfo.Uri);
                }
            }
            catch (Exception ex)
            { }

        }
        /// <summary>
        /// Same pattern as SaveAppointmentInExchange, but with a MapiTask cast and CreateTask into
        /// folderInfo.Uri.
        /// </summary>
        private void SaveTaskInExchange(ExchangeFolderInfo folderInfo, MapiMessage msg1)
        {
            try
            {
                if (destination_exchange_client != null)
                {
                    MapiTask mapitask = (MapiTask)msg1.ToMapiMessageItem();
                    destination_exchange_client.CreateTask(folderInfo.Uri, mapitask);
                }
            }
            catch (Exception ex)
            { }
        }
        /// <summary>
        /// Same pattern again with MapiNote and CreateNote. Anything thrown is swallowed.
        /// </summary>
        private void SaveNotesInExchange(ExchangeFolderInfo folderInfo, MapiMessage msg1)
        {
            try
            {
                if (destination_exchange_client != null)
                {
                    MapiNote mapiNote = (MapiNote)msg1.ToMapiMessageItem();
                    destination_exchange_client.CreateNote(folderInfo.Uri, mapiNote);
                }
            }
            catch
            { }
        }
        /// <summary>
        /// Starts a new progress row for a folder or MBOX file, makes it the shared tempRow and
        /// sizes the progress bar. For example, 10 loaded items set Maximum to 11, so values 1 to
        /// 10 from updateStatus stay in range, and 0 items give Maximum 1.
        /// </summary>
        private void AddProgressRow(string folderpath, int loaded)
        {
            tempRow = new savingLogProgress();
            tempRow.mailbox_name = _source_outlook_filename;
            tempRow.folder_path = folderpath;
            tempRow.loaded_message_count = loaded;
            tempRow.saved_message_count = 0;
            if (this.progressBar1.InvokeRequired)
            {
                // Invoke runs synchronously on the UI thread, so the row is in the list before the
                // worker starts incrementing its saved count.
                this.progressBar1.Invoke((MethodInvoker)delegate
                {
                    progressBar1.Maximum = loaded + 1;
                    lblprocessing.Text = "Processing -  " + folderpath + "....";
                    if (tempRow != null)
                    {
                        lstsaveUpdate.AddObject(tempRow);
                        lstsaveUpdate.RefreshObject(tempRow);
                        // Scrolls to the newest row so that the folder being processed stays in
                        // view.
                        lstsaveUpdate.EnsureVisible(lstsaveUpdate.GetItemCount() - 1);
                    }


                });
               
            }
            else
            {
                progressBar1.Maximum = loaded + 1;
                lblprocessing.Text = "Processing -  " + folderpath + "....";
                if (tempRow != null)
                {
                    lstsaveUpdate.AddObject(tempRow);
                    lstsaveUpdate.RefreshObject(tempRow);
                    lstsaveUpdate.EnsureVisible(lstsaveUpdate.GetItemCount() - 1);
                }
            }
        }
        /// <summary>
        /// Reports one processed item. For count 3, total 10 and subject "Hi", the label reads
        /// "Processing -  3 of 10 - Hi...." and the row is redrawn with its new saved count. When
        /// subject is null, only the progress bar moves, and only on the worker-thread path.
        /// </summary>
        private void updateStatus(int count, int total, string subject)
        {
            if (lbl_saved_message.InvokeRequired)
            {
                this.lbl_saved_message.Invoke((MethodInvoker)delegate
                {
                    progressBar1.Value = count;
                    if (subject != null)
                    {
                        lblprocessing.Text = "Processing -  " + count + " of " + total + " - " + subject + "....";
                        if (tempRow != null)
                        {
                            lstsaveUpdate.RefreshObject(tempRow);
                        }
                    }
                });
                
            }
            else
            {
                if (subject != null)
                {
                    lblprocessing.Text = "Processing -  " + count + " of " + total + " - " + subject + "....";
                    if (tempRow != null)
                    {
                        lstsaveUpdate.RefreshObject(tempRow);
                    }
                }
            }
        }
        /// <summary>
        /// Runs on the BackgroundWorker thread and migrates the source files one after another. For
        /// each file it takes the checked folders, uploads the folder's EML files into the matching
        /// target path, and then turns each MBOX file in that folder into a subfolder and uploads
        /// its messages. It sets the file's Status at the end and restores the button captions
        /// last.
        /// </summary>
        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            List<string> emlfiles = null;
            int totalLoadedMessage;
            int currentProcessedcount;
            string targetFolderPath;
            // Switching the caption to "Cancel" turns btnCancel into a cancel request for the rest
            // of the run.
            if (btnAction.InvokeRequired)
            {
                this.btnAction.Invoke((MethodInvoker)delegate
                {
                    btnCancel.Text = "Cancel";
                }); 
            }
            else
            {
                btnCancel.Text = "Cancel";

            }
            isCancel = false;


            // With no source files, the run only resets the cancel caption at the end.
            if (sourceFileListData.Count > 0)
            {
                try
                {
                    foreach (sourceFileList sourcefile in sourceFileListData)
                    {
                        // After a cancel, the remaining files are not processed, but the status
                        // block below still marks each of them "Cancelled".
                        if (!isCancel)
                        {
                            savingLogProgressData = new List<savingLogProgress>();
                            _filePath = sourcefile.FilePath;
                           
                            FolderList  = sourcefile.FolderList;


                            _source_outlook_filename = sourcefile.FileName;
                            currentSourceFile = sourcefile;
                            // The file's items go to the mailbox it is mapped to.
                            targetMailbox = sourcefile.Mailbox;
                            // A file without a folder list uploads nothing and is still marked
                            // "Completed".
                            if (FolderList != null)
                            {
                                if (btnAction.InvokeRequired)
                                {
                                    this.btnAction.Invoke((MethodInvoker)delegate
                                    {
                                        btnAction.Enabled = false;
                                        sourcefile.Status = "Connecting.....";
                                    });
                                    
                                }
                                else
                                {
                                    btnAction.Enabled = false;
                                    sourcefile.Status = "Connecting.....";
                                }
                                try
                                {
                                    
                                    foreach (clsFolderList folderData in FolderList)
                                    {
                                        // Folders without a tree node cannot be checked, so they
                                        // are never migrated.
                                        if (folderData.TreeNode != null)
                                        {
                                            if (IsFolderChecked(folderData.TreeNode.FullPath))
                                            {
                                                if (!isCancel)
                                                {

                                                    string relativeFolderPath = folderData.FullPath;
                                                    // Removes the source file path from the folder's
                                                    // path. For example, if the folder path is the file
                                                    // path followed by \\Inbox, the result is \\Inbox,
                                                    // and a folder whose path equals the file path falls
                                                    // back to FileName.
                                                    relativeFolderPath = relativeFolderPath.Replace(sourcefile.FilePath, "");
                                                    if (string.IsNullOrEmpty(relativeFolderPath))
                                                    {
                                                        relativeFolderPath = sourcefile.FileName;
                                                    }
                                                   totalLoadedMessage = 0;


                                                    // Gives each source file its own top-level folder.
                                                    // For example, FileName "a" and "\\Inbox\\Sub" give
                                                    // "a\\Inbox\\Sub" on Windows.
                                                    targetFolderPath = CombineFolderPath(_source_outlook_filename, relativeFolderPath);

                                                    try
                                                    {
                                                        // A null MimeFileList throws on Count, and the catch
                                                        // leaves totalLoadedMessage at 0.
                                                        emlfiles = folderData.MimeFileList;
                                                        totalLoadedMessage = emlfiles.Count;
                                                    }
                                                    catch { }
                                                    // A row is added even for a folder with zero items,
                                                    // so every checked folder appears in the progress
                                                    // list.
                                                    AddProgressRow(relativeFolderPath, totalLoadedMessage);
                                                    if (folderData.MimeFileList != null && !string.IsNullOrEmpty(relativeFolderPath) && !string.IsNullOrEmpty(targetFolderPath) && !isCancel)
                                                    {
                                                        try
                                                        {
                                                            // The target folder is created only when the folder
                                                            // has EML files. MBOX subfolders below are created
                                                            // independently of this.
                                                            if (totalLoadedMessage > 0)
                                                            {
                                                                if (destination_exchange_client_ews != null)
                                                                {
                                                                    // An empty folder class lets
                                                                    // CreateImapFolderEWSProcess choose the class from
                                                                    // the segment names.
                                                                    destination_ews_folder = CreateImapFolderEWS(targetFolderPath, "");
                                                                }
                                                                else if (destination_exchange_client != null)
                                                                {
                                                                    destination_folderinfo = CreateExchangeFolder(destination_exchange_client, targetFolderPath, ExchangeFolderType.Note, sourcefile.Mailbox);
                                                                }

                                                                currentProcessedcount = 0;

                                                                foreach (string emlfile in emlfiles)
                                                                {
                                                                    currentProcessedcount += 1;
                                                                    // && binds tighter than ||, so this reads as (trial
                                                                    // and past 30) or cancelled. The counter rises
                                                                    // before the test, so in trial mode the 31st file
                                                                    // breaks the loop.
                                                                    if (SoftwareAs == "trial" && currentProcessedcount > 30 || isCancel)
                                                                    {
                                                                        break;
                                                                    }
                                                                    try
                                                                    {
                                                                        try
                                                                        {
                                                                            
                                                                            // Missing files are skipped but still counted, so
                                                                            // progress can reach the total with fewer items
                                                                            // saved.
                                                                            if (File.Exists(emlfile))
                                                                            {
                                                                                
                                                                                // The EWS path uploads the converted MapiMessage,
                                                                                // while the Aspose path appends the loaded
                                                                                // MailMessage unchanged.
                                                                                MailMessage tempMessage = MailMessage.Load(emlfile);
                                                                                if (tempMessage != null)
                                                                                {
                                                                                    MapiMessage tempmsg = MapiMessage.FromMailMessage(tempMessage);
                                                                                    if (tempmsg != null)
                                                                                    {
                                                                                        if (destination_exchange_client_ews != null)
                                                                                        {
                                                                                            if (destination_ews_folder != null)
                                                                                            {
                                                                                                SaveItemExEWS(destination_ews_folder.Id, tempmsg);
                                                                                            }
                                                                                        }
                                                                                        else if (destination_exchange_client != null && tempMessage != null && destination_folderinfo != null)
                                                                                        {
                                                                                            destination_exchange_client.AppendMessage(destination_folderinfo.Uri, tempMessage);
                                                                                        }
                                                                                        // A failed save throws past this line, so it is not
                                                                                        // counted as saved.
                                                                                        tempRow.saved_message_count += 1;

                                                                                        updateStatus(currentProcessedcount, totalLoadedMessage, tempmsg.Subject);

                                                                                    }
                                                                                }
                                                                                
                                                                            }
                                                                        }
                                                                        catch
                                                                        { }
                                                                    }
                                                                    catch
                                                                    { }

                                                                }
                                                            }
                                                        }
                                                        catch
                                                        { }
                                                    }
                                                    // MBOX files are handled whether or not the folder
                                                    // had EML files, and each one targets a subfolder of
                                                    // targetFolderPath.
                                                    if (folderData.MboxFileList != null)
                                                    {
                                                        if (folderData.MboxFileList.Count > 0)
                                                        {
                                                            int currentMboxCount = 0;
                                                            foreach (string mbxFile in folderData.MboxFileList)
                                                            {
                                                                if (File.Exists(mbxFile))
                                                                {

                                                                    try
                                                                    {
                                                                        string mboxName = GetLastPathSegment(mbxFile);
                                                                        if (!string.IsNullOrEmpty(mboxName))
                                                                        {
                                                                            // Only the text before the first dot is kept. For
                                                                            // example, "Old.mbox" gives "Old", and
                                                                            // "2019.archive.mbox" gives "2019".
                                                                            if (mboxName.Contains('.'))
                                                                            {
                                                                                mboxName = mboxName.Split('.')[0];
                                                                            }
                                                                        }
                                                                        string mboxFolderName = CombineFolderPath(targetFolderPath, mboxName);
                                                                        if (destination_exchange_client_ews != null)
                                                                        {
                                                                            destination_ews_folder = CreateImapFolderEWS(mboxFolderName, "");
                                                                        }
                                                                        else if (destination_exchange_client != null)
                                                                        {
                                                                            destination_folderinfo = CreateExchangeFolder(destination_exchange_client, mboxFolderName, ExchangeFolderType.Note, sourcefile.Mailbox);
                                                                        }

                                                                        // Each MBOX file gets its own progress row, added by
                                                                        // AddProgressRow below, with the total from the reader.
                                                                        // That row then takes over tempRow.
                                                                        MboxrdStorageReader reader = new MboxrdStorageReader(mbxFile, true);
                                                                        totalLoadedMessage = reader.GetTotalItemsCount();
                                                                        // The row is labelled with the folder's relative
                                                                        // path, not the MBOX name, so several MBOX files in
                                                                        // one folder show rows with the same path.
                                                                        AddProgressRow(relativeFolderPath, totalLoadedMessage);
                                                                        currentMboxCount = 0;

                                                                        MailMessage message = reader.ReadNextMessage();
                                                                        while (message != null)
                                                                        {
                                                                            currentMboxCount += 1;
                                                                            // The trial cap and the cancel check apply per MBOX
                                                                            // file in the same way as in the EML loop.
                                                                            if (SoftwareAs == "trial" && currentMboxCount > 30 || isCancel)
                                                                            {
                                                                                break;
                                                                            }
                                                                            try
                                                                            {
                                                                                try
                                                                                {

                                                                                    MapiMessage mapiMessage = MapiMessage.FromMailMessage(message);
                                                                                    if (mapiMessage != null)
                                                                                    {
                                                                                        if (destination_exchange_client_ews != null)
                                                                                        {
                                                                                            if (destination_ews_folder != null)
                                                                                            {
                                                                                                SaveItemExEWS(destination_ews_folder.Id, mapiMessage);
                                                                                            }
                                                                                        }
                                                                                        else if (destination_exchange_client != null && message != null && destination_folderinfo != null)
                                                                                        {
                                                                                            destination_exchange_client.AppendMessage(destination_folderinfo.Uri, message);
                                                                                        }
                                                                                        tempRow.saved_message_count += 1;

                                                                                        updateStatus(currentMboxCount, totalLoadedMessage, mapiMessage.Subject);

                                                                                    }

                                                                                }

                                                                                catch { }

                                                                            }
                                                                            catch { }
                                                                            // The next message is read outside the try blocks,
                                                                            // so a failed item does not stop the rest of the
                                                                            // file.
                                                                            message = reader.ReadNextMessage();
                                                                        }
                                                                        reader.Dispose();


                                                                    }
                                                                    catch
                                                                    { }

                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }

                                        }
                                    }
                                }
                                catch
                                { }
                            }

                        }
                        // Runs for every file, including files skipped after a cancel, and redraws
                        // the row on the UI thread.
                        if (btnAction.InvokeRequired)
                        {
                            this.btnAction.Invoke((MethodInvoker)delegate
                            {
                                if (isCancel)
                                {
                                    sourcefile.Status = "Cancelled";
                                }
                                else
                                {
                                    sourcefile.Status = "Completed";
                                }
                                lstMapping.RefreshObject(sourcefile);
                            });
                           
                        }
                        else
                        {
                            if (isCancel)
                            {
                                sourcefile.Status = "Cancelled";
                            }
                            else
                            {
                                sourcefile.Status = "Completed";
                            }
                            lstMapping.RefreshObject(sourcefile);
                        }
                    }
                    // After the last file, the action caption becomes "Completed", so the next
                    // click on it closes the form. This also happens when the run was cancelled.
                    if (btnAction.InvokeRequired)
                    {
                        this.btnAction.Invoke((MethodInvoker)delegate
                        {
                            btnAction.Enabled = true;
                            progressBar1.Value = 0;
                            btnAction.Text = "Completed";
                            lblprocessing.Text = "Done.....";
                        });
                        
                    }
                    else
                    {
                        btnAction.Enabled = true;
                        progressBar1.Value = 0;
                        btnAction.Text = "Completed";
                        lblprocessing.Text = "Done.....";
                    }
                }
                catch
                { }
            }


            // Resetting to "OK" makes btnCancel close the form again.
            if (btnAction.InvokeRequired)
            {
                this.btnAction.Invoke((MethodInvoker)delegate
                {
                    btnCancel.Text = "OK";
                });
                
            }
            else
            {
                btnCancel.Text = "OK";
            }


        }

        /// <summary>
        /// Wraps the folder build. If it throws, the message is shown and the Inbox of the
        /// service's own mailbox is bound and returned instead. A null result from the build is
        /// passed through unchanged.
        /// </summary>
        private Ews.Folder CreateImapFolderEWS(string folderpath, string folderClass)
        {

            try
            {
                return CreateImapFolderEWSProcess(folderpath, folderClass);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return Ews.Folder.Bind(destination_exchange_client_ews, Ews.WellKnownFolderName.Inbox);
            }
        }

        /// <summary>
        /// Walks folderpath one segment at a time from the message-folder root and creates each
        /// missing segment. Unlike the Aspose version, names must match exactly, including case.
        /// When folderClass is empty, the first created segment picks a class from its name, and
        /// that class is then kept for every later segment this call creates.
        /// </summary>
        private Ews.Folder CreateImapFolderEWSProcess(string folderpath, string folderClass)
        {
            try
            {
                //We need to build the tree

                bool isJournalFolderfound = false;
                bool isCalendarFolderfound = false;
                // Paths built with Path.Combine use the system's separator ('/' under Mono).
                string[] folderList = folderpath.Split(new[] { @"\\", @"\", Path.DirectorySeparatorChar.ToString() }, StringSplitOptions.None);
                // Turns folder labels into item classes. For example, "Folders\\Contacts" and
                // "Address book" both become "IPF.Contact", and labels not listed here pass
                // through unchanged.
                if (folderClass == "Folders\\Calendar" || folderClass == "calendar")
                {
                    folderClass = "IPF.Appointment";
                }
                else if (folderClass == "Folders\\Contacts" || folderClass == "Address book")
                {
                    folderClass = "IPF.Contact";
                }
                else if (folderClass == "Folders\\Tasks" || folderClass == "Task")
                {
                    folderClass = "IPF.Task";
                }
                else if (folderClass == "Notes" || folderClass == "Folders\\Notes")
                {
                    folderClass = "IPF.StickyNote";
                }
                else if (folderClass == "Folders\\Journal" || folderClass == "journal")
                {
                    folderClass = "IPF.Journal";
                }
                // The path is tested for "journal" first, so a path containing both words sets
                // only the journal flag.
                if (folderpath.ToLower().Contains("journal"))
                {
                    isJournalFolderfound = true;
                }
                else if (folderpath.ToLower().Contains("calendar"))
                {
                    isCalendarFolderfound = true;
                }
                Ews.Folder folderInfo = null;

                Ews.FolderId folderId = null;
                // When targetMailbox is set, the walk starts at the message-folder root of that
                // mailbox. Otherwise it binds the root of the service's own mailbox.
                if (!string.IsNullOrEmpty(targetMailbox))
                {
                    // Building a FolderId that names a mailbox needs no server call, so nothing
                    // here checks that the mailbox exists.
                    folderId = new Ews.FolderId(Ews.WellKnownFolderName.MsgFolderRoot, new Ews.Mailbox(targetMailbox));
                }
                else
                {
                    folderInfo = Ews.Folder.Bind(destination_exchange_client_ews, Ews.WellKnownFolderName.MsgFolderRoot);
                    folderId = folderInfo.Id;
                }

                // Enumerate the folder tree
                foreach (string itemFolderName in folderList)
                {
                    if (!string.IsNullOrEmpty(itemFolderName))
                    {
                        if (destination_exchange_client_ews != null)
                        {
                            try
                            {
                                // Asks for up to int.MaxValue direct children in one call, so no
                                // paging is done here.
                                Ews.FindFoldersResults findFoldersResults = destination_exchange_client_ews.FindFolders(folderId, new Ews.FolderView(int.MaxValue));
                                bool isFolderFound = false;
                                foreach (var childFolder in findFoldersResults)
                                {
                                    if (isJournalFolderfound)
                                    {
                                        if (childFolder.FolderClass == "IPF.Journal")
                                        {
                                            journalFolder = childFolder;
                                        }
                                    }
                                    else if (isCalendarFolderfound)
                                    {
                                        if (childFolder.FolderClass == "IPF.Appointment")
                                        {
                                            calendarFolder = childFolder;
                                        }
                                    }
                                    // Matching does not stop at the first hit, so among siblings
                                    // with the same name, the last one returned is used.
                                    if (childFolder.DisplayName == itemFolderName)
                                    {
                                        isFolderFound = true;
                                        folderInfo = childFolder;
                                        folderId = childFolder.Id;
                                    }

                                }
                                // Missing segments become new folders. For example, "a\\Calendar"
                                // with an empty class creates "a" as IPF.Note, and Calendar, if
                                // missing, inherits IPF.Note as well.
                                if (!isFolderFound)
                                {
                                    if (folderClass == "")
                                    {
                                        if (itemFolderName == "Inbox")
                                        {
                                            folderClass = "IPF.Note";
                                        }
                                        else if (itemFolderName == "Journal")
                                        {
                                            folderClass = "IPF.Journal";
                                        }
                                        else if (itemFolderName == "Calendar")
                                        {
                                            folderClass = "IPF.Appointment";
                                        }
                                        else if (itemFolderName == "Contacts")
                                        {
                                            folderClass = "IPF.Contact";
                                        }
                                        else if (itemFolderName == "Notes")
                                        {
                                            folderClass = "IPF.StickyNote";
                                        }
                                        else if (itemFolderName == "Tasks")
                                        {
                                            folderClass = "IPF.Task";
                                        }
                                        else
                                        {
                                            folderClass = "IPF.Note";
                                        }
                                    }
                                    Ews.Folder childFolder = new Ews.Folder(destination_exchange_client_ews);
                                    childFolder.DisplayName = itemFolderName;
                                    childFolder.FolderClass = folderClass;
                                    // Save creates the folder under the current parent on the
                                    // server, which also gives it the Id used for the next
                                    // segment.
                                    childFolder.Save(folderId);
                                    folderInfo = childFolder;
                                    folderId = childFolder.Id;
                                }
                            }
                            catch (Exception ex)
                            {
                                // A failed segment keeps the current parent, so later segments are
                                // placed one level higher.
                                Console.WriteLine(ex.Message);
                            }

                        }
                    }
                }
                // Returns the last folder found or created. When targetMailbox is set and the path
                // has no non-empty segment, no folder was bound, and the result is null.
                return folderInfo;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return null;
            }

        }
       
        /// <summary>
        /// Sends the message to destination_ews_folder and does nothing when that folder is null.
        /// The exception that SaveItemExEWS rethrows stops here.
        /// </summary>
        private void SaveItemEX(string folderpath, MapiMessage tempmsg)
        {
            try
            {
                if (destination_ews_folder != null)
                {
                    try
                    {
                        SaveItemExEWS(destination_ews_folder.Id, tempmsg);
                    }
                    catch (Exception ex)
                    {

                    }
                }
            }

            catch { }
        }

        /// <summary>
        /// Writes the message to a temporary EML file, loads its bytes as the new item's MIME
        /// content, sets two extended properties and saves the item into folderid. Any failure
        /// shows a message box and is rethrown to the caller.
        /// </summary>
        void SaveItemExEWS(Ews.FolderId folderid, MapiMessage tempmsg)
        {
            try
            {
                // Each call gets its own file name from GetTempFileNumber, so two saves are unlikely
                // to share a temp file. The file is deleted whether or not the server save succeeds.
                String tempFile = tempPath + @"\858710f4-bd7b-41b9-96bb-0945c8c6d484_" + GetTempFileNumber() + ".mime";
                tempmsg.Save(tempFile, SaveOptions.DefaultEml);


                Ews.EmailMessage newMessage = new Ews.EmailMessage(destination_exchange_client_ews);
                using (FileStream fs = new FileStream(tempFile, FileMode.Open, FileAccess.Read))
                {
                    byte[] byteArray = new byte[fs.Length];
                    int numBytesToRead = (int)fs.Length;

                    int numBytesRead = 0;


                    // FileStream.Read may return fewer bytes than requested, so reading repeats
                    // until the buffer is full or the stream ends.
                    while (numBytesToRead > 0)
                    {
                        int n = fs.Read(byteArray, numBytesRead, numBytesToRead);
                        if (n == 0)
                            break;

                        numBytesRead += n;
                        numBytesToRead -= n;
                    }

                    newMessage.MimeContent = new Ews.MimeContent("UTF-8", byteArray);
                    fs.Close();
                }

                {
                    // Before saving, the integer property with tag 3591 is set to 1, and the
                    // SystemTime property with tag 3590 is set to the source message's
                    // DeliveryTime.
                    Ews.ExtendedPropertyDefinition flagProp = new Ews.ExtendedPropertyDefinition(3591, Ews.MapiPropertyType.Integer);

                    newMessage.SetExtendedProperty(new Ews.ExtendedPropertyDefinition(3590, Ews.MapiPropertyType.SystemTime), tempmsg.DeliveryTime);
                    newMessage.SetExtendedProperty(flagProp, 1);

                    try
                    {
                        // A failed save is shown and passed on to the caller, which then does not
                        // count the message as saved.
                        newMessage.Save(folderid);
                    }
                    finally
                    {
                        File.Delete(tempFile);
                    }
                    newMessage = null;
                }


            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Folds a new GUID into 32 bits by XOR-ing its four 4-byte words. "d9" pads to at least
        /// nine digits, so 42 becomes "000000042", while values above 999999999 keep all ten
        /// digits.
        /// </summary>
        public string GetTempFileNumber()
        {
            byte[] guidBytes = Guid.NewGuid().ToByteArray();
            uint formnumber = BitConverter.ToUInt32(guidBytes, 0)
               ^ BitConverter.ToUInt32(guidBytes, 4)
               ^ BitConverter.ToUInt32(guidBytes, 8)
               ^ BitConverter.ToUInt32(guidBytes, 12);
            return formnumber.ToString("d9");
        }
        /// <summary>
        /// Copies a MapiContact into a new EWS contact and saves it. Each group of fields sits in
        /// its own try, so a failure skips the rest of that group but not the later groups. Empty
        /// source values are left unset, and a failed save is only written to the console.
        /// </summary>
        private void SaveContactItemEWS(Ews.FolderId folderid, MapiContact msg1)
        {
            try
            { 
                Ews.Contact contactInfo = new Ews.Contact(destination_exchange_client_ews);

                Ews.PhysicalAddressEntry homeAdress = new Ews.PhysicalAddressEntry();
                Ews.PhysicalAddressEntry workAdress = new Ews.PhysicalAddressEntry();
                Ews.PhysicalAddressEntry otherAdress = new Ews.PhysicalAddressEntry();

                Ews.EmailAddress email1 = new Ews.EmailAddress();
                Ews.EmailAddress email2 = new Ews.EmailAddress();
                Ews.EmailAddress email3 = new Ews.EmailAddress();

                string DisplayName = msg1.NameInfo.DisplayName;
                if (!string.IsNullOrEmpty(DisplayName))
                {
                    try
                    {
                        contactInfo.DisplayName = DisplayName;
                    }
                    catch { }
                }
                try
                { 
                    contactInfo.GivenName = msg1.NameInfo.GivenName;
                    contactInfo.MiddleName = msg1.NameInfo.MiddleName;
                    contactInfo.Surname = msg1.NameInfo.Surname;
                    // Sets how the contact is filed: surname first, then given name after a comma.
                    contactInfo.FileAsMapping = Ews.FileAsMapping.SurnameCommaGivenName;
                }
                catch { }
                try
                {
                    string companyName = msg1.ProfessionalInfo.CompanyName;
                    if (!string.IsNullOrEmpty(companyName))
                    {
                        contactInfo.CompanyName = companyName;
                    }

                    string DepartmentName = msg1.ProfessionalInfo.DepartmentName;
                    if (!string.IsNullOrEmpty(DepartmentName))
                    {
                        contactInfo.Department = DepartmentName;
                    }

                    string ManagerName = msg1.ProfessionalInfo.ManagerName;
                    if (!string.IsNullOrEmpty(ManagerName))
                    {
                        contactInfo.Manager = ManagerName;
                    }

                    string OfficeLocation = msg1.ProfessionalInfo.OfficeLocation;
                    if (!string.IsNullOrEmpty(OfficeLocation))
                    {
                        contactInfo.OfficeLocation = OfficeLocation;
                    }

                    string Profession = msg1.ProfessionalInfo.Profession;
                    if (!string.IsNullOrEmpty(Profession))
                    {
                        contactInfo.Profession = Profession;
                    }

                    string Title = msg1.ProfessionalInfo.Title;
                    if (!string.IsNullOrEmpty(Title))
                    {
                        contactInfo.JobTitle = Title;
                    }

                    string AssistantName = msg1.ProfessionalInfo.Assistant;
                    if (!string.IsNullOrEmpty(AssistantName))
                    {
                        contactInfo.AssistantName = AssistantName;
                    }

                    string BusinessHomePage = msg1.PersonalInfo.BusinessHomePage;
                    if (!string.IsNullOrEmpty(BusinessHomePage))
                    {
                        contactInfo.BusinessHomePage = BusinessHomePage;
                    }

                    string SpouseName = msg1.PersonalInfo.SpouseName;
                    if (!string.IsNullOrEmpty(SpouseName))
                    {
                        contactInfo.SpouseName = SpouseName;
                    }

                    string hAddress = msg1.PhysicalAddresses.HomeAddress.Address;
                    if (!string.IsNullOrEmpty(hAddress))
                    {
                        homeAdress.Street = hAddress;
                    }

                    string hCity = msg1.PhysicalAddresses.HomeAddress.City;
                    if (!string.IsNullOrEmpty(hCity))
                    {
                        homeAdress.City = hCity;
                    }

                    string hCountry = msg1.PhysicalAddresses.HomeAddress.Country;
                    if (!string.IsNullOrEmpty(hCountry))
                    {
                        homeAdress.CountryOrRegion = hCountry;
                    }

                    string hCountryCode = msg1.PhysicalAddresses.HomeAddress.CountryCode;
                    if (!string.IsNullOrEmpty(hCountryCode))
                    {
                        homeAdress.CountryOrRegion = homeAdress.CountryOrRegion + hCountryCode;
                    }

                    string hPostalCode = msg1.PhysicalAddresses.HomeAddress.PostalCode;
                    if (!string.IsNullOrEmpty(hPostalCode))
                    {
                        homeAdress.PostalCode = hPostalCode;
                    }

                    string hState = msg1.PhysicalAddresses.HomeAddress.StateOrProvince;
                    if (!string.IsNullOrEmpty(hState))
                    {
                        homeAdress.State = hState;
                    }

                    string hstreet = msg1.PhysicalAddresses.HomeAddress.Street;
                    if (!string.IsNullOrEmpty(hstreet))
                    {
                        // Street is set after Address, so when both are present, Street wins. The
                        // work and other addresses below follow the same order.
                        homeAdress.Street = hstreet;
                    }
                    string wAddress = msg1.PhysicalAddresses.WorkAddress.Address;
                    if (!string.IsNullOrEmpty(wAddress))
                    {
                        workAdress.Street = wAddress;
                    }

                    string wCity = msg1.PhysicalAddresses.WorkAddress.City;
                    if (!string.IsNullOrEmpty(wCity))
                    {
                        workAdress.City = wCity;
                    }

                    string wCountry = msg1.PhysicalAddresses.WorkAddress.Country;
                    if (!string.IsNullOrEmpty(wCountry))
                    {
                        workAdress.CountryOrRegion = wCountry;
                    }

                    string wPostalCode = msg1.PhysicalAddresses.WorkAddress.PostalCode;
                    if (!string.IsNullOrEmpty(wPostalCode))
                    {
                        workAdress.PostalCode = wPostalCode;
                    }

                    string wState = msg1.PhysicalAddresses.WorkAddress.StateOrProvince;
                    if (!string.IsNullOrEmpty(wState))
                    {
                        workAdress.State = wState;
                    }

                    string wstreet = msg1.PhysicalAddresses.WorkAddress.Street;
                    if (!string.IsNullOrEmpty(wstreet))
                    {
                        workAdress.Street = wstreet;
                    }
                    string oAddress = msg1.PhysicalAddresses.OtherAddress.Address;
                    if (!string.IsNullOrEmpty(oAddress))
                    {
                        otherAdress.Street = oAddress;
                    }

                    string oCity = msg1.PhysicalAddresses.OtherAddress.City;
                    if (!string.IsNullOrEmpty(oCity))
                    {
                        otherAdress.City = oCity;
                    }

                    string oCountry = msg1.PhysicalAddresses.OtherAddress.Country;
                    if (!string.IsNullOrEmpty(oCountry))
                    {
                        otherAdress.CountryOrRegion = oCountry;
                    }

                    string oPostalCode = msg1.PhysicalAddresses.OtherAddress.PostalCode;
                    if (!string.IsNullOrEmpty(oPostalCode))
                    {
                        otherAdress.PostalCode = oPostalCode;
                    }

                    string oState = msg1.PhysicalAddresses.OtherAddress.StateOrProvince;
                    if (!string.IsNullOrEmpty(oState))
                    {
                        otherAdress.State = oState;
                    }

                    string ostreet = msg1.PhysicalAddresses.OtherAddress.Street;
                    if (!string.IsNullOrEmpty(ostreet))
                    {
                        otherAdress.Street = ostreet;
                    }

                    // All three address entries are assigned, including ones whose fields stayed
                    // empty.
                    contactInfo.PhysicalAddresses[Ews.PhysicalAddressKey.Home] = homeAdress;
                    contactInfo.PhysicalAddresses[Ews.PhysicalAddressKey.Business] = workAdress;
                    contactInfo.PhysicalAddresses[Ews.PhysicalAddressKey.Other] = otherAdress;

                }
                catch { }
                try
                {
                    bool isemailaddressfound = false;
                    string displayAdrress = msg1.ElectronicAddresses.Email1.DisplayName;
                    if (!string.IsNullOrEmpty(displayAdrress))
                    {
                        email1.Name = displayAdrress;
                        isemailaddressfound = true;
                    }

                    string emailaddress = msg1.ElectronicAddresses.Email1.EmailAddress;
                    if (!string.IsNullOrEmpty(emailaddress))
                    {
                        email1.Address = emailaddress;
                        isemailaddressfound = true;
                    }

                    bool isemailaddressfound2 = false;
                    string displayAdrress2 = msg1.ElectronicAddresses.Email2.DisplayName;
                    if (!string.IsNullOrEmpty(displayAdrress2))
                    {
                        email2.Name = displayAdrress2;
                        isemailaddressfound2 = true;
                    }

                    string emailaddress2 = msg1.ElectronicAddresses.Email2.EmailAddress;
                    if (!string.IsNullOrEmpty(emailaddress2))
                    {
                        email2.Address = emailaddress2;
                        isemailaddressfound2 = true;
                    }
                    bool isemailaddressfound3 = false;
                    string displayAdrress3 = msg1.ElectronicAddresses.Email3.DisplayName;
                    if (!string.IsNullOrEmpty(displayAdrress3))
                    {
                        email3.Name = displayAdrress3;
                        isemailaddressfound3 = true;
                    }

                    string emailaddress3 = msg1.ElectronicAddresses.Email3.EmailAddress;
                    if (!string.IsNullOrEmpty(emailaddress3))
                    {
                        email3.Address = emailaddress3;
                        isemailaddressfound3 = true;
                    }

                    // An email entry is added only when its display name or its address was found.
                    if (isemailaddressfound)
                    {
                        contactInfo.EmailAddresses[Ews.EmailAddressKey.EmailAddress1] = email1;
                    }
                    if (isemailaddressfound2)
                    {
                        contactInfo.EmailAddresses[Ews.EmailAddressKey.EmailAddress2] = email2;
                    }
                    if (isemailaddressfound3)
                    {
                        contactInfo.EmailAddresses[Ews.EmailAddressKey.EmailAddress3] = email3;
                    }

                }
                catch { }

                try
                {

                    string assistantTelephoneNumber = msg1.Telephones.AssistantTelephoneNumber;
                    if (!string.IsNullOrEmpty(assistantTelephoneNumber))
                    {
                        contactInfo.PhoneNumbers[Ews.PhoneNumberKey.AssistantPhone] = assistantTelephoneNumber;
                    }

                    string businessTelephoneNumber2 = msg1.Telephones.Business2TelephoneNumber;
                    if (!string.IsNullOrEmpty(businessTelephoneNumber2))
                    {
                        contactInfo.PhoneNumbers[Ews.PhoneNumberKey.BusinessPhone2] = businessTelephoneNumber2;
                    }

                    string businessTelephoneNumber = msg1.Telephones.BusinessTelephoneNumber;
                    if (!string.IsNullOrEmpty(businessTelephoneNumber))
                    {
                        contactInfo.PhoneNumbers[Ews.PhoneNumberKey.BusinessPhone] = businessTelephoneNumber;
                    }

                    string callBackTelephoneNumber = msg1.Telephones.CallbackTelephoneNumber;
                    if (!string.IsNullOrEmpty(callBackTelephoneNumber))
                    {
                        contactInfo.PhoneNumbers[Ews.PhoneNumberKey.Callback] = callBackTelephoneNumber;
                    }

                    string homeFaxNumber = msg1.ElectronicAddresses.HomeFax.FaxNumber;
                    if (!string.IsNullOrEmpty(homeFaxNumber))
                    {
                        contactInfo.PhoneNumbers[Ews.PhoneNumberKey.HomeFax] = homeFaxNumber;
                    }

                    string businessFaxNumber = msg1.ElectronicAddresses.BusinessFax.FaxNumber;
                    if (!string.IsNullOrEmpty(businessFaxNumber))
                    {
                        contactInfo.PhoneNumbers[Ews.PhoneNumberKey.BusinessFax] = businessFaxNumber;
                    }

                    string carTelephoneNumber = msg1.Telephones.CarTelephoneNumber;
                    if (!string.IsNullOrEmpty(carTelephoneNumber))
                    {
                        contactInfo.PhoneNumbers[Ews.PhoneNumberKey.CarPhone] = carTelephoneNumber;
                    }

                    string companyMainTelephoneNumber = msg1.Telephones.CompanyMainTelephoneNumber;
                    if (!string.IsNullOrEmpty(companyMainTelephoneNumber))
                    {
                        contactInfo.PhoneNumbers[Ews.PhoneNumberKey.CompanyMainPhone] = companyMainTelephoneNumber;
                    }

                    string home2TelephoneNumber = msg1.Telephones.Home2TelephoneNumber;
                    if (!string.IsNullOrEmpty(home2TelephoneNumber))
                    {
                        contactInfo.PhoneNumbers[Ews.PhoneNumberKey.HomePhone2] = home2TelephoneNumber;
                    }

                    string homeTelephoneNumber = msg1.Telephones.HomeTelephoneNumber;
                    if (!string.IsNullOrEmpty(homeTelephoneNumber))
                    {
                        contactInfo.PhoneNumbers[Ews.PhoneNumberKey.HomePhone] = homeTelephoneNumber;
                    }

                    string isdnNumber = msg1.Telephones.IsdnNumber;
                    if (!string.IsNullOrEmpty(isdnNumber))
                    {
                        contactInfo.PhoneNumbers[Ews.PhoneNumberKey.Isdn] = isdnNumber;
                    }

                    string mobileTelephoneNumber = msg1.Telephones.MobileTelephoneNumber;
                    if (!string.IsNullOrEmpty(mobileTelephoneNumber))
                    {
                        contactInfo.PhoneNumbers[Ews.PhoneNumberKey.MobilePhone] = mobileTelephoneNumber;
                    }

                    string otherTelephoneNumber = msg1.Telephones.OtherTelephoneNumber;
                    if (!string.IsNullOrEmpty(otherTelephoneNumber))
                    {
                        contactInfo.PhoneNumbers[Ews.PhoneNumberKey.OtherTelephone] = otherTelephoneNumber;
                    }

                    string pagerTelephoneNumber = msg1.Telephones.PagerTelephoneNumber;
                    if (!string.IsNullOrEmpty(pagerTelephoneNumber))
                    {
                        contactInfo.PhoneNumbers[Ews.PhoneNumberKey.Pager] = pagerTelephoneNumber;
                    }

                    string primaryTelephoneNumber = msg1.Telephones.PrimaryTelephoneNumber;
                    if (!string.IsNullOrEmpty(primaryTelephoneNumber))
                    {
                        contactInfo.PhoneNumbers[Ews.PhoneNumberKey.PrimaryPhone] = primaryTelephoneNumber;
                    }

                    string radioTelephoneNumber = msg1.Telephones.RadioTelephoneNumber;
                    if (!string.IsNullOrEmpty(radioTelephoneNumber))
                    {
                        contactInfo.PhoneNumbers[Ews.PhoneNumberKey.RadioPhone] = radioTelephoneNumber;
                    }

                    string telexNumber = msg1.Telephones.TelexNumber;
                    if (!string.IsNullOrEmpty(telexNumber))
                    {
                        contactInfo.PhoneNumbers[Ews.PhoneNumberKey.Telex] = telexNumber;
                    }

                    string telTddPhoneNumber = msg1.Telephones.TtyTddPhoneNumber;
                    if (!string.IsNullOrEmpty(telTddPhoneNumber))
                    {
                        contactInfo.PhoneNumbers[Ews.PhoneNumberKey.TtyTddPhone] = telTddPhoneNumber;
                    }

                    string initial = msg1.NameInfo.Initials;
                    if (!string.IsNullOrEmpty(initial))
                    {
                        contactInfo.Initials = initial;
                    }
                    string nickName = msg1.NameInfo.Nickname;
                    if (!string.IsNullOrEmpty(nickName))
                    {
                        contactInfo.NickName = nickName;
                    }

                    string body = msg1.Body;
                    if (!string.IsNullOrEmpty(body))
                    {
                        contactInfo.Body = body;
                    }

                }
                catch { }

                try
                {
                    contactInfo.Save(folderid);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// Copies body, attachments, start, subject, location and end into a new EWS appointment. A
        /// failing attachment is skipped alone. A failing property setter skips the setters after
        /// it, yet the save is still attempted. Save errors are dropped.
        /// </summary>
        private void SaveAppointmentItemEWS(Ews.FolderId folderid, MapiCalendar msg1)
        {
            try
            {
                Ews.Appointment apt = new Ews.Appointment(destination_exchange_client_ews);

                try
                {
                    apt.Body = msg1.Body;
                    if (msg1.Attachments.Count > 0)
                    {
                        foreach (MapiAttachment attach in msg1.Attachments)
                        {
                            try
                            {
                                apt.Attachments.AddFileAttachment(attach.FileName, attach.BinaryData);
                            }
                            catch { }
                        }

                    }

                    apt.Start = msg1.StartDate;
                    apt.Subject = msg1.Subject;
                    apt.Location = msg1.Location;
                    apt.End = msg1.EndDate;

                }
                catch { }
                try
                {
                    apt.Save(folderid);
                }
                catch (Exception ex)
                {

                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }


        }
        /// <summary>
        /// Saves the note as an EWS message with item class IPM.StickyNote, a plain-text body and
        /// the note's subject. All errors are dropped.
        /// </summary>
        private void SaveNotesItemEWS(Ews.FolderId folderid, MapiNote msg1)
        {
            try
            {

                Ews.EmailMessage emsg = new Ews.EmailMessage(destination_exchange_client_ews);
                try
                {
                    emsg.Body = new Ews.MessageBody(Ews.BodyType.Text, msg1.Body);
                    emsg.ItemClass = "IPM.StickyNote";
                    emsg.Subject = msg1.Subject;
                }
                catch { }
                try
                {
                    emsg.Save(folderid);
                }
                catch (Exception ex)
                {

                }

            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Static variant that takes the service as an argument and converts the message itself. A
        /// message that is not a task fails the cast, and the outer catch then drops it without
        /// saving.
        /// </summary>
        static void SaveTaskItemEWS(Ews.ExchangeService ews, Ews.FolderId folderid, MapiMessage msg1)
        {
            try
            {
                Ews.Task task = new Ews.Task(ews);
                MapiTask apt = (MapiTask)msg1.ToMapiMessageItem();

                try
                {
                    task.Body = apt.Body;
                    if (apt.Attachments.Count > 0)
                    {
                        foreach (MapiAttachment attach in apt.Attachments)
                        {
                            try
                            {
                                task.Attachments.AddFileAttachment(attach.FileName, attach.BinaryData);
                            }
                            catch { }
                        }

                    }

                    task.StartDate = apt.StartDate;
                    task.Subject = apt.Subject;
                    task.DueDate = apt.DueDate;
                }
                catch { }

                try
                {
                    task.Save(folderid);
                }
                catch (Exception ex)
                {

                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Instance variant that already receives a MapiTask and saves through
        /// destination_exchange_client_ews. It copies the same fields as the static variant.
        /// </summary>
        private void SaveTaskItemEWS(Ews.FolderId folderid, MapiTask msg1)
        {
            try
            {

                Ews.Task task = new Ews.Task(destination_exchange_client_ews);

                try
                {
                    task.Body = msg1.Body;
                    if (msg1.Attachments.Count > 0)
                    {
                        foreach (MapiAttachment attach in msg1.Attachments)
                        {
                            try
                            {
                                task.Attachments.AddFileAttachment(attach.FileName, attach.BinaryData);
                            }
                            catch { }
                        }

                    }

                    task.StartDate = msg1.StartDate;
                    task.Subject = msg1.Subject;
                    task.DueDate = msg1.DueDate;
                }
                catch { }

                try
                {
                    task.Save(folderid);
                }
                catch (Exception ex)
                {

                }
            }
            catch (Exception ex)
            {

            }
        }
        private void btnAction_Click(object sender, EventArgs e)
        {

            try
            {
                // The caption decides the action: before a run it starts the worker, and after a
                // run it reads "Completed" and closes the form. The button stays disabled until
                // the worker ends, so a second click starts no second worker.
                if (btnAction.Text == "Save To Office 365")
                {
                    // The worker has no completion handler. The UI is updated from inside
                    // worker_DoWork through Invoke, and an exception that escapes DoWork is held
                    // by the BackgroundWorker without being shown.
                    btnAction.Enabled = false;
                    BackgroundWorker worker = new BackgroundWorker();
                    worker.DoWork += new DoWorkEventHandler(worker_DoWork);
                    worker.RunWorkerAsync();
                }
                else
                {
                    this.Close();
                }
            }
            catch (Exception ex)
            {

            }
        }
        private void pnlBottom_Paint(object sender, PaintEventArgs e)
        {

        }
        #endregion

        /// <summary>
        /// Gives the same dialog as clicking a row, for users who prefer a button.
        /// </summary>
        private void btnOutlookMapping_Click(object sender, EventArgs e)
        {
            OpenMappingDialog();
        }
        /// <summary>
        /// Writes the dialog's file and mailbox back only when its changeAction flag is set.
        /// Clearing frm_ews_mapping afterwards lets OpenMappingDialog open the dialog again.
        /// </summary>
        void frm_ews_mapping_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (frm_ews_mapping != null && frm_ews_mapping.changeAction)
            {
                string CurrentPSTFile = frm_ews_mapping.CurrentPSTFile;
                string OutlookMappingText = frm_ews_mapping.OutlookMappingText;
                ChangeMappingField(CurrentPSTFile, OutlookMappingText);
            }
            frm_ews_mapping = null;
            this.Enabled = true;
        }
    }
}
