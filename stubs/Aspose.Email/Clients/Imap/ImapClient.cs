// Stand-in for Aspose.Email's ImapClient: the IMAP work is handed to MailKit's ImapClient.
// The connection is opened and signed in by Login(), or by the first call that needs the
// server; a refused sign-in throws with the server's answer as its message.
using System;
using MailKit;
using MailKit.Security;
using MimeKit;

namespace Aspose.Email.Clients.Imap
{
    public class ImapClient : IDisposable
    {
        private readonly MailKit.Net.Imap.ImapClient client = new MailKit.Net.Imap.ImapClient();
        private readonly string host;
        private readonly int port;
        private readonly string username;
        private readonly string password;
        private readonly SecurityOptions securityOptions;

        public ImapClient(string host, int port, string username, string password, SecurityOptions securityOptions)
        {
            this.host = host;
            this.port = port;
            this.username = username;
            this.password = password;
            this.securityOptions = securityOptions;
        }

        /// <summary>
        /// The folder chosen by the last SelectFolder; null before that.
        /// </summary>
        public ImapFolderInfo CurrentFolder { get; private set; }

        /// <summary>
        /// Connects and signs in, unless that is already done.
        /// </summary>
        public void Login()
        {
            if (!client.IsConnected)
            {
                SecureSocketOptions options;
                switch (securityOptions)
                {
                    case SecurityOptions.None:
                        options = SecureSocketOptions.None;
                        break;
                    case SecurityOptions.SSLExplicit:
                        options = SecureSocketOptions.StartTls;
                        break;
                    case SecurityOptions.SSLImplicit:
                        options = SecureSocketOptions.SslOnConnect;
                        break;
                    default:
                        options = SecureSocketOptions.Auto;
                        break;
                }
                client.Connect(host, port, options);
            }
            if (!client.IsAuthenticated)
            {
                client.Authenticate(username, password);
            }
        }

        public bool ExistFolder(string folderName)
        {
            try
            {
                GetFolder(folderName);
                return true;
            }
            catch (FolderNotFoundException)
            {
                return false;
            }
        }

        /// <summary>
        /// Creates a folder path, one level at a time under the personal namespace. Levels may be
        /// separated by '/' or by the server's own separator.
        /// </summary>
        public void CreateFolder(string folderName)
        {
            Login();
            FolderNamespace personal = client.PersonalNamespaces[0];
            IMailFolder folder = client.GetFolder(personal);
            string[] levels = folderName.Split(new char[] { '/', personal.DirectorySeparator }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string level in levels)
            {
                IMailFolder next;
                try
                {
                    next = folder.GetSubfolder(level);
                }
                catch (FolderNotFoundException)
                {
                    next = folder.Create(level, true);
                }
                folder = next;
            }
        }

        public ImapFolderInfo GetFolderInfo(string folderName)
        {
            return new ImapFolderInfo(GetFolder(folderName).FullName);
        }

        public void SelectFolder(string folderName)
        {
            IMailFolder folder = GetFolder(folderName);
            folder.Open(FolderAccess.ReadWrite);
            CurrentFolder = new ImapFolderInfo(folder.FullName);
        }

        public void SubscribeFolder(string folderName)
        {
            GetFolder(folderName).Subscribe();
        }

        /// <summary>
        /// Appends the message stored in an .eml file to the folder.
        /// </summary>
        public void AppendMessage(string folderName, string emlPath)
        {
            IMailFolder folder = GetFolder(folderName);
            folder.Append(new AppendRequest(MimeMessage.Load(emlPath), MessageFlags.None));
        }

        public void Dispose()
        {
            client.Dispose();
        }

        /// <summary>
        /// Finds a folder by its full name; '/' is taken as the level separator too.
        /// </summary>
        private IMailFolder GetFolder(string folderName)
        {
            Login();
            char separator = client.PersonalNamespaces[0].DirectorySeparator;
            return client.GetFolder(folderName.Replace('/', separator));
        }
    }
}
