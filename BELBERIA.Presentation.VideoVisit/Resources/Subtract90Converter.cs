/*
 * Shifts a bound number down by 90 for display and back up by 90 when converting back, so 120
 * shows as 30 and returns as 120.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace BELBERIA.Presentation.VideoVisit.Resources
{
    public class Subtract90Converter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return double.Parse(value.ToString()) - 90;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return double.Parse(value.ToString()) + 90;
        }
    }
}
