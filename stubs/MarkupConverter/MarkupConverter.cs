// Stand-in for the MarkupConverter library (RTF to HTML): the conversion is handed to RtfPipe.
namespace MarkupConverter
{
    public class MarkupConverter
    {
        public string ConvertRtfToHtml(string rtfText)
        {
            if (string.IsNullOrEmpty(rtfText))
            {
                return "";
            }
            return RtfPipe.Rtf.ToHtml(rtfText);
        }
    }
}
