/*
 * Gives the current value's position (values[0]) between a minimum (values[1]) and a maximum
 * (values[2]) as a fraction. For 30 between 10 and 60, that is 20 / 50 = 0.4. The result is not
 * clamped, and equal bounds give infinity or NaN.
 */
using System;
using System.Windows.Data;
using Microsoft.VisualBasic.CompilerServices;

namespace CloudDriveUI.UI.Converters
{
    public sealed class StatusBarRelativeWidthConverter : IMultiValueConverter
    {
        public StatusBarRelativeWidthConverter()
        {
        }

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (Conversions.ToDouble(values[0]) - Conversions.ToDouble(values[1])) / (Conversions.ToDouble(values[2]) - Conversions.ToDouble(values[1]));
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
