// Stand-in for Aspose.Email's AppointmentSaveFormat (the paid library is not used): the one format MapiCalendar.Save writes, an iCalendar file made by ICalendarText.
namespace Aspose.Email.Calendar
{
    public enum AppointmentSaveFormat
    {
        Ics
    }
}
