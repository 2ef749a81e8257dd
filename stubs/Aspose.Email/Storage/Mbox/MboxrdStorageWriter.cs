// Stand-in for Aspose.Email's MboxrdStorageWriter (the paid library is not used): writes each MimeKit message after a "From " line, with mboxrd escaping of lines that start with ">*From ".
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using MimeKit;

namespace Aspose.Email.Storage.Mbox
{
    public class MboxrdStorageWriter : MboxStorageWriter
    {
        private static readonly byte[] FromLine = Encoding.ASCII.GetBytes("From ");

        public MboxrdStorageWriter(string path, bool leaveOpen)
            : base(path)
        {
        }

        public override void WriteMessage(MailMessage message)
        {
            MimeMessage mime = message.Mime;
            MailboxAddress sender = mime.From.Mailboxes.FirstOrDefault() ?? mime.Sender;
            DateTime date = mime.Headers.Contains(HeaderId.Date) ? mime.Date.UtcDateTime : DateTime.UtcNow;
            string separator = string.Format(CultureInfo.InvariantCulture, "From {0} {1:ddd MMM} {2,2} {1:HH:mm:ss yyyy}\n",
                sender == null || string.IsNullOrEmpty(sender.Address) ? "MAILER-DAEMON" : sender.Address, date, date.Day);
            byte[] data;

            using (MemoryStream buffer = new MemoryStream())
            {
                mime.WriteTo(MailMessage.Lf, buffer);
                data = buffer.ToArray();
            }

            Write(Encoding.ASCII.GetBytes(separator));

            int start = 0;

            while (start < data.Length)
            {
                int end = Array.IndexOf(data, (byte)'\n', start);
                int length = (end < 0 ? data.Length : end + 1) - start;
                int quotes = 0;

                while (quotes < length && data[start + quotes] == '>')
                {
                    quotes++;
                }

                if (StartsWithFrom(data, start + quotes, start + length))
                {
                    Output.WriteByte((byte)'>');
                }

                Output.Write(data, start, length);
                start += length;
            }

            if (data.Length > 0 && data[data.Length - 1] != '\n')
            {
                Output.WriteByte((byte)'\n');
            }

            Output.WriteByte((byte)'\n');
        }

        private static bool StartsWithFrom(byte[] data, int index, int end)
        {
            if (end - index < FromLine.Length)
            {
                return false;
            }

            for (int i = 0; i < FromLine.Length; i++)
            {
                if (data[index + i] != FromLine[i])
                {
                    return false;
                }
            }

            return true;
        }

        private void Write(byte[] bytes)
        {
            Output.Write(bytes, 0, bytes.Length);
        }
    }
}
