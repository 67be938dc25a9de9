/*
 * Converts between DateTime and whole Unix seconds counted from 1970-01-01 without time-zone
 * handling, and formats the gap between two Unix times as a count of the largest unit that fits,
 * followed by the unit word.
 */
using UnityEngine;
using System;

public class TimeStamp{
    public static DateTime UnixToDateTime(long unixTimestamp){
        // The epoch has DateTimeKind.Unspecified, and so does the result.
        DateTime date = new DateTime(1970, 1, 1);
        long adds = unixTimestamp * TimeSpan.TicksPerSecond;
        return new DateTime(date.Ticks + adds);
    }
    
    public static long DateToUnixTime(DateTime date){
        long unixTime = date.Ticks - new DateTime(1970, 1, 1).Ticks;
        // Division truncates toward zero, so sub-second parts are dropped and dates before 1970
        // round toward the epoch.
        unixTime /= TimeSpan.TicksPerSecond;
        return unixTime;
    }
    
    public static string UnixToTick(long unixTime, long currentTime, bool past){
        // past measures how long ago unixTime was, otherwise how far ahead it is; negative gaps
        // clamp to zero.
        if (past) unixTime = currentTime - unixTime;
        else unixTime = unixTime - currentTime;
        
        if (unixTime <= 0) unixTime = 0;
        
        string text = "> 1 year";
        
        // A year counts 360 days, the same as its threshold, so 400 days shows as 1.
        if (unixTime >= (3600*24*30*12)){    
            // Units: a year is 360 days (12 × 30), a month 28 days, a week 7. Example: 40 days is
            // 3,456,000 s, below a year but past 28 days, giving 40 / 28 = 1 month.
            unixTime = (unixTime / (3600*24*30*12));
            text = unixTime.ToString() + " tahun";
        }
        else if (unixTime >= (3600*24*28) && unixTime <= (3600*24*30*12)){    
            unixTime = (unixTime / (3600*24*28));
            text = unixTime.ToString() + " bulan";
        }
        else if (unixTime >= (3600*24*7) && unixTime <= (3600*24*7*4)){
            unixTime = (unixTime / (3600*24*7));
            text = unixTime.ToString() + " minggu";
        }
        else if (unixTime >= (3600*24) && unixTime <= (3600*24*7)){
            unixTime = (unixTime / (3600*24));
            text = unixTime.ToString() + " hari";
        }
        else if (unixTime >= (3600) && unixTime <= (3600*24)){
            unixTime = (unixTime / (3600));
            text = unixTime.ToString() + " jam";
        }
        else if (unixTime >= (60)){
            unixTime = (unixTime / (60));
            text = unixTime.ToString() + " menit";
        }
        else if (unixTime < 60){
            text = unixTime.ToString() + " detik";
        }
        
        return text;
    }
}
