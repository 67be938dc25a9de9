using System;

/// <summary>
/// The device's local time, and the server's time as last stored by the catalogue sync.
/// </summary>
public class Clock {
    public static long ServerUnix;

    public static DateTime Local {
        get { return DateTime.Now; }
    }

    public static long LocalUnix {
        get { return TimeStamp.DateToUnixTime(Local); }
    }
}
