/*
 * Converts DateTime to and from whole seconds since a 1970-01-01 epoch whose Kind is unspecified.
 */
using System;

namespace miveLia.Helpers
{
    /// <summary>
    /// DateTime to and from Unix seconds, ticks taken as is.
    /// </summary>
    public static class DateTimeExtensions
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1);

        public static long ToUnixTime(this DateTime value)
        {
            // Integer division truncates toward zero, so 1.9 s after the epoch gives 1 and half a
            // second before it gives 0.
            return (value.Ticks - Epoch.Ticks) / TimeSpan.TicksPerSecond;
        }

        public static long ToUnixTime(this DateTime? value)
        {
            // Null gives 0, the same value as the epoch itself.
            return value.HasValue ? value.Value.ToUnixTime() : 0;
        }

        public static DateTime FromUnixTime(this int value)
        {
            return Epoch.AddSeconds(value);
        }
    }
}
