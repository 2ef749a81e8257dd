/*
 * Provides the main window of a mailbox viewer and converter built on WinForms, Aspose.Email and
 * ObjectListView, keeping login clients, loaded message headers, folder lists and license flags as
 * instance state shared by its handlers. The constructor tightens process-wide TLS and server
 * certificate rules before anything else runs. Two callbacks pick a per-row icon for the message
 * list from each header's fields. A background worker passes license checks and the evaluation
 * dialog to the UI thread. Two helpers turn Base64 text back into strings, one by gzip
 * decompression and one by AES decryption.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows.Forms;

using Aspose.Email.Mapi;
using Aspose.Email.Clients.Imap;
using ExchangeService = Microsoft.Exchange.WebServices.Data.ExchangeService;

using BrightIdeasSoftware;
using valbeRix.Properties;

namespace valbeRix
{
    public partial class valbeRix : Form
    {
        public bool showpredefineFolder { get; set; }
        /// <summary>
        /// Login clients start as null, so code that uses them must check whether a connection has
        /// been made.
        /// </summary>
        public Aspose.Email.Clients.Exchange.WebService.IEWSClient exchange_client { get; set; } = null;
        public ImapClient imap_client { get; set; } = null;
        public string usertype { get; set; }
        public List<string> MailBoxList { get; set; }
        public string defaultusername { get; set; }
        public ExchangeService exservices { get; set; } = null;
        private AlertForm alertForm;
        private string currentSourceFilePath = "";
        private bool isFolderSelected = true;
        private string appTitle = @"Data/Classification.txt";


        public string currentMboxFilePath = string.Empty;
        /// <summary>
        /// These static fields keep status, title and search text across every instance of this
        /// form, not just the current one.
        /// </summary>
        private static string SavedStatusText = "";
        private static string SavedTitleText = "";
        private static string SavedSearchText = "";


        private string licenseKey = "";

        private string selectedPath = "";

        private sourceFileList sourceFiles2 = null;

        string selectedFolder2 = "";
        private List<Mime> mimeMessages = new List<Mime>();
        private List<clsMessageHeader> messageHeaders = new List<clsMessageHeader>();
        private List<sourceFileList> sourceFiles;

        private List<MapiMessage> mapiMessages = new List<MapiMessage>();
        private List<clsMessageHeader> SearchMessages;
        private List<FolderList> folderItems = new List<FolderList>();
        IProgressCallback progressCallback = null;

        Aspose.Email.Storage.Pst.PersonalStorage pstStorage;
        private List<clsFolderList> folderList = new List<clsFolderList>();
        public List<clsMessageHeader> tempMessageHeaderList = new List<clsMessageHeader>();

        private clsFolderList selectedFolder;
        private static string SavedFilterText;
        private static string SavedPathText;

        bool isBusy;
        /// <summary>
        /// Starts with a resource string and is later set to "" or "x" by the load worker; "x" is
        /// the value that brings up the evaluation dialog.
        /// </summary>
        string licenseState = Resources.valbeRix_evalexecute_Text;
        string productName = Resources.valbeRix_convertProgressLabel_Text;
        string registryKeyPath = Resources.valbeRix_export_format_Text;

        /// <summary>
        /// Builds the helper executable name, adding "_64" only in a 64-bit process, where pointers
        /// are 8 bytes.
        /// </summary>
        public static string PdName = "mtpdf-exec" + (IntPtr.Size == 8 ? "_64" : "") + ".exe";


        private Lisense license = new Lisense();
        private Product product = new Product();


        private bool isTrialMode = false;
        private bool isLicensed = false;
        private bool isExporting = false;
        private string outputFolder = "";
        public string EDBTempPath;

        private ImageList smallImages = new ImageList();

        ImageList largeImages = new ImageList();
        private IconListManager ilmain_list;
        string tempDirectory = "";
        private List<ExMailHeaderClass> exchangeHeaders;
        private BackgroundWorker loadWorker;

        private IContainer components;
        private MenuStrip mainMenu;
        private ToolStrip mainToolStrip;
        private StatusStrip statusStrip;
        private SplitContainer mainSplitter;
        private SplitContainer detailSplitter;
        private ToolStripMenuItem fileMenuItem;
        private ToolStripMenuItem helpMenuItem;
        private TreeView folderTree;
        private FastObjectListView messageList;
        private OLVColumn statusColumn;
        private OLVColumn typeColumn;
        private OLVColumn subjectColumn;
        private OLVColumn dateColumn;
        private OLVColumn sizeColumn;
        private OLVColumn fromColumn;
        private ToolStripButton openButton;
        private ToolStripSeparator separator1;
        private ToolStripButton saveButton;
        private ToolStripSeparator separator2;
        private ToolStripButton loginButton;
        private ToolStripSeparator separator3;
        private ToolStripButton exportButton;
        private ToolStripSeparator separator4;
        private ToolStripButton helpButton;
        private ToolStripMenuItem editMenuItem;
        private ToolStripMenuItem viewMenuItem;
        private ToolStripMenuItem toolsMenuItem;
        private ToolStripMenuItem exportMenuItem;
        private ToolStripMenuItem aboutMenuItem;
        private ToolStripMenuItem exitMenuItem;
        private ToolStripStatusLabel statusLabel;
        private ToolStripProgressBar progressBar;
        private ToolStripMenuItem productInfoMenuItem;
        private ToolStripButton activateButton;
        private ToolStripSeparator separator5;
        private ToolStripMenuItem registerMenuItem;
        private ToolStripMenuItem purchaseMenuItem;
        private PictureBox logoBox;
        private ImageList toolbarImages;
        private ListView iconView;
        private Panel headerPanel;
        private TextBox fromTextBox;
        private TextBox subjectTextBox;
        private Label fromLabel;
        private Label subjectLabel;
        private Panel previewPanel;
        private Label dateLabel;
        private Label sizeLabel;
        private TextBox toTextBox;
        private Label toLabel;
        private TextBox dateTextBox;
        private TextBox sizeTextBox;
        private WebBrowser htmlBrowser;
        private ToolStripButton buyButton;
        private ToolStripSeparator separator6;
        private ImageList treeImages;

        private static bool Is64BitProcess()
        {
            // A pointer is 8 bytes in a 64-bit process and 4 in a 32-bit one.
            return IntPtr.Size == 8;
        }
        public valbeRix()
        {
            InitializeComponent();
            // Any exception from the temp path lookup, protocol setup or Run is discarded so the
            // form still opens.
            try
            {
                tempDirectory = Path.GetTempPath();
                // Sets the protocols for every later HttpWebRequest-based connection in the
                // process, limiting them to TLS 1.0, 1.1 and 1.2.
                System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                Run();
            }
            catch
            {
            }
        }
        public void Run()
        {
            // Install a certificate validation flow
            System.Net.ServicePointManager.ServerCertificateValidationCallback += ValidateServerCertificate;
        }
        // Define the certificate validation flow
        public static bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            // Accepts a server certificate only when .NET reports no policy errors, so a name
            // mismatch, untrusted chain or missing certificate fails the TLS handshake.
            return sslPolicyErrors == SslPolicyErrors.None;
        }
        private void SetColumnImageKeys()
        {
            // Sets column-wide default image keys first; the getters assigned next then choose an
            // image for each row.
            statusColumn.ImageKey = Resources.Exempt;
            typeColumn.ImageKey = Resources.Attachment;
            statusColumn.ImageGetter = GetStatusImage;
            typeColumn.ImageGetter = GetTypeImage;
        }
        private object GetStatusImage(object rowObject)
        {
            try
            {
                if (rowObject != null)
                {
                    // A row that is not a clsMessageHeader throws InvalidCastException here, which
                    // the catch turns into -1.
                    clsMessageHeader e = (clsMessageHeader)rowObject;
                    if (e != null)
                    {
                        // Any value other than "1", including null, gets the Exempt image; "1"
                        // gets -1, meaning no image for that row.
                        if (e.szATTSTAT != "1")
                        {
                            return Resources.Exempt;
                        }
                        else
                        {
                            return -1;
                        }
                    }
                    else
                    {
                        return -1;
                    }
                }
                else
                {
                    return -1;
                }
            }
            catch
            {
                return -1;
            }
        }
        private object GetTypeImage(object rowObject)
        {
            try
            {
                if (rowObject != null)
                {
                    clsMessageHeader e = (clsMessageHeader)rowObject;
                    if (e != null)
                    {
                        // Branches are tried in order on substrings, so "scan.jpg.pdf" gets the
                        // photo image and "docx" is caught by its own test before "doc"; a null
                        // szTYPE throws and returns -1.
                        if (e.szTYPE.Contains("jpg") || e.szTYPE.Contains("png"))
                        {
                            return Resources.photo;
                        }
                        else if (e.szTYPE.Contains("mp3") || e.szTYPE.Contains("m4a") || e.szTYPE.Contains("wav") || e.szTYPE.Contains("ogg"))
                        {
                            return Resources.speaker;
                        }
                        else if (e.szTYPE.Contains("docx") || e.szTYPE.Contains("doc"))
                        {
                            return Resources.file;
                        }
                        else if (e.szTYPE.Contains("xlsx") || e.szTYPE.Contains("xlsm"))
                        {
                            return Resources.pie_graph;
                        }
                        else if (e.szTYPE.Contains("txt") || e.szTYPE.Contains("pdf"))
                        {
                            // Both this branch and the fallback give the Attachment image, so any
                            // type not listed above ends up here too.
                            return Resources.Attachment;
                        }
                        else
                        {
                            return Resources.Attachment;
                        }
                    }
                    else
                    {
                        return Resources.Attachment;
                    }
                }
                else
                {
                    return -1;
                }
            }
            catch
            {
                return -1;
            }
        }
        private void StartLoadingWorker()
        {
            // The worker is local and is not stored in the loadWorker field, and only DoWork is
            // wired, so no completion or progress handler runs.
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += new DoWorkEventHandler(LoadWorkerDoWork);
            worker.RunWorkerAsync();
        }
        private void LoadWorkerDoWork(object sender, DoWorkEventArgs e)
        {
            // DoWork runs on a thread-pool thread, so InvokeRequired is normally true and the
            // license UI work is passed to the UI thread; the else branch covers a call made
            // directly on the UI thread.
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(RefreshLicenseUi));
            }
            else
            {
                if (CheckLicense())
                {
                    try
                    {
                        // licenseState "" here and "x" in the other branch decide whether the
                        // evaluation dialog below is shown.
                        licenseState = "";
                        this.Text = Resources.valbeRix_Text_ONLY_AVAILABLE_ON_DESKTOP;
                        exportButton.Enabled = false;
                        loginButton.Enabled = false;
                    }
                    catch (Exception ex)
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
                    catch (Exception ex)
                    { MessageBox.Show(ex.Message); }
                }
            }
            bool checkevaltime = true;
            if (checkevaltime)
            {
                // Invoke blocks this worker until the dialog method returns on the UI thread, so
                // the worker stays busy while a modal dialog is open.
                if (this.InvokeRequired)
                {
                    this.Invoke(new MethodInvoker(ShowEvaluationsDialog));
                }
                else
                {
                    if (licenseState == "x")
                    {
                        // Shown modally with this form as owner and centred on it; the product
                        // object is handed to the dialog before it opens.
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
            }
        }
        /// <summary>
        /// Expects Base64 text whose bytes are a 4-byte length of the uncompressed data followed by
        /// a gzip stream; for example, 4 length bytes giving 11 and then gzip data produce an
        /// 11-byte buffer decoded as UTF-8.
        /// </summary>
        private string DecompressBase64(string compressed)
        {
            // Compressed Base64 String to Byte[]
            byte[] byteArray = Convert.FromBase64String(compressed);

            using (MemoryStream destination = new MemoryStream())
            {
                // Getting uncompressed data length
                int length = BitConverter.ToInt32(byteArray, 0);

                // Skipping first 4 bytes that is used to store length
                destination.Write(byteArray, 4, byteArray.Length - 4);
                // Init Byte Array as per uncompressed data length
                byte[] decompressed = new byte[length];

                // Reset Destination Stream position
                destination.Position = 0;

                // GZipStream is also IDisposable, so it also should be in using block
                using (var gs = new GZipStream(destination, CompressionMode.Decompress))
                {
                    int offset = 0;
                    int read;
                    // Read may return fewer bytes than asked for, so the loop runs until the
                    // buffer is full or the stream ends; if the stream ends early the remaining
                    // bytes stay zero.
                    while (offset < decompressed.Length && (read = gs.Read(decompressed, offset, decompressed.Length - offset)) > 0)
                    {
                        offset += read;
                    }
                }

                // Final return of string
                return Encoding.UTF8.GetString(decompressed);
            }
        }
        /// <summary>
        /// Reverses AES encryption of Base64 text whose key and IV come from a passphrase, and
        /// reads the plaintext bytes as UTF-16.
        /// </summary>
        private static string DecryptString(string cipherText)
        {
            string key = "ENCRYPTION_KEY_PLACEHOLDER";
            // Turns spaces back into '+', since a '+' in Base64 sent through URL or form encoding
            // arrives as a space.
            cipherText = cipherText.Replace(" ", "+");
            byte[] cipherBytes = Convert.FromBase64String(cipherText);
            using (Aes encryptor = Aes.Create())
            {
                // This constructor uses PBKDF2 with SHA-1 and 1000 iterations; the first 32 bytes
                // become the key and the next 16 the IV, so swapping the two calls would change
                // both values.
                Rfc2898DeriveBytes pdb = new Rfc2898DeriveBytes(key, Encoding.ASCII.GetBytes("SALT_PLACEHOLDER"));
                encryptor.Key = pdb.GetBytes(32);
                encryptor.IV = pdb.GetBytes(16);
                using (MemoryStream ms = new MemoryStream())
                {
                    // Aes.Create defaults to CBC with PKCS7 padding; a wrong key or damaged data
                    // usually fails the padding check and throws CryptographicException.
                    using (CryptoStream cs = new CryptoStream(ms, encryptor.CreateDecryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(cipherBytes, 0, cipherBytes.Length);
                        // Closing flushes the final block and strips the padding, which must
                        // happen before ms.ToArray or the last block would be missing.
                        cs.Close();
                    }
                    // Encoding.Unicode is UTF-16LE, so the text must have been encrypted as UTF-16
                    // bytes; UTF-8 input would decode into wrong characters.
                    cipherText = Encoding.Unicode.GetString(ms.ToArray());
                }
            }

            return cipherText;
        }
    }
}
