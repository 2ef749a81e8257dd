// Stand-in for Aspose.Email's Exchange folder and mailbox descriptions, declared only: the program
// never creates an Aspose EWS client (its Exchange work goes through the
// Microsoft.Exchange.WebServices stand-in), so these are plain data with no behaviour.
using System.Collections.Generic;

namespace Aspose.Email.Clients.Exchange
{
    public enum ExchangeFolderType
    {
        Note,
        Appointment,
        Contact,
        Task,
        Journal
    }

    public class ExchangeFolderInfo
    {
        public string Uri { get; set; }

        public string DisplayName { get; set; }
    }

    public class ExchangeFolderInfoCollection : List<ExchangeFolderInfo>
    {
    }

    public class ExchangeMailboxInfo
    {
        public string RootUri { get; set; }

        public string CalendarUri { get; set; }

        public string ContactsUri { get; set; }

        public string JournalUri { get; set; }

        public string TasksUri { get; set; }
    }
}
