/*
 * Gives the UI text as fixed English strings, each property returning the same literal every time.
 */
namespace LocalizationResources
{
    /// <summary>
    /// The app's localized UI text.
    /// </summary>
    public static class Strings
    {
        public static string MaintenanceMenuHideNotification { get { return "Hide this notice"; } }
        public static string MaintenanceMenuRenewNow { get { return "Renew now"; } }
        public static string DialogOkayButton { get { return "OK"; } }
    }
}
