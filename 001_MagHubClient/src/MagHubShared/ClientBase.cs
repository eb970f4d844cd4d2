/*
 * Collects what the hub clients share: the hub address and identity in MagHubConfigUrl, an
 * HttpClient, the factory for the stream's ClientWebSocket and the connection states. It also has
 * a builder for magneto API URIs that puts the identity in front of each query.
 */
using Common;
using System;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Net.WebSockets;

namespace MagHubShared
{
    // Where a client finds the hub, and who it is there.
    public class MagHubConfigUrl
    {
        public MagHubConfigUrl(Uri hubAddress, string uniqueID, string securityKey)
        {
            HubAddress = hubAddress;
            UniqueID = uniqueID;
            SecurityKey = securityKey;
        }

        public Uri HubAddress { get; }
        public string UniqueID { get; }
        public string SecurityKey { get; }
    }

    public abstract class ClientBase
    {
        protected readonly Uri HubEndPoint;
        protected readonly HttpClient _httpClient;

        // What Connect opens its socket with.
        public Func<ClientWebSocket> WebSocketFactory { get; set; } = () => new ClientWebSocket();

        protected ClientBase(MagHubConfigUrl magHubConfigUrl, HttpClient httpClient)
        {
            HubEndPoint = magHubConfigUrl.HubAddress;
            // When the caller gives no HttpClient, one is taken from HttpClientProvider under the
            // name "MagHubClient".
            _httpClient = httpClient ?? HttpClientProvider.CreateClient("MagHubClient");
        }
    }

    public enum MagHubClientConnectionState
    {
        NotConnected,
        AttemptingConnection,
        SyncingData,
        ConnectionEstablished
    }

    public static class ApiUriBuilder
    {
        // {hub}/api/magneto/{action}?uniqueID=..&key=..&machineID=..&name=value..
        public static Uri CreateMagnetoApiUri(Uri hubEndPoint, string uniqueID, string key, string machineID, string action, params (string, object)[] query)
        {
            var pairs = new (string, object)[] { ("uniqueID", uniqueID), ("key", key), ("machineID", machineID) };
            var builder = new UriBuilder(new Uri(hubEndPoint, "api/magneto/" + action))
            {
                Query = string.Join("&", pairs.Concat(query).Select(p =>
                    Uri.EscapeDataString(p.Item1) + "=" + Uri.EscapeDataString(Convert.ToString(p.Item2, CultureInfo.InvariantCulture) ?? "")))
            };
            return builder.Uri;
        }
    }
}
