/*
 * Formats a bound date as text. The converter parameter is used as the format string when it is
 * not empty. Any failure yields an empty string.
 */
using System;
using System.Windows.Data;
using Microsoft.VisualBasic.CompilerServices;

namespace CloudDriveUI.UI.Converters
{
    public sealed class DateToStringConverter : IValueConverter
    {
        public DateToStringConverter()
        {
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                var dateTime = Conversions.ToDate(value);
                // CompareString treats a null string as equal to "", so a missing or non-string
                // parameter falls back to the default ToString. An invalid format string throws
                // and ends in the catch.
                return Operators.CompareString(parameter as string, "", false) != 0 ? dateTime.ToString((string)parameter) : dateTime.ToString();
            }
            catch (Exception)
            {
                return "";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
