/*
 * Decides whether to fetch version data and whether to show a new-version dialog.
 * CheckForUpdateAsync may fetch JSON through VersionService and caches it with the check date in
 * settings. Without a fresh answer it falls back to the cached text, then to StringTable.hi().
 * Builds whose bundle identifier matches follow a separate path, built around a 180-day limit
 * counted from the executable's last write time.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using App;
using f;
using Foundation;
using LocalizationResources;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PingPlotter.Mac;
using Resources;
using Seldevel.Utils;

namespace Updates
{
    public static class UpdateChecker
    {
        /// <summary>
        /// Days counted from the executable file's last write time.
        /// </summary>
        public const int TrialDays = 180;

        /// <summary>
        /// True only when the bundle identifier equals StringTable.ES(); callers treat that as the
        /// debug-build case.
        /// </summary>
        public static bool IsInfoDictionaryMatch()
        {
            // Is Debug app
            string bundleID = NSBundle.MainBundle.ObjectForInfoDictionary( StringTable.ER() )?.ToString();
            string debugPListPath = Path.Combine( NSBundle.MainBundle.BundlePath, StringTable.bl(), StringTable.Er() );
            FileInfo debugPlist = new FileInfo( debugPListPath );
            DateTime buildDate = new FileInfo( Assembly.GetExecutingAssembly().Location ).LastWriteTime;
            return bundleID == StringTable.ES();
        }

        public static bool IsTrialExpired()
        {
            if ( !IsInfoDictionaryMatch() ) return false;
            // An executable written 10 days ago expires 170 days from now.
            DateTime buildDate = new FileInfo( Assembly.GetExecutingAssembly().Location ).LastWriteTime;
            DateTime expiryDate = buildDate.AddDays( TrialDays );
            return DateTime.Now > expiryDate;
        }

        public static async Task CheckForUpdateAsync( PlatformSettings _settings, bool _manual )
        {
            bool isDebugBuild = IsInfoDictionaryMatch();
            DateTime appDate = new FileInfo( Assembly.GetExecutingAssembly().Location ).LastWriteTime;

            // Automatic checks wait half a second first; manual checks start at once.
            if(!_manual) await Task.Delay( TimeSpan.FromSeconds( 0.5 ) );

            // An automatic check with notifications set to Never ends here, before any network
            // call, unless it is a debug build.
            if ( !_manual && _settings.NotifyVersionMethod == NotifyVersionMethod.Never && !isDebugBuild ) return; // skip if auto

            // Stays null when no fetch runs or when the fetch or parse fails, which selects the
            // cache path below.
            JObject LastResult = null;
            // Set only when a fresh answer's LatestVersion differs from the cached one, so
            // NextVersion users are notified again.
            bool forceRenotify = false;

            // Check if its time to fetch new version info
            if ( ( _manual || isDebugBuild ) || ( _settings.NotifyVersionMethod != NotifyVersionMethod.Never && ( _settings.LastVersionCheckDate.AddDays( 7 ) < DateTime.Now || RunningApp.Current().MainAssembly().VersionText() != _settings.LastCheckedVersionNumber ) ) )
            {

                // Download the version data
                try
                {
                   
                    // If the returned text fails to parse below, the catch discards it before the
                    // check date, version and cache are updated.
                    string jsonString = await VersionService.FetchVersionJsonAsync( _manual ); // send usage information if manual (not if automatic)
                    UpdateInfo webVersion = JsonConvert.DeserializeObject<UpdateInfo>( jsonString );
                    LastResult = JObject.Parse( jsonString );

                    // Save last check date and version
                    _settings.LastVersionCheckDate = DateTime.Now;
                    _settings.LastCheckedVersionNumber = RunningApp.Current().MainAssembly().VersionText();

                    // Check if the local cache is out of date compared to web
                    if ( _settings.NotifyVersionMethod == NotifyVersionMethod.NextVersion )
                    {
                        // This compares against the previously cached answer; with no cached
                        // answer there is nothing to compare, and the new results become it.
                        UpdateInfo localVersion = JsonConvert.DeserializeObject<UpdateInfo>( _settings.LastVersioncheckResults ?? StringTable.M() );

                        // Local Version != Web Version
                        if ( localVersion != null && localVersion.LatestVersion != webVersion.LatestVersion )
                        {
                            // Switching to Normal with a delay already in the past keeps the
                            // Normal-mode delay check below from holding the dialog back.
                            forceRenotify = true;
                            _settings.NotifyVersionMethod = NotifyVersionMethod.Normal;
                            _settings.DelayVersionNotificationTill = DateTime.Now.AddMinutes( -1 );
                        }

                    }

                    // The cache is overwritten only after the comparison above, so that comparison
                    // always sees the previous answer.
                    _settings.LastVersioncheckResults = jsonString;
                    ft.SaveSettings();
                    
                }
                catch( Exception )
                {
                    LastResult = null;
                }
            }

            // Try cached data from settings
            if ( LastResult == null )
            {
                try
                {
                    // A missing or unparsable cache throws here and falls through to the built-in
                    // StringTable.hi() text.
                    LastResult = JObject.Parse( _settings.LastVersioncheckResults );
                }
                catch( Exception )
                {
                    LastResult = JObject.Parse( StringTable.hi() );
                }
            }


            // An update is needed when the value under StringTable.Iw() equals either of two
            // strings.
            bool needsUpdate = LastResult.Value<string>( StringTable.Iw() ) == StringTable.aO() || LastResult.Value<string>( StringTable.Iw() ) == StringTable.IX();
            if ( !_manual && !needsUpdate && !isDebugBuild ) return;

            string alert = LastResult.Value<string>( StringTable.Ix() );
            string releaseNotes = LastResult.Value<string>( StringTable.IY() );
            string alertFree = LastResult.Value<string>( StringTable.Iy() );
            // A blank free-tier message falls back to the general alert.
            if ( string.IsNullOrWhiteSpace(alertFree) ) alertFree = alert;
            string link = LastResult.Value<string>( StringTable.IZ() );
            // A version string from the values returned by LocalOverrides.Read(), when present,
            // takes priority over the server's answer.
            string versionString = LocalOverrides.Read()?.Value<string>( StringTable.Iz() ) ?? LastResult.Value<string>( StringTable.Iz() );
            string version = LastResult.Value<string>( StringTable.iA() );
            // Server values are multiplied by 1000 before conversion, so 5 becomes 5000.
            DateTime expiryDateFree = ( (long)LastResult.Value<long>( StringTable.ia() ) * 1000 ).FromUnixTime();
            DateTime expiryDatePaid = ( (long)LastResult.Value<long>( StringTable.iB() ) * 1000 ).FromUnixTime();

            if ( isDebugBuild )
            {
                DateTime expiryDate = appDate.AddDays( TrialDays );
                bool expired = DateTime.Now > expiryDate;

                string debugBuildMessage = expired ? StringTable.ib() + expiryDate.ToShortDateString() + StringTable.iC() : StringTable.ic() + expiryDate.ToShortDateString() + StringTable.iD();

                // A debug build shows its dialog automatically only when expired or past 90 days
                // since the write time; at 100 days it shows even though expiry is at 180.
                if ( _manual || expired || DateTime.Now - appDate > TimeSpan.FromDays( 90 ) ) // 3 Month grace to make sure our app doesn't die during testing
                {
                    new NewVersionModalController( debugBuildMessage, versionString, _settings, expired );
                }
                
                return;
            }


            if ( !needsUpdate )
            {
                // A manual check with no update shows an OK-only alert, using StringTable.id()
                // when the answer has no alert text.
                if ( _manual ) await Alerts.ShowAsync( ft.MainWindow(), alert ?? StringTable.id(), new string[] { Strings.DialogOkayButton } );
                return;
            }

            // Check if notification was delayed by user
            if ( !_manual && _settings.NotifyVersionMethod == NotifyVersionMethod.NextVersion && !forceRenotify ) return;
            // Normal mode stays silent while DelayVersionNotificationTill is in the future; manual
            // checks skip both delay rules.
            if ( !_manual && _settings.NotifyVersionMethod == NotifyVersionMethod.Normal && _settings.DelayVersionNotificationTill > DateTime.Now ) return;


            // Check if they are on free version, and if their version hasn't expired
            bool showFree = true;
            // Release notes replace the alert only when ft.D().t() is false and ft.D().L() is set
            // and earlier than the paid expiry; free mode then overrides both with alertFree.
            if ( !ft.D().t() )
            {
                if ( ft.D().L() != default(DateTime) && ft.D().L() < expiryDatePaid )
                {
                    showFree = false;
                }
            }
            string infoString = showFree ? alert : releaseNotes;
            if (ft.D().IsFreeMode()) infoString = alertFree;


            // False marks this dialog as not coming from an expired debug build.
            new NewVersionModalController( infoString, versionString, _settings, false );

        }
    }
}
