/*
 * Turns a binding value into a Visibility: a value that Conversions.ToBoolean reads as true shows
 * the element, and false hides it. ShouldCollapse picks Collapsed, the default, or Hidden for the
 * false case. ConvertBack reads the value as a byte and returns true for zero and false for any
 * other byte.
 */
using System;
using System.Windows;
using System.Windows.Data;
using Microsoft.VisualBasic.CompilerServices;

namespace CloudDriveUI.UI.Converters
{
    public sealed class BooleanToVisibilityConverter : IValueConverter
    {
        private bool _ShouldCollapse;
        
        public BooleanToVisibilityConverter()
        {
            // Collapsed gives up layout space. Hidden keeps the space reserved.
            this.ShouldCollapse = true;
        }

        public bool ShouldCollapse
        {
            get
            {
                return this._ShouldCollapse;
            }
            set
            {
                this._ShouldCollapse = value;
            }
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                return Conversions.ToBoolean(value) ? Visibility.Visible : (this.ShouldCollapse ? Visibility.Collapsed : Visibility.Hidden);
            }
            catch (Exception)
            {
                // A value that Conversions.ToBoolean cannot convert leaves the element visible
                // instead of failing the binding.
                return Visibility.Visible;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                return Conversions.ToByte(value) == 0 ? (object)true : false;
            }
            catch (Exception)
            {
                // A value that cannot be read as a byte, such as a Visibility name given as text,
                // maps back to true.
                return true;
            }
        }
    }
}
