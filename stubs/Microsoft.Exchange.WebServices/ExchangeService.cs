// Stand-in for Microsoft.Exchange.WebServices (the EWS managed API and an Exchange server): there is
// no server here. Mailboxes are kept under VALBERIX_EWS_ROOT (default: "valbeRix-ews" under the
// user's local application data folder); a mailbox is a subfolder named by its SMTP address, a
// mail folder is a directory, a saved item is its MIME content. The mailbox is the credentials'
// user name. Passwords are NOT checked (the stand-in has no accounts): any call for a mailbox
// whose folder does not exist under the root throws ServiceRequestException ("mailbox not found").
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Microsoft.Exchange.WebServices.Data
{
    public delegate bool AutodiscoverRedirectionUrlValidationCallback(string redirectionUrl);

    public class WebCredentials
    {
        internal readonly string UserName;

        // The password is not kept: the stand-in has no accounts to check it against.
        public WebCredentials(string username, string password)
        {
            UserName = username;
        }
    }

    public class ServiceRequestException : Exception
    {
        public ServiceRequestException(string message) : base(message)
        {
        }
    }

    public class ExchangeService
    {
        internal const string FolderFile = ".folder";

        public WebCredentials Credentials { get; set; }

        // Kept as given; the stand-in reaches its mailboxes through the root folder, not the URL.
        public Uri Url { get; set; }

        // No redirection happens here, so the callback is never asked. An unknown address fails
        // as the server's autodiscover would.
        public void AutodiscoverUrl(string emailAddress, AutodiscoverRedirectionUrlValidationCallback validateRedirectionUrlCallback)
        {
            Url = new Uri(MailboxDirectory(emailAddress));
        }

        public FindFoldersResults FindFolders(FolderId parentFolderId, FolderView view)
        {
            string parent = FolderDirectory(parentFolderId);
            List<Folder> folders = new List<Folder>();
            foreach (string dir in Directory.GetDirectories(parent).OrderBy(d => d, StringComparer.Ordinal).Take(view.PageSize))
            {
                folders.Add(ReadFolder(new FolderId(new Mailbox(AddressOf(parentFolderId)), Path.Combine(parentFolderId.RelativePath, Path.GetFileName(dir)))));
            }
            return new FindFoldersResults(folders);
        }

        internal static string Root
        {
            get
            {
                string root = Environment.GetEnvironmentVariable("VALBERIX_EWS_ROOT");
                if (string.IsNullOrEmpty(root))
                {
                    root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "valbeRix-ews");
                }
                return root;
            }
        }

        // The mailbox folder is looked up among the root's subfolders (SMTP addresses compare
        // without case), so an address can never name a path outside the root.
        internal static string MailboxDirectory(string address)
        {
            string root = Root;
            string found = null;
            if (!string.IsNullOrEmpty(address) && Directory.Exists(root))
            {
                found = Directory.GetDirectories(root).FirstOrDefault(d => string.Equals(Path.GetFileName(d), address, StringComparison.OrdinalIgnoreCase));
            }
            if (found == null)
            {
                throw new ServiceRequestException("The request failed: mailbox not found: '" + address + "' has no mailbox folder under " + root + ".");
            }
            return found;
        }

        // A folder id names its mailbox (or the credentials' user) and a path inside it.
        internal string AddressOf(FolderId id)
        {
            if (id.Mailbox != null)
            {
                return id.Mailbox.Address;
            }
            return Credentials == null ? null : Credentials.UserName;
        }

        // Well-known folders other than the root always exist on a server, so the stand-in makes
        // them on first use.
        internal string FolderDirectory(FolderId id)
        {
            string dir = Path.Combine(MailboxDirectory(AddressOf(id)), id.RelativePath);
            if (!Directory.Exists(dir) && id.WellKnownName != null)
            {
                Directory.CreateDirectory(dir);
                File.WriteAllLines(Path.Combine(dir, FolderFile), new[] { id.RelativePath, "IPF.Note" });
            }
            if (!Directory.Exists(dir))
            {
                throw new ServiceRequestException("The request failed: folder not found: '" + id.RelativePath + "' in mailbox " + AddressOf(id) + ".");
            }
            return dir;
        }

        // A folder's display name and class are the two lines of its ".folder" file; a directory
        // without one shows its own name and no class.
        internal Folder ReadFolder(FolderId id)
        {
            string dir = FolderDirectory(id);
            Folder folder = new Folder(this);
            folder.Id = new FolderId(new Mailbox(AddressOf(id)), id.RelativePath);
            folder.DisplayName = Path.GetFileName(dir);
            folder.FolderClass = "";
            string file = Path.Combine(dir, FolderFile);
            if (File.Exists(file))
            {
                string[] lines = File.ReadAllLines(file);
                folder.DisplayName = lines.Length > 0 ? lines[0] : folder.DisplayName;
                folder.FolderClass = lines.Length > 1 ? lines[1] : "";
            }
            return folder;
        }
    }
}
