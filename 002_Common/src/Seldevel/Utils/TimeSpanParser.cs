/*
 * Turns time spans into short English text with a single unit, and parses such text back into a
 * TimeSpan.
 */
using System;
using System.Linq;

namespace Seldevel.Utils
{
    public static class TimeSpanParser
    {
        public static string SecondsToDisplay(Double seconds)
        {
            return TimeSpanToDisplay(TimeSpan.FromSeconds(seconds));
        }
        public static string ToDisplayString(this TimeSpan ts)
        {
            return TimeSpanToDisplay(ts);
        }
        public static string TimeSpanToDisplay(TimeSpan ts)
        {
            return TimeSpanToDisplay(ts, false);
        }

        /// <summary>
        /// Uses the largest unit that keeps the number at 2 or more, so exactly 2 days falls to the
        /// hour branch and shows "48 hours". roundMinutes drops decimals only for minutes and
        /// seconds: 150.4 s shows "2.51 minutes", or "3 minutes" when rounded.
        /// </summary>
        public static string TimeSpanToDisplay(TimeSpan ts, bool roundMinutes)
        {
            if (ts == TimeSpan.Zero)
                return string.Empty;
            string unit;
            double display;
            if(ts > TimeSpan.FromDays(2))
            {
                display = Math.Round(ts.TotalDays, 2);
                unit = "day";
            }
            else if(ts >= TimeSpan.FromHours(2))
            {
                display = Math.Round(ts.TotalHours, 2);
                unit = "hour";
            }
            else if (ts >= TimeSpan.FromMinutes(2))
            {
                display = Math.Round(ts.TotalMinutes, roundMinutes ? 0 : 2);
                unit = "minute";
            }
            else
            {
                display = Math.Round(ts.TotalSeconds, roundMinutes ? 0 : 2);
                unit = "second";
            }
            // Every branch above seconds yields at least 2, so the singular only appears for
            // seconds, e.g. 1.004 s rounds to 1 and prints "1 second".
            if (display == 1)
                return display + " " + unit;
            return display + " " + unit + "s";
        }


        public static TimeSpan TimeSpanFromString(string value)
        {
            value = value.Trim();
            var valueParts = value.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (valueParts.Length == 0)
                return TimeSpan.Zero;
            var firstPart = valueParts[0];
            // Splits a joined form such as "90m" into "90" and "m"; for "1h30m" the number stops
            // at the first letter, giving 1 and "h30m", so only one hour is read.
            if(valueParts.Length==1 && char.IsDigit(firstPart.First()) && char.IsLetter(firstPart.Last()))
            {
                var numberLength = firstPart.TakeWhile(c => !char.IsLetter(c)).Count();
                valueParts = new string[] { firstPart.Substring(0, numberLength), firstPart.Substring(numberLength, firstPart.Length - numberLength) };
            }
            // Only the unit's first letter counts, so "min" and "month" both mean minutes, and an
            // unknown letter or a missing unit falls back to seconds.
            var unit = valueParts.Length > 1 ? valueParts[1].ToLower()[0] : 's';
            valueParts[0] = valueParts[0].Replace(',', '.');
            float num;
            // NumberStyles.Any also accepts digit grouping, so "1,000" becomes "1.000" after the
            // replace above and parses as 1; text that does not parse yields 0.
            if (!float.TryParse(valueParts[0], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out num))
                num = 0;
            //X could be supported as number of months.. but that would coincide with the pattern for X minutes and include some complexity for converting days to months.
            switch (unit)
            {
                case 'h':
                    return TimeSpan.FromHours(num);
                case 'd':
                    return TimeSpan.FromDays(num);
                case 'm':
                    return TimeSpan.FromMinutes(num);

            }
            return TimeSpan.FromSeconds(num);
        }


    }
}
