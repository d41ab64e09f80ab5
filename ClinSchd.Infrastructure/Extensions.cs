using System;
using System.Globalization;
using System.Linq;

namespace ClinSchd.Infrastructure
{
    /// <summary>
    /// String and date helpers the infrastructure, the gateways and the modules call as extension methods.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// The 1-based piece of the text between delimiters, as M's $PIECE: a piece past the end
        /// (or a null text) gives an empty string.
        /// </summary>
        public static string Piece(this string text, string delimiter, int piece)
        {
            if (text == null || piece < 1) return string.Empty;
            string[] pieces = text.Split(new[] { delimiter }, StringSplitOptions.None);
            return piece <= pieces.Length ? pieces[piece - 1] : string.Empty;
        }

        /// <summary>
        /// Hands the stored value to the reader. Values reach the program as plain text from the
        /// server, so there is nothing to decrypt here.
        /// </summary>
        public static T DecryptSecureString<T>(this string value, Func<string, T> reader)
        {
            return reader(value);
        }

        /// <summary>
        /// The same for a reader that returns nothing (the request service's sign-on builds its
        /// form inside the readers).
        /// </summary>
        public static void DecryptSecureString(this string value, Action<string> reader)
        {
            reader(value);
        }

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

        /// <summary>
        /// FileMan internal date/time (YYYMMDD[.HHMMSS], YYY = year - 1700) to a DateTime; an empty
        /// or malformed value gives DateTime.MinValue.
        /// </summary>
        public static DateTime ConvertFromFilemanDateTime(this string fileman)
        {
            if (string.IsNullOrWhiteSpace(fileman)) return DateTime.MinValue;
            string[] parts = fileman.Trim().Split('.');
            string time = parts.Length > 1 ? parts[1].PadRight(6, '0').Substring(0, 6) : "000000";
            int years;
            DateTime date;
            if (parts[0].Length != 7 || !int.TryParse(parts[0].Substring(0, 3), out years) || !DateTime.TryParseExact(
                    (1700 + years) + parts[0].Substring(3) + time,
                    "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                return DateTime.MinValue;
            return date;
        }

        /// <summary>DateTime to FileMan internal date/time, YYYMMDD.HHMMSS.</summary>
        public static string ConvertToFilemanDateTime(this DateTime date)
        {
            return (date.Year - 1700) + date.ToString("MMdd.HHmmss", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// DateTime to the server's external form "MMM dd, yyyy@HH:mm[:ss]"; fixZeroTime moves an
        /// exact midnight one minute (or second) forward.
        /// </summary>
        public static string ConvertToExternalDateTimeFormat(this DateTime date, bool truncateSeconds, bool fixZeroTime)
        {
            string time = date.ToString(truncateSeconds ? "HH:mm" : "HH:mm:ss", CultureInfo.InvariantCulture);
            if (fixZeroTime)
                time = truncateSeconds ? time.Replace("00:00", "00:01") : time.Replace("00:00:00", "00:00:01");
            return date.ToString("MMM", CultureInfo.InvariantCulture).ToUpper() + " " + date.ToString("dd") + ", " + date.Year + "@" + time;
        }
    }
}
