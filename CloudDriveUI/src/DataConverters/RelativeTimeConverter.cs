/*
 * Describes how long ago a bound date was, formatted through a resource format string. The
 * converter parameter names the Str.TimespanForms style that Str.ToHumanTimespan uses. Any failure
 * during conversion yields an empty string.
 */
using System;
using System.Windows.Data;
using CloudDriveUI.My.Resources;
using CoveUtil;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace DataConverters
{
    internal sealed class RelativeTimeConverter : IValueConverter
    {
        public RelativeTimeConverter()
        {
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // Both sides go to UTC before subtracting, so a date in local time and one in UTC
                // measure the same span. A value with unspecified Kind is treated as local by
                // ToUniversalTime. A future date gives a negative span.
                var dateTime = DateAndTime.Now.ToUniversalTime() - Conversions.ToDate(value).ToUniversalTime();
                var forms = default(Str.TimespanForms);
                if (Operators.CompareString(parameter as string, "", false) != 0)
                    System.Enum.TryParse<Str.TimespanForms>((string)parameter, out forms);
                return string.Format(ResourceUI.DateToAgoConverter_Format, Str.ToHumanTimespan(dateTime, forms));
            }
            catch (Exception)
            {
                return "";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
