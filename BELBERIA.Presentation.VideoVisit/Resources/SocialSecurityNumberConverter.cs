using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Data;

namespace BELBERIA.Presentation.VideoVisit.Resources
{
    public class SocialSecurityNumberConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Return empty text block if value type is not string, or if value is empty or null
            if (!(value is string source) || string.IsNullOrEmpty(source)) return string.Empty;

            // Keeps digits only. Nine digits get dashes, e.g. 123456789 gives 123-45-6789; fewer
            // come back bare, and a tenth trails the last group.
            var input = new string(source.Trim().Where(x => Char.IsDigit(x)).ToArray());

            // ReSharper disable once HeapView.BoxingAllocation
            return Regex.Replace(input, @"(\d{3})(\d{2})(\d{4})", @"$1-$2-$3");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Return empty if value is not a string
            if (!(value is string source)) return string.Empty;

            // Return empty if value is empty
            if (string.IsNullOrEmpty(source)) return string.Empty;
            
            // Drops dashes and any other non-digit, so the source holds digits only.
            return new string(source.ToString().Trim().Where(x => Char.IsDigit(x)).ToArray());
        }

    }
}
