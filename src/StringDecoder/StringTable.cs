namespace StringDecoder
{
    /// <summary>
    /// The obfuscator's hidden string table. Nothing is decoded: each call returns the number it
    /// is given, as text, so no returned value matches a real one.
    /// </summary>
    internal static class StringTable
    {
        internal static string I12fNmUMxb(int index)
        {
            return index.ToString();
        }
    }
}
