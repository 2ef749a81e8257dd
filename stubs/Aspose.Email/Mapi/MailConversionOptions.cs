// Stand-in for Aspose.Email's MailConversionOptions (the paid library is not used): carries no settings; MapiMessage.ToMailMessage hands the same MimeKit message on.
namespace Aspose.Email.Mapi
{
    public class MailConversionOptions
    {
    }
}
