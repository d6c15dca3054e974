using System;

namespace DRAMELIO.Frame.Base.Extend
{
    /// <summary>
    /// 时间扩展
    /// </summary>
    public static class DateTimeExt
    {
        /// <summary>
        /// 获取时间戳（自1970-01-01 00:00:00 UTC起的秒数）
        /// </summary>
        /// <param name="time">时间</param>
        public static long TimeStamp(this DateTime time)
        {
            return (long)(time.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        }

        /// <summary>
        /// 时间转为数字串（年月日时分秒，如 20240102030405）
        /// </summary>
        /// <param name="time">时间</param>
        public static string ToString6s_Number(this DateTime time)
        {
            return time.ToString("yyyyMMddHHmmss");
        }

        /// <summary>
        /// 获取两个时间的间隔描述，如“1小时2分3秒”、“12.35秒”
        /// </summary>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        public static string GetDiff(this DateTime startTime, DateTime endTime)
        {
            var span = (endTime - startTime).Duration();
            if (span.TotalMinutes < 1) return span.TotalSeconds.ToString("0.##") + "秒";
            var text = "";
            if (span.Days > 0) text += span.Days + "天";
            if (span.Hours > 0) text += span.Hours + "小时";
            if (span.Minutes > 0) text += span.Minutes + "分";
            return text + span.Seconds + "秒";
        }
    }
}
