using System;
using System.IO;
using Newtonsoft.Json.Linq;

namespace App
{
    public static class LocalOverrides
    {
        /// <summary>
        /// The app's data folder, holding the local overrides and the saved settings.
        /// </summary>
        public static string DataFolder { get; set; } = Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.ApplicationData ), "Updates" );

        /// <summary>
        /// The local overrides (a JSON object in the data folder), read anew on each call, or null
        /// when there is no such file.
        /// </summary>
        public static JObject Read()
        {
            string path = Path.Combine( DataFolder, "overrides.json" );
            return File.Exists( path ) ? JObject.Parse( File.ReadAllText( path ) ) : null;
        }
    }

    /// <summary>
    /// Current() is the running app and MainAssembly() its main assembly, whose version text
    /// VersionText() gives.
    /// </summary>
    public class RunningApp
    {
        private static readonly RunningApp app = new RunningApp();

        public static RunningApp Current()
        {
            return app;
        }

        public RunningApp MainAssembly()
        {
            return this;
        }

        public string VersionText()
        {
            return typeof( RunningApp ).Assembly.GetName().Version.ToString();
        }
    }
}
