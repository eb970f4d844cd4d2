using System;
using System.IO;
using App;
using AppKit;
using Newtonsoft.Json;
using NLog;
using PingPlotter.Mac;

namespace f
{
    public static class ft
    {
        private static PlatformSettings settings;

        /// <summary>
        /// The app's settings, read from the data folder on first use.
        /// </summary>
        public static PlatformSettings Settings
        {
            get { return settings ??= Load(); }
            set { settings = value; }
        }

        private static string SettingsPath { get { return Path.Combine( LocalOverrides.DataFolder, "settings.json" ); } }

        public static PlatformSettings Load()
        {
            return File.Exists( SettingsPath ) ? JsonConvert.DeserializeObject<PlatformSettings>( File.ReadAllText( SettingsPath ) ) : new PlatformSettings();
        }

        /// <summary>
        /// Saves the app's settings to the data folder.
        /// </summary>
        public static void SaveSettings()
        {
            Directory.CreateDirectory( LocalOverrides.DataFolder );
            File.WriteAllText( SettingsPath, JsonConvert.SerializeObject( Settings ) );
        }

        public static NSImage ImageNamed( string _name )
        {
            return NSImage.ImageNamed( _name );
        }

        public static NSWindow MainWindow()
        {
            return NSApplication.SharedApplication.MainWindow;
        }

        /// <summary>
        /// No licence is loaded here, so the state is always that of an unlicensed copy.
        /// </summary>
        public static LicenceState D()
        {
            return LicenceState.Unlicensed;
        }
    }

    public sealed class LicenceState
    {
        internal static readonly LicenceState Unlicensed = new LicenceState();

        private LicenceState()
        {
        }

        /// <summary>
        /// True while the copy is not licensed.
        /// </summary>
        public bool t()
        {
            return true;
        }

        /// <summary>
        /// The end of maintenance; an unlicensed copy has none.
        /// </summary>
        public DateTime L()
        {
            return default( DateTime );
        }

        public bool IsFreeMode()
        {
            return false;
        }
    }

    public static class Logging
    {
        /// <summary>
        /// The log factory the app logs through.
        /// </summary>
        public static LogFactory LogFactory()
        {
            return LogManager.LogFactory;
        }
    }
}
