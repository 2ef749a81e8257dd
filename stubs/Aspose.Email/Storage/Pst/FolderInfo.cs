// Stand-in for Aspose.Email's PST FolderInfo: a folder of the plain ZIP container written by
// PersonalStorage (NOT Outlook's PST format). Adding a subfolder writes its "<path>/.folder" entry
// at once, and adding a message writes it as "<path>/<n>.eml" (MimeKit's MIME text) at once.
using System;
using System.Collections.Generic;
using System.Text;
using Aspose.Email.Mapi;

namespace Aspose.Email.Storage.Pst
{
    public class FolderInfo
    {
        private readonly PersonalStorage storage;
        private readonly FolderInfo parent;
        private readonly List<FolderInfo> subFolders = new List<FolderInfo>();
        private int messageCount;

        internal FolderInfo(PersonalStorage storage, FolderInfo parent, string displayName)
        {
            this.storage = storage;
            this.parent = parent;
            DisplayName = displayName;
        }

        public string DisplayName { get; }

        /// <summary>
        /// The folder's place in the container: escaped names joined by '/', ending in '/'; the
        /// root folder's is empty.
        /// </summary>
        private string EntryPath
        {
            get { return parent == null ? "" : parent.EntryPath + PersonalStorage.Escape(DisplayName) + "/"; }
        }

        public IEnumerable<FolderInfo> EnumerateFolders()
        {
            return subFolders.ToArray();
        }

        public FolderInfo AddSubFolder(string name)
        {
            return AddSubFolder(name, "IPF.Note");
        }

        public FolderInfo AddSubFolder(string name, string containerClass)
        {
            foreach (FolderInfo f in subFolders)
            {
                if (f.DisplayName == name)
                {
                    throw new InvalidOperationException("A folder named \"" + name + "\" already exists in \"" + RetrieveFullPath() + "\".");
                }
            }
            FolderInfo folder = new FolderInfo(storage, this, name);
            byte[] data = Encoding.UTF8.GetBytes(containerClass);
            storage.WriteEntry(PersonalStorage.FolderEntryName(folder.EntryPath), s => s.Write(data, 0, data.Length));
            subFolders.Add(folder);
            return folder;
        }

        /// <summary>
        /// The folder's path from the root, each name preceded by a backslash ("\Top\Sub"); the
        /// root folder's path is empty.
        /// </summary>
        public string RetrieveFullPath()
        {
            return parent == null ? "" : parent.RetrieveFullPath() + "\\" + DisplayName;
        }

        public void AddMessage(MapiMessage message)
        {
            string name = EntryPath + (messageCount + 1) + ".eml";
            storage.WriteEntry(name, s => message.Mime.WriteTo(s));
            messageCount++;
        }

        /// <summary>
        /// Adds a subfolder read back from an existing container, without writing it.
        /// </summary>
        internal FolderInfo Attach(string name)
        {
            FolderInfo folder = new FolderInfo(storage, this, name);
            subFolders.Add(folder);
            return folder;
        }

        internal void CountMessage()
        {
            messageCount++;
        }
    }
}
