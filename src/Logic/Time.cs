/*
 * Holds a time of day in two forms. One is a DateTime on 1 January of year 1, or
 * BaseController.SqlMinDateTime for a zero or empty time. The other is an internal string of 13
 * digits, HHmmss plus seven fraction digits, followed by "T", with "0T" marking an empty time.
 * Constructors that take text or a DateTime go through _InternalTimeFormat, which removes
 * separators, accepts short forms and completes missing parts from the current clock.
 */
using System;
using System.Globalization;
using Cysaria.Tasman.Api.Controllers;

namespace Cysaria.Tasman.Api.Logic;

public sealed class Time
{
    private readonly DateTime dt;
    private readonly string internalTime;

    /// <summary>
    /// Thirteen zeros plus T: the zero time stored by the parameterless and false constructors.
    /// </summary>
    public string MinValue => "0000000000000T";

    /// <summary>
    /// DateTime.MaxValue has the time 23:59:59.9999999, so this is "2359599999999T".
    /// </summary>
    public string MaxValue => _InternalTimeFormat(DateTime.MaxValue.ToString("HHmmssfffffff"));

    public Time(DateTime datetime)
    {
        dt = datetime;
        // SqlMinDateTime becomes the empty marker "0T", which IsEmpty reports. The zero string
        // from the parameterless constructor is not reported as empty.
        internalTime = datetime == BaseController.SqlMinDateTime ? "0T" : _InternalTimeFormat(dt.ToString("HHmmssfffffff"));
    }

    public Time()
    {
        dt = BaseController.SqlMinDateTime;
        internalTime = "0000000000000T";
    }

    public Time(int hours, int minutes, int seconds, int milliseconds)
    {
        // Out-of-range parts make the DateTime constructor throw. Example: 12, 30, 15, 250 formats
        // as "1230152500000" and is stored as "1230152500000T".
        dt = new DateTime(1, 1, 1, hours, minutes, seconds, milliseconds);
        internalTime = _InternalTimeFormat(dt.ToString("HHmmssfffffff"));
    }

    public Time(bool setMaxTimeElseMinTime)
    {
        if (setMaxTimeElseMinTime)
        {
            dt = DateTime.MaxValue;
            internalTime = _InternalTimeFormat(dt.ToString("HHmmssfffffff"));
        }
        else
        {
            dt = BaseController.SqlMinDateTime;
            internalTime = "0000000000000T";
        }
    }

    public Time(string formatHHmmssfff)
    {
        internalTime = _InternalTimeFormat(formatHHmmssfff);
        // Both the zero string and the empty marker map back to SqlMinDateTime.
        if (internalTime == "0000000000000T" || internalTime == "0T")
        {
            dt = BaseController.SqlMinDateTime;
        }
        else
        {
            // CopyStr reads 0 as position 1, so these take characters 1-2, 3-4, 5-6 and 7-9.
            // Leading zeros are stripped, an all-zero part becomes empty, and TryParse then yields
            // 0. Example: "0930450120000T" gives 9, 30, 45 and 12 milliseconds.
            string hour = TasmanString.DelChr(TasmanString.CopyStr(internalTime, 0, 2), "<", "0");
            string min = TasmanString.DelChr(TasmanString.CopyStr(internalTime, 3, 2), "<", "0");
            string sec = TasmanString.DelChr(TasmanString.CopyStr(internalTime, 5, 2), "<", "0");
            string msec = TasmanString.DelChr(TasmanString.CopyStr(internalTime, 7, 3), "<", "0");

            Int32.TryParse(hour, out int hours);
            Int32.TryParse(min, out int minutes);
            Int32.TryParse(sec, out int seconds);
            Int32.TryParse(msec, out int milliseconds);
            dt = new DateTime(1, 1, 1, hours, minutes, seconds, milliseconds);
        }
    }

    public bool IsNullOrEmpty()
    {
        if (internalTime == null)
            return true;
        else
            return IsEmpty();
    }

    /// <summary>
    /// Only "0T" counts as empty; the all-zero string does not.
    /// </summary>
    public bool IsEmpty() => internalTime == "0T";

    /// <summary>
    /// Drops the trailing T, giving the 13 digits, or "0" for an empty time.
    /// </summary>
    public override string ToString() => TasmanString.DelChr(internalTime, ">", "T");

    public string ToStringInternal() => internalTime;

    public DateTime ToDateTime() => dt;

    /// <summary>
    /// Null or empty input returns "0T". Otherwise, every current-culture time separator is
    /// removed, and a 14-character string ending in T is returned unchanged. A shorter string has
    /// its trailing T removed. Text that is then empty, or is "T" or "H" in any case, starts from
    /// the current time, but an empty remainder is still numeric and becomes thirteen zeros below.
    /// </summary>
    private static string _InternalTimeFormat(string time)
    {
        DateTime nowdatetime = DateTime.Now;
        string timeseparator = DateTimeFormatInfo.CurrentInfo.TimeSeparator;

        // validate input
        // "" or just separator
        if (string.IsNullOrEmpty(time))
        {
            return "0T";
        }

        // remove separator
        if (TasmanString.StrPos(time, timeseparator) != 0)
        {
            time = TasmanString.DelChr(time, "=", timeseparator);
        }

        // remove T and trailing zeros if not in HH0000000000
        if (TasmanString.CopyStr(time, TasmanString.StrLen(time), 1) == "T")
        {
            if (TasmanString.StrLen(time) == 14)
                return time;

            time = TasmanString.DelChr(time, ">", "T");
        }

        // building internal time
        // HHmmss
        string internaltime = "0";

        if (Array.IndexOf(new[] { "", "T", "H" }, TasmanString.Uppercase(time)) != -1)
        {
            internaltime = nowdatetime.ToString("HHmmssfffffff");
        }

        // HH
        // HHmm
        // HHmmss

        if (TasmanString.IsNumeric(time))
        {
            bool validinput = false;
            if (TasmanString.StrLen(time) == 2)
            {
                // Example: "14:30" loses its separator and becomes "1430" followed by the current
                // seconds and fraction.
                internaltime = time + nowdatetime.ToString("mmssfffffff");
                validinput = true;
            }

            if (TasmanString.StrLen(time) == 4)
            {
                internaltime = time + nowdatetime.ToString("ssfffffff");
                validinput = true;
            }

            if (TasmanString.StrLen(time) == 6)
            {
                internaltime = time + nowdatetime.ToString("fffffff");
                validinput = true;
            }

            if (TasmanString.StrLen(time) == 13)
            {
                internaltime = time;
                validinput = true;
            }

            if (!validinput)
            {
                // Example: "143" becomes "1430000000000". More than 13 digits are cut to the first
                // 13.
                internaltime = TasmanString.PadStr(time, 13, "0");
            }
        }

        // T ending
        internaltime = internaltime + "T";
        // Non-numeric text other than "T" or "H" keeps the initial "0" and is rejected here.
        if (internaltime == "0T")
            throw new ArgumentException("Function _InternalTimeFormat returns: Time is not correct!");

        return internaltime;
    }
}
