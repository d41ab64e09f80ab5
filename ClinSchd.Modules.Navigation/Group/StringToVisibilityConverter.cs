/*
 * Binding converter that shows an element only when the bound value is a non-empty string. Null or
 * non-string values collapse it. Converting back always returns null, so it suits one-way
 * bindings.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace ClinSchd.Modules.Navigation.Group
{
    public class StringToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var stringValue = value as String;
            return string.IsNullOrEmpty(stringValue) ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
