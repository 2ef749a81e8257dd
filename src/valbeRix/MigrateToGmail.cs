/*
 * Uploads mail from local source files into folders of an IMAP account through the Aspose
 * ImapClient held in imapclientservices. The caller fills sourceFileListData, MailBoxList,
 * treeView, imapclientservices and tempPath before the form is shown. On load, each file without a
 * mailbox gets one matched by its user part, and the folder tree is flattened for check-state
 * lookups. Migrate starts a BackgroundWorker that walks each file's FolderList, builds the
 * matching IMAP folder path under the file name, selects it, and appends each EML file and each
 * MBOX message through a temporary EML file. Stop sets a flag that the worker reads between
 * folders and messages, and all control updates go through Invoke.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml.Serialization;

using Aspose.Email.Clients.Exchange.WebService;
using ncmExchange=Aspose.Email.Clients.Exchange.WebService;

using Aspose.Email.Clients.Imap;
using ncmImap=Aspose.Email.Clients.Imap;


using Microsoft.Exchange.WebServices.Data;

using Aspose.Email;
using ASEmail=Aspose.Email;

using ASMapi=Aspose.Email.Mapi;

using Aspose.Email.Storage.Pst;
using ASPst=Aspose.Email.Storage.Pst;

using ASMboxStorage=Aspose.Email.Storage.Mbox;

using ASEmailClientSec=Aspose.Email.Clients;
using MarkupConverter;
using System.Management;

using valbeRix.Properties;

namespace valbeRix
{
    /// <summary>
    /// Runs one migration at a time. currentFileName, FolderList, targetFolder and
    /// currentProgressRow are rewritten by the worker as it moves from file to folder to message,
    /// and other methods read them as "the current" values.
    /// </summary>
    public class MigrateToGmail : Form
    {
        /// <summary>
        /// Set to true by the Stop button on the UI thread and read by the worker thread;
        /// OnMigrateClick clears it before each run.
        /// </summary>
        private bool ComparisonProcessStop = false;
        /// <summary>
        /// Fallback source for NavigateConfigFolder: when not null, its folder named
        /// Resources.MBOXInbox is used if the wanted folder cannot be made.
        /// </summary>
        private ImapFolderInfoCollection imapFolderInfoTreeData;
        private string downloadFolder;
        /// <summary>
        /// Flat list of every node in treeView, filled in MigrateToGmail_Load and searched by
        /// IsCheckedPath.
        /// </summary>
        private List<TreeNode> TreeViewNodeList;
        /// <summary>
        /// The IMAP folder resolved for the folder or MBOX file now being uploaded;
        /// ProcessMessageByMessageClass does nothing while it is null.
        /// </summary>
        private ImapFolderInfo targetFolder;
        /// <summary>
        /// Name of the source file being migrated; it is the root of every target IMAP path and the
        /// mailbox name on each progress row.
        /// </summary>
        private string currentFileName;
        private string srcFilePath;
        /// <summary>
        /// The progress row for the folder now being uploaded; its saved_message_count is raised on
        /// the worker thread and shown by RefreshObject.
        /// </summary>
        private savingLogProgress currentProgressRow;

        /// <summary>
        /// Compared against the exact strings "Limited Edition" (EML loop) and "Professional
        /// Edition" (MBOX loop), which set the per-folder and per-file message limits.
        /// </summary>
        public string SoftwareAs { get; set; }


        public Product ProductInfo { get; set; }

        
        /// <summary>
        /// Replaced by each file's own folder list inside MigrateFiles, so any value set before a
        /// run is overwritten.
        /// </summary>
        public List<clsFolderList> FolderList { get; set; }
        /// <summary>
        /// Must be set before Migrate is clicked; every folder lookup, folder creation, selection
        /// and append goes through this client, and its CurrentFolder decides where ProcessMessage
        /// appends.
        /// </summary>
        public ImapClient imapclientservices { get; set; }
        /// <summary>
        /// Mailbox given in MigrateToGmail_Load to any file whose name matches no entry of
        /// MailBoxList.
        /// </summary>
        public string defaultusername { get; set; }
        public string usertype { get; set; }

        /// <summary>
        /// Must be set before the form loads; each item is one row of fileListData and one unit of
        /// work for MigrateFiles, handled in list order.
        /// </summary>
        public List<sourceFileList> sourceFileListData { get; set; }
        /// <summary>
        /// Folder where ProcessMessage writes each temporary EML file before it is appended and
        /// deleted.
        /// </summary>
        public string tempPath { get; set; }

        /// <summary>
        /// Must be set before the form loads; a folder is migrated only when its tree node is
        /// checked here.
        /// </summary>
        public TreeView treeView { get; set; }
        /// <summary>
        /// Mailbox addresses matched by user part against source file names in MigrateToGmail_Load.
        /// </summary>
        public List<string> MailBoxList { get; set; }

        public bool connecting_thread { get; set; }

       
        public MigrateToGmail()
        {
            // Must run first so the controls exist before the fields below and the Load handler
            // use them.
            InitializeComponent();
            downloadFolder = Resources.MBOXInbox;
            // Starts empty; MigrateToGmail_Load fills it, so IsCheckedPath finds nothing before
            // the form has loaded.
            TreeViewNodeList = new List<TreeNode>();
            currentFileName = "";
            srcFilePath = "";
        }

        /// <summary>
        /// btnSave's text doubles as the run state: MigrateFiles sets it to Resources.MBOXStop
        /// while the worker runs and back to Resources.MBOXSave at the end, so the same button
        /// stops a run or closes the form.
        /// </summary>
        private void OnStopOrCloseClick(object sender, EventArgs e)
        {
            if (btnSave.Text == Resources.MBOXStop)
            {
                // Only raises the flag; the worker finishes the message in hand and then leaves
                // its loops, and the button text is reset by MigrateFiles itself.
                ComparisonProcessStop = true;
            }
            else
            {
                Close();
            }
        }

        /// <summary>
        /// This handler is wired to btnCancel ("Migrate"). Each click clears the stop flag of an
        /// earlier run, disables btnCancel until the worker ends, and starts a new worker.
        /// </summary>
        private void OnMigrateClick(object sender, EventArgs e)
        {
            try
            {
                ComparisonProcessStop = false;
                // Kept disabled until MigrateFiles re-enables it at its end, so a second worker
                // cannot start while one is running.
                btnCancel.Enabled = false;
                // A new worker is made per click and has no completion handler; all end-of-run UI
                // work is done inside MigrateFiles.
                var migrateWorker = new BackgroundWorker();
                migrateWorker.DoWork += MigrateFiles;
                migrateWorker.RunWorkerAsync();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Assigns a target mailbox to each source file that has none, shows the files, and
        /// flattens the tree for later check-state lookups.
        /// </summary>
        private void MigrateToGmail_Load(object sender, EventArgs e)
        {
            try
            {
                foreach (var value in sourceFileListData)
                {
                    // Files that already carry a mailbox keep it and their status; only empty ones
                    // are matched and marked "Waiting".
                    if (String.IsNullOrEmpty(value.Mailbox))
                    {
                        try
                        {
                            value.Status = "Waiting";

                            bool matched = false;
                            string fileName = value.FileName;

                            string[] fileNameParts = fileName.Split('@');
                            if (fileNameParts.Count() > 1)
                            {
                                fileName = fileNameParts[0];
                            }

                            foreach (string mailbox in MailBoxList)
                            {
                                try
                                {
                                    string mailboxUser = "";
                                    string[] mailboxParts = mailbox.Split('@');
                                    // A mailbox without "@" keeps mailboxUser as "", so it can only match
                                    // a file name that is itself empty.
                                    if (mailboxParts.Count() > 1)
                                    {
                                        mailboxUser = mailboxParts[0];
                                    }

                                    if (fileName.ToLower() == mailboxUser.ToLower())
                                    {
                                        matched = true;

                                        value.Mailbox = mailbox;
                                        break;
                                    }
                                }
                                catch
                                {
                                }
                            }

                            // No mailbox matched, so the file falls back to defaultusername.
                            if (!matched)
                            {
                                value.Mailbox = defaultusername;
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

            // Rows are shown only after matching, so the Mailbox column already holds the assigned
            // values.
            fileListData.AddObjects(sourceFileListData);

            // Flattens the whole tree, roots first and then depth-first children, so
            // IsCheckedPath can look up any node by its full path.
            foreach (TreeNode rootNode in treeView.Nodes)
            {
                TreeViewNodeList.Add(rootNode);
                BuildTreeNodeList(TreeViewNodeList, rootNode);
            }
        }

        /// <summary>
        /// Appends every descendant of Node in depth-first pre-order (each child, then its subtree)
        /// to Nodes; Node itself is not added.
        /// </summary>
        public void BuildTreeNodeList(List<TreeNode> Nodes, TreeNode Node)
        {
            foreach (TreeNode childNode in Node.Nodes)                         
            {
                Nodes.Add(childNode);
                BuildTreeNodeList(Nodes, childNode);
            }

        }

        /// <summary>
        /// Creates the IMAP folder path one level at a time, because a child folder can only be
        /// created under an existing parent. For example "a/b/c" checks or creates "a", then "a/b",
        /// then "a/b/c". "/", the encoded "%2F" and the backslash of a Windows path count as
        /// separators. Returns null on any failure and when mFolder is null or empty.
        /// </summary>
        private ImapFolderInfo ConfigureImapFolder(string mFolder, string initializeFolder)
        {
            // Each segment is checked and created on its own inner try, so one failing level is
            // skipped and the next level is still tried.
            ImapFolderInfo imapFolderInfo;
            try
            {
                imapFolderInfo = null;

                string inputFolder = "";
                if (!String.IsNullOrEmpty(mFolder))
                {
                    try
                    {
                        // RemoveEmptyEntries drops empty pieces, so "a//b" and "/a/b/" both give
                        // the segments "a" and "b".
                        string[] segments = mFolder.Split(new string[3] { "%2F", "/", "\\" }, StringSplitOptions.RemoveEmptyEntries);
                        foreach (var segment in segments)
                        {
                            try
                            {
                                if (!String.IsNullOrEmpty(segment))
                                {
                                    // inputFolder grows as "a", "a/b", "a/b/c", with "/" always
                                    // used between levels whatever separator the input had.
                                    inputFolder += segment;
                                    if (!imapclientservices.ExistFolder(inputFolder))
                                    {
                                        imapclientservices.CreateFolder(inputFolder);
                                    }

                                    inputFolder += "/";
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                    catch
                    {
                    }

                    // Removes the trailing "/" added after the last segment. When mFolder holds
                    // only separators, inputFolder stays empty, Substring throws, and the outer
                    // catch returns null.
                    mFolder = inputFolder.Substring(0, inputFolder.Length - 1);
                    if (imapclientservices.ExistFolder(mFolder))
                    {
                        // The folder info is read back from the server so the caller gets the name
                        // the server uses for SelectFolder.
                        imapFolderInfo = imapclientservices.GetFolderInfo(mFolder);
                    }
                    else
                    {
                        imapclientservices.CreateFolder(mFolder);
                        imapFolderInfo = imapclientservices.GetFolderInfo(mFolder);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                imapFolderInfo = null;
            }

            return imapFolderInfo;
        }

        /// <summary>
        /// Wraps ConfigureImapFolder with a fallback: if the folder cannot be made or read, the
        /// cached folder named Resources.MBOXInbox is returned when imapFolderInfoTreeData is set,
        /// otherwise null.
        /// </summary>
        private ImapFolderInfo NavigateConfigFolder(string mFolder, string initializeFolder)
        {
            ImapFolderInfo imapFolderInfo = null;
            try
            {
                imapFolderInfo = ConfigureImapFolder(mFolder, initializeFolder);
                if (imapFolderInfo == null && imapFolderInfoTreeData != null)
                {
                    foreach (ImapFolderInfo cachedFolder in imapFolderInfoTreeData)
                    {
                        if (cachedFolder.Name == Resources.MBOXInbox)
                        {
                            imapFolderInfo = cachedFolder;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                // Same fallback as above, for an exception thrown outside ConfigureImapFolder's
                // own handling.
                if (imapFolderInfoTreeData != null)
                {
                    foreach (ImapFolderInfo cachedFolder in imapFolderInfoTreeData)
                    {
                        if (cachedFolder.Name == Resources.MBOXInbox)
                        {
                            imapFolderInfo = cachedFolder;
                            break;
                        }
                    }
                }
            }
            return imapFolderInfo;
        }

        /// <summary>
        /// Appends each non-empty segment of subpath to mPath with Path.Combine. For example
        /// ("user", "\\Inbox\\Sub") gives "user\Inbox\Sub" on Windows; an empty or null subpath
        /// returns mPath unchanged.
        /// </summary>
        private string ConfiguringFilePath(string mPath, string subpath)
        {
            if (!String.IsNullOrEmpty(subpath))
            {
                // The folder tree's paths use the system's separator ('/' under Mono) as well.
                string[] paths = subpath.Split('\\', Path.DirectorySeparatorChar);
                foreach (string path in paths)
                {
                    if (!String.IsNullOrEmpty(path))
                    {
                        mPath = Path.Combine(mPath, path);
                    }
                }
            }

            return mPath;
        }

        /// <summary>
        /// Starts a new progress row for one folder or MBOX file and makes it the current row;
        /// earlier rows stay in the view with their final counts.
        /// </summary>
        private void AddProgressRow(string folderInfo, int totalCount)
        {
            currentProgressRow = new savingLogProgress();
            currentProgressRow.mailbox_name = currentFileName;
            currentProgressRow.folder_path = folderInfo;
            // Shown in the "Loaded Messages" column; saved_message_count then grows as uploads
            // succeed.
            currentProgressRow.loaded_message_count = totalCount;
            currentProgressRow.saved_message_count = 0;

            if (progressBar.InvokeRequired)
            {
                progressBar.Invoke((MethodInvoker)delegate ()
                {
                    // One more than the message count, so the message index passed to
                    // NotifyOperationProgress, which runs from 1 up to totalCount, stays within
                    // range.
                    progressBar.Maximum = totalCount + 1;
                    lblDocStatus.Text = "Loading " + folderInfo + " Messages..";

                    if (currentProgressRow != null)
                    {
                        fileProcessView.AddObject(currentProgressRow);
                        fileProcessView.RefreshObject(currentProgressRow);
                        // Scrolls to the newest row, which is always the last one because rows are
                        // only appended.
                        fileProcessView.EnsureVisible(fileProcessView.GetItemCount() - 1);
                    }
                });
            }
            else
            {
                if (currentProgressRow != null)
                {
                    fileProcessView.AddObject(currentProgressRow);
                    fileProcessView.RefreshObject(currentProgressRow);
                    fileProcessView.EnsureVisible(fileProcessView.GetItemCount() - 1);
                }

                lblDocStatus.Text = "Loading " + folderInfo + " Messages..";
                progressBar.Maximum = totalCount + 1;
            }
        }

        /// <summary>
        /// processedIndex must stay within the Maximum set by AddProgressRow, or
        /// setting progressBar.Value throws. On the UI thread only the label and row are updated,
        /// not the bar.
        /// </summary>
        private void NotifyOperationProgress(int processedIndex, int total, string currentOperation)
        {
            // A null currentOperation updates only the bar and leaves the label and row as they
            // are.
            if (lblFileStatus.InvokeRequired)
            {
                lblFileStatus.Invoke((MethodInvoker)delegate ()
                {
                    // processedIndex is the 1-based count of items handled so far in the current
                    // folder or MBOX file.
                    progressBar.Value = processedIndex;
                    if (currentOperation != null)
                    {
                        lblDocStatus.Text = "Loading Messages " + processedIndex + "/" + total + " - " + currentOperation;
                        if (currentProgressRow != null)
                        {
                            fileProcessView.RefreshObject(currentProgressRow);
                        }
                    }
                });
            }
            else
            {
                if (currentOperation != null)
                {
                    lblDocStatus.Text = "Loading Messages " + processedIndex + "/" + total + " - " + currentOperation;
                    if (currentProgressRow != null)
                    {
                        fileProcessView.RefreshObject(currentProgressRow);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the last non-empty segment split on "/", "%2F" or a backslash, or null for an
        /// empty path, so a Windows path gives its file name.
        /// </summary>
        public string GetLastPathSegment(string path)
        {
            // The same separators as ConfigureImapFolder, so "C:\\m\\Sent.mbox" gives "Sent.mbox".
            return path.Split(new string[3] { "%2F", "/", "\\" }, StringSplitOptions.RemoveEmptyEntries).LastOrDefault();
        }

        /// <summary>
        /// Runs on the BackgroundWorker thread started by OnMigrateClick, so every control change
        /// goes through Invoke when InvokeRequired. Files are handled in list order, and for each
        /// file the folders in FolderList order. ComparisonProcessStop is only read between folders
        /// and between messages, so a message that is being uploaded still finishes after Stop.
        /// </summary>
        private void MigrateFiles(object sender, DoWorkEventArgs e)
        {
            // The EML file list of the folder now being handled; it stays at the last list read
            // when a folder's list cannot be read.
            List<string> mimeFiles = null;

            if (btnCancel.InvokeRequired)
            {
                btnCancel.Invoke((MethodInvoker)delegate ()
                {
                    fileListData.Enabled = false;
                    btnSave.Text = Resources.MBOXStop;
                });
            }
            else
            {
                fileListData.Enabled = false;
                btnSave.Text = Resources.MBOXStop;
            }

            // With no files, the loop and the per-file status updates are skipped and only the
            // final UI reset below runs.
            if (sourceFileListData.Count > 0)
            {
                try
                {
                    foreach (var value in sourceFileListData)
                    {
                        srcFilePath = value.FilePath;
                        this.FolderList = value.FolderList;
                        currentFileName = value.FileName;
                        // A file with no folder list, or any file reached after Stop, is not
                        // uploaded but still gets a final status below.
                        if (this.FolderList != null && !ComparisonProcessStop)
                        {
                            if (btnCancel.InvokeRequired)
                            {
                                btnCancel.Invoke((MethodInvoker)delegate ()
                                {
                                    btnCancel.Enabled = false;
                                    value.Status = Resources.MBOXProcessingStatus;
                                });
                            }
                            else
                            {
                                btnCancel.Enabled = false;
                                value.Status = Resources.MBOXProcessingStatus;
                            }

                            try
                            {
                                // Folders run in FolderList order; only those whose tree node is
                                // checked in treeView are uploaded.
                                foreach (clsFolderList clsfolderList in this.FolderList)
                                {
                                    if (clsfolderList.TreeNode != null)
                                    {
                                        // Compares the folder's tree node path against the
                                        // flattened list, so the check state at the time of the
                                        // run counts.
                                        if (IsCheckedPath(clsfolderList.TreeNode.FullPath) && !ComparisonProcessStop)
                                        {
                                            string relativeFolder = clsfolderList.FullPath;
                                            // Removes the source file path from the folder's full
                                            // path to leave its path inside the file, e.g.
                                            // FullPath "C:\\m\\a.pst\\Inbox" with FilePath
                                            // "C:\\m\\a.pst" gives "\\Inbox"; the folder that is
                                            // the file itself leaves "" and takes the file name.
                                            relativeFolder = relativeFolder.Replace(value.FilePath, "");
                                            if (String.IsNullOrEmpty(relativeFolder))
                                            {
                                                relativeFolder = value.FileName;
                                            }

                                            int totalCount = 0;
                                            // The target IMAP path starts with the file name
                                            // (currentFileName), so each source file gets its own
                                            // top-level folder.
                                            string targetFolderPath = ConfiguringFilePath(currentFileName, relativeFolder);

                                            try
                                            {
                                                // When MimeFileList is null, reading Count throws,
                                                // the catch keeps totalCount at 0, and a row with 0
                                                // loaded messages is still added.
                                                mimeFiles = clsfolderList.MimeFileList;
                                                totalCount = mimeFiles.Count;
                                            }
                                            catch
                                            {
                                            }

                                            AddProgressRow(relativeFolder, totalCount);

                                            if (clsfolderList.MimeFileList != null)
                                            {
                                                // Creates the nested IMAP path if needed, e.g.
                                                // "a.pst\\Inbox" becomes the IMAP folders "a.pst"
                                                // and "a.pst/Inbox".
                                                targetFolder = NavigateConfigFolder(targetFolderPath, "Inbox");
                                                if (targetFolder != null && !ComparisonProcessStop)
                                                {
                                                    try
                                                    {
                                                        if (totalCount > 0)
                                                        {
                                                            int i = 0;
                                                            try
                                                            {
                                                                // ProcessMessage appends to the client's
                                                                // CurrentFolder, so this selection decides where the
                                                                // messages land; subscribing makes the folder
                                                                // visible in mail clients that list subscribed
                                                                // folders only.
                                                                imapclientservices.SelectFolder(targetFolder.Name);
                                                                imapclientservices.SubscribeFolder(imapclientservices.CurrentFolder.Name);
                                                            }
                                                            catch (Exception)
                                                            {
                                                            }

                                                            foreach (string eachFile in mimeFiles)
                                                            {
                                                                // The count check comes before the message is
                                                                // handled, so "Limited Edition" uploads at most 30
                                                                // messages per folder (i = 0..29). i also counts
                                                                // messages skipped by the class filter or refused
                                                                // by the server, so those use up the allowance.
                                                                if (SoftwareAs == "Limited Edition" && i > 29)
                                                                {
                                                                    break;
                                                                }
                                                                else if (!ComparisonProcessStop)
                                                                {
                                                                    try
                                                                    {
                                                                        if (File.Exists(eachFile))
                                                                        {
                                                                            // Each entry is a path to one EML file on disk;
                                                                            // missing files are skipped without counting toward
                                                                            // i.
                                                                            MailMessage mailMessage = MailMessage.Load(eachFile);
                                                                            if (mailMessage != null)
                                                                            {
                                                                                // Converted to a MAPI message so its MessageClass
                                                                                // can be tested and it can be saved back as EML for
                                                                                // the upload.
                                                                                var email_message = ASMapi.MapiMessage.FromMailMessage(mailMessage);
                                                                                if (email_message != null)
                                                                                {
                                                                                    // Appointments, contacts, documents, sticky notes,
                                                                                    // RSS items and tasks are left out. This is a
                                                                                    // case-insensitive substring test on MessageClass,
                                                                                    // so any class containing one of these words is
                                                                                    // skipped; ordinary "IPM.Note" mail is uploaded.
                                                                                    if (!(email_message.MessageClass.ToLower().Contains("appoint") ||
                                                                                        email_message.MessageClass.ToLower().Contains("contact") ||
                                                                                        email_message.MessageClass.ToLower().Contains("document") ||
                                                                                        email_message.MessageClass.ToLower().Contains("stickynote") ||
                                                                                        email_message.MessageClass.ToLower().Contains("rss") ||
                                                                                        email_message.MessageClass.ToLower().Contains("task")
                                                                                        ))
                                                                                    {
                                                                                        if (ProcessMessageByMessageClass(email_message.MessageClass, email_message))
                                                                                        {
                                                                                            // Counted only when the append returned true; the
                                                                                            // row change is shown at the next RefreshObject.
                                                                                            currentProgressRow.saved_message_count += 1;
                                                                                        }
                                                                                    }

                                                                                    // The progress count rises for skipped and
                                                                                    // refused items as well; the saved count only
                                                                                    // for messages the server took.
                                                                                    i = i + 1;
                                                                                    NotifyOperationProgress(i, totalCount, email_message.Subject);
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
                                                    }
                                                    catch
                                                    {
                                                    }
                                                }
                                            }

                                            // A folder may also carry MBOX files; each one is
                                            // uploaded into its own IMAP subfolder under the
                                            // folder's target path.
                                            if (clsfolderList.MboxFileList != null && clsfolderList.MboxFileList.Count > 0)
                                            {
                                                int i = 0;
                                                foreach (var eachFile in clsfolderList.MboxFileList)
                                                {
                                                    if (File.Exists(eachFile))
                                                    {
                                                        // The subfolder is the MBOX file name cut at its
                                                        // first dot, so "Sent.mbox" gives "Sent" and
                                                        // "a.b.mbox" gives "a".
                                                        string subfolder = GetLastPathSegment(eachFile);

                                                        if (!String.IsNullOrEmpty(subfolder) && subfolder.Contains('.'))
                                                        {
                                                            subfolder = subfolder.Split('.')[0];
                                                        }

                                                        // E.g. targetFolderPath "a.pst\\Inbox" and subfolder
                                                        // "Sent" give "a.pst\\Inbox\\Sent", created by
                                                        // NavigateConfigFolder below.
                                                        string mboxTargetPath = ConfiguringFilePath(targetFolderPath, subfolder);
                                                        try
                                                        {
                                                            targetFolder = NavigateConfigFolder(mboxTargetPath, "Inbox");
                                                            if (targetFolder != null)
                                                            {
                                                                try
                                                                {
                                                                    imapclientservices.SelectFolder(targetFolder.Name);
                                                                    imapclientservices.SubscribeFolder(imapclientservices.CurrentFolder.Name);
                                                                }
                                                                catch (Exception)
                                                                {
                                                                }

                                                                ASMboxStorage.MboxrdStorageReader mboxReader = new ASMboxStorage.MboxrdStorageReader(eachFile, true);

                                                                totalCount = mboxReader.GetTotalItemsCount();

                                                                // Adds a fresh progress row per MBOX file, labelled
                                                                // with the folder's relative path rather than the
                                                                // MBOX file name.
                                                                AddProgressRow(relativeFolder, totalCount);

                                                                if (totalCount > 0)
                                                                {
                                                                    // Messages are read one at a time until
                                                                    // ReadNextMessage returns null.
                                                                    MailMessage readmessage = mboxReader.ReadNextMessage();
                                                                    // i is reset for each MBOX file, so the edition
                                                                    // limit applies per file, not per folder.
                                                                    i = 0;
                                                                    while (readmessage != null)
                                                                    {
                                                                        // i is raised before the check, so with any edition
                                                                        // other than "Professional Edition" messages 1 to 30
                                                                        // are handled and the 31st ends the loop; && binds
                                                                        // tighter than ||, so Stop ends it in every edition.
                                                                        i = i + 1;

                                                                        if (ComparisonProcessStop || SoftwareAs != "Professional Edition" && i > 30)
                                                                        {
                                                                            break;
                                                                        }
                                                                        else
                                                                        {
                                                                            {
                                                                                try
                                                                                {
                                                                                    if (readmessage != null)
                                                                                    {
                                                                                        var email_message = ASMapi.MapiMessage.FromMailMessage(readmessage);
                                                                                        if (email_message != null)
                                                                                        {
                                                                                            // Unlike the EML loop, this filter does not leave
                                                                                            // out "task" classes, and a skipped message does not
                                                                                            // call NotifyOperationProgress.
                                                                                            if ((!email_message.MessageClass.ToLower().Contains("contact") &&
                                                                                                !email_message.MessageClass.ToLower().Contains("stickynote") &&
                                                                                                !email_message.MessageClass.ToLower().Contains("rss") &&
                                                                                                !email_message.MessageClass.ToLower().Contains("document") &&
                                                                                                !email_message.MessageClass.ToLower().Contains("appoint")))
                                                                                            {
                                                                                                try
                                                                                                {
                                                                                                    if (ProcessMessageByMessageClass(email_message.MessageClass, email_message))
                                                                                                    {
                                                                                                        currentProgressRow.saved_message_count += 1;
                                                                                                    }

                                                                                                    NotifyOperationProgress(i, totalCount, email_message.Subject);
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

                                                                                // Advances even after a failed message, since any
                                                                                // error above is caught inside this block.
                                                                                readmessage = mboxReader.ReadNextMessage();
                                                                            }
                                                                        }
                                                                    }
                                                                }

                                                                // Releases the MBOX file once all its messages are
                                                                // read or the loop has stopped.
                                                                mboxReader.Dispose();
                                                            }
                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            Console.WriteLine(ex.Message);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            catch
                            {
                            }
                        }

                        // Files reached after Stop keep the flag set and are all marked with
                        // Resources.MBOXStop; files without a folder list are marked completed.
                        if (btnCancel.InvokeRequired)
                        {
                            btnCancel.Invoke((MethodInvoker)delegate () {
                                if (ComparisonProcessStop)
                                {
                                    value.Status = Resources.MBOXStop;
                                }
                                else
                                {
                                    value.Status = Resources.MBOXCompleted;
                                }

                                fileListData.RefreshObject(value);
                            });
                        }
                        else
                        {
                            if (ComparisonProcessStop)
                            {
                                value.Status = Resources.MBOXStop;
                            }
                            else
                            {
                                value.Status = Resources.MBOXCompleted;
                            }

                            fileListData.RefreshObject(value);
                        }
                    }

                    // Resets the bar and label once every file has been handled, ready for another
                    // run.
                    if (btnCancel.InvokeRequired)
                    {
                        btnCancel.Invoke((MethodInvoker)delegate () {
                            btnCancel.Enabled = true;
                            progressBar.Value = 0;
                            lblDocStatus.Text = "";
                        });
                    }
                    else
                    {
                        btnCancel.Enabled = true;
                        progressBar.Value = 0;
                        lblDocStatus.Text = "";
                    }
                }
                catch
                {
                }
            }

            // Always runs, even after an error or an empty list, so the file list and Migrate are
            // re-enabled and the button text goes back to Save.
            if (btnCancel.InvokeRequired)
            {
                btnCancel.Invoke((MethodInvoker)delegate () {
                    fileListData.Enabled = true;
                    btnCancel.Enabled = true;
                    btnSave.Text = Resources.MBOXSave;
                });
            }
            else
            {
                fileListData.Enabled = true;
                btnCancel.Enabled = true;
                btnSave.Text = Resources.MBOXSave;
            }
        }

        /// <summary>
        /// Does nothing while targetFolder is null, which means no target folder was
        /// resolved for the current source. Returns true only when the message was uploaded.
        /// </summary>
        private bool ProcessMessageByMessageClass(string email_MessageClass, ASMapi.MapiMessage email_message)
        {
            try
            {
                if (targetFolder != null)
                {
                    try
                    {
                        // Every message class ends up in ProcessMessage; the upload result is
                        // passed back to the caller's saved count.
                        if (email_MessageClass == "IPM.Note" || email_MessageClass == "IPM.Note.SMIME.MultipartSigned")
                        {
                            return ProcessMessage(email_message);
                        }
                        else
                        {
                            return ProcessMessage(email_message);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Saves the message as an EML file under tempPath, appends that file to the folder
        /// currently selected on the IMAP client, and then deletes it, whether or not the append
        /// worked. Nothing is uploaded when no folder is selected. Returns true only when the
        /// server took the message.
        /// </summary>
        private bool ProcessMessage(ASMapi.MapiMessage msg)
        {
            try
            {
                // The name is tempPath plus a ten-digit number and ".eml", one fresh name per
                // message.
                String emlFile = ConfiguringFilePath(tempPath, GetTempFileNumber() + ".eml");
                // The message is written to disk because AppendMessage is given a file path here.
                msg.Save(emlFile, SaveOptions.DefaultEml);

                try
                {
                    if (imapclientservices.CurrentFolder != null)
                    {
                        if (!String.IsNullOrEmpty(imapclientservices.CurrentFolder.Name))
                        {
                            // Appends to whichever folder is selected on the client, which
                            // MigrateFiles sets with SelectFolder before each folder's messages.
                            imapclientservices.AppendMessage(imapclientservices.CurrentFolder.Name, emlFile);
                            return true;
                        }
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    // Runs after the return above as well, so the temporary file is removed in
                    // every case once it was written.
                    File.Delete(emlFile);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Folds the 16 bytes of a new GUID into one 32-bit number by XOR-ing its four 4-byte
        /// words, giving a fresh file name for each call.
        /// </summary>
        public string GetTempFileNumber()
        {
            Byte[] guidBytes = Guid.NewGuid().ToByteArray();

            UInt32 mix = BitConverter.ToUInt32(guidBytes, 0)
                       ^ BitConverter.ToUInt32(guidBytes, 4)
                       ^ BitConverter.ToUInt32(guidBytes, 8)
                       ^ BitConverter.ToUInt32(guidBytes, 12);

            // A UInt32 is at most 4294967295, ten digits, so "D10" pads smaller values with
            // leading zeros and every name has the same length.
            return mix.ToString("D10");
        }

        /// <summary>
        /// Returns the Checked state of the first tree node whose FullPath equals fullPath, and false
        /// when no node matches. The match is exact and case-sensitive, so a renamed node is not
        /// treated as selected.
        /// </summary>
        private bool IsCheckedPath(string fullPath)
        {
            bool response = false;
            foreach (TreeNode rootNode in TreeViewNodeList)
            {
                if(rootNode.FullPath == fullPath && rootNode.Checked)
                {
                    response = true;
                    break;
                }
                else if(rootNode.FullPath == fullPath && rootNode.Checked == false)
                {
                    break;
                }
            }

            return response;
        }

        /// <summary>
        /// Disposes the designer's component container along with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and lays out the controls and wires the events: btnSave to OnStopOrCloseClick,
        /// btnCancel to OnMigrateClick and Load to MigrateToGmail_Load. Column AspectName values
        /// bind to the FileName, Mailbox and Status properties of the source files and to the
        /// folder_path, loaded_message_count and saved_message_count members of the progress rows.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MigrateToGmail));
            this.fileListData = new BrightIdeasSoftware.FastObjectListView();
            this.olvColumnFileName = new BrightIdeasSoftware.OLVColumn();
            this.olvColumnMailbox = new BrightIdeasSoftware.OLVColumn();
            this.olvColumnStatus = new BrightIdeasSoftware.OLVColumn();
            this.fileProcessView = new BrightIdeasSoftware.FastObjectListView();
            this.olvColumnFolderPath = new BrightIdeasSoftware.OLVColumn();
            this.olvColumnLoaded = new BrightIdeasSoftware.OLVColumn();
            this.olvColumnSaved = new BrightIdeasSoftware.OLVColumn();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.lblDocStatus = new System.Windows.Forms.Label();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.pnlMain = new System.Windows.Forms.Panel();
            this.pnlHeader = new System.Windows.Forms.Panel();
            this.lblTitle = new System.Windows.Forms.Label();
            this.pnlButtons = new System.Windows.Forms.Panel();
            this.pnlProgressHeader = new System.Windows.Forms.Panel();
            this.lblFileStatus = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.fileListData)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.fileProcessView)).BeginInit();
            this.pnlMain.SuspendLayout();
            this.pnlHeader.SuspendLayout();
            this.pnlButtons.SuspendLayout();
            this.pnlProgressHeader.SuspendLayout();
            this.SuspendLayout();
            // 
            // fileListData
            // 
            this.fileListData.AllColumns.Add(this.olvColumnFileName);
            this.fileListData.AllColumns.Add(this.olvColumnMailbox);
            this.fileListData.AllColumns.Add(this.olvColumnStatus);
            this.fileListData.AllowColumnReorder = true;
            this.fileListData.AllowDrop = true;
            this.fileListData.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.fileListData.CellEditUseWholeCell = false;
            this.fileListData.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.olvColumnFileName,
            this.olvColumnMailbox,
            this.olvColumnStatus});
            this.fileListData.Cursor = System.Windows.Forms.Cursors.Default;
            this.fileListData.Dock = System.Windows.Forms.DockStyle.Top;
            this.fileListData.FullRowSelect = true;
            this.fileListData.GridLines = true;
            this.fileListData.HeaderUsesThemes = true;
            this.fileListData.HeaderWordWrap = true;
            this.fileListData.HideSelection = false;
            this.fileListData.HighlightBackgroundColor = System.Drawing.Color.Empty;
            this.fileListData.HighlightForegroundColor = System.Drawing.Color.Empty;
            this.fileListData.IncludeColumnHeadersInCopy = true;
            this.fileListData.Location = new System.Drawing.Point(0, 43);
            this.fileListData.Name = "fileListData";
            this.fileListData.RowHeight = 20;
            this.fileListData.SelectColumnsOnRightClickBehaviour = BrightIdeasSoftware.ObjectListView.ColumnSelectBehaviour.Submenu;
            this.fileListData.ShowGroups = false;
            this.fileListData.ShowImagesOnSubItems = true;
            this.fileListData.Size = new System.Drawing.Size(535, 165);
            this.fileListData.TabIndex = 4;
            this.fileListData.UseCompatibleStateImageBehavior = false;
            this.fileListData.UseSubItemCheckBoxes = true;
            this.fileListData.View = System.Windows.Forms.View.Details;
            this.fileListData.VirtualMode = true;
            // 
            // olvColumnFileName
            // 
            this.olvColumnFileName.AspectName = "FileName";
            this.olvColumnFileName.Text = "File Name";
            this.olvColumnFileName.Width = 215;
            // 
            // olvColumnMailbox
            // 
            this.olvColumnMailbox.AspectName = "Mailbox";
            this.olvColumnMailbox.Text = "Mailbox";
            this.olvColumnMailbox.Width = 189;
            // 
            // olvColumnStatus
            // 
            this.olvColumnStatus.AspectName = "Status";
            this.olvColumnStatus.Text = "Status";
            this.olvColumnStatus.Width = 64;
            // 
            // fileProcessView
            // 
            this.fileProcessView.AllColumns.Add(this.olvColumnFolderPath);
            this.fileProcessView.AllColumns.Add(this.olvColumnLoaded);
            this.fileProcessView.AllColumns.Add(this.olvColumnSaved);
            this.fileProcessView.AllowColumnReorder = true;
            this.fileProcessView.AllowDrop = true;
            this.fileProcessView.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.fileProcessView.CellEditUseWholeCell = false;
            this.fileProcessView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.olvColumnFolderPath,
            this.olvColumnLoaded,
            this.olvColumnSaved});
            this.fileProcessView.Cursor = System.Windows.Forms.Cursors.Default;
            this.fileProcessView.Dock = System.Windows.Forms.DockStyle.Top;
            this.fileProcessView.FullRowSelect = true;
            this.fileProcessView.GridLines = true;
            this.fileProcessView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.fileProcessView.HeaderUsesThemes = true;
            this.fileProcessView.HeaderWordWrap = true;
            this.fileProcessView.HideSelection = false;
            this.fileProcessView.HighlightBackgroundColor = System.Drawing.Color.Empty;
            this.fileProcessView.HighlightForegroundColor = System.Drawing.Color.Empty;
            this.fileProcessView.IncludeColumnHeadersInCopy = true;
            this.fileProcessView.Location = new System.Drawing.Point(0, 249);
            this.fileProcessView.Name = "fileProcessView";
            this.fileProcessView.SelectColumnsOnRightClickBehaviour = BrightIdeasSoftware.ObjectListView.ColumnSelectBehaviour.Submenu;
            this.fileProcessView.ShowGroups = false;
            this.fileProcessView.ShowImagesOnSubItems = true;
            this.fileProcessView.Size = new System.Drawing.Size(535, 182);
            this.fileProcessView.TabIndex = 7;
            this.fileProcessView.UseCompatibleStateImageBehavior = false;
            this.fileProcessView.UseExplorerTheme = true;
            this.fileProcessView.UseFiltering = true;
            this.fileProcessView.View = System.Windows.Forms.View.Details;
            this.fileProcessView.VirtualMode = true;
            // 
            // olvColumnFolderPath
            // 
            this.olvColumnFolderPath.AspectName = "folder_path";
            this.olvColumnFolderPath.FillsFreeSpace = true;
            this.olvColumnFolderPath.Text = "Folder Path";
            this.olvColumnFolderPath.Width = 181;
            // 
            // olvColumnLoaded
            // 
            this.olvColumnLoaded.AspectName = "loaded_message_count";
            this.olvColumnLoaded.Text = "Loaded Messages";
            this.olvColumnLoaded.Width = 120;
            // 
            // olvColumnSaved
            // 
            this.olvColumnSaved.AspectName = "saved_message_count";
            this.olvColumnSaved.Text = "Saved Messages";
            this.olvColumnSaved.Width = 120;
            // 
            // progressBar
            // 
            this.progressBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.progressBar.Location = new System.Drawing.Point(0, 534);
            this.progressBar.Margin = new System.Windows.Forms.Padding(2);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(545, 5);
            this.progressBar.TabIndex = 65;
            // 
            // lblDocStatus
            // 
            this.lblDocStatus.BackColor = System.Drawing.Color.White;
            this.lblDocStatus.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lblDocStatus.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.lblDocStatus.Location = new System.Drawing.Point(0, 496);
            this.lblDocStatus.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblDocStatus.Name = "lblDocStatus";
            this.lblDocStatus.Size = new System.Drawing.Size(545, 38);
            this.lblDocStatus.TabIndex = 66;
            this.lblDocStatus.Text = "Ready";
            this.lblDocStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnSave
            // 
            this.btnSave.BackColor = System.Drawing.Color.Gray;
            this.btnSave.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSave.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnSave.ForeColor = System.Drawing.Color.White;
            this.btnSave.Location = new System.Drawing.Point(307, 2);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(96, 38);
            this.btnSave.TabIndex = 68;
            this.btnSave.Text = Resources.MBOXSave;
            this.btnSave.UseVisualStyleBackColor = false;
            this.btnSave.Click += new System.EventHandler(this.OnStopOrCloseClick);
            // 
            // btnCancel
            // 
            this.btnCancel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(140)))), ((int)(((byte)(186)))));
            this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnCancel.ForeColor = System.Drawing.Color.White;
            this.btnCancel.Location = new System.Drawing.Point(174, 3);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(127, 38);
            this.btnCancel.TabIndex = 67;
            this.btnCancel.Text = "Migrate";
            this.btnCancel.UseVisualStyleBackColor = false;
            this.btnCancel.Click += new System.EventHandler(this.OnMigrateClick);
            // 
            // pnlMain
            // 
            this.pnlMain.BackColor = System.Drawing.Color.White;
            this.pnlMain.Controls.Add(this.fileProcessView);
            this.pnlMain.Controls.Add(this.pnlProgressHeader);
            this.pnlMain.Controls.Add(this.fileListData);
            this.pnlMain.Controls.Add(this.pnlButtons);
            this.pnlMain.Controls.Add(this.pnlHeader);
            this.pnlMain.Location = new System.Drawing.Point(3, 6);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Size = new System.Drawing.Size(535, 483);
            this.pnlMain.TabIndex = 71;
            // 
            // pnlHeader
            // 
            this.pnlHeader.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(131)))), ((int)(((byte)(200)))), ((int)(((byte)(252)))));
            this.pnlHeader.Controls.Add(this.lblTitle);
            this.pnlHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlHeader.Location = new System.Drawing.Point(0, 0);
            this.pnlHeader.Name = "pnlHeader";
            this.pnlHeader.Size = new System.Drawing.Size(535, 43);
            this.pnlHeader.TabIndex = 1;
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblTitle.Location = new System.Drawing.Point(9, 12);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(253, 19);
            this.lblTitle.TabIndex = 76;
            this.lblTitle.Text = "Selected Files";
            // 
            // pnlButtons
            // 
            this.pnlButtons.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(131)))), ((int)(((byte)(200)))), ((int)(((byte)(252)))));
            this.pnlButtons.Controls.Add(this.btnCancel);
            this.pnlButtons.Controls.Add(this.btnSave);
            this.pnlButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlButtons.Location = new System.Drawing.Point(0, 437);
            this.pnlButtons.Name = "pnlButtons";
            this.pnlButtons.Size = new System.Drawing.Size(535, 46);
            this.pnlButtons.TabIndex = 2;
            // 
            // pnlProgressHeader
            // 
            this.pnlProgressHeader.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(131)))), ((int)(((byte)(200)))), ((int)(((byte)(252)))));
            this.pnlProgressHeader.Controls.Add(this.lblFileStatus);
            this.pnlProgressHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlProgressHeader.Location = new System.Drawing.Point(0, 208);
            this.pnlProgressHeader.Name = "pnlProgressHeader";
            this.pnlProgressHeader.Size = new System.Drawing.Size(535, 41);
            this.pnlProgressHeader.TabIndex = 8;
            // 
            // lblFileStatus
            // 
            this.lblFileStatus.AutoSize = true;
            this.lblFileStatus.Location = new System.Drawing.Point(9, 14);
            this.lblFileStatus.Name = "lblFileStatus";
            this.lblFileStatus.Size = new System.Drawing.Size(115, 13);
            this.lblFileStatus.TabIndex = 9;
            this.lblFileStatus.Text = "Migration Progress";
            // 
            // MigrateToGmail
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(184)))), ((int)(((byte)(224)))), ((int)(((byte)(255)))));
            this.ClientSize = new System.Drawing.Size(545, 539);
            this.Controls.Add(this.pnlMain);
            this.Controls.Add(this.lblDocStatus);
            this.Controls.Add(this.progressBar);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "MigrateToGmail";
            this.Text = "Migrate to Gmail";
            this.Load += new System.EventHandler(this.MigrateToGmail_Load);
            ((System.ComponentModel.ISupportInitialize)(this.fileListData)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.fileProcessView)).EndInit();
            this.pnlMain.ResumeLayout(false);
            this.pnlHeader.ResumeLayout(false);
            this.pnlHeader.PerformLayout();
            this.pnlButtons.ResumeLayout(false);
            this.pnlProgressHeader.ResumeLayout(false);
            this.pnlProgressHeader.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Holds designer components so Dispose can release them.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// One row per source file; its Status column shows Waiting, processing, stopped or
        /// completed, and it is disabled while a run is active.
        /// </summary>
        private BrightIdeasSoftware.FastObjectListView fileListData;
        private BrightIdeasSoftware.OLVColumn olvColumnFileName;
        private BrightIdeasSoftware.OLVColumn olvColumnMailbox;
        private BrightIdeasSoftware.OLVColumn olvColumnStatus;
        /// <summary>
        /// One row per folder or MBOX file uploaded, with loaded and saved message counts.
        /// </summary>
        private BrightIdeasSoftware.FastObjectListView fileProcessView;
        private BrightIdeasSoftware.OLVColumn olvColumnFolderPath;
        private BrightIdeasSoftware.OLVColumn olvColumnLoaded;
        private BrightIdeasSoftware.OLVColumn olvColumnSaved;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.Label lblDocStatus;
        /// <summary>
        /// Labelled Save or Stop by MigrateFiles; OnStopOrCloseClick reads this text to choose
        /// between stopping and closing.
        /// </summary>
        private System.Windows.Forms.Button btnSave;
        /// <summary>
        /// Labelled "Migrate"; clicking it starts the background migration.
        /// </summary>
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Panel pnlMain;
        private System.Windows.Forms.Panel pnlButtons;
        private System.Windows.Forms.Panel pnlHeader;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.Panel pnlProgressHeader;
        private System.Windows.Forms.Label lblFileStatus;
    }
}
