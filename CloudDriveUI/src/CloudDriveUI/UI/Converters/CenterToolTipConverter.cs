/*
 * Computes an offset for centering a tooltip from the first two bound numbers: half their sum. The
 * result is negated when IsTop is set, to move upward instead of downward. If any bound value is
 * still DependencyProperty.UnsetValue, it returns NaN instead of converting.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Microsoft.VisualBasic.CompilerServices;

namespace CloudDriveUI.UI.Converters
{
    public sealed class CenterToolTipConverter : IMultiValueConverter
    {
        /// <summary>
        /// Defaults to false, so the offset is positive unless IsTop is set in markup.
        /// </summary>
        private bool _IsTop;
        
        public CenterToolTipConverter()
        {
        }

        public bool IsTop
        {
            get
            {
                return this._IsTop;
            }
            set
            {
                this._IsTop = value;
            }
        }

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only values[0] and values[1] are used. For 100 and 40, the offset is 50 + 20 = 70,
            // or -70 when IsTop is true.
            return values.FirstOrDefault((V) => V == DependencyProperty.UnsetValue) == null ? (this.IsTop ? -(Conversions.ToDouble(values[0]) / 2.0d + Conversions.ToDouble(values[1]) / 2.0d) : Conversions.ToDouble(values[0]) / 2.0d + Conversions.ToDouble(values[1]) / 2.0d) : double.NaN;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
