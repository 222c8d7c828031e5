/*
 * Shows a nullable int as text and parses text back into an int. Null shows as an empty string.
 * Text that is not a number turns back into null instead of an error.
 */
using System;
using System.Numerics;
using System.Windows.Data;

namespace CloudDriveUI.UI.Converters
{
    public sealed class IntegerNToStringConverter : IValueConverter
    {
        public IntegerNToStringConverter()
        {
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // Unboxing works only for a boxed int or null. Any other type, such as a boxed
                // long, throws and yields "".
                int? nullable = (int?)value;
                return nullable.HasValue ? nullable.ToString() : "";
            }
            catch (Exception)
            {
                return "";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                BigInteger b;
                // Parsing as BigInteger lets oversized input clamp instead of fail: "99999999999"
                // becomes int.MaxValue, and "-5000000000" becomes int.MinValue.
                return BigInteger.TryParse(Microsoft.VisualBasic.CompilerServices.Conversions.ToString(value), out b) ? (object)(b <= int.MaxValue ? (b >= int.MinValue ? (int)b : int.MinValue) : int.MaxValue) : null;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
