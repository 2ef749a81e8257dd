// Stand-in for Aspose.Email's SecurityOptions (how a mail client secures its connection); the
// IMAP client hands it to MailKit as SecureSocketOptions.
namespace Aspose.Email.Clients
{
    public enum SecurityOptions
    {
        None,
        Auto,
        SSLExplicit,
        SSLImplicit
    }
}
