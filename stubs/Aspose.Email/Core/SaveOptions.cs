// Stand-in for Aspose.Email's SaveOptions and MailMessageSaveType (the paid library is not used): tells MapiMessage.Save which file to write (EML/MHTML from MimeKit, EMLX, HTML, or MSG through MsgKit).
namespace Aspose.Email
{
    public enum MailMessageSaveType
    {
        EmlFormat,
        EmlxFormat,
        HtmlFormat,
        MHtmlFormat,
        OutlookMessageFormat
    }

    public class SaveOptions
    {
        private SaveOptions(MailMessageSaveType saveType)
        {
            SaveType = saveType;
        }

        internal MailMessageSaveType SaveType { get; }

        public static SaveOptions DefaultEml
        {
            get { return new SaveOptions(MailMessageSaveType.EmlFormat); }
        }

        public static SaveOptions CreateSaveOptions(MailMessageSaveType saveType)
        {
            return new SaveOptions(saveType);
        }
    }
}
