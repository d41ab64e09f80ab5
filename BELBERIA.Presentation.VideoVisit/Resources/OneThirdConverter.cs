/*
 * Scales a bound number to one third for display and triples it on the way back, parsing the
 * value's text as a decimal in each direction.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace BELBERIA.Presentation.VideoVisit.Resources
{
    public class OneThirdConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return decimal.Parse(value.ToString())/3;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return decimal.Parse(value.ToString())*3;
        }
    }
}
