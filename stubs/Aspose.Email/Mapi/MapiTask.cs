// Stand-in for Aspose.Email's MapiTask (the paid library is not used): a task read from a message's iCalendar VTODO.
using System;
using System.Collections.Generic;

namespace Aspose.Email.Mapi
{
    public class MapiTask
    {
        public MapiTask()
        {
            Attachments = new List<MapiAttachment>();
        }

        public DateTime StartDate { get; internal set; }

        public DateTime DueDate { get; internal set; }

        public string Subject { get; internal set; }

        public string Body { get; internal set; }

        public List<MapiAttachment> Attachments { get; internal set; }
    }
}
