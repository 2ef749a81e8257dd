// Stand-in for Microsoft.Exchange.WebServices (the EWS managed API and an Exchange server): items.
// Mailboxes are kept under VALBERIX_EWS_ROOT; a saved item is its MIME content written as a numbered
// .eml file in its folder's directory, and its extended properties, if any, as lines of a
// ".props" file of the same number.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Microsoft.Exchange.WebServices.Data
{
    /// <summary>
    /// Item.Save keeps only the MIME bytes and any extended properties; Subject, Body, ItemClass
    /// and Attachments are held in memory but never written, whereas Exchange stores them with the
    /// item.
    /// </summary>
    public enum MapiPropertyType
    {
        Integer,
        SystemTime
    }

    public enum BodyType
    {
        Text
    }

    public class ExtendedPropertyDefinition
    {
        internal readonly int Tag;
        internal readonly MapiPropertyType MapiType;

        public ExtendedPropertyDefinition(int tag, MapiPropertyType mapiType)
        {
            Tag = tag;
            MapiType = mapiType;
        }
    }

    public class MimeContent
    {
        internal readonly byte[] Content;

        /// <summary>
        /// The character set is ignored, and the bytes are kept exactly as given.
        /// </summary>
        public MimeContent(string characterSet, byte[] content)
        {
            Content = content;
        }
    }

    public class MessageBody
    {
        internal readonly BodyType BodyType;
        internal readonly string Text;

        public MessageBody(BodyType bodyType, string text)
        {
            BodyType = bodyType;
            Text = text;
        }

        public static implicit operator MessageBody(string textBody)
        {
            return new MessageBody(BodyType.Text, textBody);
        }
    }

    public class AttachmentCollection
    {
        internal readonly List<KeyValuePair<string, byte[]>> Files = new List<KeyValuePair<string, byte[]>>();

        public void AddFileAttachment(string name, byte[] content)
        {
            Files.Add(new KeyValuePair<string, byte[]>(name, content));
        }
    }

    public abstract class Item
    {
        private readonly ExchangeService service;
        private readonly SortedDictionary<int, string> properties = new SortedDictionary<int, string>();

        protected Item(ExchangeService service)
        {
            this.service = service;
        }

        public string Subject { get; set; }

        public MessageBody Body { get; set; }

        public string ItemClass { get; set; }

        public MimeContent MimeContent { get; set; }

        public AttachmentCollection Attachments { get; } = new AttachmentCollection();

        public void SetExtendedProperty(ExtendedPropertyDefinition definition, object value)
        {
            string text = value is DateTime ? ((DateTime)value).ToString("o", CultureInfo.InvariantCulture) : Convert.ToString(value, CultureInfo.InvariantCulture);
            properties[definition.Tag] = "0x" + definition.Tag.ToString("X4") + " " + definition.MapiType + " " + text;
        }

        // Only MIME content is kept: an item built from properties alone (contact, appointment,
        // task, note) is refused.
        public void Save(FolderId parentFolderId)
        {
            if (MimeContent == null || MimeContent.Content == null)
            {
                throw new NotSupportedException("The Exchange stand-in keeps items as MIME content only; this item has none.");
            }
            string dir = service.FolderDirectory(parentFolderId);
            int number = Directory.GetFiles(dir, "*.eml").Length + 1;
            while (File.Exists(Path.Combine(dir, number + ".eml")))
            {
                number++;
            }
            File.WriteAllBytes(Path.Combine(dir, number + ".eml"), MimeContent.Content);
            if (properties.Count > 0)
            {
                File.WriteAllLines(Path.Combine(dir, number + ".props"), properties.Values);
            }
        }
    }

    public class EmailMessage : Item
    {
        public EmailMessage(ExchangeService service) : base(service)
        {
        }
    }
}
