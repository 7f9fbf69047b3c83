/*
 * Binding converter that turns a count of seconds into a label whose detail grows with age: time
 * only for today, weekday and time within the current week, day and month for this year, and the
 * full date otherwise. Negative input yields null.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace Rendarix.View.Common
{
    public class FeedBackTimeToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value must be a boxed double; any other type makes the cast throw.
            if ((Double)value < 0)
            {
                return null;
            }
            // The seconds are counted from the fixed base time parsed here, read in local time.
            DateTime dateTime = DateTime.Parse("1970-01-01 08:00:00").AddSeconds((Double)value);
            DateTime now = DateTime.Now;
            DateTime todayZero = new DateTime(now.Year, now.Month, now.Day);
            // Formatting DayOfWeek with "d" gives its number, with Sunday as 0, so this steps back
            // to the current week's Sunday; on a Wednesday it subtracts 3 days.
            DateTime stardZero = now.AddDays(-System.Convert.ToInt32(now.DayOfWeek.ToString("d")));
            DateTime stardayZero = new DateTime(stardZero.Year, stardZero.Month, stardZero.Day);
            DateTime yearZero = new DateTime(now.Year, 1, 1);
            // Checks run from the newest boundary outward and the first match wins, so a time
            // later than now also falls into this branch.
            if (DateTime.Compare(todayZero, dateTime) <= 0)
            {
                return dateTime.ToString("HH:mm");
            }
            else if (DateTime.Compare(stardayZero, dateTime) <= 0)
            {
                return WeekToString(dateTime);
            }
            else if (DateTime.Compare(yearZero, dateTime) <= 0)
            {
                return dateTime.ToString("dd/MM HH:mm");
            }
            else
            {
                return dateTime.ToString("dd/MM/yyyy HH:mm");
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        private string WeekToString(DateTime time)
        {
            String week = null;
            // Every DayOfWeek value has a case, so the default branch is not reached for valid
            // input.
            switch (time.DayOfWeek)
            {
                case DayOfWeek.Monday:
                    week = "周一"; break;
                case DayOfWeek.Tuesday:
                    week = "周二"; break;
                case DayOfWeek.Wednesday:
                    week = "周三"; break;
                case DayOfWeek.Thursday:
                    week = "周四"; break;
                case DayOfWeek.Friday:
                    week = "周五"; break;
                case DayOfWeek.Saturday:
                    week = "周六"; break;
                case DayOfWeek.Sunday:
                    week = "周日"; break;
                default:
                    return null;
            }
            return String.Format("{0}, {1}", week, time.ToString("HH:mm"));
        }
    }
}
