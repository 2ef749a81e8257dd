// Stand-in for Aspose.Email's ImapFolderInfo and ImapFolderInfoCollection: a folder on the IMAP
// server, known by its full name as the server spells it (MailKit's IMailFolder.FullName).
using System.Collections.Generic;

namespace Aspose.Email.Clients.Imap
{
    public class ImapFolderInfo
    {
        internal ImapFolderInfo(string name)
        {
            Name = name;
        }

        /// <summary>
        /// The folder's full name, levels joined by the server's separator.
        /// </summary>
        public string Name { get; }
    }

    public class ImapFolderInfoCollection : List<ImapFolderInfo>
    {
    }
}
