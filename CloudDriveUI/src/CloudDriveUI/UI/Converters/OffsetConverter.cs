/*
 * Shifts a bound number by the parameter and keeps the result at zero or above.
 */
using System;
using System.Windows.Data;
using Microsoft.VisualBasic.CompilerServices;

namespace CloudDriveUI.UI.Converters
{
    public sealed class OffsetConverter : IValueConverter
    {
        public OffsetConverter()
        {
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var d = Conversions.ToDouble(value);
            var offset = Conversions.ToDouble(parameter);
            // The negated comparison also maps NaN to 0. For 10 with parameter -15, the sum is -5,
            // so the result is 0.
            return !(d + offset > 0.0) ? 0.0 : d + offset;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var d = Conversions.ToDouble(value);
            // No clamping here, so a value clamped to 0 converts back to minus the offset, not to
            // the original value.
            return d - Conversions.ToDouble(parameter);
        }
    }
}
