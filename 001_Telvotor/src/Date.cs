using System;

public static class Date
{
    static readonly DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>
    /// Unix time in seconds; the date is taken as UTC.
    /// </summary>
    public static long TimeStamp(DateTime date)
    {
        return (long)(date - epoch).TotalSeconds;
    }
}
