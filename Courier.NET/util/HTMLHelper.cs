namespace Courier.NET.util
{
    public static class HTMLHelper
    {
        /// <summary>
        /// Makes text safe to put into a page: HTML's special characters are escaped unless tags are
        /// kept, and line breaks become &lt;br/&gt; when asked.
        /// </summary>
        public static string filterHTML(string text, bool keepTags, bool convertLineBreaks)
        {
            if (!keepTags) text = text.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;");
            if (convertLineBreaks) text = text.Replace("\r\n", "\n").Replace("\n", "<br/>");
            return text;
        }
    }
}
