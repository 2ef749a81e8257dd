// Stand-in for Aspose.Email's PersonalStorage (an Outlook .pst store). No served package writes
// Outlook's PST format, so this is NOT Outlook's format: the store is a plain ZIP container
// (System.IO.Compression) written at the given .pst path. It holds "store.txt" (the store's
// display name, written when the store is disposed), one "<folder path>/.folder" entry per folder
// (its text is the folder's class) and each added message as "<folder path>/<n>.eml", written as
// it is added so that the file grows. In a folder path each name has '%', '/' and '\' escaped as
// %25, %2F and %5C, and an empty name is written as "%".
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace Aspose.Email.Storage.Pst
{
    public enum FileFormatVersion
    {
        Unicode
    }

    public enum StandardIpmFolder
    {
        Inbox,
        SentItems,
        DeletedItems,
        Contacts,
        Tasks,
        Notes,
        JournalItems
    }

    public class PersonalStorage : IDisposable
    {
        private const string StoreEntry = "store.txt";
        private const string FolderEntry = ".folder";

        private FileStream stream;
        private ZipArchive archive;

        private PersonalStorage(string path, bool writable)
        {
            Store = new MessageStore();
            RootFolder = new FolderInfo(this, null, "");
            if (writable)
            {
                stream = new FileStream(path, FileMode.Create, FileAccess.ReadWrite);
                archive = new ZipArchive(stream, ZipArchiveMode.Create);
            }
        }

        public MessageStore Store { get; }

        public FolderInfo RootFolder { get; }

        public static PersonalStorage Create(string path, FileFormatVersion version)
        {
            return new PersonalStorage(path, true);
        }

        /// <summary>
        /// Reads an existing container. When writable, its entries are written back into a new
        /// container at the same path, which then takes further folders and messages.
        /// </summary>
        public static PersonalStorage FromFile(string path, bool writable)
        {
            List<KeyValuePair<string, byte[]>> entries = new List<KeyValuePair<string, byte[]>>();
            using (ZipArchive old = ZipFile.OpenRead(path))
            {
                foreach (ZipArchiveEntry entry in old.Entries)
                {
                    using (Stream s = entry.Open())
                    using (MemoryStream ms = new MemoryStream())
                    {
                        s.CopyTo(ms);
                        entries.Add(new KeyValuePair<string, byte[]>(entry.FullName, ms.ToArray()));
                    }
                }
            }

            PersonalStorage pst = new PersonalStorage(path, writable);
            Dictionary<string, FolderInfo> folders = new Dictionary<string, FolderInfo>();
            folders[""] = pst.RootFolder;
            foreach (KeyValuePair<string, byte[]> entry in entries)
            {
                string name = entry.Key;
                if (name == StoreEntry)
                {
                    pst.Store.ChangeDisplayName(Encoding.UTF8.GetString(entry.Value));
                    continue;
                }

                int slash = name.LastIndexOf('/');
                string folderPath = name.Substring(0, slash + 1);
                FolderInfo folder;
                if (name.EndsWith("/" + FolderEntry))
                {
                    int parentEnd = folderPath.LastIndexOf('/', folderPath.Length - 2);
                    string parentPath = folderPath.Substring(0, parentEnd + 1);
                    string folderName = Unescape(folderPath.Substring(parentEnd + 1, folderPath.Length - parentEnd - 2));
                    if (!folders.TryGetValue(parentPath, out folder))
                    {
                        throw new InvalidDataException("Folder entry without its parent: " + name);
                    }
                    folders[folderPath] = folder.Attach(folderName);
                }
                else if (name.EndsWith(".eml") && folders.TryGetValue(folderPath, out folder))
                {
                    folder.CountMessage();
                }
                else
                {
                    throw new InvalidDataException("Unknown entry in the store: " + name);
                }

                if (writable)
                {
                    byte[] data = entry.Value;
                    pst.WriteEntry(name, s => s.Write(data, 0, data.Length));
                }
            }
            return pst;
        }

        public FolderInfo CreatePredefinedFolder(string name, StandardIpmFolder folderType)
        {
            string containerClass;
            switch (folderType)
            {
                case StandardIpmFolder.Contacts:
                    containerClass = "IPF.Contact";
                    break;
                case StandardIpmFolder.Tasks:
                    containerClass = "IPF.Task";
                    break;
                case StandardIpmFolder.Notes:
                    containerClass = "IPF.StickyNote";
                    break;
                case StandardIpmFolder.JournalItems:
                    containerClass = "IPF.Journal";
                    break;
                default:
                    containerClass = "IPF.Note";
                    break;
            }
            return RootFolder.AddSubFolder(name, containerClass);
        }

        /// <summary>
        /// Writes the store's display name and closes the container.
        /// </summary>
        public void Dispose()
        {
            if (archive != null)
            {
                string displayName = Store.DisplayName ?? "";
                WriteEntry(StoreEntry, s =>
                {
                    byte[] data = Encoding.UTF8.GetBytes(displayName);
                    s.Write(data, 0, data.Length);
                });
                archive.Dispose();
                archive = null;
                stream = null;
            }
        }

        internal void WriteEntry(string name, Action<Stream> write)
        {
            if (archive == null)
            {
                throw new InvalidOperationException("The store is closed or was opened read-only.");
            }
            using (Stream s = archive.CreateEntry(name).Open())
            {
                write(s);
            }
            stream.Flush();
        }

        internal static string FolderEntryName(string folderPath)
        {
            return folderPath + FolderEntry;
        }

        internal static string Escape(string name)
        {
            if (name.Length == 0)
            {
                return "%";
            }
            return name.Replace("%", "%25").Replace("/", "%2F").Replace("\\", "%5C");
        }

        private static string Unescape(string name)
        {
            if (name == "%")
            {
                return "";
            }
            return name.Replace("%2F", "/").Replace("%5C", "\\").Replace("%25", "%");
        }
    }

    public class MessageStore
    {
        internal string DisplayName { get; private set; }

        public void ChangeDisplayName(string displayName)
        {
            DisplayName = displayName;
        }
    }
}
