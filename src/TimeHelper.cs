/*
 * Formats counts of seconds as short text and keeps a server-client clock offset.
 * GetCurrentUtcTimeStamp returns Unix seconds plus the offset that SyncTimeStampWithServer sets,
 * so later comparisons follow server time.
 */
using System;
using System.Text;

public class TimeHelper
{
    /// <summary>
    /// Offset in seconds, shared by all callers; it stays zero until the first sync.
    /// </summary>
    private static int serverClientTimeOffset = 0;

    public enum TimeStringFormat
    {
        twoTimeUnits,
        fullTime
    }

    /// <summary>
    /// A format value outside the two cases returns an empty string.
    /// </summary>
    public static string TimeToString(int time, TimeStringFormat stringformat)
    {
        switch (stringformat)
        {
            case TimeStringFormat.twoTimeUnits:
                return TwoTimeUnitsFormat(time);
            case TimeStringFormat.fullTime:
                return FullTimeFormat(time);
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Shows at most two units. With days present it shows days plus hours, or days plus minutes
    /// when hours are zero; without days it shows hours and minutes, or minutes and seconds.
    /// Examples: 90061 gives "1d 1h ", 86400 gives "1d 0m ", 3725 gives "1h 2m ", 125 gives "2m
    /// 5s", and 0 gives "1s". Any trailing space is kept.
    /// </summary>
    private static string TwoTimeUnitsFormat(int time)
    {
        var timeSpan = TimeSpan.FromSeconds(time);
        var builder = new StringBuilder();
        if (timeSpan.Days != 0)
        {
            builder.Append(timeSpan.Days);
            builder.Append("d ");
        }

        if (timeSpan.Hours != 0)
        {
            builder.Append(timeSpan.Hours);
            builder.Append("h ");
        }
        else if (timeSpan.Days != 0)
        {
            builder.Append(timeSpan.Minutes);
            builder.Append("m ");
        }

        if (timeSpan.Minutes != 0 && timeSpan.Days == 0)
        {
            builder.Append(timeSpan.Minutes);
            builder.Append("m ");
        }

        if (timeSpan.Hours < 1 && timeSpan.Seconds != 0 && timeSpan.Hours == 0 && timeSpan.Days == 0)
        {
            builder.Append(timeSpan.Seconds);
            builder.Append("s");
        }

        if (builder.Length == 0)
        {
            builder.Append("1s");
        }


        return builder.ToString();
    }

    /// <summary>
    /// Each unit greater than zero is shown, so 3605 gives "1h 5s"; zero or negative input shows
    /// "1s".
    /// </summary>
    private static string FullTimeFormat(int time)
    {
        var timeSpan = TimeSpan.FromSeconds(time);
        var builder = new StringBuilder();
        if (timeSpan.Days > 0)
        {
            builder.Append(timeSpan.Days);
            builder.Append("d ");
        }
        if (timeSpan.Hours > 0)
        {
            builder.Append(timeSpan.Hours);
            builder.Append("h ");
        }
        if (timeSpan.Minutes > 0)
        {
            builder.Append(timeSpan.Minutes);
            builder.Append("m ");
        }
        if (timeSpan.Seconds > 0)
        {
            builder.Append(timeSpan.Seconds);
            builder.Append("s");
        }
        if (builder.Length == 0)
        {
            builder.Append("1s");
        }

        return builder.ToString();
    }

    /// <summary>
    /// Zero-padded, colon-separated text, for example 3725 gives "01:02:05". Days appear as a
    /// leading field only when greater than zero, and seconds are written only when the span is
    /// under one day.
    /// </summary>
    private static string FullTimeColonFormat(int time)
    {
        var timeSpan = TimeSpan.FromSeconds(time);
        var builder = new StringBuilder();

        if (timeSpan.Days > 0)
        {
            if (timeSpan.Days < 10)
                builder.Append("0");
            builder.Append(timeSpan.Days);
            builder.Append(":");
        }

        if (timeSpan.Hours < 10)
            builder.Append("0");
        builder.Append(timeSpan.Hours);
        builder.Append(":");

        if (timeSpan.Minutes < 10)
            builder.Append("0");
        builder.Append(timeSpan.Minutes);
        builder.Append(":");

        if (timeSpan.Days < 1)
        {
            if (timeSpan.Seconds < 10)
                builder.Append("0");
            builder.Append(timeSpan.Seconds);
        }
        return builder.ToString();
    }

    /// <summary>
    /// Gets current UTC timestamp.
    /// </summary>
    /// <param name="raw">
    /// If true, it will return unsynchronized with server timestamp. If false,
    /// it will try return timestamp matching server.
    /// </param>
    /// <returns>Curent UTC timestamp.</returns>
    public static int GetCurrentUtcTimeStamp(bool raw = false)
    {
        // Whole seconds since 1970-01-01, truncated to an int.
        var timeStamp = (int)(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds);
        if (raw == false)
        {
            timeStamp += serverClientTimeOffset;
        }
        return timeStamp;
    }

    public static void SyncTimeStampWithServer(int currentServerTimeStamp)
    {
        // Uses the raw clock so the old offset is not added again. Example: server 1000 and raw
        // client 990 give an offset of 10.
        serverClientTimeOffset = currentServerTimeStamp - GetCurrentUtcTimeStamp(true);
    }
}
