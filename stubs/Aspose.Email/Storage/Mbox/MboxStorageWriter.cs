// Stand-in for Aspose.Email's MboxStorageWriter (the paid library is not used): the mbox file being written; MboxrdStorageWriter adds the messages, MimeKit gives their MIME.
using System;
using System.IO;

namespace Aspose.Email.Storage.Mbox
{
    public abstract class MboxStorageWriter : IDisposable
    {
        protected MboxStorageWriter(string path)
        {
            Output = new FileStream(path, FileMode.Create, FileAccess.Write);
        }

        protected FileStream Output { get; }

        public abstract void WriteMessage(MailMessage message);

        public void Dispose()
        {
            Output.Dispose();
        }
    }
}
