/*
 * Holds the macOS app's version-check settings: how new versions are announced, as chosen by
 * NotifyVersionMethod, what the last check found and when it ran, and a date until which notices
 * wait.
 */
using System;

namespace PingPlotter.Mac
{
    public enum NotifyVersionMethod
    {
        Normal,
        NextVersion,
        Never
    }

    public class PlatformSettings
    {
        public NotifyVersionMethod NotifyVersionMethod { get; set; }
        public DateTime LastVersionCheckDate { get; set; }
        public string LastCheckedVersionNumber { get; set; }
        public string LastVersioncheckResults { get; set; }
        public DateTime DelayVersionNotificationTill { get; set; }
    }
}
