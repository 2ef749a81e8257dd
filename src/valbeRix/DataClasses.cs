using System.Collections.Generic;
using System.Windows.Forms;

namespace valbeRix
{
    /// <summary>
    /// A source the user added: a folder of mailbox files, its scanned folders, and its mapping
    /// to a destination mailbox.
    /// </summary>
    public class sourceFileList
    {
        public string FilePath { get; set; }
        public string FileName { get; set; }
        public string tempPath { get; set; }
        public List<clsFolderList> FolderList { get; set; }
        public string Mailbox { get; set; }
        public string Status { get; set; }
    }

    /// <summary>
    /// One scanned folder: its tree node, its path, its mbox and single-message files, and the
    /// headers listed from it.
    /// </summary>
    public class clsFolderList
    {
        public TreeNode TreeNode { get; set; }
        public string FullPath { get; set; }
        public string type { get; set; }
        public List<string> MboxFileList { get; set; } = new List<string>();
        public List<string> MimeFileList { get; set; } = new List<string>();
        public List<clsMessageHeader> MessageHeaderList { get; set; }
    }

    /// <summary>
    /// One row of the message list. The column aspects read these fields by name.
    /// </summary>
    public class clsMessageHeader
    {
        public int szNo;
        public string cPath;
        public string szATTSTAT;
        public string szTYPE;
        public string szSubject;
        public string szDate;
        public string szSize;
        public string szFrom;
    }

    /// <summary>
    /// Product information read from the public licence data.
    /// </summary>
    public class Product
    {
        public string pd_title = "";
        public string pd_version = "";
        public string pd_buyurl = "";
        public string pd_sales = "";
        public string pd_support = "";
        public string pd_helpurl = "";
        public string pd_support_url = "";
        public string pd_about_url = "";
        public string pd_contact_url = "";
        public string pd_demo_url = "";
    }

    /// <summary>
    /// The fields of a decrypted licence.
    /// </summary>
    public class Lisense
    {
        public string Product = "";
        public string Plan = "";
        public string email_id = "";
        public string machine_id = "";
        public string serial_no = "";
        public string start_date = "";
        public string expire_date = "";
        public string STATUS = "";
        public string pd_type = "";
        public string fileSupportEDB = "";
        public string fileSupportOST = "";
        public string fileSupportPST = "";
        public string fileSupportNSF = "";
        public string fileSupportMBOX = "";
        public string fileSupportEML = "";
        public string fileSupportMSG = "";
        public string signature = "";
    }

    /// <summary>
    /// One row of a per-folder progress list.
    /// </summary>
    public class savingLogProgress
    {
        public string mailbox_name { get; set; }
        public string folder_path { get; set; }
        public int loaded_message_count { get; set; }
        public int saved_message_count { get; set; }
    }

    /// <summary>
    /// One row of the export dialog's list of output types.
    /// </summary>
    public class ExportDataOption
    {
        public bool exportcheck { get; set; }
        public string ExportOption { get; set; }
        public string ExportDesc { get; set; }
    }

    public class Mime
    {
    }

    public class FolderList
    {
    }

    public class ExMailHeaderClass
    {
    }
}
