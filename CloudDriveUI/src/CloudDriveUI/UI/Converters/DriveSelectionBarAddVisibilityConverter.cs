/*
 * Shows the add button only when the selected drive (values[0]) is the second-to-last item of the
 * drive list (values[1]). A list that is missing or not an IEnumerable<object> counts as empty and
 * hides the button. Because generic variance covers reference types only, a sequence of value
 * types also fails the cast.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Data;

namespace CloudDriveUI.UI.Converters
{
    public sealed class DriveSelectionBarAddVisibilityConverter : IMultiValueConverter
    {
        public DriveSelectionBarAddVisibilityConverter()
        {
        }

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            object selectedDrive = RuntimeHelpers.GetObjectValue(values[0]);
            IEnumerable<object> drives = values[1] as IEnumerable<object>;
            if (drives == null)
            {
                drives = new object[0];
            }
            if (!drives.Any())
            {
                return Visibility.Hidden;
            }
            // Array.IndexOf matches with Equals and returns -1 when the drive is absent.
            int index = Array.IndexOf(drives.ToArray(), RuntimeHelpers.GetObjectValue(selectedDrive));
            // The index >= 0 test matters for a one-item list: there Count - 2 is -1, which would
            // otherwise equal the not-found result. With four drives, only index 2 is visible.
            if (drives.Any() && index >= 0 && index == checked(drives.Count() - 2))
            {
                return Visibility.Visible;
            }
            return Visibility.Hidden;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
