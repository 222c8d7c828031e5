// Stand-in for the maker's CoveUtil library (Extensions): string helpers.
namespace CoveUtil.Extensions
{
    public static class StrExtensions
    {
        /// <summary>
        /// Drops the characters outside printable ASCII (keeping line breaks when asked) and
        /// trims the ends.
        /// </summary>
        public static string TrimNonPrintableAscii(this string text, bool keepLineBreaks = false)
        {
            if (text == null)
                return null;
            var kept = new System.Text.StringBuilder(text.Length);
            foreach (char c in text)
            {
                if ((c >= ' ' && c <= '~') || (keepLineBreaks && (c == '\r' || c == '\n')))
                    kept.Append(c);
            }
            return kept.ToString().Trim();
        }
    }
}
