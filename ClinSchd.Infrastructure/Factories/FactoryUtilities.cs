/*
 * Converts strings to int or DateTime, returning 0 or DateTime.MinValue when parsing fails instead
 * of throwing.
 */
using System;

namespace ClinSchd.Infrastructure.Factories
{
    public class FactoryUtilities
    {
        public static int IntParser(string value)
        {
            int intValue = 0;
            // For example, "12a" yields 0.
            int.TryParse(value, out intValue);
            return intValue;
        }

        public static DateTime DateTimeParser(string value)
        {
            DateTime dateTimeValue = new DateTime();
            DateTime.TryParse(value, out dateTimeValue);
            return dateTimeValue;
        }
    }
}
