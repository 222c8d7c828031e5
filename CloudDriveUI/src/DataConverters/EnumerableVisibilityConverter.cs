using System;
using System.Collections;
using System.Windows;
using System.Windows.Data;

namespace DataConverters
{
    /// <summary>
    /// Maps whether a sequence has any item to visibility; the parameter "true" or "false" sets
    /// ShowWhenAny.
    /// </summary>
    internal sealed class EnumerableVisibilityConverter : IValueConverter
    {
        public EnumerableVisibilityConverter()
        {
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                IEnumerable enumerable = (IEnumerable)value;
                bool ShowWhenAny = true;
                if (parameter != null)
                {
                    // Text that is not a boolean makes TryParse set ShowWhenAny to false, which
                    // reverses the mapping.
                    bool.TryParse(Microsoft.VisualBasic.CompilerServices.Conversions.ToString(parameter), out ShowWhenAny);
                }
                IEnumerator enumerator = null;
                try
                {
                    enumerator = enumerable.GetEnumerator();
                    if (enumerator.MoveNext())
                    {
                        var current = enumerator.Current;
                        // A non-empty sequence is visible only when ShowWhenAny is true.
                        return !ShowWhenAny ? Visibility.Collapsed : Visibility.Visible;
                    }
                }
                finally
                {
                    // Enumerators may hold resources, so they are disposed even when returning
                    // early.
                    if (enumerator is IDisposable)
                    {
                        (enumerator as IDisposable).Dispose();
                    }
                }
                return ShowWhenAny ? Visibility.Collapsed : Visibility.Visible;
            }
            catch (Exception)
            {
                // A value that is not a sequence, including null, leaves the control visible.
                return Visibility.Visible;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
