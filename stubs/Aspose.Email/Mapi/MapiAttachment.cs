// Stand-in for Aspose.Email's MapiAttachment (the paid library is not used): one attachment of a MimeKit message, its name and decoded bytes.
namespace Aspose.Email.Mapi
{
    public class MapiAttachment
    {
        internal MapiAttachment(string fileName, byte[] data)
        {
            FileName = fileName;
            BinaryData = data;
        }

        public string FileName { get; }

        public string DisplayName
        {
            get { return FileName; }
        }

        public byte[] BinaryData { get; }
    }
}
