/*
 * Shows the Title of a bound CloudDriveDataInfo. Null or any other type shows "?". There is no
 * conversion back.
 */
using System;
using System.Windows.Data;
using CloudDriveUI.DataInfo;

namespace DataConverters
{
    internal sealed class CloudDriveTitleConverter : IValueConverter
    {
        public CloudDriveTitleConverter()
        {
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var cloudDriveDataInfo = value as CloudDriveDataInfo;
            return cloudDriveDataInfo == null ? "?" : cloudDriveDataInfo.Title;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
