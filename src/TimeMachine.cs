/*
 * Converts between Unix timestamps in seconds and DateTime values.
 */
using UnityEngine;
using System;

public class TimeMachine : MonoBehaviour
{
    /// <summary>
    /// 时间戳转为C#格式时间
    /// </summary>
    /// <param name="timeStamp">Unix时间戳格式</param>
    /// <returns>C#格式时间</returns>
    public static DateTime GetDateTime(int timeStamp)
    {
        // Adds timeStamp seconds, as timeStamp × 10,000,000 ticks, to the epoch after ToLocalTime;
        // for example, 60 adds one minute.
        DateTime dtStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
        long lTime = timeStamp * 10000000L;
        TimeSpan toNow = new TimeSpan(lTime);
        DateTime dtResult = dtStart.Add(toNow);
        return dtResult;
    }



    /// <summary>
    /// 时间戳转为C#格式时间
    /// </summary>
    /// <param name="timeStamp">Unix时间戳格式</param>
    /// <returns>C#格式时间</returns>
    public static DateTime GetDateTime(string timeStamp)
    {
        DateTime dtStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
        // Appending seven zeros multiplies the value by 10,000,000 and gives ticks; text that is
        // not a number makes long.Parse throw.
        long lTime = long.Parse(timeStamp + "0000000");
        TimeSpan toNow = new TimeSpan(lTime);
        DateTime dtResult = dtStart.Add(toNow);
        return dtStart.Add(toNow);
    }
    /// <summary>
    /// DateTime时间格式转换为Unix时间戳格式
    /// </summary>
    /// <param name="dt"> DateTime时间格式</param>
    /// <returns>Unix时间戳格式</returns>
    public static int GetTimeStamp(DateTime dt)
    {
        // Uses a fixed base of 1970-01-01 08:00 whatever the machine's zone, so 1970-01-01
        // 08:01:00 gives 60; Convert.ToInt32 rounds fractional seconds and throws
        // OverflowException outside the int range.
        DateTime d = new DateTime(1970, 1, 1, 8, 0, 0);
        int ts = Convert.ToInt32((dt - d).TotalSeconds);
        return ts;
    }
}
