/*
 * Time helpers: local and UTC now, a default 1970-01-01 value, and whole milliseconds or seconds
 * since the Unix epoch.
 */
using System;

namespace BackendLibrary.Backend.EngineFolder
{
    public static class LpDateTime
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static DateTime Now => DateTime.Now;

        public static DateTime ServerUtcNow => DateTime.UtcNow;

        public static DateTime DefaultDateTime => new DateTime(1970, 1, 1);

        public static long DateTimeTotalMillis(DateTime dateTime)
        {
            // The cast truncates, e.g. 1500.9 ms gives 1500.
            return (long)(dateTime.ToUniversalTime() - Epoch).TotalMilliseconds;
        }

        public static long DateTimeTotalSeconds(DateTime dateTime)
        {
            return (long)(dateTime.ToUniversalTime() - Epoch).TotalSeconds;
        }
    }
}
