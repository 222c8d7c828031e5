/*
 * Picks a status bar brush color from four bound values: a flag, the current value, the minimum
 * and the maximum. A true flag returns Color50 outright. Otherwise, the current value's position
 * in the range blends Color0 into Color50 over the lower half and Color50 into Color100 over the
 * upper half. Alpha applies one opacity to all three colors.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;
using CoveUtil;
using Microsoft.VisualBasic.CompilerServices;

namespace CloudDriveUI.UI.Converters
{
    public sealed class StatusBarBrushConverter : IMultiValueConverter
    {
        /// <summary>
        /// Alpha's backing value. The three colors are the endpoints at 0%, 50% and 100% of the
        /// range.
        /// </summary>
        private byte AlphaValue;
        private Color Color100;
        private Color Color50;
        private Color Color0;
        
        public StatusBarBrushConverter()
        {
            // AlphaValue must be set before the colors are built, because they read it through the
            // Alpha getter.
            this.AlphaValue = 255;
            this.Color100 = Color.FromArgb(this.Alpha, 16, 181, 140);
            this.Color50 = Color.FromArgb(this.Alpha, 232, 232, 25);
            this.Color0 = Color.FromArgb(this.Alpha, 199, 86, 86);
        }

        public byte Alpha
        {
            get
            {
                return this.AlphaValue;
            }
            set
            {
                this.AlphaValue = value;
                // Color is a struct stored in fields, so these assignments change the stored
                // colors in place. Brushes already returned keep their old color.
                this.Color100.A = this.Alpha;
                this.Color50.A = this.Alpha;
                this.Color0.A = this.Alpha;
            }
        }

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (Conversions.ToBoolean(values[0]))
            {
                return new SolidColorBrush(this.Color50);
            }
            var current = Conversions.ToDouble(values[1]);
            var minimum = Conversions.ToDouble(values[2]);
            // Values[3] is the maximum. If it equals the minimum, the double division below gives
            // infinity or NaN instead of throwing.
            var range = Conversions.ToDouble(values[3]) - minimum;
            var ratio = (current - minimum) / range;
            // The ratio is not clamped to 0–1. With minimum 0, maximum 200 and current 150, the
            // ratio is 0.75, so the weight is 0.5 between Color50 and Color100. With current 50,
            // the ratio is 0.25, so the weight is 0.5 between Color0 and Color50.
            var color = ratio >= 0.5 ? ColorInterpolator.InterpolateBetween(this.Color50, this.Color100, (ratio - 0.5) * 2.0) : ColorInterpolator.InterpolateBetween(this.Color0, this.Color50, ratio * 2.0);
            return new SolidColorBrush(color);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
