using Aspose.Email.Calendar;
using Aspose.Email.Mapi;
using Aspose.Email.Storage.Mbox;
using Aspose.Email.Storage.Pst;
using BrightIdeasSoftware;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace valbeRix
{
    /// <summary>
    /// The public properties are inputs the caller fills before showing the form. The private
    /// fields after the designer controls carry state between the UI handlers and
    /// BackgroundWorker_DoWork. That method runs on a thread-pool thread and reaches controls
    /// mostly through Invoke, although it reads chkAutoSplit.Checked and SoftwareAs directly.
    /// </summary>
    public class ExportData : System.Windows.Forms.Form
    {
        /// <summary>
        /// Designer container for components that need disposal. InitializeComponent never assigns
        /// it, so it stays null and Dispose passes over it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Despite its name, this combo chooses the PST split size. Its item strings must match,
        /// character for character, the literals that BackgroundWorker_DoWork compares
        /// ddlSplitMBOX.Text against. A text with no match falls back to the 200 MB limit.
        /// </summary>
        private System.Windows.Forms.ComboBox ddlSplitMBOX;
        /// <summary>
        /// When checked, getPSTPath appends a _Part suffix with a running number and the PST loops
        /// poll the file size to start new parts. The worker reads Checked directly from its own
        /// thread.
        /// </summary>
        private System.Windows.Forms.CheckBox chkAutoSplit;
        private System.Windows.Forms.Panel pnlMain;
        private System.Windows.Forms.Label lblGB;
        private System.Windows.Forms.Label lblSkipLarger;
        /// <summary>
        /// The three log columns bind by AspectName to the savingLogProgress fields folder_path,
        /// loaded_message_count and saved_message_count. Renaming one of those fields breaks the
        /// binding, and no compiler error reports it.
        /// </summary>
        private OLVColumn olvLoadedCount;
        private System.Windows.Forms.Label lblStatus;
        private OLVColumn olvFolderPath;
        private System.Windows.Forms.StatusStrip statusStrip;
        private OLVColumn olvSavedCount;
        /// <summary>
        /// Log view with one row per exported folder or mbox file. Each row is the
        /// savingLogProgress object that DisplayStatus creates, and ExportStatus refreshes that row
        /// as its counts change.
        /// </summary>
        private FastObjectListView lstItemMigrationStatus;
        private System.Windows.Forms.Label lblSelectFolder;
        private System.Windows.Forms.Button btnBrowse;
        private System.Windows.Forms.TextBox txtDestinationFolder;
        /// <summary>
        /// DisplayStatus sets Maximum to the item count plus one for each folder, and ExportStatus
        /// moves Value to the current item number. A Value above Maximum makes the bar throw.
        /// </summary>
        private System.Windows.Forms.ProgressBar pbStatus;
        private System.Windows.Forms.Panel pnlContainer;
        private System.Windows.Forms.Panel pnlButtons;
        private System.Windows.Forms.ToolStripStatusLabel lblStatusStrip;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnExport;
        /// <summary>
        /// Check-box list of the ten ExportDataOption rows. When a row is checked or selected, its
        /// ItemChecked and SelectedIndexChanged handlers uncheck every other row, so at most one
        /// stays checked; the selected row sets SelectedExportType.
        /// </summary>
        private FastObjectListView lstExportOptions;
        private OLVColumn olvExportOption;
        private OLVColumn olvExportDesc;
        /// <summary>
        /// Group box holding the destination box, the option list and the split controls. The
        /// worker disables it for the whole run, and the completion delegate enables it again.
        /// </summary>
        private System.Windows.Forms.GroupBox mbxOutlookStore;
        private System.Windows.Forms.Label lblOptionsHeader;
        private System.Windows.Forms.Panel pnlHeader;
        private System.Windows.Forms.Panel pnlTitle;
        private System.Windows.Forms.Label lblTitle;

        /// <summary>
        /// Destination chosen through Browse. txtDestinationFolder is disabled, so the dialog is
        /// the only way to set it. OnBtnExport refuses to start while it is empty, and every output
        /// path is built under it.
        /// </summary>
        private string ExportFolder;
        /// <summary>
        /// Folder the PST loops add messages to. Only CreateTreeStore assigns it, so a folder walk
        /// that fails leaves it pointing at the previous folder, or null before the first walk.
        /// </summary>
        private FolderInfo CurrentPstFolder;
        /// <summary>
        /// Open PST for the current source file or split part. CreateNewPSTFile replaces it, and
        /// ClosePSTFile disposes it without clearing the field.
        /// </summary>
        private PersonalStorage personalStorage;
        /// <summary>
        /// Lower-case ExportOption of the chosen row, "pst" by default. It picks the branch in
        /// BackgroundWorker_DoWork, is appended in upper case to DestinationStoreName, and serves
        /// as the file extension for per-message exports.
        /// </summary>
        private string SelectedExportType;
        /// <summary>
        /// Set by the Stop button on the UI thread and read between items by the worker, which then
        /// closes the form. OnFormLoad is the only place that sets it back to false.
        /// </summary>
        private bool isCancel;
        /// <summary>
        /// Option rows built in OnFormLoad; lstExportOptions shows these same objects, so a row's
        /// ExportOption is what the selection handler reads.
        /// </summary>
        private List<ExportDataOption> LstExportOpts;
        /// <summary>
        /// Row for the folder or mbox file being exported. DisplayStatus replaces it. The worker
        /// writes saved_message_count on it directly from its own thread, before ExportStatus
        /// refreshes the row on the UI thread.
        /// </summary>
        private savingLogProgress LogProgress;
        /// <summary>
        /// Writer for the mbox file currently being produced. It is opened per folder or per source
        /// mbox and disposed when that file's loop ends.
        /// </summary>
        private MboxStorageWriter mbox;
        /// <summary>
        /// Part number for split PST files. It starts at 0 and only getPSTPath changes it, adding
        /// one per split-enabled call, so part numbers keep rising across source files and across
        /// repeated exports from the same form.
        /// </summary>
        private int iSplitCounter;
        /// <summary>
        /// PST file name without folder or extension, set by getPSTPath. CreateNewPSTFile also uses
        /// it as the store's display name.
        /// </summary>
        private string NewPSTFilename;
        /// <summary>
        /// Full path of the PST that getPSTPath produced last. The split check reads this file's
        /// size on disk.
        /// </summary>
        private string NewPSTPath;
        /// <summary>
        /// Flattened copy of every TreeView node, filled once in OnFormLoad, so
        /// CheckIfNodeIsChecked can match folders by FullPath without walking the tree.
        /// </summary>
        private List<TreeNode> tmpLstTreeNodes;

        /// <summary>
        /// Tree of source folders whose check boxes decide what is exported. It must be set before
        /// the form loads, because OnFormLoad walks its Nodes.
        /// </summary>
        public System.Windows.Forms.TreeView treeView { get; set; }
        /// <summary>
        /// Compared with "Trial". Any other value shows a notice before export and ends each
        /// folder's loop after 30 items.
        /// </summary>
        public string SoftwareAs { get; set; }
        /// <summary>
        /// Base name of every output. The worker overwrites it for each source file with the fixed
        /// prefix plus the upper-case export type, e.g. "valbeRix_Removed_Corrupted_PST".
        /// </summary>
        public string DestinationStoreName { get; set; }
        /// <summary>
        /// Assigned from each source entry's FilePath as the worker moves through
        /// sourceFileListData.
        /// </summary>
        public string SourceOSTPath { get; set; }
        /// <summary>
        /// Folders of the source file being exported, taken from its sourceFileList entry. A null
        /// list skips that source.
        /// </summary>
        public List<clsFolderList> FolderList { get; set; }
        /// <summary>
        /// Only its pd_title is read here, as the caption of the message boxes.
        /// </summary>
        public Product pd { get; set; }
        public List<string> LstSpecialCharaters { get; set; }
        /// <summary>
        /// Handed to PDFCreator as its tempPath for PDF exports.
        /// </summary>
        public string tempPath { get; set; }
        /// <summary>
        /// One entry per source file, each with FilePath, FileName and FolderList. The worker reads
        /// Count without a null check, so it must be set before Export is pressed.
        /// </summary>
        public List<sourceFileList> sourceFileListData { get; set; }

        /// <summary>
        /// GDI call returning a region handle for a rectangle with rounded corners. The constructor
        /// turns that handle into pnlContainer's Region.
        /// </summary>
        [DllImport("Gdi32.dll")]
        private static extern IntPtr CreateRoundRectRgn(int x, int y, int w, int h, int width, int height);

        /// <summary>
        /// Standard designer disposal. components is null here, so only base.Dispose does work.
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
        /// Designer-generated layout and event wiring. The worker matches the items of ddlSplitMBOX
        /// as text. CheckedAspectName binds each option's check box to
        /// ExportDataOption.exportcheck. Both list views run in virtual mode, so rows are added
        /// through AddObject or AddObjects rather than Items.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExportData));
            this.ddlSplitMBOX = new System.Windows.Forms.ComboBox();
            this.chkAutoSplit = new System.Windows.Forms.CheckBox();
            this.pnlMain = new System.Windows.Forms.Panel();
            this.lblGB = new System.Windows.Forms.Label();
            this.lblSkipLarger = new System.Windows.Forms.Label();
            this.olvLoadedCount = new OLVColumn();
            this.lblStatus = new System.Windows.Forms.Label();
            this.olvFolderPath = new OLVColumn();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.lblStatusStrip = new System.Windows.Forms.ToolStripStatusLabel();
            this.olvSavedCount = new OLVColumn();
            this.lstItemMigrationStatus = new FastObjectListView();
            this.lblSelectFolder = new System.Windows.Forms.Label();
            this.txtDestinationFolder = new System.Windows.Forms.TextBox();
            this.pbStatus = new System.Windows.Forms.ProgressBar();
            this.lstExportOptions = new FastObjectListView();
            this.olvExportOption = new OLVColumn();
            this.olvExportDesc = new OLVColumn();
            this.pnlContainer = new System.Windows.Forms.Panel();
            this.pnlHeader = new System.Windows.Forms.Panel();
            this.lblOptionsHeader = new System.Windows.Forms.Label();
            this.mbxOutlookStore = new System.Windows.Forms.GroupBox();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.pnlButtons = new System.Windows.Forms.Panel();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnExport = new System.Windows.Forms.Button();
            this.pnlTitle = new System.Windows.Forms.Panel();
            this.lblTitle = new System.Windows.Forms.Label();
            this.pnlMain.SuspendLayout();
            this.statusStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.lstItemMigrationStatus)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lstExportOptions)).BeginInit();
            this.pnlContainer.SuspendLayout();
            this.pnlHeader.SuspendLayout();
            this.mbxOutlookStore.SuspendLayout();
            this.pnlButtons.SuspendLayout();
            this.pnlTitle.SuspendLayout();
            this.SuspendLayout();
            // 
            // ddlSplitMBOX
            // 
            this.ddlSplitMBOX.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ddlSplitMBOX.FormattingEnabled = true;
            this.ddlSplitMBOX.Items.AddRange(new object[] {
            "50 MB",
            "200 MB",
            "500 MB",
            "1 GB",
            "2 GB",
            "3 GB",
            "4 GB",
            "5 GB",
            "6 GB",
            "7 GB",
            "8 GB",
            "9 GB",
            "10 GB",
            "15 GB"});
            this.ddlSplitMBOX.Location = new System.Drawing.Point(204, 6);
            this.ddlSplitMBOX.Margin = new System.Windows.Forms.Padding(2);
            this.ddlSplitMBOX.Name = "ddlSplitMBOX";
            this.ddlSplitMBOX.Size = new System.Drawing.Size(80, 21);
            this.ddlSplitMBOX.TabIndex = 35;
            this.ddlSplitMBOX.SelectedIndexChanged += new System.EventHandler(this.OnSplitSizeChanged);
            // 
            // chkAutoSplit
            // 
            this.chkAutoSplit.AutoSize = true;
            this.chkAutoSplit.Location = new System.Drawing.Point(12, 6);
            this.chkAutoSplit.Margin = new System.Windows.Forms.Padding(2);
            this.chkAutoSplit.Name = "chkAutoSplit";
            this.chkAutoSplit.Size = new System.Drawing.Size(70, 17);
            this.chkAutoSplit.TabIndex = 33;
            this.chkAutoSplit.Text = "Split PST";
            this.chkAutoSplit.UseVisualStyleBackColor = true;
            this.chkAutoSplit.CheckedChanged += new System.EventHandler(this.OnAutoSplitCheckedChanged);
            // 
            // pnlMain
            // 
            this.pnlMain.BackColor = System.Drawing.Color.White;
            this.pnlMain.Controls.Add(this.ddlSplitMBOX);
            this.pnlMain.Controls.Add(this.chkAutoSplit);
            this.pnlMain.Controls.Add(this.lblGB);
            this.pnlMain.Controls.Add(this.lblSkipLarger);
            this.pnlMain.Location = new System.Drawing.Point(7, 243);
            this.pnlMain.Margin = new System.Windows.Forms.Padding(2);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Size = new System.Drawing.Size(632, 38);
            this.pnlMain.TabIndex = 36;
            // 
            // lblGB
            // 
            this.lblGB.AutoSize = true;
            this.lblGB.Location = new System.Drawing.Point(265, 6);
            this.lblGB.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblGB.Name = "lblGB";
            this.lblGB.Size = new System.Drawing.Size(0, 13);
            this.lblGB.TabIndex = 33;
            // 
            // lblSkipLarger
            // 
            this.lblSkipLarger.AutoSize = true;
            this.lblSkipLarger.Location = new System.Drawing.Point(101, 10);
            this.lblSkipLarger.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblSkipLarger.Name = "lblSkipLarger";
            this.lblSkipLarger.Size = new System.Drawing.Size(76, 13);
            this.lblSkipLarger.TabIndex = 34;
            this.lblSkipLarger.Text = "Split PST after";
            // 
            // olvLoadedCount
            // 
            this.olvLoadedCount.AspectName = "loaded_message_count";
            this.olvLoadedCount.Text = "Loaded";
            this.olvLoadedCount.Width = 62;
            // 
            // lblStatus
            // 
            this.lblStatus.BackColor = System.Drawing.Color.ForestGreen;
            this.lblStatus.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lblStatus.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.lblStatus.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStatus.ForeColor = System.Drawing.Color.White;
            this.lblStatus.Location = new System.Drawing.Point(0, 606);
            this.lblStatus.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(588, 39);
            this.lblStatus.TabIndex = 59;
            this.lblStatus.Text = "Ready";
            this.lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // olvFolderPath
            // 
            this.olvFolderPath.AspectName = "folder_path";
            this.olvFolderPath.FillsFreeSpace = true;
            this.olvFolderPath.Text = "Folder";
            this.olvFolderPath.Width = 400;
            // 
            // statusStrip
            // 
            this.statusStrip.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.lblStatusStrip});
            this.statusStrip.Location = new System.Drawing.Point(0, 645);
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.Padding = new System.Windows.Forms.Padding(1, 0, 10, 0);
            this.statusStrip.Size = new System.Drawing.Size(588, 22);
            this.statusStrip.TabIndex = 54;
            this.statusStrip.Text = "statusStrip";
            // 
            // lblStatusStrip
            // 
            this.lblStatusStrip.BackColor = System.Drawing.Color.Transparent;
            this.lblStatusStrip.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblStatusStrip.ForeColor = System.Drawing.Color.DarkSlateBlue;
            this.lblStatusStrip.Name = "lblStatusStrip";
            this.lblStatusStrip.Size = new System.Drawing.Size(53, 17);
            this.lblStatusStrip.Text = "Status";
            // 
            // olvSavedCount
            // 
            this.olvSavedCount.AspectName = "saved_message_count";
            this.olvSavedCount.Text = "Saved";
            // 
            // lstItemMigrationStatus
            // 
            this.lstItemMigrationStatus.AllColumns.Add(this.olvFolderPath);
            this.lstItemMigrationStatus.AllColumns.Add(this.olvLoadedCount);
            this.lstItemMigrationStatus.AllColumns.Add(this.olvSavedCount);
            this.lstItemMigrationStatus.AllowColumnReorder = true;
            this.lstItemMigrationStatus.AllowDrop = true;
            this.lstItemMigrationStatus.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.lstItemMigrationStatus.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lstItemMigrationStatus.CellEditUseWholeCell = false;
            this.lstItemMigrationStatus.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.olvFolderPath,
            this.olvLoadedCount,
            this.olvSavedCount});
            this.lstItemMigrationStatus.Cursor = System.Windows.Forms.Cursors.Default;
            this.lstItemMigrationStatus.FullRowSelect = true;
            this.lstItemMigrationStatus.GridLines = true;
            this.lstItemMigrationStatus.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lstItemMigrationStatus.HeaderUsesThemes = true;
            this.lstItemMigrationStatus.HeaderWordWrap = true;
            this.lstItemMigrationStatus.HideSelection = false;
            this.lstItemMigrationStatus.HighlightBackgroundColor = System.Drawing.Color.Empty;
            this.lstItemMigrationStatus.HighlightForegroundColor = System.Drawing.Color.Empty;
            this.lstItemMigrationStatus.IncludeColumnHeadersInCopy = true;
            this.lstItemMigrationStatus.Location = new System.Drawing.Point(11, 337);
            this.lstItemMigrationStatus.Margin = new System.Windows.Forms.Padding(2);
            this.lstItemMigrationStatus.Name = "lstItemMigrationStatus";
            this.lstItemMigrationStatus.SelectColumnsOnRightClickBehaviour = ObjectListView.ColumnSelectBehaviour.Submenu;
            this.lstItemMigrationStatus.ShowGroups = false;
            this.lstItemMigrationStatus.ShowImagesOnSubItems = true;
            this.lstItemMigrationStatus.Size = new System.Drawing.Size(547, 166);
            this.lstItemMigrationStatus.TabIndex = 51;
            this.lstItemMigrationStatus.UseCompatibleStateImageBehavior = false;
            this.lstItemMigrationStatus.UseExplorerTheme = true;
            this.lstItemMigrationStatus.UseFiltering = true;
            this.lstItemMigrationStatus.View = System.Windows.Forms.View.Details;
            this.lstItemMigrationStatus.VirtualMode = true;
            // 
            // lblSelectFolder
            // 
            this.lblSelectFolder.AutoSize = true;
            this.lblSelectFolder.BackColor = System.Drawing.Color.Transparent;
            this.lblSelectFolder.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSelectFolder.Location = new System.Drawing.Point(8, 16);
            this.lblSelectFolder.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblSelectFolder.Name = "lblSelectFolder";
            this.lblSelectFolder.Size = new System.Drawing.Size(209, 14);
            this.lblSelectFolder.TabIndex = 49;
            this.lblSelectFolder.Text = "Select a folder to save the exported files:";
            // 
            // txtDestinationFolder
            // 
            this.txtDestinationFolder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtDestinationFolder.Enabled = false;
            this.txtDestinationFolder.Location = new System.Drawing.Point(11, 40);
            this.txtDestinationFolder.Margin = new System.Windows.Forms.Padding(2);
            this.txtDestinationFolder.Name = "txtDestinationFolder";
            this.txtDestinationFolder.Size = new System.Drawing.Size(424, 20);
            this.txtDestinationFolder.TabIndex = 47;
            this.txtDestinationFolder.TextChanged += new System.EventHandler(this.OnDestinationFolderChanged);
            // 
            // pbStatus
            // 
            this.pbStatus.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pbStatus.Location = new System.Drawing.Point(0, 601);
            this.pbStatus.Margin = new System.Windows.Forms.Padding(2);
            this.pbStatus.Name = "pbStatus";
            this.pbStatus.Size = new System.Drawing.Size(588, 5);
            this.pbStatus.TabIndex = 64;
            // 
            // lstExportOptions
            // 
            this.lstExportOptions.AllowColumnReorder = true;
            this.lstExportOptions.AllowDrop = true;
            this.lstExportOptions.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lstExportOptions.CellEditUseWholeCell = false;
            this.lstExportOptions.CheckBoxes = true;
            this.lstExportOptions.CheckedAspectName = "exportcheck";
            this.lstExportOptions.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.olvExportOption,
            this.olvExportDesc});
            this.lstExportOptions.Cursor = System.Windows.Forms.Cursors.Default;
            this.lstExportOptions.FullRowSelect = true;
            this.lstExportOptions.GridLines = true;
            this.lstExportOptions.HeaderUsesThemes = true;
            this.lstExportOptions.HeaderWordWrap = true;
            this.lstExportOptions.HideSelection = false;
            this.lstExportOptions.HighlightBackgroundColor = System.Drawing.Color.Empty;
            this.lstExportOptions.HighlightForegroundColor = System.Drawing.Color.Empty;
            this.lstExportOptions.IncludeColumnHeadersInCopy = true;
            this.lstExportOptions.Location = new System.Drawing.Point(5, 68);
            this.lstExportOptions.Name = "lstExportOptions";
            this.lstExportOptions.ShowGroups = false;
            this.lstExportOptions.ShowImagesOnSubItems = true;
            this.lstExportOptions.Size = new System.Drawing.Size(533, 169);
            this.lstExportOptions.TabIndex = 32;
            this.lstExportOptions.UseCompatibleStateImageBehavior = false;
            this.lstExportOptions.UseSubItemCheckBoxes = true;
            this.lstExportOptions.View = System.Windows.Forms.View.Details;
            this.lstExportOptions.VirtualMode = true;
            this.lstExportOptions.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.lstExportOptions_ItemChecked);
            this.lstExportOptions.SelectedIndexChanged += new System.EventHandler(this.lstExportOptions_SelectedIndexChanged);
            // 
            // olvExportOption
            // 
            this.olvExportOption.AspectName = "ExportOption";
            this.olvExportOption.ButtonMaxWidth = 222;
            this.olvExportOption.Groupable = false;
            this.olvExportOption.HeaderCheckBoxUpdatesRowCheckBoxes = false;
            this.olvExportOption.HeaderForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(192)))), ((int)(((byte)(255)))));
            this.olvExportOption.Text = "Export Options";
            this.olvExportOption.Width = 97;
            // 
            // olvExportDesc
            // 
            this.olvExportDesc.AspectName = "ExportDesc";
            this.olvExportDesc.FillsFreeSpace = true;
            this.olvExportDesc.Text = "Description";
            this.olvExportDesc.Width = 357;
            // 
            // pnlContainer
            // 
            this.pnlContainer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlContainer.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.pnlContainer.Controls.Add(this.pnlHeader);
            this.pnlContainer.Controls.Add(this.lstItemMigrationStatus);
            this.pnlContainer.Controls.Add(this.mbxOutlookStore);
            this.pnlContainer.Controls.Add(this.pnlButtons);
            this.pnlContainer.Location = new System.Drawing.Point(7, 49);
            this.pnlContainer.Margin = new System.Windows.Forms.Padding(2);
            this.pnlContainer.Name = "pnlContainer";
            this.pnlContainer.Size = new System.Drawing.Size(572, 547);
            this.pnlContainer.TabIndex = 67;
            this.pnlContainer.Paint += new System.Windows.Forms.PaintEventHandler(this.DrawingPanel);
            // 
            // pnlHeader
            // 
            this.pnlHeader.BackColor = System.Drawing.Color.Gainsboro;
            this.pnlHeader.Controls.Add(this.lblOptionsHeader);
            this.pnlHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlHeader.Location = new System.Drawing.Point(0, 0);
            this.pnlHeader.Name = "pnlHeader";
            this.pnlHeader.Size = new System.Drawing.Size(572, 40);
            this.pnlHeader.TabIndex = 70;
            // 
            // lblOptionsHeader
            // 
            this.lblOptionsHeader.AutoSize = true;
            this.lblOptionsHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblOptionsHeader.Location = new System.Drawing.Point(17, 12);
            this.lblOptionsHeader.Name = "lblOptionsHeader";
            this.lblOptionsHeader.Size = new System.Drawing.Size(157, 17);
            this.lblOptionsHeader.TabIndex = 69;
            this.lblOptionsHeader.Text = "Select the export option";
            this.lblOptionsHeader.Click += new System.EventHandler(this.OnLnkCloseDetailsClick);
            // 
            // mbxOutlookStore
            // 
            this.mbxOutlookStore.Controls.Add(this.btnBrowse);
            this.mbxOutlookStore.Controls.Add(this.txtDestinationFolder);
            this.mbxOutlookStore.Controls.Add(this.lblSelectFolder);
            this.mbxOutlookStore.Controls.Add(this.pnlMain);
            this.mbxOutlookStore.Controls.Add(this.lstExportOptions);
            this.mbxOutlookStore.Location = new System.Drawing.Point(9, 46);
            this.mbxOutlookStore.Name = "mbxOutlookStore";
            this.mbxOutlookStore.Size = new System.Drawing.Size(549, 286);
            this.mbxOutlookStore.TabIndex = 68;
            this.mbxOutlookStore.TabStop = false;
            this.mbxOutlookStore.Enter += new System.EventHandler(this.OnOutlookStoreEnter);
            // 
            // btnBrowse
            // 
            this.btnBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBrowse.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(112)))), ((int)(((byte)(186)))));
            this.btnBrowse.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.btnBrowse.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnBrowse.ForeColor = System.Drawing.Color.White;
            this.btnBrowse.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnBrowse.Location = new System.Drawing.Point(439, 38);
            this.btnBrowse.Margin = new System.Windows.Forms.Padding(2);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(99, 25);
            this.btnBrowse.TabIndex = 48;
            this.btnBrowse.Text = "Browse";
            this.btnBrowse.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnBrowse.UseVisualStyleBackColor = false;
            this.btnBrowse.Click += new System.EventHandler(this.OnBtnBrowseHere);
            // 
            // pnlButtons
            // 
            this.pnlButtons.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(112)))), ((int)(((byte)(186)))));
            this.pnlButtons.Controls.Add(this.btnCancel);
            this.pnlButtons.Controls.Add(this.btnExport);
            this.pnlButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlButtons.Location = new System.Drawing.Point(0, 508);
            this.pnlButtons.Name = "pnlButtons";
            this.pnlButtons.Size = new System.Drawing.Size(572, 39);
            this.pnlButtons.TabIndex = 67;
            this.pnlButtons.Paint += new System.Windows.Forms.PaintEventHandler(this.OnTabPanelPaint);
            // 
            // btnCancel
            // 
            this.btnCancel.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnCancel.ForeColor = System.Drawing.Color.White;
            this.btnCancel.Image = ((System.Drawing.Image)(resources.GetObject("btnCancel.Image")));
            this.btnCancel.Location = new System.Drawing.Point(350, 6);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(105, 30);
            this.btnCancel.TabIndex = 71;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.OnBtnCancel);
            // 
            // btnExport
            // 
            this.btnExport.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this.btnExport.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnExport.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnExport.ForeColor = System.Drawing.Color.White;
            this.btnExport.Image = ((System.Drawing.Image)(resources.GetObject("btnExport.Image")));
            this.btnExport.Location = new System.Drawing.Point(197, 6);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new System.Drawing.Size(147, 30);
            this.btnExport.TabIndex = 70;
            this.btnExport.Text = "Export";
            this.btnExport.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnExport.UseVisualStyleBackColor = true;
            this.btnExport.Click += new System.EventHandler(this.OnBtnExport);
            // 
            // pnlTitle
            // 
            this.pnlTitle.BackColor = System.Drawing.Color.ForestGreen;
            this.pnlTitle.Controls.Add(this.lblTitle);
            this.pnlTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTitle.Location = new System.Drawing.Point(0, 0);
            this.pnlTitle.Name = "pnlTitle";
            this.pnlTitle.Size = new System.Drawing.Size(588, 45);
            this.pnlTitle.TabIndex = 68;
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new System.Drawing.Font("Segoe UI", 12.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblTitle.ForeColor = System.Drawing.Color.White;
            this.lblTitle.Location = new System.Drawing.Point(12, 13);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(403, 16);
            this.lblTitle.TabIndex = 51;
            this.lblTitle.Text = "Export the selected folders to the chosen format";
            // 
            // ExportData
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(588, 667);
            this.Controls.Add(this.pnlTitle);
            this.Controls.Add(this.pnlContainer);
            this.Controls.Add(this.pbStatus);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.statusStrip);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(2);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ExportData";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Export Options";
            this.Load += new System.EventHandler(this.OnFormLoad);
            this.pnlMain.ResumeLayout(false);
            this.pnlMain.PerformLayout();
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.lstItemMigrationStatus)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lstExportOptions)).EndInit();
            this.pnlContainer.ResumeLayout(false);
            this.pnlHeader.ResumeLayout(false);
            this.pnlHeader.PerformLayout();
            this.mbxOutlookStore.ResumeLayout(false);
            this.mbxOutlookStore.PerformLayout();
            this.pnlButtons.ResumeLayout(false);
            this.pnlTitle.ResumeLayout(false);
            this.pnlTitle.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// InitializeComponent must run first. The rounded Region needs pnlContainer's designer
        /// size of 572 by 547 pixels, which is read once here and not recomputed later.
        /// </summary>
        public ExportData()
        {
            InitializeComponent();
            ExportFolder = "";
            SelectedExportType = "pst";
            LstExportOpts = new List<ExportDataOption>();
            NewPSTFilename = "";
            NewPSTPath = "";
            tmpLstTreeNodes = new List<TreeNode>();
            // Clips pnlContainer to a rounded rectangle with a 4 by 4 pixel corner ellipse. The
            // form has a fixed border and no maximize box, so the panel keeps the size the region
            // was made for.
            pnlContainer.Region = System.Drawing.Region.FromHrgn(CreateRoundRectRgn(0, 0, pnlContainer.Width, pnlContainer.Height, 4, 4));
        }
        /// <summary>
        /// Fills the option list, then selects the first row, which runs
        /// lstExportOptions_SelectedIndexChanged and sets SelectedExportType to "pst". It then
        /// syncs the split controls with the unchecked box, picks the split size, and flattens the
        /// tree into tmpLstTreeNodes for CheckIfNodeIsChecked.
        /// </summary>
        private void OnFormLoad(object sender, EventArgs e)
        {
            ExportDataOption obj = new ExportDataOption();

            // Only the PST row starts checked, matching the default SelectedExportType.
            obj.exportcheck = true;
            obj.ExportOption = "pst";
            obj.ExportDesc = "CONVERT TO PST";
            LstExportOpts.Add(obj);

            obj = new ExportDataOption();
            obj.ExportOption = "mbox";
            obj.ExportDesc = "CONVERT TO MBOX";
            LstExportOpts.Add(obj);

            obj = new ExportDataOption();
            obj.ExportOption = "pdf";
            obj.ExportDesc = "CONVERT TO PDF";
            LstExportOpts.Add(obj);

            obj = new ExportDataOption();
            obj.ExportOption = "msg";
            obj.ExportDesc = "CONVERT TO MSG";
            LstExportOpts.Add(obj);

            obj = new ExportDataOption();
            obj.ExportOption = "eml";
            obj.ExportDesc = "CONVERT TO EML";
            LstExportOpts.Add(obj);

            obj = new ExportDataOption();
            obj.ExportOption = "emlx";
            obj.ExportDesc = "CONVERT TO EMLX";
            LstExportOpts.Add(obj);

            obj = new ExportDataOption();
            obj.ExportOption = "html";
            obj.ExportDesc = "CONVERT TO HTML";
            LstExportOpts.Add(obj);

            obj = new ExportDataOption();
            obj.ExportOption = "vcard";
            obj.ExportDesc = "CONVERT TO VCARD";
            LstExportOpts.Add(obj);

            obj = new ExportDataOption();
            obj.ExportOption = "ics";
            obj.ExportDesc = "CONVERT TO ICS";
            LstExportOpts.Add(obj);

            obj = new ExportDataOption();
            obj.ExportOption = "csv";
            obj.ExportDesc = "CONVERT TO CSV";
            LstExportOpts.Add(obj);

            // Setting SelectedIndex raises SelectedIndexChanged, which checks row 0, unchecks the
            // others and enables pnlMain for PST. The assignments that follow repeat that state.
            lstExportOptions.AddObjects(LstExportOpts);
            lstExportOptions.SelectedIndex = 0;
            isCancel = false;
            SelectedExportType = "pst";
            pnlMain.Enabled = true;

            // Called with nulls only to sync the enabled state. chkAutoSplit starts unchecked, so
            // the split label, combo and lblGB are disabled. The handler ignores both arguments.
            OnAutoSplitCheckedChanged(null, null);
            // FindString gives index 4 here, the fifth item "2 GB". The later assignment of 3
            // replaces it before the user sees the form.
            int index = ddlSplitMBOX.FindString("2 GB");
            ddlSplitMBOX.SelectedIndex = index;

            // treeView must be non-null here. Roots and their descendants go into tmpLstTreeNodes
            // in depth-first pre-order, e.g. A, A\B, A\B\C, then D.
            foreach (TreeNode node in treeView.Nodes)
            {
                tmpLstTreeNodes.Add(node);   // Add the data for retrieval at a later time
                BuildTreeNodeList(tmpLstTreeNodes, node);   // Add the sub nodes for retrieval at later time
            }

            // Index 3 is "1 GB" (after 50 MB, 200 MB and 500 MB), so the worker reads "1 GB", or
            // 1073741824 bytes, unless the user changes it.
            ddlSplitMBOX.SelectedIndex = 3;

        }

        /// <summary>
        /// The button's text carries the run state: the worker sets it to "Stop" when a source
        /// starts and back to "Cancel" when done. Stop only raises isCancel. The worker notices
        /// between items and closes the form itself, so the current item finishes first.
        /// </summary>
        private void OnBtnCancel(object sender, EventArgs e)
        {
            if (btnCancel.Text == "Stop")
            {
                isCancel = true;
            }
            else
            {
                this.Close();
            }
        }

        /// <summary>
        /// Opens or creates the PST at filename and, when a display name is available, renames the
        /// store and adds the standard folders. The mailbox argument is replaced by NewPSTFilename
        /// in both branches, so getPSTPath must run first. Passing getPSTPath(...) as the argument
        /// does that, because C# evaluates arguments before the call.
        /// </summary>
        private void CreateNewPSTFile(string filename, string mailbox)
        {
            if (chkAutoSplit.Checked)
            {
                mailbox = NewPSTFilename;
            }
            else
            {
                mailbox = NewPSTFilename;
            }

            // Create a Personal Storage
            if (!(System.IO.File.Exists(filename)))
            {
                // Creates a new, empty Unicode-format PST at the given path.
                personalStorage = PersonalStorage.Create(filename, FileFormatVersion.Unicode);
            }
            else
            {
                // An existing file is reopened writable. If that fails, e.g. because the file is
                // not a readable PST, it is deleted and replaced by an empty store, so its
                // contents are lost.
                try
                {
                    personalStorage = PersonalStorage.FromFile(filename, true);
                }
                catch
                {
                    System.IO.File.Delete(filename);
                    personalStorage = PersonalStorage.Create(filename, FileFormatVersion.Unicode);
                }
            }

            // With an empty NewPSTFilename, the store keeps its default name and no standard
            // folders are added.
            if (mailbox != "")
            {
                personalStorage.Store.ChangeDisplayName(mailbox);
                // A failure on any folder, e.g. one that already exists in a reopened file, skips
                // the remaining folders in this list, since they all share one catch.
                try
                {
                    // Create default folders
                    personalStorage.CreatePredefinedFolder("Notes", StandardIpmFolder.Notes);
                    personalStorage.CreatePredefinedFolder("Journal", StandardIpmFolder.JournalItems);
                    personalStorage.CreatePredefinedFolder("Sent Items", StandardIpmFolder.SentItems);
                    personalStorage.CreatePredefinedFolder("Inbox", StandardIpmFolder.Inbox);
                    personalStorage.CreatePredefinedFolder("Contacts", StandardIpmFolder.Contacts);
                    personalStorage.CreatePredefinedFolder("Tasks", StandardIpmFolder.Tasks);
                    personalStorage.CreatePredefinedFolder("Deleted Items", StandardIpmFolder.DeletedItems);
                }
                catch { }
            }
        }

        /// <summary>
        /// Disposes the open PST and swallows any error, including the NullReferenceException when
        /// no PST was ever opened. The field keeps the disposed object, so CreateNewPSTFile must
        /// run again before any further write.
        /// </summary>
        private void ClosePSTFile()
        {
            try
            {
                personalStorage.Dispose();
            }
            catch { }
        }

        /// <summary>
        /// Walks or creates the folder chain for a backslash-separated path under the PST root, and
        /// records the leaf folder in CurrentPstFolder. It returns the leaf's full path.
        /// </summary>
        private string CreateTreeStore(string folderpath)
        {
            // Walk or create the folder chain and keep its leaf
            try
            {

                // String.Replace removes every tilde at once, so this loop runs its body at most
                // once. Stripping tildes here keeps the names in step with CreateFolderStore,
                // which strips them the same way.
                while (folderpath.Contains("~"))
                    folderpath = folderpath.Replace("~", "");

                // Path.DirectorySeparatorChar is the backslash on Windows. A path such as
                // "\Inbox\Work" yields the segments "", "Inbox" and "Work"; the empty first
                // segment is looked up and added like any other name.
                string[] folderPathSegments = folderpath.Split(new char[] { Path.DirectorySeparatorChar });
                // Every walk starts at the store's root, so the path is read as relative to the
                // top of the PST.
                FolderInfo folderInfo = personalStorage.RootFolder;

                // Each segment moves one level down. Names are compared exactly and
                // case-sensitively. The inner loop does not stop at the first match, so if two
                // subfolders share a name, the last one enumerated is taken.
                foreach (string folderName in folderPathSegments)
                {
                    // Verify personalStorage is available to create the folder
                    if (personalStorage != null)
                    {
                        // A failure on one segment is swallowed and leaves folderInfo at the
                        // parent, so the next segment is looked up and added one level higher than
                        // its path says.
                        try
                        {
                            // Create the folder
                            IEnumerable<FolderInfo> subFolders = folderInfo.EnumerateFolders();
                            bool folderexists = false;
                            foreach (FolderInfo f in subFolders)
                            {
                                if (f.DisplayName == folderName)
                                {
                                    folderexists = true;
                                    folderInfo = f;
                                }
                            }
                            if (!folderexists)
                            {
                                folderInfo = folderInfo.AddSubFolder(folderName);
                            }
                        }
                        catch { }

                    }
                }

                // The leaf is stored only after all segments are handled. The inner catch makes
                // this the normal outcome even when a segment failed.
                CurrentPstFolder = folderInfo;
            }
            catch
            {

            }
            // This runs outside the try. If the walk threw before CurrentPstFolder was ever set,
            // this dereference throws to the caller, whose per-folder catch absorbs it.
            return CurrentPstFolder.RetrieveFullPath();
        }

        /// <summary>
        /// Builds the same folder chain as CreateTreeStore but adds new folders with a container
        /// class. The class is first normalised to one of the standard IPF names. When the class is
        /// empty, a default is then chosen from the folder's own name.
        /// </summary>
        private string CreateFolderStore(string folderpath, string folderclass)
        {
            while (folderpath.Contains("~"))
                folderpath = folderpath.Replace("~", "");

            // Retrieve the folder path segments of the item being exported
            string[] folderPathSegments = folderpath.Split(new char[] { Path.DirectorySeparatorChar });

            // Matching is by lower-case substring, and the sticky-note test comes first. For
            // example, "IPF.Note.Custom" and "ipf.imap" both become "IPF.Note", and "Calendar"
            // becomes "IPF.Appointment". The worker passes "IPF", which contains none of these
            // substrings, so it stays "IPF".
            if (folderclass == "IPF.StickyNote" || folderclass.ToLower().Contains("ipf.stickynote") || folderclass.ToLower().Contains("ipf.outlook.note"))
                folderclass = "IPF.StickyNote";
            else if (folderclass == "IPF.Note" || folderclass == "ipf.note" || folderclass.ToLower().Contains("ipf.note") || folderclass.ToLower().Contains("ipf.imap"))
                folderclass = "IPF.Note";
            else if (folderclass == "IPF.Task" || folderclass == "ipf.task" || folderclass.ToLower().Contains("ipf.task"))
                folderclass = "IPF.Task";
            else if (folderclass == "Calendar" || folderclass == "IPF.Appointment" || folderclass.ToLower().Contains("ipf.appointment"))
                folderclass = "IPF.Appointment";
            else if (folderclass == "IPF.Journal" || folderclass == "ipf.journal" || folderclass.ToLower().Contains("ipf.journal"))
                folderclass = "IPF.Journal";


            // Reading RootFolder throws when no PST is open. The worker's per-folder catch then
            // skips the whole folder.
            FolderInfo folderInfo = personalStorage.RootFolder;

            // folderclass is one variable for the whole walk, so a class chosen for one new
            // segment is also used for every later new segment. For example, "Notes\Work" with an
            // empty class adds both Notes and Work as IPF.StickyNote.
            foreach (string folderName in folderPathSegments)
            {
                // Verify the personalstorage is created before trying to create a subfolder
                if (personalStorage != null)
                {
                    try
                    {
                        // Add the folder
                        IEnumerable<FolderInfo> subFolders = folderInfo.EnumerateFolders();
                        bool folderexists = false;
                        foreach (FolderInfo f in subFolders)
                        {
                            if (f.DisplayName == folderName)
                            {
                                folderexists = true;
                                folderInfo = f;
                            }
                        }
                        // An existing folder keeps its class; a class is chosen only for folders
                        // added here. A "Deleted Items" segment forces "IPF" even when a class was
                        // passed in.
                        if (!folderexists)
                        {
                            if (folderName == "Deleted Items")
                            {
                                folderclass = "IPF";
                            }
                            else if (folderclass == "")
                            {
                                // Name-based defaults apply only when the caller passes an empty
                                // class. Every call in this form passes "IPF", so every folder it
                                // adds gets "IPF".
                                if (folderName == "Inbox")
                                    folderclass = "IPF";
                                else if (folderName == "Journal")
                                    folderclass = "IPF.Journal";
                                else if (folderName == "Notes")
                                    folderclass = "IPF.StickyNote";
                                else if (folderName == "Sent Items")
                                    folderclass = "IPF.Note";
                                else if (folderName == "Calendar")
                                    folderclass = "IPF.Appointment";
                                else if (folderName == "Tasks")
                                    folderclass = "IPF.Task";
                                else
                                    folderclass = "IPF";
                            }

                            // The class becomes the new folder's container class in the PST, and
                            // folderInfo moves into the new folder for the next segment.
                            folderInfo = folderInfo.AddSubFolder(folderName, folderclass);
                        }
                    }
                    catch { }
                }
            }

            // The PST root folder's full path, not that of the folder just created
            return personalStorage.RootFolder.RetrieveFullPath();
        }

        /// <summary>
        /// Shows a folder picker; only an OK result changes ExportFolder. An OK with an empty
        /// SelectedPath leaves ExportFolder empty, which OnBtnExport treats as no choice.
        /// </summary>
        private void OnBtnBrowseHere(object sender, EventArgs e)
        {
            FolderBrowserDialog folderDialog = new FolderBrowserDialog();
            DialogResult result = folderDialog.ShowDialog();

            if (result == DialogResult.OK)
            {
                ExportFolder = folderDialog.SelectedPath;
                if (ExportFolder != "")
                {
                    txtDestinationFolder.Text = ExportFolder;
                }

            }
        }

        /// <summary>
        /// Validates the destination, then starts BackgroundWorker_DoWork on a thread-pool thread
        /// and returns at once. No RunWorkerCompleted handler is attached, so the worker restores
        /// the controls itself at its end.
        /// </summary>
        private void OnBtnExport(object sender, EventArgs e)
        {

            if (ExportFolder == "")
            {
                MessageBox.Show("Please select a folder to save the exported files.", pd.pd_title);
                return;
            }
            else
            {
                // Tests the button text rather than Enabled; the worker disables btnExport for the
                // duration of the run.
                if (btnExport.Text == "Export")
                {
                    // The notice blocks the UI thread until dismissed, then the export continues.
                    // The same SoftwareAs test inside the loops stops each folder after 30 items.
                    if (SoftwareAs != "Trial")
                    {
                        MessageBox.Show("Full version allows export of all the items at a time.", pd.pd_title);
                    }

                    // Clears the rows of any earlier run before the new worker adds its own.
                    lstItemMigrationStatus.ClearObjects();
                    BackgroundWorker bgw = new BackgroundWorker();
                    bgw.DoWork += new DoWorkEventHandler(BackgroundWorker_DoWork);
                    bgw.RunWorkerAsync();
                }
            }
        }

        /// <summary>
        /// Picks the next PST path inside ExportFolder and records it in NewPSTFilename and
        /// NewPSTPath. With splitting on, the name "valbeRix_Removed_Corrupted_PST" and an
        /// iSplitCounter of 2 give "...\valbeRix_Removed_Corrupted_PST_Part2.pst" and advance the
        /// counter to 3. With splitting off, the name is used as it is.
        /// </summary>
        public string getPSTPath(string SelectedFolder)
        {
            if (chkAutoSplit.Checked == true)
            {
                NewPSTFilename = DestinationStoreName;
                // These strip a "Unicode/" or "ANSI/" marker if DestinationStoreName carries one;
                // the name the worker builds has neither.
                NewPSTFilename = NewPSTFilename.Replace("Unicode/", "");
                NewPSTFilename = NewPSTFilename.Replace("ANSI/", "");
                NewPSTFilename = NewPSTFilename + "_Part" + iSplitCounter.ToString();
                iSplitCounter = iSplitCounter + 1;
            }
            else
            {
                NewPSTFilename = DestinationStoreName;
            }

            // The path is joined with a literal backslash. A folder that already ends in a
            // backslash yields a doubled separator, which Windows accepts.
            string pstpath = ExportFolder + @"\" + NewPSTFilename + ".pst";

            // An existing file is not overwritten; the current time is appended so the new store
            // gets a file of its own. The removals drop spaces, slashes, backslashes and colons
            // from the culture-formatted time, while other separators the culture uses, such as
            // dots or hyphens, stay in the name.
            if (File.Exists(pstpath))
            {
                string newtime;
                System.DateTime timenow = System.DateTime.Now;
                newtime = timenow.ToString();
                newtime = newtime.Replace(" ", "");
                newtime = newtime.Replace(@"\", "");
                newtime = newtime.Replace(@"/", "");
                newtime = newtime.Replace(":", "");

                pstpath = ExportFolder + @"\" + NewPSTFilename + newtime + ".pst";
            }
            NewPSTPath = pstpath;
            return pstpath;
        }

        /// <summary>
        /// Recursively appends every descendant of Node to Nodes in depth-first pre-order. Node
        /// itself is not added, so OnFormLoad adds each root before calling this.
        /// </summary>
        public void BuildTreeNodeList(List<TreeNode> Nodes, TreeNode Node)
        {
            foreach (TreeNode tn in Node.Nodes)
            {
                Nodes.Add(tn);                          // Add the node for retrieval at a later time
                BuildTreeNodeList(Nodes, tn);   // Add the subnodes for retrieval at a later time
            }
        }

        /// <summary>
        /// Linear search of tmpLstTreeNodes by TreeNode.FullPath. The first node with a matching
        /// path decides, so of two siblings with the same text, only the first one's check box
        /// counts. A path not in the list returns false, which skips that folder.
        /// </summary>
        private bool CheckIfNodeIsChecked(string FullPath)
        {
            bool isChecked = false;


            foreach (TreeNode t in tmpLstTreeNodes)
            {

                if (t.FullPath == FullPath)
                {
                    if (t.Checked)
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
        /// Returns the file length in bytes, or 0 on any error such as a missing file. 0 is below
        /// every split limit, so a failed read does not start a new part.
        /// </summary>
        private long GetPSTSize(string FilePath)
        {
            long fileLength = 0;
            try
            {
                System.IO.FileInfo fileInfo = new System.IO.FileInfo(FilePath);
                fileLength = fileInfo.Length;
            }
            catch { }

            return fileLength;
        }

        /// <summary>
        /// Appends the backslash-separated parts of FolderName to FullPath with Path.Combine,
        /// skipping empty parts. For example, ("D:\Out", "\Inbox\\Work") gives "D:\Out\Inbox\Work".
        /// A null or empty FolderName returns FullPath unchanged.
        /// </summary>
        private string GetFolderpath(string FullPath, string FolderName)
        {
            if (!string.IsNullOrEmpty(FolderName))
            {
                string[] array = FolderName.Split('\\');

                foreach (string text in array)
                {
                    if (!string.IsNullOrEmpty(text))
                    {
                        FullPath = Path.Combine(FullPath, text);
                    }
                }
            }

            return FullPath;
        }

        /// <summary>
        /// Returns the last non-empty part after splitting on both backslash and slash, so
        /// "x\y/z.mbox" gives "z.mbox". An empty string, or one made only of separators, gives
        /// null; a null path throws.
        /// </summary>
        public string GetLastPathSegment(string path)
        {
            return path.Split(new string[] { "\\", "/" }, StringSplitOptions.RemoveEmptyEntries).LastOrDefault();
        }

        /// <summary>
        /// Starts a new log row for a folder or mbox file and resets the bar range. Invoke is
        /// synchronous, so the row is on screen before the worker writes saved_message_count on it.
        /// Maximum is count plus one, so 0 items still give a valid range of 0 to 1.
        /// </summary>
        private void DisplayStatus(string foldername, int loadedMsgcount)
        {
            // The new object is assigned before the delegate runs, so ExportStatus and the
            // worker's count updates target this row from now on.
            LogProgress = new savingLogProgress();
            LogProgress.mailbox_name = DestinationStoreName;
            LogProgress.folder_path = foldername;
            LogProgress.loaded_message_count = loadedMsgcount;
            LogProgress.saved_message_count = 0;

            MethodInvoker setInvokeDelegate = delegate
            {
                this.pbStatus.Maximum = loadedMsgcount + 1;
                lblStatus.Text = "Export Folder: [" + foldername + "]";

                // Add a row to the log view
                if (LogProgress != null)
                {
                    lstItemMigrationStatus.AddObject(LogProgress);
                    lstItemMigrationStatus.RefreshObject(LogProgress);
                    // Scrolls so the row just added, the last one, is visible.
                    lstItemMigrationStatus.EnsureVisible(lstItemMigrationStatus.GetItemCount() - 1);
                }
            };

            if (this.pbStatus.InvokeRequired)
            {
                pbStatus.Invoke(setInvokeDelegate);
            }
            else
            {
                setInvokeDelegate();
            }
        }

        /// <summary>
        /// Updates the bar, the status text and the current row for item current of total. From the
        /// worker thread it marshals through Invoke. On the UI thread it updates the text and row
        /// but leaves pbStatus.Value unchanged. A null status skips the text and the row.
        /// </summary>
        private void ExportStatus(int current, int total, string status)
        {
            MethodInvoker setInvokeDelegate = delegate
            {
                // If current exceeds Maximum, e.g. when more items are read than DisplayStatus was
                // told about, the bar throws. Invoke rethrows that in the worker, where the
                // per-item catch absorbs it.
                pbStatus.Value = current;
                if (status != null)
                {
                    lblStatus.Text = "Saving Message [" + current.ToString() + "/" + total.ToString() + "]  Subject: [" + status + "]";

                    // Refresh the row in the log view
                    if (LogProgress != null)
                    {
                        lstItemMigrationStatus.RefreshObject(LogProgress);
                    }
                }
            };

            // Any control created on the form's thread can answer InvokeRequired; lblSelectFolder
            // is used here only for that test.
            if (lblSelectFolder.InvokeRequired)
            {
                lblSelectFolder.Invoke(setInvokeDelegate);
            }
            else if (status != null)
            {
                lblStatus.Text = "Saving Message [" + current.ToString() + "/" + total.ToString() + "]  Subject: [" + status + "]";

                if (LogProgress != null)
                {
                    lstItemMigrationStatus.RefreshObject(LogProgress);
                }
            }
        }

        /// <summary>
        /// Makes the check boxes behave like radio buttons: checking a row selects it and unchecks
        /// every other row. Unchecking raises this handler again but fails the Checked test, so the
        /// calls do not loop.
        /// </summary>
        private void lstExportOptions_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            var val = e.Item as OLVListItem;
            if (val != null && e.Item.Checked)
            {
                (sender as ObjectListView).SelectedItem = val;
                // EnumerableToArray with true copies the rows into a new list, so removing the
                // checked row does not change the view's own collection.
                var unselectItems = ObjectListView.EnumerableToArray(((ObjectListView)sender).Objects, true);
                unselectItems.Remove(val.RowObject);
                ((ObjectListView)sender).UncheckObjects(unselectItems);
            }
        }

        /// <summary>
        /// Keeps the selected row checked and the rest unchecked, then takes SelectedExportType
        /// from that row. The split panel stays enabled only for PST. With no row selected, the
        /// previous export type is kept.
        /// </summary>
        private void lstExportOptions_SelectedIndexChanged(object sender, EventArgs e)
        {
            OLVListItem sel = lstExportOptions.SelectedItem;

            if (sel != null)
            {
                sel.Checked = true;
                var unselectItems = ObjectListView.EnumerableToArray(lstExportOptions.Objects, true);
                unselectItems.Remove(sel.RowObject);
                lstExportOptions.UncheckObjects(unselectItems);
            }

            var sv = lstExportOptions.SelectedObject;

            if (sv == null)
            {
                return;
            }

            ExportDataOption val = (ExportDataOption)sv;
            // ToLower makes the stored value match the lower-case literals the worker compares
            // against, e.g. "PST" becomes "pst".
            SelectedExportType = val.ExportOption.ToLower();

            if (SelectedExportType == "pst")
            {
                pnlMain.Enabled = true;
            }
            else
            {
                pnlMain.Enabled = false;
            }
        }

        /// <summary>
        /// Runs on a BackgroundWorker thread. For each source file it reads the chosen split size,
        /// resolves the output paths, exports every checked folder's message files and mbox files
        /// in the chosen format, and finally restores the controls. Failures inside a message,
        /// folder or source are swallowed so the run moves on. A cancel stops the loops and closes
        /// the form.
        /// </summary>
        private void BackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Disable the options while migrating
            MethodInvoker setInvokeDelegate;

            // Locks the options for the run. Invoke waits until the delegate has run, so the
            // worker does not go on while the controls are still enabled.
            setInvokeDelegate = delegate
            {
                mbxOutlookStore.Enabled = false;
                pnlTitle.Enabled = false;
                btnExport.Enabled = false;
            };

            if (pbStatus.InvokeRequired)
            {
                pbStatus.Invoke(setInvokeDelegate);
            }
            else
            {
                setInvokeDelegate();
            }

            // The delegate below overwrites this default with the combo's text before it is read.
            // With no selection that text is empty, and the 200 MB fallback applies.
            string selectedSize = "1 GB";

            // With zero sources, nothing is exported and the controls disabled above stay
            // disabled, yet the finished message below still appears. A null list throws here;
            // BackgroundWorker keeps that exception for a completion handler, and none is
            // attached.
            if (sourceFileListData.Count > 0)
            {
                for (int k = 0; k < sourceFileListData.Count; k++)
                {
                    sourceFileList srcfList = sourceFileListData[k];
                    SourceOSTPath = srcfList.FilePath;
                    FolderList = srcfList.FolderList;
                    // Every source file gets the same name, e.g. "valbeRix_Removed_Corrupted_EML".
                    // Outputs of several sources therefore share one folder, or are told apart by
                    // getPSTPath's part number and timestamp.
                    DestinationStoreName = "valbeRix_Removed_Corrupted_" + SelectedExportType.ToUpper();

                    try
                    {
                        // Retrieve the Folderlist of the source file
                        if (FolderList != null)
                        {
                            // Reads the combo text on the UI thread into selectedSize, a local the
                            // closure shares with the worker. Invoke is synchronous, so the value
                            // is in place before the size table below reads it.
                            MethodInvoker setInvokeDelegateProgress = delegate
                            {
                                pbStatus.Value = 0;
                                btnCancel.Text = "Stop";
                                btnExport.Enabled = false;
                                selectedSize = ddlSplitMBOX.Text;
                                // The option list is disabled so SelectedExportType cannot change
                                // while this source is exported.
                                lstExportOptions.Enabled = false;
                            };

                            if (pbStatus.InvokeRequired)
                            {
                                pbStatus.Invoke(setInvokeDelegateProgress);
                            }
                            else
                            {
                                setInvokeDelegateProgress();
                            }

                            // Fallback limit of 200 MB, 200 x 1048576 bytes, used when the combo
                            // text matches no item, e.g. an empty text with nothing selected.
                            long vsizelimit = 209715200;

                            // Each label is read in binary units: "50 MB" is 50 x 1048576 =
                            // 52428800, "1 GB" is 1073741824, and "15 GB" is 15 x 1073741824 =
                            // 16106127360. From "2 GB" on, the values exceed int.MaxValue
                            // (2147483647), which is why vsizelimit is a long.
                            if (selectedSize == "50 MB")
                            {
                                vsizelimit = 52428800;
                            }
                            else if (selectedSize == "200 MB")
                            {
                                vsizelimit = 209715200;
                            }
                            else if (selectedSize == "500 MB")
                            {
                                vsizelimit = 524288000;
                            }
                            else if (selectedSize == "1 GB")
                            {
                                vsizelimit = 1073741824;
                            }
                            else if (selectedSize == "2 GB")
                            {
                                vsizelimit = 2147483648;
                            }
                            else if (selectedSize == "3 GB")
                            {
                                vsizelimit = 3221225472;
                            }
                            else if (selectedSize == "4 GB")
                            {
                                vsizelimit = 4294967296;
                            }
                            else if (selectedSize == "5 GB")
                            {
                                vsizelimit = 5368709120;
                            }
                            else if (selectedSize == "6 GB")
                            {
                                vsizelimit = 6442450944;
                            }
                            else if (selectedSize == "7 GB")
                            {
                                vsizelimit = 7516192768;
                            }
                            else if (selectedSize == "8 GB")
                            {
                                vsizelimit = 8589934592;
                            }
                            else if (selectedSize == "9 GB")
                            {
                                vsizelimit = 9663676416;
                            }
                            else if (selectedSize == "10 GB")
                            {
                                vsizelimit = 10737418240;
                            }
                            else if (selectedSize == "15 GB")
                            {
                                vsizelimit = 16106127360;
                            }

                            if (FolderList != null)
                            {
                                // PST export uses one store per source file, opened here through
                                // getPSTPath and CreateNewPSTFile and closed after the folder
                                // loop. Split parts open further stores inside the loop.
                                if (SelectedExportType == "pst")
                                {
                                    // starting the process for pst
                                    CreateNewPSTFile(getPSTPath(ExportFolder), DestinationStoreName);

                                    // Migrate the items in the folderlist by starting the loop
                                    foreach (clsFolderList storeFolder in FolderList)
                                    {
                                        // itemCounter numbers the messages of the current folder
                                        // for progress and the 30-item stop. itemCount counts
                                        // messages since the last size check and is reset to 0
                                        // after each check, so the file size is polled every 31st
                                        // message, e.g. after messages 31, 62 and 93 of a folder.
                                        int itemCounter = 0;
                                        int itemCount = 0;

                                        // Check for the cancellation
                                        if (isCancel)
                                        {
                                            break;
                                        }

                                        // Check if the folder is selected and linked to the tree
                                        if (storeFolder.TreeNode != null && CheckIfNodeIsChecked(storeFolder.TreeNode.FullPath))
                                        {
                                            // Any exception for this folder, including a null
                                            // CurrentPstFolder or a closed store, abandons just
                                            // this folder and moves on to the next one.
                                            try
                                            {
                                                // Makes the folder path relative to its source. With
                                                // FilePath "C:\d\src" and FullPath "C:\d\src\Inbox",
                                                // it becomes "\Inbox". A folder whose path equals
                                                // FilePath becomes empty and is named after the
                                                // source's FileName instead.
                                                string DisplaySourceFolderPath = storeFolder.FullPath;
                                                DisplaySourceFolderPath = DisplaySourceFolderPath.Replace(srcfList.FilePath, "");

                                                if (string.IsNullOrEmpty(DisplaySourceFolderPath))
                                                {
                                                    DisplaySourceFolderPath = srcfList.FileName;
                                                }
                                                int totalMsgs = 0;
                                                // A null list skips the message files; the folder's
                                                // mbox files below are still exported.
                                                if (storeFolder.MimeFileList != null)
                                                {
                                                    var MimeFileList = storeFolder.MimeFileList;
                                                    totalMsgs = MimeFileList.Count;
                                                    // The folder chain is first created under the PST
                                                    // root with folder classes. CreateTreeStore then
                                                    // walks the same segments to find the leaf and store
                                                    // it in CurrentPstFolder, which is where AddMessage writes.
                                                    CreateFolderStore(DisplaySourceFolderPath, "IPF");
                                                    CreateTreeStore(DisplaySourceFolderPath);
                                                    // The log row is added after the folder chain
                                                    // exists, with the message count as the bar's range.
                                                    DisplayStatus(DisplaySourceFolderPath, totalMsgs);
                                                    if (totalMsgs > 0)
                                                    {
                                                        foreach (var fileName in MimeFileList)
                                                        {
                                                            // Both counters rise before the split and stop
                                                            // tests, so the first message of a folder is number
                                                            // 1.
                                                            itemCounter++;
                                                            itemCount++;

                                                            // A new PST file is started once the current one reaches the selected size
                                                            if (chkAutoSplit.Checked && vsizelimit != 0 && vsizelimit > 0 && itemCount > 30)
                                                            {
                                                                try
                                                                {
                                                                    // Measures the file on disk at NewPSTPath, the part
                                                                    // currently being written.
                                                                    long fileSize = GetPSTSize(NewPSTPath);

                                                                    if (fileSize >= vsizelimit)
                                                                    {
                                                                        // The current PST must be disposed before the next
                                                                        // part is created. Otherwise later AddMessage calls
                                                                        // would still reach the old store through CurrentPstFolder.
                                                                        ClosePSTFile();
                                                                        CreateNewPSTFile(getPSTPath(ExportFolder), DestinationStoreName);
                                                                        // The folder chain is rebuilt in the new part, and
                                                                        // CreateTreeStore then re-points CurrentPstFolder at its
                                                                        // leaf. Without both calls, the messages that follow
                                                                        // would go to a folder in the disposed store.
                                                                        CreateFolderStore(DisplaySourceFolderPath, "IPF");
                                                                        CreateTreeStore(DisplaySourceFolderPath);
                                                                    }
                                                                }
                                                                catch
                                                                {

                                                                }
                                                                // Reset whether or not a new part was started, so
                                                                // the next check comes 31 messages later.
                                                                itemCount = 0;
                                                            }

                                                            // Stored before the stop test, so a folder cut off
                                                            // by the 30-item rule shows 31 saved in its row
                                                            // although 30 messages were handled.
                                                            LogProgress.saved_message_count = itemCounter;
                                                            // Stops this folder's message loop on cancel, or
                                                            // after 30 items when SoftwareAs is anything but
                                                            // "Trial". After a cancel, the outer folder loop
                                                            // ends at its next isCancel check. The 30-item rule
                                                            // only moves the run on to the folder's mbox files
                                                            // and then to the next folder.
                                                            if (isCancel || (SoftwareAs != "Trial" && itemCounter > 30)) { break; }

                                                            try
                                                            {
                                                                // A file that is no longer there is skipped without
                                                                // error, but itemCounter has already advanced, so
                                                                // the numbering still counts it.
                                                                if (File.Exists(fileName))
                                                                {
                                                                    // Loads the message file as a MailMessage, which the
                                                                    // next step converts to the MapiMessage form that
                                                                    // AddMessage takes.
                                                                    Aspose.Email.MailMessage outlookmessage = Aspose.Email.MailMessage.Load(fileName);
                                                                    if (outlookmessage != null)
                                                                    {
                                                                        var message = Aspose.Email.Mapi.MapiMessage.FromMailMessage(outlookmessage);

                                                                        if (message != null)
                                                                        {
                                                                            // Messages are added to CurrentPstFolder, the folder
                                                                            // resolved last by CreateTreeStore. If that lookup
                                                                            // failed, CurrentPstFolder still points at the previous
                                                                            // folder.
                                                                            CurrentPstFolder.AddMessage(message);
                                                                            // Progress uses itemCounter out of totalMsgs and
                                                                            // shows the subject on the status label.
                                                                            ExportStatus(itemCounter, totalMsgs, message.Subject);
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                            catch { }
                                                        }
                                                    }
                                                }


                                                // Each non-empty mbox file of the folder gets its
                                                // own PST folder, named by the mbox path made
                                                // relative to the source file.
                                                if (storeFolder.MboxFileList != null && storeFolder.MboxFileList.Count > 0)
                                                {
                                                    foreach (string fl in storeFolder.MboxFileList)
                                                    {
                                                        try
                                                        {
                                                            System.IO.FileInfo mboxFile = new System.IO.FileInfo(fl);


                                                            if (mboxFile != null && mboxFile.Length > 0)
                                                            {
                                                                // DisplaySourceFolderPath now names the mbox file,
                                                                // not the folder, for both the PST folder chain and
                                                                // the log row.
                                                                DisplaySourceFolderPath = fl;
                                                                DisplaySourceFolderPath = DisplaySourceFolderPath.Replace(srcfList.FilePath, "");

                                                                if (string.IsNullOrEmpty(DisplaySourceFolderPath))
                                                                {
                                                                    DisplaySourceFolderPath = srcfList.FileName;
                                                                }
                                                                var mboxReader = new MboxrdStorageReader(fl, true);
                                                                // The reported total sets the bar range and the
                                                                // denominator in the status text.
                                                                totalMsgs = mboxReader.GetTotalItemsCount();
                                                                CreateFolderStore(DisplaySourceFolderPath, "IPF");
                                                                CreateTreeStore(DisplaySourceFolderPath);
                                                                DisplayStatus(DisplaySourceFolderPath, totalMsgs);

                                                                Aspose.Email.MailMessage eml;
                                                                eml = mboxReader.ReadNextMessage();
                                                                // itemCounter restarts for each mbox file, but
                                                                // itemCount carries on from the message files, so
                                                                // the first size check here can come before 31 mbox
                                                                // messages.
                                                                itemCounter = 0;

                                                                while (eml != null)
                                                                {

                                                                    itemCounter++;
                                                                    itemCount++;

                                                                    // A new PST file is started once the current one reaches the selected size
                                                                    if (chkAutoSplit.Checked && vsizelimit != 0 && vsizelimit > 0 && itemCount > 30)
                                                                    {
                                                                        try
                                                                        {
                                                                            long fileSize = GetPSTSize(NewPSTPath);

                                                                            if (fileSize >= vsizelimit)
                                                                            {
                                                                                ClosePSTFile();
                                                                                // Same part rollover as in the message-file loop:
                                                                                // the old store is disposed, the next part is
                                                                                // opened, and the folder chain is rebuilt before
                                                                                // more messages are added.
                                                                                CreateNewPSTFile(getPSTPath(ExportFolder), DestinationStoreName);
                                                                                CreateFolderStore(DisplaySourceFolderPath, "IPF");
                                                                                CreateTreeStore(DisplaySourceFolderPath);
                                                                            }
                                                                        }
                                                                        catch
                                                                        {

                                                                        }
                                                                        itemCount = 0;
                                                                    }

                                                                    LogProgress.saved_message_count = itemCounter;
                                                                    // A break here still reaches the reader's Dispose
                                                                    // after the loop.
                                                                    if (isCancel || (SoftwareAs != "Trial" && itemCounter > 30)) { break; }

                                                                    try
                                                                    {
                                                                        if (eml != null)
                                                                        {
                                                                            Aspose.Email.Mapi.MapiMessage message = Aspose.Email.Mapi.MapiMessage.FromMailMessage(eml);
                                                                            if (message != null)
                                                                            {
                                                                                CurrentPstFolder.AddMessage(message);
                                                                                ExportStatus(itemCounter, totalMsgs, message.Subject);
                                                                            }
                                                                        }
                                                                    }
                                                                    catch { }


                                                                    eml = mboxReader.ReadNextMessage();
                                                                }
                                                                // Reached after the loop ends normally or by break.
                                                                // An exception thrown by ReadNextMessage goes to the
                                                                // catch below instead.
                                                                mboxReader.Dispose();
                                                            }

                                                        }
                                                        catch
                                                        {

                                                        }

                                                    }
                                                }
                                            }
                                            catch
                                            {

                                            }


                                        }

                                    }
                                }


                                else if (SelectedExportType == "msg" || SelectedExportType == "vcard" || SelectedExportType == "ics" || SelectedExportType == "pdf" || SelectedExportType == "eml" || SelectedExportType == "html" || SelectedExportType == "emlx")
                                {
                                    // One PDF converter per source file, given tempPath. This
                                    // branch serves msg, vcard, ics, pdf, eml, html and emlx, with
                                    // msg handled by the final else.
                                    PDFCreator pdfCreator = new PDFCreator();
                                    pdfCreator.tempPath = tempPath;

                                    // Migrate the items in the folderlist by starting the loop
                                    foreach (clsFolderList storeFolder in FolderList)
                                    {
                                        // Check for the cancellation
                                        if (isCancel)
                                        {
                                            break;
                                        }

                                        // Check if the folder is selected and linked to the tree
                                        if (storeFolder.TreeNode != null && CheckIfNodeIsChecked(storeFolder.TreeNode.FullPath))
                                        {
                                            try
                                            {
                                                string DisplaySourceFolderPath = storeFolder.FullPath;

                                                DisplaySourceFolderPath = DisplaySourceFolderPath.Replace(srcfList.FilePath, "");

                                                if (string.IsNullOrEmpty(DisplaySourceFolderPath))
                                                {
                                                    DisplaySourceFolderPath = srcfList.FileName;
                                                }
                                                int iMsgCount = 0;
                                                // The output directory is ExportFolder, then
                                                // DestinationStoreName, then the relative folder
                                                // path with colons and slashes removed. For example,
                                                // "D:\Out" and "\Inbox\Work" for EML give
                                                // "D:\Out\valbeRix_Removed_Corrupted_EML\Inbox\Work".
                                                string outputFolder = GetFolderpath(ExportFolder, DestinationStoreName);
                                                outputFolder = GetFolderpath(outputFolder, CreateExportFileName(DisplaySourceFolderPath));
                                                // Tildes are removed from the whole path, including
                                                // any in ExportFolder itself.
                                                while (outputFolder.Contains("~"))
                                                    outputFolder = outputFolder.Replace("~", "");

                                                // Creates every missing level of the path, and does
                                                // nothing when it already exists.
                                                System.IO.Directory.CreateDirectory(outputFolder);

                                                if (storeFolder.MimeFileList != null)
                                                {
                                                    try
                                                    {
                                                        iMsgCount = storeFolder.MimeFileList.Count;
                                                        // Added before the empty test, so a folder with no
                                                        // message files still gets a row.
                                                        DisplayStatus(DisplaySourceFolderPath, iMsgCount);
                                                        if (iMsgCount > 0)
                                                        {
                                                            int iItemCount = 0;
                                                            foreach (var fileName in storeFolder.MimeFileList)
                                                            {
                                                                iItemCount++;

                                                                // Check for the cancellation
                                                                if (isCancel || (SoftwareAs != "Trial" && iItemCount > 30)) { break; }

                                                                try
                                                                {
                                                                    if (File.Exists(fileName))
                                                                    {
                                                                        Aspose.Email.MailMessage outlookmessage = Aspose.Email.MailMessage.Load(fileName);
                                                                        if (outlookmessage != null)
                                                                        {
                                                                            var message = Aspose.Email.Mapi.MapiMessage.FromMailMessage(outlookmessage);

                                                                            if (message != null)
                                                                            {
                                                                                string subject;
                                                                                string FileName;
                                                                                // Files are named by their 1-based position, padded
                                                                                // to at least four digits: item 7 gives "0007" and
                                                                                // item 12345 gives "12345". The message subject is
                                                                                // not used in the name, so names stay unique within
                                                                                // a folder whatever the subjects are.
                                                                                subject = string.Format("{0:0000}", iItemCount);

                                                                                if (string.IsNullOrEmpty(subject))
                                                                                {
                                                                                    subject = "";
                                                                                }

                                                                                // The padded number is never empty and holds only
                                                                                // digits, so the check above and these removals
                                                                                // leave it unchanged.
                                                                                subject = subject.Replace("Subject:", "");
                                                                                subject = subject.Replace("/", "");
                                                                                subject = subject.Replace(@"\", "");
                                                                                subject = subject.Replace("Subject:", "");
                                                                                subject = subject.Replace("~", "");
                                                                                subject = subject.Replace(@"\", "");
                                                                                subject = subject.Replace(@"*", "");
                                                                                subject = subject.Replace(@"｜", "");
                                                                                subject = subject.Replace(@":", "");
                                                                                subject = subject.Replace(@"?", "");

                                                                                // The extension is the export type itself, e.g.
                                                                                // "0007.eml", "0007.vcard", "0007.ics", "0007.html",
                                                                                // "0007.pdf" or "0007.msg".
                                                                                FileName = Path.Combine(outputFolder, subject + "." + SelectedExportType);

                                                                                if (SelectedExportType == "vcard")
                                                                                {
                                                                                    try
                                                                                    {
                                                                                        // The count is set before the save, so a failed save
                                                                                        // is still counted as saved.
                                                                                        LogProgress.saved_message_count = iItemCount;
                                                                                        // ToMapiMessageItem returns the typed item. For
                                                                                        // anything that is not a contact the cast throws and
                                                                                        // the catch skips it, so only contacts produce
                                                                                        // .vcard files.
                                                                                        MapiContact vcard = (MapiContact)message.ToMapiMessageItem();
                                                                                        vcard.Save(FileName, ContactSaveFormat.VCard);
                                                                                    }
                                                                                    catch { }
                                                                                }
                                                                                else if (SelectedExportType == "ics")
                                                                                {
                                                                                    try
                                                                                    {
                                                                                        LogProgress.saved_message_count = iItemCount;
                                                                                        // Same pattern for calendar items: other messages
                                                                                        // fail the cast and produce no .ics file.
                                                                                        MapiCalendar ics = (MapiCalendar)message.ToMapiMessageItem();
                                                                                        ics.Save(FileName, AppointmentSaveFormat.Ics);
                                                                                    }
                                                                                    catch { }
                                                                                }
                                                                                else if (SelectedExportType == "eml")
                                                                                {
                                                                                    try
                                                                                    {
                                                                                        LogProgress.saved_message_count = iItemCount;
                                                                                        message.Save(FileName, Aspose.Email.SaveOptions.CreateSaveOptions(Aspose.Email.MailMessageSaveType.EmlFormat));
                                                                                    }
                                                                                    catch { }
                                                                                }
                                                                                else if (SelectedExportType == "emlx")
                                                                                {
                                                                                    try
                                                                                    {
                                                                                        LogProgress.saved_message_count = iItemCount;
                                                                                        message.Save(FileName, Aspose.Email.SaveOptions.CreateSaveOptions(Aspose.Email.MailMessageSaveType.EmlxFormat));
                                                                                    }
                                                                                    catch { }
                                                                                }
                                                                                else if (SelectedExportType == "html")
                                                                                {
                                                                                    try
                                                                                    {
                                                                                        // Calendar, contact, sticky note and task items are
                                                                                        // not written as HTML. MessageClass is matched by
                                                                                        // substring; notes are "IPM.StickyNote", so ordinary
                                                                                        // "IPM.Note" mail is written.
                                                                                        if (!message.MessageClass.ToLower().Contains("calendar") && !message.MessageClass.ToLower().Contains("contact") && !message.MessageClass.ToLower().Contains("stickynote") && !message.MessageClass.ToLower().Contains("task"))
                                                                                        {
                                                                                            LogProgress.saved_message_count = iItemCount;
                                                                                            message.Save(FileName, Aspose.Email.SaveOptions.CreateSaveOptions(Aspose.Email.MailMessageSaveType.HtmlFormat));
                                                                                        }
                                                                                    }
                                                                                    catch { }
                                                                                }
                                                                                else if (SelectedExportType == "mhtml")
                                                                                {
                                                                                    try
                                                                                    {
                                                                                        if (!message.MessageClass.ToLower().Contains("calendar") && !message.MessageClass.ToLower().Contains("contact") && !message.MessageClass.ToLower().Contains("stickynote") && !message.MessageClass.ToLower().Contains("task"))
                                                                                        {
                                                                                            LogProgress.saved_message_count = iItemCount;
                                                                                            message.Save(FileName, Aspose.Email.SaveOptions.CreateSaveOptions(Aspose.Email.MailMessageSaveType.MHtmlFormat));
                                                                                        }
                                                                                    }
                                                                                    catch { }
                                                                                }
                                                                                else if (SelectedExportType == "pdf")
                                                                                {
                                                                                    try
                                                                                    {
                                                                                        LogProgress.saved_message_count = iItemCount;
                                                                                        // Conversion to PDF is left to PDFCreator; an
                                                                                        // exception from it skips just this item.
                                                                                        pdfCreator.CreatePDFFromHTMLFile(message, FileName);
                                                                                    }
                                                                                    catch { }
                                                                                }
                                                                                else
                                                                                {
                                                                                    try
                                                                                    {
                                                                                        LogProgress.saved_message_count = iItemCount;
                                                                                        // The final else serves msg, which has no branch of
                                                                                        // its own, and saves in Outlook message format.
                                                                                        message.Save(FileName, Aspose.Email.SaveOptions.CreateSaveOptions(Aspose.Email.MailMessageSaveType.OutlookMessageFormat));
                                                                                    }
                                                                                    catch
                                                                                    {

                                                                                    }
                                                                                }
                                                                                // The status shows the real subject even though the
                                                                                // file is named by number. Items whose save failed
                                                                                // still reach this call.
                                                                                ExportStatus(iItemCount, iMsgCount, message.Subject);
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                                catch { }
                                                            }
                                                        }

                                                    }
                                                    catch
                                                    {

                                                    }

                                                }
                                                // Each non-empty source mbox of the folder gets its
                                                // own output directory, named after its relative
                                                // path with the file name included. For example,
                                                // "...\Inbox\archive.mbox" becomes a directory
                                                // holding "0000.eml" onward.
                                                if (storeFolder.MboxFileList != null && storeFolder.MboxFileList.Count > 0)
                                                {
                                                    int iItemCount = 0;

                                                    foreach (string fl in storeFolder.MboxFileList)
                                                    {
                                                        try
                                                        {
                                                            System.IO.FileInfo mboxFile = new System.IO.FileInfo(fl);


                                                            if (mboxFile != null && mboxFile.Length > 0)
                                                            {

                                                                // DisplaySourceFolderPath now names the mbox file,
                                                                // for both the output directory and the log row.
                                                                DisplaySourceFolderPath = fl;
                                                                DisplaySourceFolderPath = DisplaySourceFolderPath.Replace(srcfList.FilePath, "");

                                                                if (string.IsNullOrEmpty(DisplaySourceFolderPath))
                                                                {
                                                                    DisplaySourceFolderPath = srcfList.FileName;
                                                                }

                                                                // The reader reports its total first, which becomes
                                                                // the bar range for this file.
                                                                var mboxReader = new MboxrdStorageReader(fl, true);
                                                                iMsgCount = mboxReader.GetTotalItemsCount();
                                                                outputFolder = GetFolderpath(ExportFolder, DestinationStoreName);
                                                                outputFolder = GetFolderpath(outputFolder, CreateExportFileName(DisplaySourceFolderPath));
                                                                while (outputFolder.Contains("~"))
                                                                    outputFolder = outputFolder.Replace("~", "");

                                                                if (!System.IO.Directory.Exists(outputFolder))
                                                                    System.IO.Directory.CreateDirectory(outputFolder);

                                                                DisplayStatus(DisplaySourceFolderPath, iMsgCount);

                                                                Aspose.Email.MailMessage eml;

                                                                eml = mboxReader.ReadNextMessage();

                                                                iItemCount = 0;

                                                                // Here the count starts at 0 and rises at the end of
                                                                // each pass, unlike the message-file loop. Files are
                                                                // numbered from "0000", the stop rule lets items 0
                                                                // to 30 through (31 messages), and the saved count
                                                                // shown lags one behind.
                                                                while (eml != null)
                                                                {
                                                                    LogProgress.saved_message_count = iItemCount;

                                                                    // Check for the cancellation
                                                                    if (isCancel || (SoftwareAs != "Trial" && iItemCount > 30)) { break; }

                                                                    try
                                                                    {
                                                                        var message = Aspose.Email.Mapi.MapiMessage.FromMailMessage(eml);

                                                                        if (message != null)
                                                                        {
                                                                            string subject;
                                                                            string FileName;

                                                                            subject = string.Format("{0:0000}", iItemCount);

                                                                            if (string.IsNullOrEmpty(subject))
                                                                            {
                                                                                subject = "";
                                                                            }

                                                                            subject = subject.Replace("Subject:", "");
                                                                            subject = subject.Replace("/", "");
                                                                            subject = subject.Replace(@"\", "");
                                                                            subject = subject.Replace("Subject:", "");
                                                                            subject = subject.Replace("~", "");
                                                                            subject = subject.Replace(@"\", "");
                                                                            subject = subject.Replace(@"*", "");
                                                                            subject = subject.Replace(@"｜", "");
                                                                            subject = subject.Replace(@":", "");
                                                                            subject = subject.Replace(@"?", "");

                                                                            FileName = Path.Combine(outputFolder, subject + "." + SelectedExportType);
                                                                            if (SelectedExportType == "vcard")
                                                                            {
                                                                                try
                                                                                {
                                                                                    LogProgress.saved_message_count = iItemCount;
                                                                                    Aspose.Email.Mapi.MapiContact vcard = (Aspose.Email.Mapi.MapiContact)message.ToMapiMessageItem();
                                                                                    vcard.Save(FileName, Aspose.Email.Mapi.ContactSaveFormat.VCard);
                                                                                }
                                                                                catch
                                                                                {

                                                                                }
                                                                            }
                                                                            else if (SelectedExportType == "ics")
                                                                            {
                                                                                try
                                                                                {
                                                                                    LogProgress.saved_message_count = iItemCount;
                                                                                    Aspose.Email.Mapi.MapiCalendar ics = (Aspose.Email.Mapi.MapiCalendar)message.ToMapiMessageItem();
                                                                                    ics.Save(FileName, AppointmentSaveFormat.Ics);
                                                                                }
                                                                                catch
                                                                                {

                                                                                }
                                                                            }
                                                                            else if (SelectedExportType == "eml")
                                                                            {
                                                                                try
                                                                                {
                                                                                    LogProgress.saved_message_count = iItemCount;
                                                                                    message.Save(FileName, Aspose.Email.SaveOptions.CreateSaveOptions(Aspose.Email.MailMessageSaveType.EmlFormat));
                                                                                }
                                                                                catch
                                                                                {

                                                                                }
                                                                            }
                                                                            else if (SelectedExportType == "emlx")
                                                                            {
                                                                                try
                                                                                {
                                                                                    LogProgress.saved_message_count = iItemCount;
                                                                                    message.Save(FileName, Aspose.Email.SaveOptions.CreateSaveOptions(Aspose.Email.MailMessageSaveType.EmlxFormat));
                                                                                }
                                                                                catch
                                                                                {

                                                                                }
                                                                            }
                                                                            else if (SelectedExportType == "html")
                                                                            {
                                                                                try
                                                                                {
                                                                                    if (!message.MessageClass.ToLower().Contains("calendar") && !message.MessageClass.ToLower().Contains("contact") && !message.MessageClass.ToLower().Contains("stickynote") && !message.MessageClass.ToLower().Contains("task"))
                                                                                    {
                                                                                        LogProgress.saved_message_count = iItemCount;
                                                                                        message.Save(FileName, Aspose.Email.SaveOptions.CreateSaveOptions(Aspose.Email.MailMessageSaveType.HtmlFormat));
                                                                                    }
                                                                                }
                                                                                catch
                                                                                {

                                                                                }
                                                                            }
                                                                            else if (SelectedExportType == "mhtml")
                                                                            {
                                                                                try
                                                                                {
                                                                                    if (!message.MessageClass.ToLower().Contains("calendar") && !message.MessageClass.ToLower().Contains("contact") && !message.MessageClass.ToLower().Contains("stickynote") && !message.MessageClass.ToLower().Contains("task"))
                                                                                    {
                                                                                        LogProgress.saved_message_count = iItemCount;
                                                                                        message.Save(FileName, Aspose.Email.SaveOptions.CreateSaveOptions(Aspose.Email.MailMessageSaveType.MHtmlFormat));
                                                                                    }
                                                                                }
                                                                                catch
                                                                                {

                                                                                }
                                                                            }
                                                                            else if (SelectedExportType == "pdf")
                                                                            {
                                                                                try
                                                                                {
                                                                                    LogProgress.saved_message_count = iItemCount;

                                                                                    pdfCreator.CreatePDFFromHTMLFile(message, FileName);
                                                                                }
                                                                                catch
                                                                                {

                                                                                }
                                                                            }
                                                                            else
                                                                            {
                                                                                try
                                                                                {
                                                                                    LogProgress.saved_message_count = iItemCount;
                                                                                    message.Save(FileName, Aspose.Email.SaveOptions.CreateSaveOptions(Aspose.Email.MailMessageSaveType.OutlookMessageFormat));
                                                                                }
                                                                                catch
                                                                                {

                                                                                }
                                                                            }
                                                                            ExportStatus(iItemCount, iMsgCount, message.Subject);
                                                                        }

                                                                    }
                                                                    catch { }

                                                                    // Raised even when the conversion above threw, so
                                                                    // file numbers stay aligned with positions in the
                                                                    // mbox.
                                                                    iItemCount++;

                                                                    eml = mboxReader.ReadNextMessage();
                                                                }
                                                                mboxReader.Dispose();
                                                            }
                                                        }
                                                        catch
                                                        {

                                                        }

                                                    }
                                                }


                                            }
                                            catch
                                            {


                                            }


                                        }

                                    }
                                }



                                else if (SelectedExportType == "mbox")
                                {
                                    // mbox export: each checked folder's message files go into one
                                    // .mbox file. Each of the folder's source mbox files is
                                    // rewritten into a .mbox file of its own, all in the folder's
                                    // output directory.
                                    foreach (clsFolderList storeFolder in FolderList)
                                    {
                                        // Check for the cancellation
                                        if (isCancel)
                                        {
                                            break;
                                        }

                                        // Check if the folder is selected and linked to the tree
                                        if (storeFolder.TreeNode != null && CheckIfNodeIsChecked(storeFolder.TreeNode.FullPath))
                                        {
                                            try
                                            {
                                                // Assign the source file path to the destination file path
                                                string DisplaySourceFolderPath = storeFolder.FullPath;
                                                int iMsgCount = 0;

                                                DisplaySourceFolderPath = DisplaySourceFolderPath.Replace(srcfList.FilePath, "");

                                                if (string.IsNullOrEmpty(DisplaySourceFolderPath))
                                                {
                                                    DisplaySourceFolderPath = srcfList.FileName;
                                                }

                                                try
                                                {
                                                    // A null MimeFileList throws here and leaves the
                                                    // count at 0, which later skips the message-file
                                                    // part.
                                                    iMsgCount = storeFolder.MimeFileList.Count;
                                                }
                                                catch
                                                {
                                                }

                                                // The output directory is
                                                // ExportFolder\DestinationStoreName\relative path.
                                                // GetFolderpath splits the joined string on
                                                // backslashes, so the store name and each path part
                                                // become separate levels.
                                                string outputFolder = GetFolderpath(ExportFolder, DestinationStoreName + @"\" + CreateExportFileName(DisplaySourceFolderPath));
                                                while (outputFolder.Contains("~"))
                                                    outputFolder = outputFolder.Replace("~", "");
                                                // CreateExportFileName already removed slashes from
                                                // the relative path, so this only converts any
                                                // slashes in ExportFolder or the store name.
                                                outputFolder = outputFolder.Replace("/", "\\");

                                                if (!System.IO.Directory.Exists(outputFolder))
                                                    System.IO.Directory.CreateDirectory(outputFolder);

                                                if (storeFolder.MimeFileList != null)
                                                {
                                                    string mboxFilePath;
                                                    // The .mbox file takes the last part of the folder's
                                                    // full path and sits inside that folder's own
                                                    // directory, e.g. "...\Inbox\Work\Work.mbox".
                                                    mboxFilePath = outputFolder + @"\" + GetLastPathSegment(storeFolder.FullPath) + ".mbox";

                                                    try
                                                    {
                                                        // A folder with no message files gets no .mbox file
                                                        // and no log row.
                                                        if (iMsgCount > 0)
                                                        {
                                                            int iItemCount = 0;

                                                            mbox = new MboxrdStorageWriter(mboxFilePath, true);

                                                            DisplayStatus(DisplaySourceFolderPath, iMsgCount);
                                                            foreach (var fileName in storeFolder.MimeFileList)
                                                            {
                                                                iItemCount++;
                                                                // Check for the cancellation
                                                                if (isCancel || (SoftwareAs != "Trial" && iItemCount > 30))
                                                                {
                                                                    break;
                                                                }

                                                                // Stored before conversion, so filtered items and
                                                                // failures are counted as saved in the row.
                                                                LogProgress.saved_message_count = iItemCount;
                                                                try
                                                                {
                                                                    if (System.IO.File.Exists(fileName))
                                                                    {
                                                                        Aspose.Email.MailMessage outlookmessage = Aspose.Email.MailMessage.Load(fileName);

                                                                        if (outlookmessage != null)
                                                                        {

                                                                            var message = Aspose.Email.Mapi.MapiMessage.FromMailMessage(outlookmessage);

                                                                            // Only mail-like items are written to mbox.
                                                                            // Calendar, sticky note, report, task and contact
                                                                            // classes are matched by lower-case substring.
                                                                            if (message != null && !message.MessageClass.ToLower().Contains("calendar") && !message.MessageClass.ToLower().Contains("stickynote") && !message.MessageClass.ToLower().Contains("report") && !message.MessageClass.ToLower().Contains("task") && !message.MessageClass.ToLower().Contains("contact"))
                                                                            {
                                                                                try
                                                                                {
                                                                                    // Converts from MAPI back to a MIME MailMessage with
                                                                                    // default conversion options, because the mbox
                                                                                    // writer takes a MailMessage.
                                                                                    mbox.WriteMessage(message.ToMailMessage(new Aspose.Email.Mapi.MailConversionOptions()));
                                                                                    ExportStatus(iItemCount, iMsgCount, message.Subject);
                                                                                }
                                                                                catch
                                                                                {

                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                                catch
                                                                {

                                                                }


                                                            }
                                                            // Disposing the writer releases the .mbox file; a
                                                            // break out of the loop still reaches this line.
                                                            mbox.Dispose();
                                                        }
                                                    }
                                                    catch
                                                    {

                                                    }

                                                }
                                                // Each existing source mbox becomes a file named
                                                // after its own name up to the first dot, so
                                                // "a.b.mbox" gives "a.mbox". It lands in the
                                                // folder's output directory computed above.
                                                if (storeFolder.MboxFileList != null && storeFolder.MboxFileList.Count > 0)
                                                {
                                                    int iItemCount = 0;

                                                    foreach (string fl in storeFolder.MboxFileList)
                                                    {

                                                        if (System.IO.File.Exists(fl))
                                                        {

                                                            // For a path with no name part this is null. The dot
                                                            // test then skips, and the output file is named just
                                                            // ".mbox".
                                                            string mboxName = GetLastPathSegment(fl);


                                                            if (!string.IsNullOrEmpty(mboxName) && mboxName.Contains('.'))
                                                            {
                                                                mboxName = mboxName.Split(new char[] { '.' })[0];
                                                            }

                                                            string FileName = GetFolderpath(outputFolder, mboxName + ".mbox");


                                                            if (!System.IO.Directory.Exists(outputFolder))
                                                                System.IO.Directory.CreateDirectory(outputFolder);

                                                            try
                                                            {

                                                                var mboxReader = new MboxrdStorageReader(fl, true);

                                                                Aspose.Email.MailMessage eml;
                                                                // The log row is added even when the count is 0,
                                                                // unlike the message-file part above, but no writer
                                                                // is opened in that case.
                                                                iMsgCount = mboxReader.GetTotalItemsCount();
                                                                DisplayStatus(DisplaySourceFolderPath, iMsgCount);

                                                                if (iMsgCount > 0)
                                                                {
                                                                    mbox = new MboxrdStorageWriter(FileName, true);

                                                                    eml = mboxReader.ReadNextMessage();
                                                                    iItemCount = 0;
                                                                    while (eml != null)
                                                                    {
                                                                        iItemCount++;

                                                                        // Check for the cancellation
                                                                        if (isCancel || (SoftwareAs != "Trial" && iItemCount > 30))
                                                                        {
                                                                            break;
                                                                        }

                                                                        LogProgress.saved_message_count = iItemCount;

                                                                        try
                                                                        {
                                                                            if (eml != null)
                                                                            {
                                                                                var message = Aspose.Email.Mapi.MapiMessage.FromMailMessage(eml);

                                                                                if (message != null && !message.MessageClass.ToLower().Contains("calendar") && !message.MessageClass.ToLower().Contains("stickynote") && !message.MessageClass.ToLower().Contains("report") && !message.MessageClass.ToLower().Contains("task") && !message.MessageClass.ToLower().Contains("contact"))
                                                                                {
                                                                                    try
                                                                                    {
                                                                                        mbox.WriteMessage(message.ToMailMessage(new Aspose.Email.Mapi.MailConversionOptions()));
                                                                                        ExportStatus(iItemCount, iMsgCount, message.Subject);
                                                                                    }
                                                                                    catch
                                                                                    {

                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                        catch
                                                                        {

                                                                        }

                                                                        eml = mboxReader.ReadNextMessage();
                                                                    }


                                                                    mbox.Dispose();
                                                                }
                                                                mboxReader.Dispose();
                                                            }
                                                            catch (Exception ex)
                                                            {
                                                                // This is the only catch that reports anything,
                                                                // writing the message to the console; the others
                                                                // discard their exceptions.
                                                                Console.WriteLine(ex.Message);
                                                            }

                                                        }
                                                    }
                                                }

                                            }
                                            catch
                                            {


                                            }


                                        }

                                    }
                                }

                                else if (SelectedExportType == "csv")
                                {


                                    // CSV export first writes message files into a staging tree
                                    // under the user's temp folder (GetTempPath plus
                                    // "valbeRix_Removed_Corrupted_CSV"), then runs a helper over
                                    // that tree.
                                    string stagingFolder = GetFolderpath(Path.GetTempPath(), DestinationStoreName);
                                    //delete directory
                                    try
                                    {
                                        // Clears what an earlier run left. If the folder does not
                                        // exist yet, RecursiveDelete throws and the
                                        // CreateDirectory after it is skipped. The per-folder
                                        // CreateDirectory calls below then create the staging
                                        // folder along with their own directories.
                                        RecursiveDelete(new DirectoryInfo(stagingFolder));

                                        System.IO.Directory.CreateDirectory(stagingFolder);
                                    }
                                    catch
                                    {

                                    }

                                    // Migrate the items in the folderlist by starting the loop
                                    foreach (clsFolderList storeFolder in FolderList)
                                    {
                                        // Check for the cancellation
                                        if (isCancel)
                                        {
                                            break;
                                        }

                                        // Check if the folder is selected and linked to the tree
                                        if (storeFolder.TreeNode != null && CheckIfNodeIsChecked(storeFolder.TreeNode.FullPath))
                                        {
                                            try
                                            {
                                                // Assign the source file path to the destination file path
                                                string DisplaySourceFolderPath = storeFolder.FullPath;


                                                DisplaySourceFolderPath = DisplaySourceFolderPath.Replace(srcfList.FilePath, "");

                                                if (string.IsNullOrEmpty(DisplaySourceFolderPath))
                                                {
                                                    DisplaySourceFolderPath = srcfList.FileName;
                                                }

                                                int iMsgCount = 0;

                                                // Staging directories mirror the relative folder
                                                // paths, without the store-name level that the other
                                                // formats use.
                                                string outputFolder = GetFolderpath(stagingFolder, CreateExportFileName(DisplaySourceFolderPath));
                                                for (; outputFolder.Contains("~"); )
                                                {
                                                    outputFolder = outputFolder.Replace("~", "");
                                                }
                                                System.IO.Directory.CreateDirectory(outputFolder);



                                                if (storeFolder.MimeFileList != null)
                                                {
                                                    try
                                                    {
                                                        iMsgCount = storeFolder.MimeFileList.Count;
                                                        DisplayStatus(DisplaySourceFolderPath, iMsgCount);
                                                        if (iMsgCount > 0)
                                                        {
                                                            int iItemCount = 0;
                                                            foreach (var fileName in storeFolder.MimeFileList)
                                                            {
                                                                iItemCount++;
                                                                // Check for the cancellation
                                                                if (isCancel || (SoftwareAs != "Trial" && iItemCount > 30))
                                                                {
                                                                    break;
                                                                }

                                                                LogProgress.saved_message_count = iItemCount;

                                                                try
                                                                {
                                                                    if (System.IO.File.Exists(fileName))
                                                                    {
                                                                        Aspose.Email.MailMessage outlookmessage = Aspose.Email.MailMessage.Load(fileName);
                                                                        if (outlookmessage != null)
                                                                        {
                                                                            var message = Aspose.Email.Mapi.MapiMessage.FromMailMessage(outlookmessage);

                                                                            if (message != null)
                                                                            {
                                                                                // Only mail-like items are staged. The same
                                                                                // substring tests as in the mbox export leave out
                                                                                // calendar, sticky note, report, task and contact
                                                                                // classes.
                                                                                if (!message.MessageClass.ToLower().Contains("calendar") && !message.MessageClass.ToLower().Contains("stickynote") && !message.MessageClass.ToLower().Contains("report") && !message.MessageClass.ToLower().Contains("task") && !message.MessageClass.ToLower().Contains("contact"))
                                                                                {
                                                                                    string subject;

                                                                                    // Unlike the per-message formats, CSV staging names
                                                                                    // files after the subject. For example, "Re: Hello?"
                                                                                    // on item 3 becomes "Re Hello" and then "Re Hello3".
                                                                                    // An empty or null subject gives just the number.
                                                                                    subject = message.Subject;

                                                                                    if (string.IsNullOrEmpty(subject))
                                                                                    {
                                                                                        subject = "";
                                                                                    }

                                                                                    subject = subject.Replace("Subject:", "");
                                                                                    subject = subject.Replace("/", "");
                                                                                    subject = subject.Replace(@"\", "");
                                                                                    subject = subject.Replace("Subject:", "");
                                                                                    subject = subject.Replace("~", "");
                                                                                    subject = subject.Replace(@"\", "");
                                                                                    subject = subject.Replace(@"*", "");
                                                                                    subject = subject.Replace(@"｜", "");
                                                                                    subject = subject.Replace(@":", "");
                                                                                    subject = subject.Replace(@"?", "");

                                                                                    // The appended number keeps two messages with the
                                                                                    // same subject in one folder from sharing a file.
                                                                                    subject = subject + iItemCount.ToString();
                                                                                    // The test is on the whole path string, not the file
                                                                                    // name. Above 250 characters, the subject is cut to
                                                                                    // its first 25 characters, which can drop the
                                                                                    // appended number. A subject shorter than 25
                                                                                    // characters in such a long path makes Substring
                                                                                    // throw, and the catch skips the item.
                                                                                    if (GetFileLen(outputFolder + @"\" + subject) > 250)
                                                                                    {
                                                                                        subject = subject.Substring(0, 25);
                                                                                    }

                                                                                    // The staged file gets a .msg extension, while
                                                                                    // SaveOptions.DefaultEml selects EML content. The
                                                                                    // helper later reads the staging folder as a whole.
                                                                                    message.Save(outputFolder + @"\" + subject + ".msg", Aspose.Email.SaveOptions.DefaultEml);
                                                                                }

                                                                                // Progress is reported for every converted message,
                                                                                // including those the class filter left out of the
                                                                                // staging tree.
                                                                                ExportStatus(iItemCount, iMsgCount, message.Subject);

                                                                            }

                                                                        }
                                                                    }
                                                                }
                                                                catch
                                                                {

                                                                }


                                                            }
                                                        }

                                                    }
                                                    catch
                                                    {

                                                    }

                                                }
                                                // Each source mbox of the folder is staged into its
                                                // own directory, named by its relative path with the
                                                // file name included.
                                                if (storeFolder.MboxFileList != null && storeFolder.MboxFileList.Count > 0)
                                                {
                                                    int iItemCount = 0;

                                                    foreach (string fl in storeFolder.MboxFileList)
                                                    {
                                                        try
                                                        {
                                                            System.IO.FileInfo mboxFile = new System.IO.FileInfo(fl);


                                                            if (mboxFile != null && mboxFile.Length > 0)
                                                            {

                                                                DisplaySourceFolderPath = fl;
                                                                DisplaySourceFolderPath = DisplaySourceFolderPath.Replace(srcfList.FilePath, "");

                                                                if (string.IsNullOrEmpty(DisplaySourceFolderPath))
                                                                {
                                                                    DisplaySourceFolderPath = srcfList.FileName;
                                                                }

                                                                var mboxReader = new MboxrdStorageReader(fl, true);
                                                                iMsgCount = mboxReader.GetTotalItemsCount();
                                                                outputFolder = GetFolderpath(stagingFolder, CreateExportFileName(DisplaySourceFolderPath));
                                                                for (; outputFolder.Contains("~"); )
                                                                {
                                                                    outputFolder = outputFolder.Replace("~", "");
                                                                }

                                                                if (!System.IO.Directory.Exists(outputFolder))
                                                                    System.IO.Directory.CreateDirectory(outputFolder);

                                                                DisplayStatus(DisplaySourceFolderPath, iMsgCount);

                                                                Aspose.Email.MailMessage eml;

                                                                eml = mboxReader.ReadNextMessage();
                                                                // Here the count rises before the stop test, as in
                                                                // the message-file loop, so names end in 1, 2, 3 and
                                                                // so on.
                                                                iItemCount = 0;
                                                                while (eml != null)
                                                                {
                                                                    iItemCount++;
                                                                    if (isCancel || (SoftwareAs != "Trial" && iItemCount > 30))
                                                                    {
                                                                        break;
                                                                    }
                                                                    LogProgress.saved_message_count = iItemCount;
                                                                    try
                                                                    {
                                                                        if (eml != null)
                                                                        {
                                                                            var message = Aspose.Email.Mapi.MapiMessage.FromMailMessage(eml);
                                                                            if (message != null)
                                                                            {
                                                                                if (!message.MessageClass.ToLower().Contains("calendar") && !message.MessageClass.ToLower().Contains("stickynote") && !message.MessageClass.ToLower().Contains("report") && !message.MessageClass.ToLower().Contains("task") && !message.MessageClass.ToLower().Contains("contact"))
                                                                                {
                                                                                    string subject;

                                                                                    subject = message.Subject;

                                                                                    if (string.IsNullOrEmpty(subject))
                                                                                    {
                                                                                        subject = "";
                                                                                    }

                                                                                    subject = subject.Replace("Subject:", "");
                                                                                    subject = subject.Replace("/", "");
                                                                                    subject = subject.Replace(@"\", "");
                                                                                    subject = subject.Replace("Subject:", "");
                                                                                    subject = subject.Replace("~", "");
                                                                                    subject = subject.Replace(@"\", "");
                                                                                    subject = subject.Replace(@"*", "");
                                                                                    subject = subject.Replace(@"｜", "");
                                                                                    subject = subject.Replace(@":", "");
                                                                                    subject = subject.Replace(@"?", "");

                                                                                    subject = subject + iItemCount.ToString();
                                                                                    if (GetFileLen(outputFolder + @"\" + subject) > 250)
                                                                                    {
                                                                                        subject = subject.Substring(0, 25);
                                                                                    }

                                                                                    message.Save(outputFolder + @"\" + subject + ".msg", Aspose.Email.SaveOptions.DefaultEml);
                                                                                }

                                                                                ExportStatus(iItemCount, iMsgCount, message.Subject);

                                                                            }


                                                                        }


                                                                    }
                                                                    catch { }

                                                                    eml = mboxReader.ReadNextMessage();

                                                                }
                                                                mboxReader.Dispose();

                                                            }
                                                        }
                                                        catch
                                                        {

                                                        }

                                                    }

                                                }


                                            }
                                            catch
                                            {


                                            }


                                        }

                                    }

                                    // Status update marshalled to the UI thread. On the worker
                                    // thread InvokeRequired is true, so the first branch is the
                                    // one taken.
                                    if (lblSelectFolder.InvokeRequired)
                                    {
                                        MethodInvoker setUpdateStatus = delegate
                                        {
                                            lblStatus.Text = "Generating CSV file...";
                                        };

                                        lblSelectFolder.Invoke(setUpdateStatus);
                                    }
                                    else
                                    {
                                        lblStatus.Text = "Generating CSV file...";
                                    }
                                    //start csv generation
                                    string converterInput = stagingFolder;
                                    // The first helper run writes the CSV directly into
                                    // ExportFolder as "valbeRix_Removed_Corrupted_CSV_file_.csv".
                                    string converterOutput = GetFolderpath(ExportFolder, DestinationStoreName + "_file_.csv");
                                    // The helper executable is expected in the application's
                                    // startup folder.
                                    string converterExe = System.Windows.Forms.Application.StartupPath + "//msgtocsv.exe";
                                    try
                                    {
                                        System.Diagnostics.ProcessStartInfo start = new System.Diagnostics.ProcessStartInfo();
                                        start.FileName = converterExe;
                                        // Arguments are "a", the output path and then the input
                                        // path, each quoted so paths with spaces stay whole.
                                        // WaitForExit blocks the worker until the helper ends. A
                                        // missing helper makes Process.Start throw; the catch
                                        // swallows it, and the next status still says the CSV was
                                        // generated.
                                        start.Arguments = "\"a\" \"" + converterOutput + "\" \"" + converterInput + "\"";
                                        start.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;//hide the window
                                        System.Diagnostics.Process process = System.Diagnostics.Process.Start(start);
                                        process.WaitForExit();
                                    }
                                    catch { }

                                    if (lblSelectFolder.InvokeRequired)
                                    {
                                        MethodInvoker setUpdateStatus = delegate
                                        {
                                            lblStatus.Text = "csv file generated!!!";
                                        };

                                        lblSelectFolder.Invoke(setUpdateStatus);
                                    }
                                    else
                                    {
                                        lblStatus.Text = "csv file generated!!!";
                                    }


                                    try
                                    {
                                        // A second run of the same helper turns the CSV into
                                        // "..._file.xlsx" with the same argument order, then
                                        // deletes the CSV, so a full success leaves only the XLSX.
                                        // If the CSV is missing, this step is skipped. If Start
                                        // throws, the delete is skipped and the CSV stays.
                                        converterInput = converterOutput;
                                        if (File.Exists(converterInput))
                                        {
                                            converterOutput = GetFolderpath(ExportFolder, DestinationStoreName + "_file.xlsx");
                                            System.Diagnostics.ProcessStartInfo start = new System.Diagnostics.ProcessStartInfo();
                                            start.FileName = converterExe;
                                            start.Arguments = "\"a\" \"" + converterOutput + "\" \"" + converterInput + "\"";
                                            start.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;//hide the window
                                            System.Diagnostics.Process process = System.Diagnostics.Process.Start(start);
                                            process.WaitForExit();
                                            File.Delete(converterInput);
                                        }
                                    }
                                    catch { }
                                    //csv generation done
                                    if (lblSelectFolder.InvokeRequired)
                                    {
                                        MethodInvoker setUpdateStatus = delegate
                                        {
                                            lblStatus.Text = "Removing temporary files...";
                                        };

                                        lblSelectFolder.Invoke(setUpdateStatus);
                                    }
                                    else
                                    {
                                        lblStatus.Text = "Removing temporary files...";
                                    }
                                    //delete directory
                                    try
                                    {
                                        // The staging tree is removed even when the conversion
                                        // failed.
                                        RecursiveDelete(new DirectoryInfo(stagingFolder));
                                    }
                                    catch
                                    {

                                    }

                                }
                            }
                            // Closes the source file's PST, or its last split part, before the
                            // next source opens a new one.
                            if (SelectedExportType == "pst")
                            {
                                // Close the PST file
                                ClosePSTFile();
                            }
                        }
                    }
                    catch
                    {

                    }
                }

                // converting finished
                if (pbStatus.InvokeRequired)
                {
                    // Restores the controls for another run and opens ExportFolder in the shell.
                    // When the run was stopped, isCancel is still set here, and the form is closed
                    // just below.
                    MethodInvoker unlockControls = delegate
                    {
                        pbStatus.Value = 0;
                        btnCancel.Text = "Cancel";
                        mbxOutlookStore.Enabled = true;
                        pnlTitle.Enabled = true;
                        btnExport.Enabled = true;
                        lstExportOptions.Enabled = true;

                        // Mono 6.8 cannot shell-open a folder (its xdg-open fallback reports failure
                        // and Process.Start throws); the export is done, so that must not stop the end.
                        try { Process.Start(ExportFolder); } catch (Win32Exception) { }
                        lblStatus.Text = "Export Finished, Click Cancel to exit";
                    };

                    pbStatus.Invoke(unlockControls);
                }
                else
                {
                    // The same restore, done directly. It is reached only when this method runs on
                    // the UI thread, which a BackgroundWorker does not normally do.
                    pbStatus.Value = 0;
                    btnCancel.Text = "Cancel";
                    mbxOutlookStore.Enabled = true;
                    pnlTitle.Enabled = true;
                    btnExport.Enabled = true;
                    lstExportOptions.Enabled = true;
                    // Mono 6.8 cannot shell-open a folder (its xdg-open fallback reports failure
                    // and Process.Start throws); the export is done, so that must not stop the end.
                    try { Process.Start(ExportFolder); } catch (Win32Exception) { }
                    lblStatus.Text = "Export Finished, Click Cancel to exit";
                }
            }

            // Check for the cancellation and exit if cancelled
            if (isCancel)
            {
                // A stopped run closes the form through Invoke and returns before the finished
                // message.
                if (pbStatus.InvokeRequired)
                {
                    MethodInvoker closeForm = delegate
                    {
                        this.Close();
                    };

                    pbStatus.Invoke(closeForm);
                    return;
                }

                this.Close();
                return;
            }

            // Shown from the worker thread with no owner window, so it blocks only the worker
            // until dismissed. With zero sources, this is the only sign that the run ended.
            MessageBox.Show("Export Finished, Click Cancel to exit", pd.pd_title);
        }

        /// <summary>
        /// Deletes a directory tree depth-first: files, then subdirectories, then the directory
        /// itself. Only the directory's own attributes are reset, so a read-only file makes
        /// file.Delete throw. That exception, and the one for a missing directory, go to the
        /// caller.
        /// </summary>
        public static void RecursiveDelete(DirectoryInfo baseDir)
        {
            baseDir.Attributes = FileAttributes.Normal;
            foreach (var file in baseDir.GetFiles())
                file.Delete();

            foreach (var dir in baseDir.GetDirectories())
                RecursiveDelete(dir);

            // Delete(true) also removes any entry added since the listings above.
            baseDir.Delete(true);
        }

        /// <summary>
        /// Returns data.Length, or 0 for null, because the NullReferenceException is caught.
        /// </summary>
        private int GetFileLen(string data)
        {
            int output = 0;
            try
            {
                output = data.Length;
            }
            catch
            {

            }
            return output;
        }

        /// <summary>
        /// Writes the bytes to _FileName after stripping tildes from the name, replacing any
        /// existing file. A null array creates an empty file and still returns true. Any exception,
        /// such as one for a missing directory, returns false.
        /// </summary>
        public bool ByteArrayToFile(string _FileName, byte[] _ByteArray)
        {
            try
            {
                for (; _FileName.Contains("~"); )
                {
                    _FileName = _FileName.Replace("~", "");
                }
                // Open file for writing
                System.IO.FileStream _FileStream =
                   new System.IO.FileStream(_FileName, System.IO.FileMode.Create,
                                            System.IO.FileAccess.Write);
                // Writes a block of bytes to this stream using data from
                // a byte array.
                if (_ByteArray != null)
                {
                    _FileStream.Write(_ByteArray, 0, _ByteArray.Length);
                }

                // close file stream
                _FileStream.Close();

                return true;
            }
            catch
            {

            }

            return false;
        }

        /// <summary>
        /// Removes colons and forward slashes but keeps backslashes, so a relative path stays split
        /// into levels: "\Inbox: Old/2" gives "\Inbox Old2".
        /// </summary>
        private string CreateExportFileName(string fileName)
        {
            fileName = fileName.Replace(":", "");
            return fileName.Replace("/", string.Empty);
        }

        /// <summary>
        /// Enables the split-size controls only while splitting is on. pnlMain as a whole is
        /// enabled and disabled by the export type, not here.
        /// </summary>
        private void OnAutoSplitCheckedChanged(object sender, EventArgs e)
        {
            if (chkAutoSplit.Checked == true)
            {
                lblSkipLarger.Enabled = true;
                ddlSplitMBOX.Enabled = true;
                lblGB.Enabled = true;
            }
            else
            {
                lblSkipLarger.Enabled = false;
                ddlSplitMBOX.Enabled = false;
                lblGB.Enabled = false;
            }
        }

        /// <summary>
        /// Wired to pnlButtons.Paint with no body, so the panel gets only its default painting.
        /// </summary>
        private void OnTabPanelPaint(object sender, PaintEventArgs e)
        {

        }

        /// <summary>
        /// Wired to the split combo's SelectedIndexChanged with no body. The worker reads
        /// ddlSplitMBOX.Text itself at the start of each source.
        /// </summary>
        private void OnSplitSizeChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Handler for the group box's Enter event; it has no body, so entering the group changes
        /// nothing.
        /// </summary>
        private void OnOutlookStoreEnter(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Wired to pnlContainer.Paint with no body. The rounded outline comes from the Region set
        /// in the constructor.
        /// </summary>
        private void DrawingPanel(object sender, PaintEventArgs e)
        {

        }

        /// <summary>
        /// Click handler on lblOptionsHeader with no body, so clicking the header does nothing.
        /// </summary>
        private void OnLnkCloseDetailsClick(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// TextChanged handler with no body. The export reads ExportFolder, not the text box.
        /// </summary>
        private void OnDestinationFolderChanged(object sender, EventArgs e)
        {

        }
    }
}
