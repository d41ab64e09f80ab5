/*
 * Value converters for WPF bindings and one attached property. OneThirdConverter and
 * Subtract90Converter parse the bound value's text and scale or shift it, undoing that on the way
 * back. The social security and phone converters strip input down to digits and lay those digits
 * out by length, and on the way back they return only the digits. TextBoxHelper registers a string
 * attached property called DefaultText, which XAML can set on any FrameworkElement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace BELBERIA.Presentation.VideoVisit.Resources
{
    public class OneThirdConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value goes through ToString and decimal.Parse, so a bound 90 becomes 30 and
            // ConvertBack turns 30 back into 90; text that is not a number makes Parse throw.
            return decimal.Parse(value.ToString()) / 3;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return decimal.Parse(value.ToString()) * 3;
        }
    }

    public class Subtract90Converter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value is parsed as a double, so 180 becomes 90 and ConvertBack adds the 90 back.
            return double.Parse(value.ToString()) - 90;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return double.Parse(value.ToString()) + 90;
        }
    }

    public class SocialSecurityNumberConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var input = value as string;
            if (!string.IsNullOrEmpty(input))
            {
                // Trimming and then keeping only digits means "123 45 6789" and "123-45-6789" both
                // reduce to "123456789" before formatting.
                var onlyNumericChar = new string((input.Trim()).Where(x => char.IsDigit(x)).ToArray());
                // The pattern has no anchors, so the first nine digits become "123-45-6789" and
                // any extra digits stay appended after them, while fewer than nine digits come
                // back unchanged.
                return System.Text.RegularExpressions.Regex.Replace(onlyNumericChar,
                            @"(\d{3})(\d{2})(\d{4})", "$1-$2-$3");
            }
            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var input = value as string;
            if (string.IsNullOrEmpty(input))
                return string.Empty;
            // Only the digits go back to the source, so the dashes added by Convert are never
            // stored.
            return new string((input.Trim()).Where(x => char.IsDigit(x)).ToArray());
        }
    }

    public class PhoneConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var input = value as string;
            if (string.IsNullOrEmpty(input))
                return string.Empty;

            // The parameter is read as a nullable bool, so any parameter that is not a bool counts
            // as false and extensions get parsed.
            return StandardPhoneFormat(input, (parameter as bool?).GetValueOrDefault());
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var input = value as string;
            if (string.IsNullOrEmpty(input))
                return string.Empty;
            return new string(input.Trim().Where(x => char.IsDigit(x)).ToArray());
        }

        /// <summary>
        /// Splits off an extension unless isMobilePhone is set, reduces both parts to digits, and
        /// then picks a layout from the digit count of the main number.
        /// </summary>
        private string StandardPhoneFormat(string source, bool isMobilePhone = false)
        {
            if (string.IsNullOrEmpty(source))
                return string.Empty;

            var user = source;
            var ex = string.Empty;

            //The user will type in some form of extension
            if (!isMobilePhone)
            {
                // Longer terms come before their prefixes, so " extension" is tried before " ext"
                // and "e". Only the first term found, or its all-caps form, splits the text.
                var searchTerms = new List<string>() { " extension", " ext", " ex", " e", " x", "extension", "ext", "ex", "e", "x" };
                foreach (var searchterm in searchTerms)
                {
                    if (source.Contains(searchterm))
                    {
                        // The term is swapped for "^" and the text is split there. For
                        // "555-123-4567 ext 89" the user part is "555-123-4567" and the extension
                        // part is " 89".
                        var arry = source.Replace(searchterm, "^").Split('^');
                        user = arry[0];
                        ex = arry[1];
                        break;
                    }
                    else if (source.Contains(searchterm.ToUpper()))
                    {
                        var arry = source.Replace(searchterm.ToUpper(), "^").Split('^');
                        user = arry[0];
                        ex = arry[1];
                        break;
                    }
                }
            }

            //remove all except numbers
            var formatedNumbersOnly = new string((user.Trim()).Where(x => char.IsDigit(x)).ToArray());
            var extensionOnly = new string((ex.Trim()).Where(x => char.IsDigit(x)).ToArray());

            // If neither part has a digit, the result is an empty string rather than the raw
            // input.
            if (string.IsNullOrEmpty(formatedNumbersOnly) && string.IsNullOrEmpty(extensionOnly))
                return string.Empty;

            // A non-empty extension is shown with a " X" prefix, so "89" becomes " X89".
            if (!string.IsNullOrEmpty(extensionOnly))
                extensionOnly = " X" + extensionOnly;

            //International Numbers (11 digit and longer) we know these are largly wrong just because of the length
            if (formatedNumbersOnly.Length > 13)
            {
                // Mobile numbers longer than 13 digits skip formatting and return the raw input
                // with a "+" in front.
                if (isMobilePhone)
                    return "+" + source;

                // The first 13 digits form the number and the digits after them follow " x", so 15
                // digits give "+" followed by 13 digits, then " x" and 2 digits.
                var section1 = formatedNumbersOnly.Substring(0, 13);
                var section2 = formatedNumbersOnly.Replace(section1, "");
                // On this path the output holds only digits taken from the main number and never
                // uses extensionOnly.
                return new StringBuilder(16 + section2.Length).Append("+").Append(section1).Append(" x" + section2).ToString();
            }
            else if (formatedNumbersOnly.Length > 10)
                return new StringBuilder(formatedNumbersOnly.Length + 1 + extensionOnly.Length).Append("+").Append(formatedNumbersOnly).Append(extensionOnly).ToString();
            //Standard Phones
            else if (formatedNumbersOnly.Length == 10)
                //555-555-5555
                return new StringBuilder(14 + extensionOnly.Length).Append("(").
                    Append(formatedNumbersOnly.Substring(0, 3)).
                    Append(") ").
                    Append(formatedNumbersOnly.Substring(3, 3)).
                    Append("-").
                    Append(formatedNumbersOnly.Substring(6)).
                    Append(extensionOnly).ToString();
            else if (formatedNumbersOnly.Length == 7)
                //555-5555
                return new StringBuilder(8 + extensionOnly.Length).
                    Append(formatedNumbersOnly.Substring(0, 3)).
                    Append("-").
                    Append(formatedNumbersOnly.Substring(3)).
                    Append(extensionOnly).ToString();
            //International Short codes
            else if (formatedNumbersOnly.Length <= 4)
                return new StringBuilder(formatedNumbersOnly.Length + extensionOnly.Length).Append(formatedNumbersOnly).Append(extensionOnly).ToString();

            else if (string.IsNullOrEmpty(formatedNumbersOnly) && !string.IsNullOrEmpty(extensionOnly))
                return extensionOnly;

            // Digit counts of 5, 6, 8 or 9 match no layout, so the input string is returned
            // exactly as it was given.
            return source;
        }
    }

    public static class TextBoxHelper
    {
        [System.Windows.AttachedPropertyBrowsableForType(typeof(TextBox))]
        public static string GetDefaultText(FrameworkElement element)
        {
            return (string)element.GetValue(DefaultTextProperty);
        }

        public static void SetDefaultText(FrameworkElement element, string value)
        {
            element.SetValue(DefaultTextProperty, value);
        }

        /// <summary>
        /// No metadata is passed at registration, so an element that never set DefaultText reads
        /// back null.
        /// </summary>
        public static readonly DependencyProperty DefaultTextProperty =
            DependencyProperty.RegisterAttached("DefaultText", typeof(string), typeof(TextBoxHelper));
    }
}
