/*
 * Multi-binding converter that returns the span between the latest and earliest bound DateTime
 * values. It converts in one direction only.
 */
using System;
using System.Data;
using System.Linq;

using System.Windows.Data;

namespace CloudClippy.Converters
{
    [ValueConversion(typeof(DateTime), typeof(TimeSpan))]
    public class DateTimeToTimeSpanConverter : IMultiValueConverter
    {

        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Unset or non-date values are left out; fewer than two dates give a zero span.
            var dates = values.OfType<DateTime>();

            // For example, one date plus an unset value gives a count of 1, so a zero span is
            // returned.
            if (dates.Count() < 2)
            {
                return default(TimeSpan);
            }

            // With 09:00, 11:30 and 10:00 bound, max is 11:30 and min is 09:00, giving 02:30.
            DateTime max = dates.Max();
            DateTime min = dates.Min();

            return max - min;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
