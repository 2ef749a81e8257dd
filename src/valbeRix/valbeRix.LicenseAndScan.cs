/*
 * Two jobs share this form partial: license checking and a background scan of source folders for
 * mailbox files. CheckLicense reads the license and product-info values from a per-user registry
 * key, downloading product info when none is stored and saving it back. It then decrypts the
 * stored license into XML and fills the shared license and product objects. OnBrowseButtonClick
 * rebuilds sourceFiles and hands ScanWorker to the thread pool behind a modal ProgressWindow.
 * ScanWorker calls ScanSourceFile for each entry, which recurses through ScanFolderTree; that
 * fills folderList and adds tree nodes, marshalling each folderTree change onto the UI thread
 * through Invoke.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using BrightIdeasSoftware;

namespace valbeRix
{
    public partial class valbeRix : Form
    {
        #region Licensing
        /// <summary>
        /// Returns true only when the decrypted license XML sets STATUS to the expected table value
        /// and Product to productName. A missing registry key, an empty decrypted license or any
        /// parse failure leads to false. Product info is loaded on both paths as a side effect,
        /// even when the result is false.
        /// </summary>
        private Boolean CheckLicense()
        {
            string DecryptedLisence = "";
            string publicicd = "";

            //Drive unique identifier
            System.Management.ManagementObjectSearcher searcher = new System.Management.ManagementObjectSearcher(StringDecoder.StringTable.I12fNmUMxb(16926));
            foreach (System.Management.ManagementObject wmi_HD in searcher.Get())
            {
                wmi_HD[StringDecoder.StringTable.I12fNmUMxb(16988)].ToString();
            }

            string SubKey = registryKeyPath;

            // OpenSubKey returns null when the key does not exist, which is the first-run case
            // handled just below.
            Microsoft.Win32.RegistryKey RegKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(SubKey);

            // With no key, the method still fetches and saves product info so the product fields
            // are filled, then returns false without looking for a license.
            if (RegKey == null)
            {
                //Public License
                if (publicicd == "")
                {
                    //Read Public Lisense
                    byte[] bytes = null;
                    // The download address is a prefix from the string table followed by
                    // productName.
                    string URL = StringDecoder.StringTable.I12fNmUMxb(22856) + productName;
                    // Any network or download exception is swallowed, which leaves bytes null so
                    // the fallback text below is used.
                    try
                    {
                        using (WebClient client = new WebClient())
                        {
                            bytes = client.DownloadData(URL);
                        }
                    }
                    catch
                    {
                    }

                    if (bytes != null)
                    {
                        // The downloaded bytes are decoded with the encoding named by the string
                        // table, not with a platform default.
                        publicicd = Encoding.GetEncoding(StringDecoder.StringTable.I12fNmUMxb(17196)).GetString(bytes);
                    }
                    else
                    {
                        // When the download fails, built-in fallback text takes its place, so
                        // publicicd is never left empty on this path.
                        publicicd = StringDecoder.StringTable.I12fNmUMxb(22978);
                    }

                    // SaveProductInfo creates the registry key, so the next call to CheckLicense
                    // finds it and takes the full path below.
                    SaveProductInfo(publicicd);
                }

                if (publicicd != "")
                {
                    ReadProductInfo(publicicd);
                }

                return false;
            }

            // Each registry value name occurs at most once, so each of the two fields below is
            // assigned at most once. If the license value is absent, licenseKey keeps whatever the
            // field held before.
            string[] valueName = RegKey.GetValueNames();

            foreach (string vname in valueName)
            {
                object vl = RegKey.GetValue(vname);
                if (vname == StringDecoder.StringTable.I12fNmUMxb(16840))
                {
                    licenseKey = vl.ToString();
                }
                if (vname == StringDecoder.StringTable.I12fNmUMxb(25266))
                {
                    publicicd = vl.ToString();
                }
            }

            //Read Lisence
            try
            {
                // Seeding with the raw key matters: if decryption or decompression throws,
                // DecryptedLisence keeps the undecrypted text, and the guarded XML parse further
                // down handles it.
                DecryptedLisence = licenseKey;
                // Decryption runs first, and its result is then base64-decompressed into the XML
                // text parsed below.
                DecryptedLisence = DecompressBase64(DecryptString(DecryptedLisence));
            }
            catch
            {
            }

            //Public License
            if (publicicd == "")
            {
                //Read Public Lisense
                byte[] bytes = null;
                string URL = StringDecoder.StringTable.I12fNmUMxb(22856) + productName;
                try
                {
                    using (WebClient client = new WebClient())
                    {
                        bytes = client.DownloadData(URL);
                    }
                }
                catch
                {
                }

                // This is the same fetch, fallback and save sequence as the first-run branch. Here
                // it runs only when the registry has no stored product-info value.
                if (bytes != null)
                {
                    publicicd = Encoding.GetEncoding(StringDecoder.StringTable.I12fNmUMxb(17196)).GetString(bytes);
                }
                else
                {
                    publicicd = StringDecoder.StringTable.I12fNmUMxb(22978);
                }

                SaveProductInfo(publicicd);
            }

            // ReadProductInfo swallows its own parse errors, so malformed product info leaves
            // product fields unchanged rather than stopping the license check.
            if (publicicd != "")
            {
                ReadProductInfo(publicicd);
            }

            // An empty result, such as an empty stored key that decrypted without error, skips
            // parsing and returns false.
            if (DecryptedLisence != "")
            {
                if (DecryptedLisence != null)
                {
                    try
                    {
                        // Malformed XML throws and is caught by the outer catch. The license
                        // fields then keep any values from an earlier call, and the status check
                        // below still runs on them.
                        System.Xml.Linq.XDocument doc = System.Xml.Linq.XDocument.Parse(DecryptedLisence);
                        if (doc != null)
                        {
                            // Each matching child of the root overwrites the same license fields,
                            // so if several are present the last one wins.
                            foreach (var xe in doc.Root.Elements(StringDecoder.StringTable.I12fNmUMxb(17304)))
                            {
                                // XElement.Element returns null for a missing element, so .Value
                                // throws. The outer catch then skips every remaining field, the
                                // signature included.
                                license.Product = xe.Element(StringDecoder.StringTable.I12fNmUMxb(17322)).Value.ToString();
                                license.Plan = xe.Element(StringDecoder.StringTable.I12fNmUMxb(17340)).Value.ToString();
                                license.email_id = xe.Element(StringDecoder.StringTable.I12fNmUMxb(17352)).Value.ToString();
                                license.machine_id = xe.Element(StringDecoder.StringTable.I12fNmUMxb(17372)).Value.ToString();
                                license.serial_no = xe.Element(StringDecoder.StringTable.I12fNmUMxb(17396)).Value.ToString();
                                license.start_date = xe.Element(StringDecoder.StringTable.I12fNmUMxb(17418)).Value.ToString();
                                license.expire_date = xe.Element(StringDecoder.StringTable.I12fNmUMxb(17442)).Value.ToString();
                                license.STATUS = xe.Element(StringDecoder.StringTable.I12fNmUMxb(17490)).Value.ToString();
                                // This inner try keeps a missing product-type or file-support
                                // element from aborting the read, so the signature is still loaded
                                // afterwards.
                                try
                                {
                                    license.pd_type = xe.Element(StringDecoder.StringTable.I12fNmUMxb(25292)).Value.ToString();
                                    // File-support flags are read only when the product type
                                    // equals one table value; for other types they keep their
                                    // previous values.
                                    if (license.pd_type == StringDecoder.StringTable.I12fNmUMxb(25310))
                                    {
                                        license.fileSupportEDB = xe.Element(StringDecoder.StringTable.I12fNmUMxb(25326)).Value.ToString();
                                        license.fileSupportOST = xe.Element(StringDecoder.StringTable.I12fNmUMxb(25358)).Value.ToString();
                                        license.fileSupportPST = xe.Element(StringDecoder.StringTable.I12fNmUMxb(25390)).Value.ToString();
                                        license.fileSupportNSF = xe.Element(StringDecoder.StringTable.I12fNmUMxb(25422)).Value.ToString();
                                        license.fileSupportMBOX = xe.Element(StringDecoder.StringTable.I12fNmUMxb(25454)).Value.ToString();
                                        license.fileSupportEML = xe.Element(StringDecoder.StringTable.I12fNmUMxb(25488)).Value.ToString();
                                        license.fileSupportMSG = xe.Element(StringDecoder.StringTable.I12fNmUMxb(25520)).Value.ToString();
                                    }
                                }
                                catch
                                {
                                }
                                license.signature = xe.Element(StringDecoder.StringTable.I12fNmUMxb(17468)).Value.ToString();
                            }
                        }
                    }
                    catch
                    {
                    }
                }
                // Both conditions must hold, so a valid license issued for a different productName
                // still returns false.
                if (license.STATUS == StringDecoder.StringTable.I12fNmUMxb(17506) && license.Product == productName)
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Fills the product fields from the product-info XML. doc.Elements only looks at the top
        /// level, so at most the root element matches and the loop body runs once or not at all. A
        /// missing child element throws partway through, leaving earlier fields set and later ones
        /// unchanged, and the catch hides the error.
        /// </summary>
        private void ReadProductInfo(string publicicd)
        {
            try
            {
                System.Xml.Linq.XDocument doc = System.Xml.Linq.XDocument.Parse(publicicd);
                if (doc != null)
                {
                    foreach (var xe in doc.Elements(StringDecoder.StringTable.I12fNmUMxb(24996)))
                    {
                        product.pd_title = xe.Element(StringDecoder.StringTable.I12fNmUMxb(25014)).Value.ToString();
                        product.pd_version = xe.Element(StringDecoder.StringTable.I12fNmUMxb(25034)).Value.ToString();
                        product.pd_buyurl = xe.Element(StringDecoder.StringTable.I12fNmUMxb(25058)).Value.ToString();
                        product.pd_sales = xe.Element(StringDecoder.StringTable.I12fNmUMxb(25080)).Value.ToString();
                        product.pd_support = xe.Element(StringDecoder.StringTable.I12fNmUMxb(25100)).Value.ToString();
                        product.pd_helpurl = xe.Element(StringDecoder.StringTable.I12fNmUMxb(25124)).Value.ToString();
                        product.pd_support_url = xe.Element(StringDecoder.StringTable.I12fNmUMxb(25148)).Value.ToString();
                        product.pd_about_url = xe.Element(StringDecoder.StringTable.I12fNmUMxb(25180)).Value.ToString();
                        product.pd_contact_url = xe.Element(StringDecoder.StringTable.I12fNmUMxb(25208)).Value.ToString();
                        product.pd_demo_url = xe.Element(StringDecoder.StringTable.I12fNmUMxb(25240)).Value.ToString();
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// MD5 always yields 16 bytes; each one is formatted with a format string from the string
        /// table and appended in order. The text is encoded with Encoding.Default, so the result
        /// depends on the process's default encoding.
        /// </summary>
        private String ComputeMd5Hash(string input)
        {
            MD5 md5Hash = MD5.Create();
            byte[] data = md5Hash.ComputeHash(Encoding.Default.GetBytes(input));
            StringBuilder sBuilder = new StringBuilder();
            for (int i = 0; i < data.Length; i++)
            {
                sBuilder.Append(data[i].ToString(StringDecoder.StringTable.I12fNmUMxb(16856)));
            }
            return sBuilder.ToString();
        }

        /// <summary>
        /// CreateSubKey opens the key or creates it. The value is written under the same name
        /// CheckLicense reads as product info, replacing any earlier value.
        /// </summary>
        void SaveProductInfo(string pld)
        {
            string SubKey1 = registryKeyPath;
            Microsoft.Win32.RegistryKey RegKey;
            RegKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(SubKey1);
            RegKey.SetValue(StringDecoder.StringTable.I12fNmUMxb(25266), pld, Microsoft.Win32.RegistryValueKind.String);
        }

        /// <summary>
        /// Stores the key under the value name CheckLicense reads into licenseKey; it is used in
        /// the encrypted form that CheckLicense decrypts.
        /// </summary>
        void SaveLicenseKey(string pld)
        {
            string SubKey1 = registryKeyPath;
            Microsoft.Win32.RegistryKey RegKey;
            RegKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(SubKey1);
            RegKey.SetValue(StringDecoder.StringTable.I12fNmUMxb(16840), pld, Microsoft.Win32.RegistryValueKind.String);
        }
        #endregion

        /// <summary>
        /// Auto Resize Columns
        /// </summary>
        /// <param name="lst"></param>
        void ResizeListColumns(FastObjectListView lst)
        {
            // Auto-sizing runs first so any columns past index 5 keep content-based widths;
            // columns 0 to 5 are then overridden.
            lst.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
            // The width is split into fifteenths, with a floor of 1 pixel for lists narrower than
            // 15 pixels.
            int ColWidth = lst.Width / 15 == 0 ? 1 : lst.Width / 15;
            lst.Columns[0].Width = ColWidth;
            // The multipliers 1, 2, 2, 4, 4 and 4 add up to 17 units. A 750-pixel list gives 50
            // per unit, so the widths are 50, 100, 100, 200, 200 and 200, 850 in total. The list
            // must have at least six columns or the indexer throws.
            lst.Columns[1].Width = ColWidth * 2;
            lst.Columns[2].Width = ColWidth * 2;

            lst.Columns[3].Width = ColWidth * 4;
            lst.Columns[4].Width = ColWidth * 4;
            lst.Columns[5].Width = ColWidth * 4;

        }

        /// <summary>
        /// Deletes what it can and keeps going past individual failures. It returns false when the
        /// folder is missing or when the final Directory.Delete fails. That happens when any file
        /// could not be deleted, or when subfolders remain because recursive is false. Results of
        /// the recursive calls are not checked.
        /// </summary>
        public static bool EraseDirectory(string folderPath, bool recursive)
        {
            try
            {
                if (Directory.Exists(folderPath) == false)
                {
                    return false;
                }

                try
                {
                    foreach (string filePath in Directory.GetFiles(folderPath))
                    {
                        try
                        {
                            File.Delete(filePath);
                        }
                        catch { }
                    }
                }
                catch { }

                if (recursive)
                {
                    try
                    {
                        foreach (string subFolder in Directory.GetDirectories(folderPath))
                        {
                            try
                            {
                                EraseDirectory(subFolder, recursive);
                            }
                            catch { }
                        }
                    }
                    catch { }
                }

                try
                {
                    // Directory.Delete without the recursive flag throws on a non-empty folder, so
                    // this succeeds only if every file and subfolder above was removed.
                    Directory.Delete(folderPath);
                }
                catch { return false; }
            }
            catch
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Linear scan using exact, case-sensitive string equality on FilePath.
        /// </summary>
        private bool IsSourceFileAdded(string filePath)
        {
            bool found = false;
            foreach (sourceFileList fl in sourceFiles)
            {
                if (fl.FilePath == filePath)
                {
                    found = true;
                    break;
                }
            }
            return found;
        }
        private void OnBrowseButtonClick(object sender, EventArgs e)
        {
            string fileSelected;

            // ShowDialog blocks until the dialog closes. currentSourceFilePath is read only
            // afterwards, so a change made while the dialog was open, including by the FormClosed
            // handler, is seen below.
            BrowseLoadDialog bdlg = new BrowseLoadDialog();
            bdlg.EMLFilePath = currentSourceFilePath;
            bdlg.StartPosition = FormStartPosition.CenterScreen;
            bdlg.FormClosed += OnBrowseDialogClosed;
            bdlg.ShowDialog();
            // Each browse starts a fresh list, so after the next block it holds at most the one
            // current path.
            sourceFiles = new List<sourceFileList>();

            if (IsSourceFileAdded(currentSourceFilePath) == false)
            {
                // The last segment can be empty, for example when a path ends in a separator, so a
                // fixed placeholder name is used instead.
                fileSelected = GetLastPathSegment(currentSourceFilePath);
                if (string.IsNullOrEmpty(fileSelected))
                {
                    fileSelected = "SelectedFile";
                }
                sourceFileList fmail = new sourceFileList();
                fmail.FilePath = currentSourceFilePath;
                fmail.FileName = fileSelected;
                // outputFolder is read here before the temp-folder default below is applied, so on
                // a call where it is still empty this entry records that empty value.
                fmail.tempPath = outputFolder;
                sourceFiles.Add(fmail);
            }

            #region Temp Folder
            if (string.IsNullOrEmpty(outputFolder))
            {
                // CreateDirectory does nothing if the folder already exists, so repeated browses
                // reuse the same temp folder.
                outputFolder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "galnoRoConvTemp");
                System.IO.Directory.CreateDirectory(outputFolder);
            }
            #endregion

            // While isBusy is set, the list is rebuilt but no scan starts and the tree is left as
            // it was.
            if (!isBusy)
            {
                folderList = new List<clsFolderList>();

                folderTree.Nodes.Clear();

                ProgressWindow win = new ProgressWindow();
                win.Text = "Loading File(s)...";
                // The progress window is passed as the worker's argument. ShowDialog blocks this
                // handler but keeps pumping messages, so the worker's folderTree.Invoke calls can
                // run, and the worker's End call on the window finishes the wait.
                System.Threading.ThreadPool.QueueUserWorkItem(_ => ScanWorker(win));
                win.ShowDialog();
            }
        }

        /// <summary>
        /// The percentage comes from the event, but the message is always the same fixed text. Any
        /// exception from updating alertForm is shown in a message box.
        /// </summary>
        private void OnScanProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            try
            {

                alertForm.Message = "Engine Batching Initializing...";
                alertForm.ProgressPercent = e.ProgressPercentage.ToString();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

        }
        /// <summary>
        /// Restores the cursor and closes alertForm; failures are reported in a message box instead
        /// of being raised.
        /// </summary>
        private void OnScanCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                this.Cursor = Cursors.Default;
                alertForm.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

        }
        /// <summary>
        /// Null or empty messages are ignored, so callers can pass a possibly empty error string
        /// without checking it first.
        /// </summary>
        private void ShowErrorMessage(string sErrorMsg)
        {
            if (!String.IsNullOrEmpty(sErrorMsg))
            {
                MessageBox.Show(sErrorMsg, "REAL Software", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Only directory paths are scanned, and only while progressCallback is set; a plain file
        /// path or a null callback leaves fl untouched. Invoke is synchronous, so workingNode is
        /// assigned before the scan below uses it.
        /// </summary>
        private void ScanSourceFile(sourceFileList fl)
        {

            TreeNode workingNode = null;
            if (Directory.Exists(fl.FilePath) && progressCallback != null)
            {
                System.Windows.Forms.MethodInvoker invoker = null;
                try
                {
                    if (folderTree.InvokeRequired)
                    {
                        invoker = delegate ()
                        {
                            progressCallback.SetText("Loading Folder " + fl.FilePath);
                            workingNode = folderTree.Nodes.Add(fl.FilePath);

                        };
                        folderTree.Invoke(invoker);
                    }
                    else
                    {
                        progressCallback.SetText("Loading Folder " + fl.FilePath);
                        workingNode = folderTree.Nodes.Add(fl.FilePath);
                    }
                }
                catch { }

                try
                {
                    ApplyLicense();

                    // folderList is replaced for each source: the root entry goes first, the
                    // recursive scan appends the subfolders in visit order, and the finished list
                    // is attached to fl.
                    folderList = new List<clsFolderList>();
                    clsFolderList clsmain = new clsFolderList();
                    clsmain.TreeNode = workingNode;
                    clsmain.FullPath = fl.FilePath;
                    folderList.Add(clsmain);
                    ScanFolderTree(fl.FilePath, workingNode, clsmain);

                    fl.FolderList = folderList;
                }
                catch { }
            }
        }

        /// <summary>
        /// Sorts each file in a folder into one of two lists, then recurses into subfolders. Files
        /// with the table-listed extension go straight to the MIME list; any other file is opened
        /// as an mbox and its message count decides. With more than one message it joins the mbox
        /// list and gets a tree node; with exactly one it joins the MIME list. With zero it joins
        /// the MIME list only if it loads as a single message. Any file that fails to open is
        /// skipped.
        /// </summary>
        private void ScanFolderTree(string folderName, TreeNode mNode, clsFolderList mClsList)
        {
            try
            {
                // imageIndex is shared by the closures below, and each GetFileTypeCode call
                // overwrites it before the node that uses it is added.
                int imageIndex = 10;
                var allMBOXFile = new List<string>();
                var allMIMEBOXFile = new List<string>();
                // Abort is checked once before the files and again before each subfolder, so a
                // started file pass always runs to the end.
                if (!progressCallback.IsAborting)
                {
                    #region ///////////////////////////////////////////////////////////////////// Directory
                    try
                    {
                        if (Directory.Exists(folderName))
                        {
                            DirectoryInfo knownFolder = new DirectoryInfo(folderName);

                            if (knownFolder != null)
                            {
                                var files = knownFolder.GetFiles();

                                Aspose.Email.Storage.Mbox.MboxrdStorageReader reader = null;

                                foreach (var fileInFolder in files)
                                {
                                    if (fileInFolder != null)
                                    {
                                        string fullPath = fileInFolder.FullName;

                                        if (fileInFolder.Extension.ToLower() == StringDecoder.StringTable.I12fNmUMxb(1926))
                                        {
                                            allMIMEBOXFile.Add(fileInFolder.FullName);
                                        }
                                        else
                                        {
                                            try
                                            {
                                                // The reader is disposed as soon as the count is
                                                // read; the tree and the lists keep only the path.
                                                reader = new Aspose.Email.Storage.Mbox.MboxrdStorageReader(fullPath, true);
                                                int msgCount = reader.GetTotalItemsCount();
                                                reader.Dispose();

                                                if (msgCount > 0)
                                                {
                                                    if (msgCount == 1)
                                                    {
                                                        allMIMEBOXFile.Add(fullPath);
                                                    }
                                                    else
                                                    {
                                                        MethodInvoker invokerMBOX = null;
                                                        allMBOXFile.Add(fullPath);
                                                        string lastPathMBOX = GetLastPathSegment(fullPath);
                                                        imageIndex = GetFileTypeCode(fullPath, "fileBox.jpg");
                                                        // Tree nodes must be added on the UI thread, so the
                                                        // worker uses the synchronous Invoke and waits for
                                                        // the node to be added before moving on.
                                                        if (folderTree.InvokeRequired)
                                                        {
                                                            invokerMBOX = delegate ()
                                                            {
                                                                try
                                                                {
                                                                    mNode.Nodes.Add(lastPathMBOX, lastPathMBOX, imageIndex, imageIndex);
                                                                }
                                                                catch { }

                                                            };
                                                            folderTree.Invoke(invokerMBOX);
                                                        }
                                                        else
                                                        {
                                                            try
                                                            {
                                                                mNode.Nodes.Add(lastPathMBOX, lastPathMBOX, imageIndex, imageIndex);
                                                            }
                                                            catch
                                                            { }
                                                        }
                                                        progressCallback.SetText("Loading Folder " + fullPath);
                                                    }
                                                }
                                                // An empty mailbox result may still be a single
                                                // message file, so a message load is tried. Success
                                                // moves it to the MIME list; failure drops the file
                                                // silently.
                                                if (msgCount == 0)
                                                {
                                                    try
                                                    {
                                                        var msgEML = Aspose.Email.MailMessage.Load(fullPath);
                                                        if (msgEML != null)
                                                        {
                                                            allMIMEBOXFile.Add(fullPath);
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
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch { }
                    #endregion

                    // Both lists are assigned even when the file listing failed, so callers get
                    // empty lists rather than null.
                    mClsList.MboxFileList = allMBOXFile;
                    mClsList.MimeFileList = allMIMEBOXFile;

                    // If listing subfolders throws, the outer catch ends this level quietly,
                    // keeping the file lists already assigned.
                    var subFolders = Directory.GetDirectories(folderName);

                    foreach (var folder in subFolders)
                    {
                        if (!progressCallback.IsAborting)
                        {
                            #region Folder Pass
                            try
                            {
                                MethodInvoker invoker = null;
                                var directoryFolderName = GetLastPathSegment(folder);
                                TreeNode folderNode = null;
                                // The count covers every top-level file, not just mail files. It
                                // is shown as a suffix only when non-zero: a folder "Inbox" with 3
                                // files appears as "Inbox (3)".
                                int fileCount = 0;
                                try
                                {
                                    try
                                    {
                                        fileCount = Directory.GetFiles(folder, "*.*", SearchOption.TopDirectoryOnly).Length;
                                    }
                                    catch { }
                                    if (folderTree.InvokeRequired)
                                    {
                                        invoker = delegate ()
                                        {
                                            try
                                            {
                                                // With a null parent node, folderNode stays null.
                                                // Descendants still get folderList entries and file
                                                // scanning, but no tree nodes.
                                                if (mNode != null)
                                                {
                                                    imageIndex = GetFileTypeCode(directoryFolderName, "folder.png");
                                                    folderNode = mNode.Nodes.Add(directoryFolderName, directoryFolderName, imageIndex, imageIndex);
                                                    if (folderNode != null && fileCount != 0)
                                                    {
                                                        folderNode.Text = folderNode.Text + " (" + fileCount.ToString() + ")";
                                                    }
                                                    progressCallback.SetText("Loading Folder " + folderNode.Text);
                                                }
                                            }
                                            catch { }
                                        };
                                        folderTree.Invoke(invoker);
                                    }
                                    else
                                    {
                                        try
                                        {
                                            if (mNode != null)
                                            {
                                                imageIndex = GetFileTypeCode(directoryFolderName, "folder.png");
                                                folderNode = mNode.Nodes.Add(directoryFolderName, directoryFolderName, imageIndex, imageIndex);
                                                if (folderNode != null && fileCount != 0)
                                                {
                                                    folderNode.Text = folderNode.Text + " (" + fileCount.ToString() + ")";
                                                }
                                                progressCallback.SetText("Loading Folder " + folderNode.Text);
                                            }
                                        }
                                        catch { }
                                    }
                                }
                                catch { }
                                try
                                {
                                    clsFolderList clsnode = new clsFolderList();
                                    clsnode.TreeNode = folderNode;
                                    clsnode.FullPath = folder;
                                    // Entries go into the shared folderList before recursing, so
                                    // the list is in depth-first pre-order: each parent comes
                                    // before its children.
                                    folderList.Add(clsnode);
                                    ScanFolderTree(folder, folderNode, clsnode);
                                }
                                catch { }
                            }
                            catch
                            { }
                            #endregion
                        }
                    }
                }
            }
            catch
            { }
        }

        /// <summary>
        /// The argument is cast to IProgressCallback. If the cast fails, progressCallback is null
        /// and ScanSourceFile skips every entry. Each source is scanned on its own, so one failure
        /// does not stop the rest.
        /// </summary>
        void ScanWorker(object argument)
        {
            System.Windows.Forms.MethodInvoker invoker = null;
            progressCallback = argument as IProgressCallback;
            try
            {
                foreach (var unit in sourceFiles)
                {
                    try
                    {
                        ScanSourceFile(unit);
                    }
                    catch { }
                }

                // The tree is expanded and checked on the UI thread after all sources are scanned,
                // so nodes added during the scan are included.
                if (folderTree.InvokeRequired)
                {
                    invoker = new System.Windows.Forms.MethodInvoker(ExpandAndCheckAllNodes);
                    folderTree.Invoke(invoker);
                }
                else
                {
                    try
                    {
                        folderTree.ExpandAll();
                        foreach (TreeNode tNode in folderTree.Nodes)
                        {
                            // Only top-level nodes are set checked here; child nodes are not
                            // touched.
                            tNode.Checked = true;
                        }
                    }
                    catch { }
                }

                // End lets the modal progress window finish, and clearing the field afterwards
                // makes later ScanSourceFile calls skip until a new worker sets it.
                progressCallback.End();
                progressCallback = null;
            }
            catch
            {
                progressCallback.End();
                progressCallback = null;
            }
        }
    }
}
