/*
 * Converts between Unix-style timestamps and DateTime, counting from the Unix epoch taken as local
 * time through TimeZone.CurrentTimeZone.
 */
using System;
using UnityEngine;

namespace com.sytelor
{
    /// <summary>
    /// 时间和日期工具类，提供Unix时间戳与DateTime格式的时间-转换。
    /// </summary>
    public sealed class DateTimeUtility
    {
        /// <summary>
        /// 将时间戳转换为如2014-03-20 17:38:02格式的本地时间字符串
        /// </summary>
        /// <param name="timeStamp">时间戳</param>
        /// <returns></returns>
        public static string ConvertToUniversalTime(string timeStamp)
        {
            DateTime dt = ConvertToDateTime(timeStamp);
            return dt.ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>
        /// 转换时间戳到DataTime
        /// </summary>
        /// <param name="timeStamp"></param>
        /// <returns>The DateTime <see cref="System.DateTime"/></returns>
        public static DateTime ConvertToDateTime(string timeStamp)
        {
            if (string.IsNullOrEmpty(timeStamp))
            {
                // An empty timestamp yields the default DateTime, not an epoch-based value.
                return new DateTime();
            }

            long longTimeStamp;
            // 如果包含的字符串长度小于18位，认为传入的是Unix时间戳，追加上7个0
            if (timeStamp.Length < 18)
            {
                // Seven zeros multiply seconds by 10,000,000, turning them into 100-nanosecond
                // ticks: "1400000000" becomes 1.4 billion seconds after the epoch. long.Parse
                // throws on non-digits.
                longTimeStamp = long.Parse(timeStamp + "0000000");
            }
            else
            {
                // Strings of 18 or more characters are taken as tick counts already.
                longTimeStamp = long.Parse(timeStamp);
            }
            TimeSpan ticks = new TimeSpan(longTimeStamp);// 10000000为1000ms
            return TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1)).Add(ticks);
        }

        /// <summary>
        /// 将C#时间格式转换成Unix时间戳
        /// </summary>
        /// <param name="time"></param>
        /// <returns>The unix time<see cref="System.Int32"/></returns>
        public static int ConvertToTimeStamp(DateTime time)
        {
            DateTime dtStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            // Truncates to whole seconds, the inverse of the seconds branch above; values beyond
            // the int range do not fit the cast.
            return (int)(time - dtStart).TotalSeconds;
        }
    }
}
