// Stand-in for Microsoft.Exchange.WebServices (the EWS managed API and an Exchange server): mail
// folders. Mailboxes are kept under VALBERIX_EWS_ROOT; each folder is a directory whose ".folder"
// file holds two lines, the display name and the folder class.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Microsoft.Exchange.WebServices.Data
{
    public enum WellKnownFolderName
    {
        MsgFolderRoot,
        Inbox
    }

    public class Mailbox
    {
        internal readonly string Address;

        public Mailbox(string smtpAddress)
        {
            Address = smtpAddress;
        }
    }

    public class FolderId
    {
        internal readonly Mailbox Mailbox;
        internal readonly string RelativePath;
        internal readonly WellKnownFolderName? WellKnownName;

        // Without a mailbox the id names a folder of the credentials' user. The root is the
        // mailbox folder itself; the Inbox is its "Inbox" directory.
        public FolderId(WellKnownFolderName folderName, Mailbox mailbox)
        {
            Mailbox = mailbox;
            WellKnownName = folderName;
            RelativePath = folderName == WellKnownFolderName.Inbox ? "Inbox" : "";
        }

        internal FolderId(Mailbox mailbox, string relativePath)
        {
            Mailbox = mailbox;
            RelativePath = relativePath;
        }
    }

    public class FolderView
    {
        public FolderView(int pageSize)
        {
            PageSize = pageSize;
        }

        public int PageSize { get; set; }
    }

    public class FindFoldersResults : IEnumerable<Folder>
    {
        private readonly List<Folder> folders;

        internal FindFoldersResults(List<Folder> folders)
        {
            this.folders = folders;
        }

        public IEnumerator<Folder> GetEnumerator()
        {
            return folders.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class Folder
    {
        private readonly ExchangeService service;

        public Folder(ExchangeService service)
        {
            this.service = service;
        }

        public FolderId Id { get; internal set; }

        public string DisplayName { get; set; }

        public string FolderClass { get; set; }

        public static Folder Bind(ExchangeService service, WellKnownFolderName name)
        {
            return Bind(service, new FolderId(name, null));
        }

        public static Folder Bind(ExchangeService service, FolderId id)
        {
            return service.ReadFolder(id);
        }

        // Creates the folder as a new directory under the parent. As on a server, a sibling with
        // the same display name is refused. The directory name is the display name with characters
        // a file name cannot hold replaced by '_', numbered when it is taken.
        public void Save(FolderId parentFolderId)
        {
            string parent = service.FolderDirectory(parentFolderId);
            string displayName = DisplayName ?? "";
            if (service.FindFolders(parentFolderId, new FolderView(int.MaxValue)).Any(f => f.DisplayName == displayName))
            {
                throw new ServiceRequestException("The request failed: a folder named '" + displayName + "' already exists.");
            }
            char[] invalid = Path.GetInvalidFileNameChars();
            string name = new string(displayName.Select(c => c == '\\' || invalid.Contains(c) ? '_' : c).ToArray());
            if (name.Trim('.').Length == 0)
            {
                name = "_" + name;
            }
            string dirName = name;
            for (int n = 2; Directory.Exists(Path.Combine(parent, dirName)); n++)
            {
                dirName = name + " (" + n + ")";
            }
            string dir = Path.Combine(parent, dirName);
            Directory.CreateDirectory(dir);
            File.WriteAllLines(Path.Combine(dir, ExchangeService.FolderFile), new[] { displayName, FolderClass ?? "" });
            Id = new FolderId(new Mailbox(service.AddressOf(parentFolderId)), Path.Combine(parentFolderId.RelativePath, dirName));
        }
    }
}
