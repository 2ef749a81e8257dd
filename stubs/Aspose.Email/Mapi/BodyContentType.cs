// Stand-in for Aspose.Email's BodyContentType (the paid library is not used): which body MapiMessage found in the MimeKit message.
namespace Aspose.Email.Mapi
{
    public enum BodyContentType
    {
        PlainText,
        Html,
        Rtf
    }
}
