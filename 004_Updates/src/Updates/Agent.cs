/*
 * Posts a form to a version server and returns the raw response text, which UpdateChecker parses
 * into UpdateInfo and JObject values. The request can carry Basic-style credentials and a
 * different server address taken from LocalOverrides.Read(). Any failure while sending or reading
 * is swallowed, and the method returns StringTable.M() instead. Also builds a short report text
 * and writes log lines through a shared logger.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using App;
using c;
using f;
using Newtonsoft.Json.Linq;
using Resources;


namespace Updates
{

    /// <summary>
    /// Deserialization target for the version JSON; in the shown code only LatestVersion is read,
    /// while other fields are read through JObject lookups.
    /// </summary>
    public class UpdateInfo
    {
        public string Version { get; set; }

        public string Name { get; set; }

        public string Url { get; set; }

        public string Checksum { get; set; }

        public string Notes { get; set; }

        public string LatestVersion { get; set; }

        public string DownloadUrl { get; set; }

        public string ReleaseDate { get; set; }

        public long Size { get; set; }
    }

    public class VersionService
    {
        // Checks online server for app versions
        public static async Task<string> FetchVersionJsonAsync( bool includeTelemetry = false )
        {

            // The client is disposed when the using block ends, on the normal return and on the
            // fallback return alike.
            using ( HttpClient client = Common.HttpClientProvider.CreateClient( StringTable.iE() ) )
            {
                try
                {
                    // Doing this here instead of in HttpClient due to bug in Mac NSUrlSessionHandler where it doesnt know authentication isn't just json and utf8 encoding, so it wants to encode the base64. Chinese characters in password screws this up.
                    if ( LocalOverrides.Read()?.Value<string>( StringTable.ie() ) != null )
                    {
                        // Each value is read again through LocalOverrides.Read(); a missing
                        // password falls back to StringTable.M().
                        string username = LocalOverrides.Read().Value<string>( StringTable.ie() ) ?? StringTable.M();
                        string password = LocalOverrides.Read().Value<string>( StringTable.iF() ) ?? StringTable.M();
                        // UTF-8 keeps non-ASCII characters, which ASCII would turn into question marks.
                        string credentials = Convert.ToBase64String( Encoding.UTF8.GetBytes( string.Format( StringTable.@if(), username, password ) ) );
                        // The header is set only when an override username exists, so by default
                        // requests go out without credentials.
                        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue( StringTable.iG(), credentials );
                    }

                    // The override address wins over ci.KP whenever LocalOverrides.Read() supplies
                    // one.
                    string baseAddress = LocalOverrides.Read()?.Value<string>( StringTable.ig() ) ?? ci.KP;
                    List<KeyValuePair<string, string>> form = new List<KeyValuePair<string, string>>();
                    // The running app's version is always sent, and the telemetry pair is added
                    // only when includeTelemetry is true.
                    form.Add( new KeyValuePair<string, string>( StringTable.iH(), RunningApp.Current().MainAssembly().VersionText() ) );

                    if ( includeTelemetry ) form.Add( new KeyValuePair<string, string>( StringTable.ih(), StringTable.bN() ) );

                    // Limit to 8 seconds since don't want it to delay users startup    
                    CancellationTokenSource cts = new CancellationTokenSource();
                    // Cancellation after 8000 ms throws inside PostAsync and ends in the catch
                    // below; reading the body is not given the token.
                    cts.CancelAfter( TimeSpan.FromMilliseconds( 8000 ) );

                    var result = await client.PostAsync( baseAddress, new FormUrlEncodedContent( form ),
                        cts.Token );

                    // The status code is not checked, so the body of an error response is returned
                    // like any other.
                    return await result.Content.ReadAsStringAsync();
                }
                catch
                {
                }
                // Reached whenever anything in the try throws, so callers get StringTable.M()
                // rather than an exception.
                return StringTable.M();
            }
        }

        /// <summary>
        /// When _token.A() is true the report gets three lines before the StringTable.Eu() line and
        /// one after it; otherwise only that line. An exception is logged, and whatever text was
        /// built so far is returned.
        /// </summary>
        public static string BuildReport( cz _token, string _tokenId )
        {
            StringBuilder sb = new StringBuilder();

            try
            {
                LogMessage( StringTable.Es() );
                if ( _token.A() )
                {
                    sb.AppendLine( StringTable.ET() );
                    sb.AppendLine( StringTable.Et() + _tokenId + StringTable.cs() );
                    sb.AppendLine( StringTable.EU() );
                }
                sb.AppendLine( StringTable.Eu() );
                if ( _token.A() )
                {
                    sb.AppendLine( StringTable.EV() );
                }
            }
            catch ( Exception e )
            {
                LogMessage( StringTable.Ev() + e.Message );
            }

            return sb.ToString();
        }

        // Log API
        public static void LogMessage( string message )
        {
            // Every message is written at Info level, prefixed with StringTable.Ew().
            Logging.LogFactory().GetLogger( StringTable.EW() ).Info( StringTable.Ew() + message );
        }
    }
}
