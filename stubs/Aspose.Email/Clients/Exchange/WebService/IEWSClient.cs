// Stand-in for Aspose.Email's EWS client interface, declared only: the program holds an
// IEWSClient field but never creates one (its Exchange work goes through the
// Microsoft.Exchange.WebServices stand-in), so nothing implements it here.
using Aspose.Email.Mapi;

namespace Aspose.Email.Clients.Exchange.WebService
{
    public enum ItemChoice
    {
        SmtpAddress
    }

    public interface IEWSClient
    {
        ExchangeMailboxInfo MailboxInfo { get; }

        ExchangeMailboxInfo GetMailboxInfo(string mailboxAddress);

        void ImpersonateUser(ItemChoice itemChoice, string id);

        ExchangeFolderInfo GetFolderInfo(string folderUri);

        ExchangeFolderInfoCollection ListSubFolders(ExchangeFolderInfo parentFolder);

        ExchangeFolderInfo CreateFolder(string parentFolderUri, string folderName, ExchangeFolderType folderType);

        void CreateContact(MapiContact contact);

        void CreateAppointment(MapiCalendar appointment, string folderUri);

        void CreateTask(string folderUri, MapiTask task);

        void CreateNote(string folderUri, MapiNote note);

        void AppendMessage(string folderUri, MailMessage message);
    }
}
