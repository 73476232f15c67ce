/*
 * Time helpers: the current Unix time in whole seconds, and a seconds count formatted as a clock
 * string.
 */
using System;
using Random = UnityEngine.Random;

public class TimeUtil
{
    //公共方法
    public static long GetTimeStamp()
    {
        // Convert.ToInt64 rounds TotalSeconds rather than truncating it.
        var ts = (DateTime.Now.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, 0));
        return Convert.ToInt64(ts.TotalSeconds);
    }

    public static string FormatTime(float seconds)
    {
        // Seconds are rounded to a whole number. Hours past 24 move into ts.Days, which is not
        // shown. Examples: 3725 gives 01:02:05, 125 gives 02:05.
        TimeSpan ts = new TimeSpan(0, 0, Convert.ToInt32(seconds));
        string ftime = "";
        if (ts.Hours > 0)
        {
            ftime = ts.Hours.ToString("00") + ":" + ts.Minutes.ToString("00") + ":" + ts.Seconds.ToString("00");
        }
        if (ts.Hours == 0 && ts.Minutes > 0)
        {
            ftime = ts.Minutes.ToString("00") + ":" + ts.Seconds.ToString("00");
        }
        if (ts.Hours == 0 && ts.Minutes == 0)
        {
            ftime = "00:" + ts.Seconds.ToString("00");
        }
        return ftime;
    }
}
