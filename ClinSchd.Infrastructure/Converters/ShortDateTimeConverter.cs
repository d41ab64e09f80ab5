using System;
using System.Globalization;

namespace ClinSchd.Infrastructure.Converters
{
    /// <summary>
    /// Turns the server's date texts into short dates (MM/dd/yyyy).
    /// </summary>
    public static class ShortDateTimeConverter
    {
        /// <summary>"JAN 15, 1950" (three space-separated parts) to "01/15/1950".</summary>
        public static string ConvertMonthStringDateToShortDateTime(string monthStringDate)
        {
            return ToShortDate(monthStringDate, "MMM d, yyyy");
        }

        /// <summary>"JAN 15,1950" (two space-separated parts) to "01/15/1950".</summary>
        public static string ConvertMonthStringDateToShortDateTime2(string monthStringDate)
        {
            return ToShortDate(monthStringDate, "MMM d,yyyy");
        }

        /// <summary>A FileMan (M) internal date such as "3240115" to "01/15/2024".</summary>
        public static string ConvertMumpsDate(string mumpsDate)
        {
            return Keys.Methods.ConvertFileManDateToDateTime(mumpsDate).ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
        }

        private static string ToShortDate(string text, string format)
        {
            return DateTime.ParseExact(text.Trim(), format, CultureInfo.InvariantCulture)
                .ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
        }
    }
}
