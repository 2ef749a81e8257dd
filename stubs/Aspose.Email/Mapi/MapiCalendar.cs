// Stand-in for Aspose.Email's MapiCalendar (the paid library is not used): an appointment read from a message's iCalendar VEVENT; Save writes it back as an .ics through the own iCalendar code in Calendar/.
using System;
using System.Collections.Generic;
using Aspose.Email.Calendar;

namespace Aspose.Email.Mapi
{
    public class MapiCalendar
    {
        public MapiCalendar()
        {
            Attachments = new List<MapiAttachment>();
        }

        public DateTime StartDate { get; internal set; }

        public DateTime EndDate { get; internal set; }

        public string Location { get; internal set; }

        public string Subject { get; internal set; }

        public string Body { get; internal set; }

        public List<MapiAttachment> Attachments { get; internal set; }

        public void Save(string path, AppointmentSaveFormat format)
        {
            ICalendarText.WriteEvent(path, this);
        }
    }
}
