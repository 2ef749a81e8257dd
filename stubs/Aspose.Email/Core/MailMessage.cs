// Stand-in for Aspose.Email's MailMessage (the paid library is not used): loading and saving a message is handed to MimeKit's MimeMessage.
using System;
using System.IO;
using MimeKit;

namespace Aspose.Email
{
    public class MailMessage
    {
        // Headers of which at least one is found in any mail; a file without them is no message.
        private static readonly HeaderId[] MailHeaders =
        {
            HeaderId.From, HeaderId.Sender, HeaderId.To, HeaderId.Cc, HeaderId.Subject, HeaderId.Date,
            HeaderId.MessageId, HeaderId.MimeVersion, HeaderId.Received, HeaderId.ReturnPath
        };

        internal MailMessage(MimeMessage mime)
        {
            Mime = mime;
        }

        internal MimeMessage Mime { get; }

        // Line endings of written mail files: CRLF as RFC 5322 and Windows mail programs use (EML), LF as Apple and mbox files use.
        internal static FormatOptions Crlf { get; } = Format(NewLineFormat.Dos);

        internal static FormatOptions Lf { get; } = Format(NewLineFormat.Unix);

        private static FormatOptions Format(NewLineFormat newLine)
        {
            FormatOptions options = FormatOptions.Default.Clone();

            options.NewLineFormat = newLine;
            return options;
        }

        public static MailMessage Load(string path)
        {
            MimeMessage mime;

            using (FileStream stream = File.OpenRead(path))
            {
                // A file holding a single mbox message starts with its "From " line.
                byte[] start = new byte[5];
                int read = stream.Read(start, 0, 5);
                bool mbox = read == 5 && System.Text.Encoding.ASCII.GetString(start) == "From ";

                stream.Position = 0;
                mime = new MimeParser(stream, mbox ? MimeFormat.Mbox : MimeFormat.Entity).ParseMessage();
            }

            foreach (HeaderId id in MailHeaders)
            {
                if (mime.Headers.Contains(id))
                {
                    return new MailMessage(mime);
                }
            }

            throw new FormatException("The file holds no mail headers: " + path);
        }

        public void Save(string path)
        {
            Mime.WriteTo(Crlf, path);
        }
    }
}
