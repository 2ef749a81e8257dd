// Stand-in for Aspose.Email's MapiNote (the paid library is not used): the sticky-note item the Exchange code names; no MIME message maps to IPM.StickyNote, so MapiMessage.ToMapiMessageItem never yields one and casts to it fail.
namespace Aspose.Email.Mapi
{
    public class MapiNote
    {
        public string Subject { get; internal set; }

        public string Body { get; internal set; }
    }
}
