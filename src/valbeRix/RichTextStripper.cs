/*
 * Walks the RTF text once as a stream of regex tokens and appends only visible text to a
 * StringBuilder. A stack of flags mirrors brace nesting: each "{" saves whether the enclosing
 * group is being skipped, and each "}" restores it. A skip set inside a group therefore lasts only
 * until that group closes. Control words, hex escapes and control symbols become characters only
 * while no skip is in force; null input gives null and empty input gives an empty string.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace valbeRix
{
    /// <summary>
    /// Turns RTF into plain text: groups that hold no text (font and colour tables, pictures,
    /// "\*" destinations) are skipped, paragraph and tab words become line breaks and tabs, and
    /// escaped characters are decoded.
    /// </summary>
    public static class RichTextStripper
    {
        /// <summary>
        /// Alternatives are tried in order, and the group that matched selects the branch below.
        /// Group 1 is a control word and group 2 its optional signed number; a single trailing
        /// space is consumed as the delimiter. Group 3 is a \'hh hex byte, group 4 a control symbol
        /// such as \* or \~, and group 5 a brace. Runs of CR/LF fill no group and so add nothing;
        /// only \par and \line produce breaks. Group 6 is any other single character.
        /// </summary>
        private static readonly Regex RtfToken = new Regex(@"\\([a-z]{1,32})(-?\d{1,10})?[ ]?|\\'([0-9a-f]{2})|\\([^a-z])|([{}])|[\r\n]+|(.)", RegexOptions.Singleline | RegexOptions.IgnoreCase);

        /// <summary>
        /// Control words that name groups holding no body text; meeting one marks the rest of its
        /// group as skipped. Lookups here are case-sensitive, although the regex itself ignores
        /// case.
        /// </summary>
        private static readonly HashSet<string> SkippedDestinations = new HashSet<string>
        {
            "fonttbl", "colortbl", "stylesheet", "info", "pict", "header", "footer", "listtable", "listoverridetable", "generator", "xmlnstbl", "themedata", "datastore", "latentstyles", "rsidtbl"
        };

        public static string StripRichTextFormat(string inputRtf)
        {
            if (inputRtf == null)
            {
                return null;
            }
            // One entry per open brace, holding the skip flag of the group that encloses it.
            var stack = new Stack<bool>();
            bool ignorable = false;
            var outList = new StringBuilder();
            foreach (Match match in RtfToken.Matches(inputRtf))
            {
                string word = match.Groups[1].Value;
                string arg = match.Groups[2].Value;
                string hex = match.Groups[3].Value;
                string character = match.Groups[4].Value;
                string brace = match.Groups[5].Value;
                string text = match.Groups[6].Value;
                if (brace == "{")
                {
                    stack.Push(ignorable);
                }
                else if (brace == "}")
                {
                    // An unmatched closing brace resets to not skipping rather than popping an
                    // empty stack.
                    ignorable = stack.Count > 0 ? stack.Pop() : false;
                }
                else if (character != "")
                {
                    // \* marks an optional destination, so its whole group is skipped even when
                    // the control word after it is not in SkippedDestinations.
                    if (character == "*")
                    {
                        ignorable = true;
                    }
                    else if (!ignorable && (character == "\\" || character == "{" || character == "}"))
                    {
                        outList.Append(character);
                    }
                    else if (!ignorable && character == "~")
                    {
                        outList.Append('\u00A0');
                    }
                }
                else if (word != "")
                {
                    if (SkippedDestinations.Contains(word))
                    {
                        ignorable = true;
                    }
                    else if (ignorable)
                    {
                    }
                    else if (word == "par" || word == "line")
                    {
                        // Paragraph and line breaks both become CRLF.
                        outList.Append("\r\n");
                    }
                    else if (word == "tab")
                    {
                        outList.Append('\t');
                    }
                    else if (word == "u" && arg != "")
                    {
                        int code = int.Parse(arg, CultureInfo.InvariantCulture);
                        outList.Append((char)(code < 0 ? code + 65536 : code));
                    }
                }
                else if (hex != "")
                {
                    if (!ignorable)
                    {
                        // Each hex escape is decoded as one byte of Windows code page 1252, so
                        // \'e9 gives é.
                        outList.Append(Encoding.GetEncoding(1252).GetString(new[] { byte.Parse(hex, NumberStyles.HexNumber) }));
                    }
                }
                else if (text != "")
                {
                    if (!ignorable)
                    {
                        outList.Append(text);
                    }
                }
            }
            return outList.ToString();
        }
    }
}
