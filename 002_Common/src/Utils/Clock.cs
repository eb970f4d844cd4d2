/*
 * Supplies the current time through a replaceable function, so tests can pin it with Set and
 * restore it with Reset.
 */
using System;

namespace Utils
{
    public static class Clock
    {
        private static Func<DateTime> _utcNow = () => DateTime.UtcNow;
        private static Func<DateTime> _override = null;
        public static DateTime UtcNow { get { return (_override ?? _utcNow)(); } }
        /// <summary>
        /// The override's result goes through ToLocalTime, so an override should return UTC.
        /// </summary>
        public static DateTime Now { get { return (_override ?? _utcNow)().ToLocalTime(); } }

        public static void Set(Func<DateTime> func)
        {
            _override = func;
        }

        public static void Reset()
        {
            _override = null;
        }
    }
}
