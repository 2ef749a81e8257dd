// Stand-in for Aspose.Email's MboxrdStorageReader (the paid library is not used): counts and reads the messages of an mbox file with MimeKit's MimeParser (MimeFormat.Mbox), opening the file only during each call.
using System;
using System.IO;
using System.Text;
using MimeKit;

namespace Aspose.Email.Storage.Mbox
{
    public class MboxrdStorageReader : IDisposable
    {
        private readonly string path;

        // Where the next message's "From " line starts; -1 once the end is reached.
        private long position;

        public MboxrdStorageReader(string path, bool leaveOpen)
        {
            this.path = path;
        }

        // The number of messages; 0 for a file that is missing or is no mbox.
        public int GetTotalItemsCount()
        {
            int count = 0;

            try
            {
                using (FileStream stream = File.OpenRead(path))
                {
                    if (!StartsWithFromLine(stream))
                    {
                        return 0;
                    }

                    MimeParser parser = new MimeParser(stream, MimeFormat.Mbox);

                    while (!parser.IsEndOfStream)
                    {
                        parser.ParseMessage();
                        count++;
                    }
                }
            }
            catch (Exception)
            {
                // A damaged message ends the count at the messages read before it.
            }

            return count;
        }

        // The next message, or null at the end of the file.
        public MailMessage ReadNextMessage()
        {
            if (position < 0)
            {
                return null;
            }

            try
            {
                using (FileStream stream = File.OpenRead(path))
                {
                    if (position == 0 && !StartsWithFromLine(stream))
                    {
                        position = -1;
                        return null;
                    }

                    stream.Position = position;

                    long start = position;
                    MimeParser parser = new MimeParser(stream, MimeFormat.Mbox);
                    MimeMessage message = parser.ParseMessage();

                    position = parser.IsEndOfStream ? -1 : parser.Position;

                    // mboxrd: a body line written as ">From " (or ">>From "...) loses one '>' when read.
                    byte[] raw = new byte[(position < 0 ? stream.Length : position) - start];

                    stream.Position = start;

                    for (int read = 0, got = 1; read < raw.Length && got > 0; read += got)
                    {
                        got = stream.Read(raw, read, raw.Length - read);
                    }

                    if (Unescape(ref raw))
                    {
                        // Parsed again as one message, without its "From " line and the blank line that ends it:
                        // the restored "From " lines are no separators.
                        int body = Array.IndexOf(raw, (byte)'\n') + 1;
                        int end = raw.Length - (raw.Length > 1 && raw[raw.Length - 1] == '\n' ? 1 : 0);

                        end -= end > 0 && raw[end - 1] == '\r' ? 1 : 0;
                        end = end > 0 && raw[end - 1] == '\n' ? end : raw.Length;
                        message = MimeMessage.Load(new MemoryStream(raw, body, end - body));
                    }

                    return new MailMessage(message);
                }
            }
            catch (Exception)
            {
                position = -1;
                return null;
            }
        }

        // The file is open only during each call, so there is nothing to release.
        public void Dispose()
        {
        }

        private static bool Unescape(ref byte[] raw)
        {
            MemoryStream result = new MemoryStream(raw.Length);
            bool changed = false;
            int start = 0;

            while (start < raw.Length)
            {
                int end = Array.IndexOf(raw, (byte)'\n', start);
                int length = (end < 0 ? raw.Length : end + 1) - start;
                int quotes = 0;

                while (quotes < length && raw[start + quotes] == '>')
                {
                    quotes++;
                }

                bool escaped = quotes > 0 && length - quotes >= 5 && Encoding.ASCII.GetString(raw, start + quotes, 5) == "From ";

                result.Write(raw, escaped ? start + 1 : start, escaped ? length - 1 : length);
                changed |= escaped;
                start += length;
            }

            raw = result.ToArray();
            return changed;
        }

        private static bool StartsWithFromLine(Stream stream)
        {
            byte[] start = new byte[5];
            int read = stream.Read(start, 0, 5);

            stream.Position = 0;
            return read == 5 && Encoding.ASCII.GetString(start) == "From ";
        }
    }
}
