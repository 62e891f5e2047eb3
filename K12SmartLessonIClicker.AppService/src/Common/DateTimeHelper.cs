/*
 * Formats dates for list headings and weekday names.
 */
using System;

namespace K12SmartLessonIClicker.Common
{
    /// <summary>
    /// 资源列表的日期标题
    /// </summary>
    public static class DateTimeHelper
    {
        /// <summary>
        /// 今天、昨天，或日期本身
        /// </summary>
        public static string DateCompute(DateTime date, DateTime now)
        {
            // Only calendar days are compared, so the time of day is ignored. Example: 23:50 the
            // day before and now at 00:10 gives 1, which returns "昨天". Future dates give a
            // negative count and fall through to the yyyy-MM-dd form.
            var days = (now.Date - date.Date).Days;
            if (days == 0) return "今天";
            if (days == 1) return "昨天";
            return date.ToString("yyyy-MM-dd");
        }

        public static string GetWeekNameOfDay(DateTime date)
        {
            // DayOfWeek numbers Sunday as 0, so index 0 of the string is 日.
            return "星期" + "日一二三四五六"[(int)date.DayOfWeek];
        }
    }
}
