/*
 * Groups a track component's items into labelled date buckets for a grouped list, one
 * TrackInCategory per label. Each item's DateTime becomes a relative label through
 * DateTimeToString, a dictionary collects the items under their labels in collection order, and
 * the groups are then added here in the order the dictionary enumerates its keys.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Elnodor.LBS.Components;

namespace Elnodor.LBS.Components
{
    /// <summary>
    /// 用来LongListSelector的数据源，对TrackItem按日期进行分类
    /// </summary>
    public class TrackByCategory : ObservableCollection<TrackInCategory>
    {
        /// <summary>
        /// 初始化TrackByCategory
        /// </summary>
        /// <param name="component">包含TrackItem集合</param>
        public TrackByCategory(TrackComponent component)
        {
            // Maps each label to its group. A label's group is created when its first item
            // appears.
            Dictionary<string, TrackInCategory> tmp = new Dictionary<string, TrackInCategory>();

            string category;
            foreach (TrackItem trackItem in component.TrackItemCollection)
            {
                category = DateTimeToString(trackItem.DateTime);
                if (tmp.ContainsKey(category))
                {
                    tmp[category].Add(trackItem);
                }
                else
                {
                    tmp.Add(category, new TrackInCategory(category));
                    tmp[category].Add(trackItem);
                }
            }

            // Groups are added in key enumeration order, not sorted by date, and are computed once
            // in this constructor.
            foreach (string s in tmp.Keys)
            {
                this.Add(tmp[s]);
            }
        }

        /// <summary>
        /// 日期转换成“今天”、“昨天”、“本周”……
        /// </summary>
        /// <param name="time">转换前日期</param>
        /// <returns>转换后字符串</returns>
        private string DateTimeToString(DateTime time)
        {
            DateTime now = DateTime.Now;
            // All boundaries are midnights computed from the clock on every call.
            DateTime today = new DateTime(now.Year, now.Month, now.Day);
            DateTime yesterday = today.AddDays(-1);

            // The numeric day of week counts Sunday as 0, so the week starts on Sunday. On a
            // Wednesday, 3 days are subtracted to reach the preceding Sunday, which is then cut to
            // midnight.
            DateTime thisWeekFirstDay = now.AddDays(-(Convert.ToInt32(now.DayOfWeek.ToString("d"))));//本周第一天;
            DateTime thisWeekFirstDayDate = new DateTime(thisWeekFirstDay.Year, thisWeekFirstDay.Month, thisWeekFirstDay.Day);
            DateTime lastWeekFirstDayDate = thisWeekFirstDayDate.AddDays(-7);

            DateTime thisYearFirstDate = new DateTime(now.Year, 1, 1);

            // Checks run from the newest boundary to the oldest, and the first match wins. Any
            // time at or after today's midnight, future ones included, gets 今天. On a Sunday or
            // Monday the 本周 bucket stays empty, because today or yesterday already covers the
            // week's first day.
            if (DateTime.Compare(today, time) <= 0)
            {
                return "今天";
            }

            if (DateTime.Compare(yesterday, time) <= 0)
            {
                return "昨天";
            }

            if (DateTime.Compare(thisWeekFirstDayDate, time) <= 0)
            {
                return "本周";
            }

            if (DateTime.Compare(lastWeekFirstDayDate, time) <= 0)
            {
                return "上周";
            }

            // Older dates in the current year get a month label such as 3月, and anything before
            // this year gets its four-digit year. Last week is checked first, so in early January
            // its December days still get 上周.
            if (DateTime.Compare(thisYearFirstDate, time) <= 0)
            {
                return string.Format("{0}月", time.Month);
            }
            else
            {
                return time.ToString("yyyy");
            }
        }
    }
}
