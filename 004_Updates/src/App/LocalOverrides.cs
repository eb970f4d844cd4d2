using System;
using System.IO;
using Newtonsoft.Json.Linq;

namespace C
{
    public static class Cu
    {
        /// <summary>
        /// The app's data folder, holding the local overrides and the saved settings.
        /// </summary>
        public static string DataFolder { get; set; } = Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.ApplicationData ), "Updates" );

        /// <summary>
        /// The local overrides (a JSON object in the data folder), read anew on each call, or null
        /// when there is no such file.
        /// </summary>
        public static JObject a()
        {
            string path = Path.Combine( DataFolder, "overrides.json" );
            return File.Exists( path ) ? JObject.Parse( File.ReadAllText( path ) ) : null;
        }
    }

    /// <summary>
    /// A() is the running app and a() its main assembly, whose version text c() gives.
    /// </summary>
    public class Cw
    {
        private static readonly Cw app = new Cw();

        public static Cw A()
        {
            return app;
        }

        public Cw a()
        {
            return this;
        }

        public string c()
        {
            return typeof( Cw ).Assembly.GetName().Version.ToString();
        }
    }
}
