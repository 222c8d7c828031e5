/*
 * Tells whether a menu item stands for the selected drive by comparing values[0] with the
 * DataContext of the MenuItem in values[1]. It returns false unless exactly two values arrive.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using System.Windows.Data;

namespace CloudDriveUI.UI.Converters
{
    public sealed class DriveSelectionBarIsDriveCheckedConverter : IMultiValueConverter
    {
        public DriveSelectionBarIsDriveCheckedConverter()
        {
        }

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values != null && values.Length == 2)
            {
                object selectedDrive = RuntimeHelpers.GetObjectValue(values[0]);
                // Anything in values[1] that is not a MenuItem gives a null context and so false.
                object menuItemDrive = RuntimeHelpers.GetObjectValue((values[1] as MenuItem)?.DataContext);
                // == on object compares references, not Equals, so two equal but distinct objects,
                // or two boxed copies of the same value, are not checked.
                return selectedDrive != null && menuItemDrive != null && selectedDrive == menuItemDrive;
            }
            return false;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
