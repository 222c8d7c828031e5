/*
 * Shows the back button whenever the drive list (values[1]) is not empty and its first item does
 * not equal the selected drive (values[0]). A list that is missing or not an IEnumerable<object>
 * hides it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Data;

namespace CloudDriveUI.UI.Converters
{
    public sealed class DriveSelectionBarBackVisibilityConverter : IMultiValueConverter
    {
        public DriveSelectionBarBackVisibilityConverter()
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
            // A selected drive that is null or not in the list still shows the button, because the
            // first item does not equal it.
            return drives.Any() ? (drives.First().Equals(RuntimeHelpers.GetObjectValue(selectedDrive)) ? Visibility.Hidden : Visibility.Visible) : Visibility.Hidden;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
