/*
 * Shows the forward button when the drive list has more than two items and the selected drive sits
 * before the second-to-last position. A list that is missing or not an IEnumerable<object> hides
 * it, as does a drive not found in the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Data;

namespace CloudDriveUI.UI.Converters
{
    public sealed class DriveSelectionBarForwardVisibilityConverter : IMultiValueConverter
    {
        public DriveSelectionBarForwardVisibilityConverter()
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
            int index = Array.IndexOf(drives.ToArray(), RuntimeHelpers.GetObjectValue(selectedDrive));
            // With five drives, Count - 2 is 3, so indices 0–2 show forward. At index 3, the add
            // converter shows instead, and index 4 shows neither. Two or fewer drives never show
            // forward.
            if (drives.Count() > 2 && index >= 0 && index < checked(drives.Count() - 2))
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
