using System.Linq;

namespace ClinSchd.Infrastructure
{
    /// <summary>
    /// Text helpers the request dialog and the user preferences call as extension methods.
    /// </summary>
    public static class TextExtensions
    {
        /// <summary>
        /// The text without control characters, keeping carriage returns and line feeds (null
        /// gives an empty string).
        /// </summary>
        public static string RemoveNonPrintableCharactersKeepEndOfLine(this string text)
        {
            if (text == null)
                return string.Empty;
            return new string(text.Where(c => !char.IsControl(c) || c == '\r' || c == '\n').ToArray());
        }

        /// <summary>
        /// The text as an integer, or the default when it is not one.
        /// </summary>
        public static int ToIntDef(this string text, int defaultValue)
        {
            int value;
            return int.TryParse(text, out value) ? value : defaultValue;
        }
    }
}
