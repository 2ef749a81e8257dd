// Stand-in for Aspose.Email's MapiRecipient and MapiRecipientType (the paid library is not used): one To, Cc or Bcc mailbox of a MimeKit message.
namespace Aspose.Email.Mapi
{
    public enum MapiRecipientType
    {
        MAPI_TO = 1,
        MAPI_CC = 2,
        MAPI_BCC = 3
    }

    public class MapiRecipient
    {
        internal MapiRecipient(MapiRecipientType type, string displayName, string emailAddress)
        {
            RecipientType = type;
            DisplayName = displayName;
            EmailAddress = emailAddress;
        }

        public MapiRecipientType RecipientType { get; }

        public string DisplayName { get; }

        public string EmailAddress { get; }
    }
}
