/*
 * Shows a nullable ulong as text and parses text back into a ulong. Null or any other boxed type
 * shows as an empty string.
 */
using System;
using System.Windows.Data;

namespace CloudDriveUI.UI.Converters
{
    public sealed class ULongNToStringConverter : IValueConverter
    {
        public ULongNToStringConverter()
        {
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                ulong? nullable = (ulong?)value;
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
                ulong num;
                // Unlike the int converter, nothing is clamped: negative, oversized or non-numeric
                // text all return null.
                return ulong.TryParse(Microsoft.VisualBasic.CompilerServices.Conversions.ToString(value), out num) ? (object)num : null;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
