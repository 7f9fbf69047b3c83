/*
 * Groups search history items under relative date labels: today, yesterday, this week, last week,
 * a month of this year, or a year number. The constructor walks the component's items once and
 * makes one HistoryInCategory per distinct label. It then adds those groups to itself as an
 * observable collection. The label boundaries are computed from DateTime.Now at the moment each
 * item is labelled.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Elnodor.LBS.History;

namespace Elnodor.LBS.History
{
    #region 历史记录项分类后组

    public class HistoryByCategory : ObservableCollection<HistoryInCategory>
    {
        /// <summary>
        /// 将搜索历史记录分组
        /// </summary>
        /// <param name="component"></param>
        public HistoryByCategory(HistoryComponent component)
        {
            //按分组名，创建分组列表
            Dictionary<string, HistoryInCategory> allGroups = new Dictionary<string, HistoryInCategory>();

            //历史项插入分组
            foreach (HistoryItem r in component.HistoryItems)
            {
                //分组名
                string name = DateTimeToString(r.HistoryTime);

                //插入分组
                if (allGroups.ContainsKey(name))
                {
                    // The label already has a group, so the item joins it and keeps its original
                    // order within that label.
                    allGroups[name].Add(r);
                }
                else
                {
                    //创建新分组
                    allGroups.Add(name, new HistoryInCategory(name));
                    allGroups[name].Add(r);
                }
            }

            //重建分组列表
            foreach (string key in allGroups.Keys)
            {
                this.Add(allGroups[key]);
            }
        }

        /// <summary>
        /// 将日期分成：今天、昨天、本周、上周、今年各月、往年
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        private string DateTimeToString(DateTime time)
        {
            //当前时间
            DateTime now = DateTime.Now;

            //该日日期
            DateTime day = new DateTime(now.Year, now.Month, now.Day);

            //昨日日期
            DateTime yesterday = day.AddDays(-1);

            //本周日期
            DateTime weekday = now.AddDays(-Convert.ToInt32(now.DayOfWeek.ToString("d")));
            // The "d" format gives the day of week as a number with Sunday as 0, so weekday is
            // midnight of the most recent Sunday. If now is Wednesday, it steps back 3 days.
            weekday = new DateTime(weekday.Year, weekday.Month, weekday.Day);

            //上周日期
            DateTime lastWeek = weekday.AddDays(-7);

            //今年日期
            DateTime year = new DateTime(now.Year, 1, 1);
            // Boundaries are tested from the newest backwards, and the first one the time reaches
            // wins. If now is Wednesday, a Monday 08:00 entry fails today and yesterday and is
            // labelled this week. A time later than now also counts as today.
            if (DateTime.Compare(day, time) <= 0)
            {
                //今天
                return "今天";
            }
            else if (DateTime.Compare(yesterday, time) <= 0)
            {
                return "昨天";
            }
            else if (DateTime.Compare(weekday, time) <= 0)
            {
                return "本周";
            }
            else if (DateTime.Compare(lastWeek, time) <= 0)
            {
                return "上周";
            }
            else if (DateTime.Compare(year, time) <= 0)
            {
                // Older than last week but within this year, the label is the month number
                // followed by 月.
                return String.Format("{0}月", time.Month);
            }
            else
            {
                // Before this year, the label is the four-digit year alone.
                return time.ToString("yyyy");
            }
        }
    }
    #endregion
}
