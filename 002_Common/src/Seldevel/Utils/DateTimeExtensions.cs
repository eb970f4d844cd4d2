/*
 * Turns milliseconds since the Unix epoch into a UTC DateTime; values outside DateTimeOffset's
 * range throw.
 */
using System;

namespace Seldevel.Utils
{
    public static class DateTimeExtensions
    {
        public static DateTime FromUnixTime(this long milliseconds)
        {
            return DateTimeOffset.FromUnixTimeMilliseconds(milliseconds).UtcDateTime;
        }
    }
}
