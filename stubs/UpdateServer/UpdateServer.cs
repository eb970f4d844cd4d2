// Stand-in for the maker's update server, which can't be had here. It answers the app's form
// POST with the JSON object the update check reads, built through the string table's keys.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using Resources;

namespace UpdateServer
{
    /// <summary>
    /// The latest release the server offers; expiry times go out in Unix seconds.
    /// </summary>
    public record Release( string LatestVersion, string Alert, string Notes, string Link, DateTimeOffset ExpiryFree, DateTimeOffset ExpiryPaid );

    public sealed class Server : IDisposable
    {
        private readonly WebApplication app;
        private readonly Release release;
        private readonly string user, password;

        /// <summary>
        /// The address the server listens on (its port resolved when started with port 0).
        /// </summary>
        public string Address { get; }

        /// <summary>
        /// The form fields of each POST it accepted.
        /// </summary>
        public ConcurrentQueue<Dictionary<string, string>> Posts { get; } = new ConcurrentQueue<Dictionary<string, string>>();

        private Server( string _address, Release _release, string _user, string _password )
        {
            release = _release;
            user = _user;
            password = _password;
            WebApplicationBuilder builder = WebApplication.CreateSlimBuilder();
            builder.WebHost.UseUrls( _address );
            builder.Logging.ClearProviders();
            app = builder.Build();
            app.MapPost( "/{**path}", Answer );
            app.StartAsync().GetAwaiter().GetResult();
            Address = app.Urls.First();
        }

        /// <summary>
        /// Starts a server on the loopback address given (e.g. http://127.0.0.1:0); with a user,
        /// only requests carrying that user's basic credentials are answered.
        /// </summary>
        public static Server Start( string _address, Release _release, string _user = null, string _password = null )
        {
            return new Server( _address, _release, _user, _password );
        }

        private async Task<IResult> Answer( HttpRequest _request )
        {
            if ( user != null )
            {
                string expected = Convert.ToBase64String( Encoding.UTF8.GetBytes( string.Format( StringTable.@if(), user, password ) ) );
                if ( !AuthenticationHeaderValue.TryParse( _request.Headers.Authorization, out AuthenticationHeaderValue auth ) || auth.Scheme != StringTable.iG() || auth.Parameter != expected )
                    return Results.Unauthorized();
            }

            IFormCollection form = await _request.ReadFormAsync();
            Posts.Enqueue( form.ToDictionary( f => f.Key, f => f.Value.ToString() ) );
            bool newer = !Version.TryParse( form[StringTable.iH()], out Version posted ) || posted < Version.Parse( release.LatestVersion );

            JsonObject answer = new JsonObject
            {
                [StringTable.Iw()] = newer ? StringTable.aO() : "current",
                [StringTable.Ix()] = release.Alert,
                [StringTable.IY()] = release.Notes,
                [StringTable.IZ()] = release.Link,
                [StringTable.Iz()] = release.LatestVersion,
                [StringTable.iA()] = release.LatestVersion,
                [StringTable.ia()] = release.ExpiryFree.ToUnixTimeSeconds(),
                [StringTable.iB()] = release.ExpiryPaid.ToUnixTimeSeconds()
            };
            return Results.Content( answer.ToJsonString(), "application/json" );
        }

        public void Dispose()
        {
            app.StopAsync().GetAwaiter().GetResult();
            app.DisposeAsync().AsTask().GetAwaiter().GetResult();
        }
    }
}
