// Stand-in for Aspose.Email's MapiMessage (the paid library is not used): reads its fields, body, recipients, attachments and item class from a MimeKit MimeMessage; Save hands EML and MHTML to MimeKit and EMLX, HTML and MSG to MessageFiles (MSG through MsgKit); ToMapiMessageItem reads contacts, appointments and tasks through VCardText and ICalendarText.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Aspose.Email.Calendar;
using MimeKit;
using MimeKit.Text;

namespace Aspose.Email.Mapi
{
    public class MapiMessage
    {
        private static readonly string[] VCardTypes = { "text/vcard", "text/x-vcard", "text/directory" };
        private static readonly string[] CalendarTypes = { "text/calendar", "application/ics" };
        private static readonly string[] RtfTypes = { "text/rtf", "application/rtf" };

        internal MapiMessage(MimeMessage mime)
        {
            Mime = mime;
        }

        internal MimeMessage Mime { get; }

        public string Subject
        {
            get { return Mime.Subject ?? ""; }
        }

        // The first From mailbox (or Sender); a sender without a display name is shown by address.
        public string SenderName
        {
            get
            {
                MailboxAddress sender = Sender;

                return sender == null ? "" : string.IsNullOrEmpty(sender.Name) ? sender.Address : sender.Name;
            }
        }

        public string SenderEmailAddress
        {
            get { return Sender == null ? "" : Sender.Address; }
        }

        // The Date header in local time; a message without one gives DateTime.MinValue.
        public DateTime DeliveryTime
        {
            get { return Mime.Headers.Contains(HeaderId.Date) ? Mime.Date.LocalDateTime : DateTime.MinValue; }
        }

