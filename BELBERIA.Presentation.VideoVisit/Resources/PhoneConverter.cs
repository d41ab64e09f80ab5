using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Data;
using BELBERIA.Presentation.VideoVisit.Resources;

namespace BELBERIA.Presentation.VideoVisit.Resources
{
    public class PhoneConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Return empty text block if value type is not string
            if (!(value is string source)) return string.Empty;

            // Return empty text block if value is empty or null
            if (string.IsNullOrEmpty(source)) return string.Empty;

            // Only a boxed bool true marks a mobile number; any other parameter, including the
            // string "True" from XAML, counts as false.
            return StandardPhoneFormat(source, (parameter as bool?).GetValueOrDefault());
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Return empty text block if value type is not string
            if (!(value is string source)) return string.Empty;

            // Return empty text block if value is empty or null
            if (string.IsNullOrEmpty(source)) return string.Empty;

            return new string(source.Trim().Where(x => Char.IsDigit(x)).ToArray());
        }

        /// <summary>
        /// By digit count: over 13 see below; 11 to 13 gives "+" and the digits; 10 gives "(555)
        /// 123-4567"; 7 gives "555-1234"; 0 to 4 stay as digits; 5, 6, 8 and 9 return the source
        /// unchanged. Except over 13, an extension adds " X" and its digits, so an extension alone
        /// gives " X12".
        /// </summary>
        private string StandardPhoneFormat(string source, bool isMobilePhone = false)
        {
            string phoneValue;
            string extensionValue = string.Empty;

            if (string.IsNullOrEmpty(source)) return string.Empty;

            phoneValue = source;

            if (!isMobilePhone)
            {
                // Spaced and longer tokens come first so "555 1234 ext 12" splits at " ext", not
                // at "e" or "x". Per token the lower-case form is tried before the upper-case one;
                // the first hit wins.
                var extentions = new List<string> { " extension", " ext", " ex", " e", " x", "extension", "ext", "ex", "e", "x" };

                foreach (var item in extentions)
                {
                    // Search for items that contains any extension reference
                    if (source.Contains(item))
                    {
                        // Replace found extension reference to a single break mark "^"
                        var input = source.Replace(item, "^").Split('^');

                        // Assing items in the range
                        phoneValue = input[0];
                        // Only text up to the next marker becomes the extension; later parts are
                        // dropped.
                        extensionValue = input[1];

                        // Break this loop
                        break;
                    }

                    // Search for the upper case form of the extension reference
                    if (source.Contains(item.ToUpper()))
                    {
                        var input = source.Replace(item.ToUpper(), "^").Split('^');

                        phoneValue = input[0];
                        extensionValue = input[1];

                        break;
                    }
                }
            }

            var phoneInput = new string(phoneValue.Trim().Where(x => Char.IsDigit(x)).ToArray());
            var extensionInput = new string(extensionValue.Trim().Where(x => Char.IsDigit(x)).ToArray());

            // Return empty text block if no digits were found
            if (string.IsNullOrEmpty(phoneInput) && string.IsNullOrEmpty(extensionInput)) return string.Empty;
            else
            {
                // Format extension
                if (!string.IsNullOrEmpty(extensionInput))
                    extensionInput = " X" + extensionInput;

                // Mobile numbers keep the raw source text, only prefixed with "+".
                if (phoneInput.Length > 13)
                {
                    // Extra digits can be added to final resulting extension
                    if (isMobilePhone)
                        return "+" + source;
                    else
                    {
                        // The first 13 digits form the number and the rest the extension, e.g.
                        // 123456789012345 gives "+1234567890123 x45".
                        var exceedingNumber = phoneInput.Substring(0, 13);
                        var remainingNumber = phoneInput.Replace(exceedingNumber, "");
                        return new StringBuilder(16 + remainingNumber.Length)
                            .Append("+")
                            .Append(exceedingNumber)
                            .Append(" x" + remainingNumber).ToString();
                    }
                }
                // International
                else if (phoneInput.Length > 10)
                    return new StringBuilder(phoneInput.Length + 1 + extensionInput.Length)
                        .Append("+")
                        .Append(phoneInput)
                        .Append(extensionInput).ToString();
                // Standard
                else if (phoneInput.Length == 10)
                    return new StringBuilder(14 + extensionInput.Length)
                        .Append("(")
                        .Append(phoneInput.Substring(0, 3))
                        .Append(") ")
                        .Append(phoneInput.Substring(3, 3))
                        .Append("-")
                        .Append(phoneInput.Substring(6))
                        .Append(extensionInput).ToString();
                // Local number
                else if (phoneInput.Length == 7)
                    return new StringBuilder(8 + extensionInput.Length)
                        .Append(phoneInput.Substring(0, 3))
                        .Append("-")
                        .Append(phoneInput.Substring(3))
                        .Append(extensionInput).ToString();
                // Four digits or fewer, could be extension
                else if (phoneInput.Length <= 4)
                    return new StringBuilder(phoneInput.Length + extensionInput.Length)
                        .Append(phoneInput)
                        .Append(extensionInput).ToString();
                // Only existing extension
                else if (string.IsNullOrEmpty(phoneInput) && !string.IsNullOrEmpty(extensionInput))
                    return extensionInput;
                else
                    // Could contain extra text
                    return source;
            }
        }
    }
}