        public string MessageClass
        {
            get
            {
                if (Mime.Body is MimeKit.Cryptography.MultipartSigned)
                {
                    return "IPM.Note.SMIME.MultipartSigned";
                }

                if (FindPart(VCardTypes) != null)
                {
                    return "IPM.Contact";
                }

                string calendar = PartText(FindPart(CalendarTypes));

                if (calendar != null && calendar.IndexOf("BEGIN:VEVENT", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    return "IPM.Appointment";
                }

                if (calendar != null && calendar.IndexOf("BEGIN:VTODO", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    return "IPM.Task";
                }

                return "IPM.Note";
            }
        }

        public List<MapiAttachment> Attachments
        {
            get { return ReadAttachments(new string[0]); }
        }

        public List<MapiRecipient> Recipients
        {
            get
            {
                List<MapiRecipient> recipients = new List<MapiRecipient>();

                AddRecipients(recipients, Mime.To, MapiRecipientType.MAPI_TO);
                AddRecipients(recipients, Mime.Cc, MapiRecipientType.MAPI_CC);
                AddRecipients(recipients, Mime.Bcc, MapiRecipientType.MAPI_BCC);
                return recipients;
            }
        }

        public BodyContentType BodyType
        {
            get
            {
                if (Mime.HtmlBody != null)
                {
                    return BodyContentType.Html;
                }

                return RtfPart != null ? BodyContentType.Rtf : BodyContentType.PlainText;
            }
        }

        // The text body; a message with only an HTML body gives that body's text.
        public string Body
        {
            get
            {
                if (Mime.TextBody != null)
                {
                    return Mime.TextBody;
                }

                return Mime.HtmlBody != null ? HtmlText(Mime.HtmlBody) : "";
            }
        }

        public string BodyHtml
        {
            get { return Mime.HtmlBody; }
        }

        public string BodyRtf
        {
            get { return PartText(RtfPart); }
        }

        private MailboxAddress Sender
        {
            get { return Mime.From.Mailboxes.FirstOrDefault() ?? Mime.Sender; }
        }

        private MimePart RtfPart
        {
            get { return Mime.BodyParts.OfType<MimePart>().FirstOrDefault(p => !p.IsAttachment && RtfTypes.Contains(p.ContentType.MimeType.ToLowerInvariant())); }
        }

        public static MapiMessage FromMailMessage(MailMessage message)
        {
            return new MapiMessage(message.Mime);
        }

        public MailMessage ToMailMessage(MailConversionOptions options)
        {
            return new MailMessage(Mime);
        }

        // A contact, appointment or task read from the message's vCard or iCalendar part; other messages give themselves.
        public object ToMapiMessageItem()
        {
            switch (MessageClass)
            {
                case "IPM.Contact":
                    return VCardText.Read(PartText(FindPart(VCardTypes)));
                case "IPM.Appointment":
                    MapiCalendar calendar = ICalendarText.ReadEvent(PartText(FindPart(CalendarTypes)));
                    calendar.Attachments = ReadAttachments(CalendarTypes);
                    return calendar;
                case "IPM.Task":
                    MapiTask task = ICalendarText.ReadTask(PartText(FindPart(CalendarTypes)));
                    task.Attachments = ReadAttachments(CalendarTypes);
                    return task;
                default:
                    return this;
            }
        }

        public void Save(string path, SaveOptions options)
        {
            switch (options.SaveType)
            {
                case MailMessageSaveType.EmlxFormat:
                    MessageFiles.WriteEmlx(path, this);
                    break;
                case MailMessageSaveType.HtmlFormat:
                    File.WriteAllText(path, MessageFiles.Html(this), Encoding.UTF8);
                    break;
                case MailMessageSaveType.OutlookMessageFormat:
                    MessageFiles.WriteMsg(path, this);
                    break;
                default:
                    // EML, and MHTML, which is the same MIME document.
                    Mime.WriteTo(MailMessage.Crlf, path);
                    break;
            }
        }

        private MimePart FindPart(string[] types)
        {
            return Mime.BodyParts.OfType<MimePart>().FirstOrDefault(p => types.Contains(p.ContentType.MimeType.ToLowerInvariant()));
        }

        private static string PartText(MimePart part)
        {
            if (part == null)
            {
                return null;
            }

            TextPart text = part as TextPart;

            if (text != null)
            {
                return text.Text;
            }

            using (MemoryStream data = new MemoryStream())
            {
                part.Content.DecodeTo(data);
                return Encoding.UTF8.GetString(data.ToArray());
            }
        }

        private List<MapiAttachment> ReadAttachments(string[] skipTypes)
        {
            List<MapiAttachment> attachments = new List<MapiAttachment>();

            foreach (MimeEntity entity in Mime.Attachments)
            {
                string mimeType = entity.ContentType.MimeType.ToLowerInvariant();

                if (skipTypes.Contains(mimeType))
                {
                    continue;
                }

                using (MemoryStream data = new MemoryStream())
                {
                    MessagePart attached = entity as MessagePart;
                    string name;

                    if (attached != null)
                    {
                        attached.Message.WriteTo(MailMessage.Crlf, data);
                        name = (attached.Message.Subject ?? "message") + ".eml";
                    }
                    else
                    {
                        ((MimePart)entity).Content.DecodeTo(data);
                        name = ((MimePart)entity).FileName;
                    }

                    string extension;

                    if (string.IsNullOrEmpty(name))
                    {
                        name = "attachment" + (MimeTypes.TryGetExtension(mimeType, out extension) ? extension : ".dat");
                    }

                    attachments.Add(new MapiAttachment(name, data.ToArray()));
                }
            }

            return attachments;
        }

        private static void AddRecipients(List<MapiRecipient> recipients, InternetAddressList list, MapiRecipientType type)
        {
            foreach (MailboxAddress mailbox in list.Mailboxes)
            {
                recipients.Add(new MapiRecipient(type, string.IsNullOrEmpty(mailbox.Name) ? mailbox.Address : mailbox.Name, mailbox.Address));
            }
        }

        // The text of an HTML body: character data outside script and style, with line breaks at block ends.
        private static string HtmlText(string html)
        {
            StringBuilder text = new StringBuilder();
            HtmlTokenizer tokenizer = new HtmlTokenizer(new StringReader(html));
            HtmlToken token;
            bool hidden = false;

            while (tokenizer.ReadNextToken(out token))
            {
                HtmlTagToken tag = token as HtmlTagToken;

                if (tag != null)
                {
                    if (tag.Id == HtmlTagId.Script || tag.Id == HtmlTagId.Style || tag.Id == HtmlTagId.Head)
                    {
                        hidden = !tag.IsEndTag;
                    }
                    else if (tag.Id == HtmlTagId.Br || (tag.IsEndTag && (tag.Id == HtmlTagId.P || tag.Id == HtmlTagId.Div || tag.Id == HtmlTagId.TR)))
                    {
                        text.Append("\r\n");
                    }
                }
                else if (token.Kind == HtmlTokenKind.Data && !hidden)
                {
                    text.Append(((HtmlDataToken)token).Data);
                }
            }

            return text.ToString().Trim();
        }
    }
}
