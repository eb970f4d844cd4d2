// Stand-in for the hub server: one magneto account (the unique id and key it is started with),
// its sentinels in memory, the magneto websocket and the HTTP API that MagnetoClient calls.
// Mails and commands the hub would send to other machines are only recorded in SentOut.
using MagHubShared.ClientConnection;
using MagHubShared.Data_Transfer_Objects;
using MagHubShared.Messaging.Messages.HubMessages;
using MagHubShared.Messaging.Messages.MagnetoMessages;
using MagHubShared.Messaging.Messages.SentinelMessages;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Seldevel.Utils;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;

namespace MagHubStub
{
    public sealed class MagHub : IDisposable
    {
        private class Sentinel
        {
            public SentinelInfo Info;
            public string ConfigLinkID = GuidExtensions.NewBase32Guid();
            public readonly HashSet<long> Sessions = new HashSet<long>();
        }

        private readonly WebApplication _app;
        private readonly string _key;
        private readonly string _autoConfigLinkID = GuidExtensions.NewBase32Guid();
        private readonly ConcurrentDictionary<string, Sentinel> _sentinels = new ConcurrentDictionary<string, Sentinel>();
        private readonly ConcurrentDictionary<string, string> _sessionSyncLocks = new ConcurrentDictionary<string, string>();
        private long _lastSentinelID;
        private int _identifications;
        private volatile bool _magnetoDeleted;
        private volatile ClientConnection _connection;

        public string UniqueID { get; }
        public Uri Address { get; private set; }
        // Every message received from the magneto, in order.
        public ConcurrentQueue<object> Received { get; } = new ConcurrentQueue<object>();
        // What the hub would send elsewhere: "mail <to> <link>", "reconnect <sentinel unique id>".
        public ConcurrentQueue<string> SentOut { get; } = new ConcurrentQueue<string>();
        public ConcurrentQueue<string> AdoptedSessions { get; } = new ConcurrentQueue<string>();
        public int Identifications => _identifications;
        public bool IsClientConnected => _connection?.IsConnected ?? false;

        public static async Task Main(string[] args)
        {
            if (args.Length != 3)
            {
                Console.Error.WriteLine("usage: MagHub <url, e.g. http://127.0.0.1:5000> <magneto unique id> <key>");
                Environment.Exit(2);
            }
            using (var hub = Start(args[0], args[1], args[2]))
            {
                Console.WriteLine("Hub stand-in listening on " + hub.Address);
                // until Ctrl+C or SIGTERM
                await hub._app.WaitForShutdownAsync();
            }
        }

        // Starts listening on url (port 0 picks a free port; Address tells the one bound).
        public static MagHub Start(string url, string uniqueID, string key)
        {
            var hub = new MagHub(url, uniqueID, key);
            hub._app.StartAsync().GetAwaiter().GetResult();
            var bound = hub._app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
            hub.Address = new Uri(bound.TrimEnd('/') + "/");
            return hub;
        }

        private MagHub(string url, string uniqueID, string key)
        {
            UniqueID = uniqueID;
            _key = key;
            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls(url);
            _app = builder.Build();
            _app.UseWebSockets();
            _app.Map("/magneto/stream", Stream);
            _app.MapPost("/api/sentinel/{sentinelUniqueID}/BatchUpdate", SentinelBatchUpdate);
            _app.MapMethods("/api/magneto/{action}", new[] { "GET", "POST" }, MagnetoApi);
        }

        // Ends the magneto's socket, as a hub restart or network fault would.
        public void DropConnection() => _connection?.Close();

        public void Dispose()
        {
            DropConnection();
            _app.StopAsync().GetAwaiter().GetResult();
            _app.DisposeAsync().AsTask().GetAwaiter().GetResult();
        }

        private async Task Stream(HttpContext context)
        {
            if (!context.WebSockets.IsWebSocketRequest)
            {
                context.Response.StatusCode = StatusCodes.Status400BadRequest;
                return;
            }
            var stopping = _app.Lifetime.ApplicationStopping;
            var socket = await context.WebSockets.AcceptWebSocketAsync();
            var identification = await MessageFraming.ReadAsync(socket, stopping) as MagnetoIdentification;
            Interlocked.Increment(ref _identifications);
            var result = identification?.UniqueID != UniqueID || _magnetoDeleted ? StreamConnectionResult.UnmatchedUniqueCredentialsKey
                : identification.SecurityKey != _key ? StreamConnectionResult.IncorrectClientSecurityKey
                : StreamConnectionResult.Success;
            await MessageFraming.WriteAsync(socket, new StreamConnectionResponse { Result = result }, stopping);
            if (result != StreamConnectionResult.Success)
            {
                await socket.CloseOutputAsync(WebSocketCloseStatus.PolicyViolation, result.ToString(), stopping);
                return;
            }

            var connection = new ClientConnection(socket, stopping);
            var ended = new TaskCompletionSource<object>();
            connection.Closed += (_) =>
            {
                _sessionSyncLocks.Clear();
                ended.TrySetResult(null);
            };
            _connection?.Close();
            _connection = connection;
            var inbox = new BufferBlock<object>();
            inbox.LinkTo(new ActionBlock<object>(message => Receive(connection, message)));
            connection.ConsumeInbox(inbox);
            await ended.Task;
        }

        private void Receive(ClientConnection connection, object message)
        {
            Received.Enqueue(message);
            if (message is CerebroSessionSyncRequest request)
            {
                // One sync at a time per session: the lock is held until the session is up to date.
                connection.SendMessage(new CerebroSessionSyncLockAcquired
                {
                    SessionUniqueId = request.SessionUniqueId,
                    RequestId = request.RequestId,
                    Successful = _sessionSyncLocks.TryAdd(request.SessionUniqueId, request.RequestId)
                });
            }
            else if (message is CerebroSessionUptoDate upToDate)
            {
                _sessionSyncLocks.TryRemove(new KeyValuePair<string, string>(upToDate.SessionUniqueId, upToDate.RequestId));
            }
        }

        // A sentinel reports a batch: the session is counted as the sentinel's and the batch is
        // forwarded to the connected magneto.
        private async Task<IResult> SentinelBatchUpdate(string sentinelUniqueID, HttpContext context)
        {
            var batch = JsonConvert.DeserializeObject<BatchUpdateMessage>(await new StreamReader(context.Request.Body).ReadToEndAsync());
            if (!_sentinels.TryGetValue(sentinelUniqueID, out var sentinel))
                return Json(Failure("Unknown sentinel " + sentinelUniqueID));
            lock (sentinel.Sessions)
                sentinel.Sessions.Add(batch.SessionID);
            var connection = _connection;
            if (connection == null || !connection.IsConnected)
                return Json(Failure("The magneto is not connected"));
            connection.SendMessage(batch);
            return Json(new { success = true });
        }

        private async Task<IResult> MagnetoApi(string action, HttpContext context)
        {
            var query = context.Request.Query;
            var authorized = !_magnetoDeleted && query["uniqueID"] == UniqueID && query["key"] == _key;
            if (action == "ValidateCredentials")
                return Json(new { status = authorized ? "ok" : "invalid credentials" });
            if (!authorized)
                return Results.StatusCode(StatusCodes.Status401Unauthorized);

            Sentinel sentinel = null;
            string sentinelUniqueID = query["sentinelUniqueID"];
            if (sentinelUniqueID != null && !_sentinels.TryGetValue(sentinelUniqueID, out sentinel))
                return Json(Failure("Unknown sentinel " + sentinelUniqueID));
            var autoConfigLink = new Uri(Address, "config/auto/" + _autoConfigLinkID).ToString();

            switch (action)
            {
                case "GetClusterSentinels":
                    return Json(_sentinels.Values.Select(s => s.Info).OrderBy(i => i.ID).ToArray());
                case "CreateSentinel":
                    var created = new Sentinel
                    {
                        Info = new SentinelInfo { ID = Interlocked.Increment(ref _lastSentinelID), UniqueID = GuidExtensions.NewBase32Guid(), Name = query["name"] }
                    };
                    _sentinels[created.Info.UniqueID] = created;
                    return Json(created.Info);
                case "UpdateSentinelName":
                    sentinel.Info.Name = query["newName"];
                    return Json(new { success = true });
                case "ForceReconnect":
                    SentOut.Enqueue("reconnect " + sentinelUniqueID);
                    return Json(new { success = true });
                case "GetSentinelInfo":
                    sentinel = _sentinels.Values.FirstOrDefault(s => s.Info.ID.ToString() == query["sentinelID"]);
                    if (sentinel == null)
                        return Json(Failure("Unknown sentinel " + query["sentinelID"]));
                    var sessions = _sentinels.Values.SelectMany(s => { lock (s.Sessions) return s.Sessions.ToArray(); }).Distinct().Count();
                    lock (sentinel.Sessions)
                        return Json(new { allSessionCount = sessions, associatedSessionsCount = sentinel.Sessions.Count, info = sentinel.Info });
                case "DeleteSentinel":
                    _sentinels.TryRemove(sentinelUniqueID, out _);
                    return Json(new { success = true });
                case "SendMagicLink":
                    return Json(Mail(query["destinationEmail"], ConfigLink(sentinel)));
                case "GetSentinelMagicLink":
                    return Json(new { success = true, message = ConfigLink(sentinel) });
                case "GetSentinelConfigLinkID":
                    return Results.Text(sentinel.ConfigLinkID);
                case "GetAutoSentinelConfigLink":
                    return Json(new { success = true, shortenedUrl = autoConfigLink, shortenedUrlDomain = Address.Host });
                case "SendSentinelAutoConfigLink":
                    return Json(Mail(query["destinationEmail"], autoConfigLink));
                case "DeleteMagneto":
                    if (query["magnetoUniqueID"] != UniqueID)
                        return Json(Failure("Unknown magneto " + query["magnetoUniqueID"]));
                    _magnetoDeleted = true;
                    DropConnection();
                    return Json(new { success = true });
                case "AdoptSessions":
                    var sessionIds = JsonConvert.DeserializeObject<string[]>(await new StreamReader(context.Request.Body).ReadToEndAsync());
                    foreach (var id in sessionIds)
                        AdoptedSessions.Enqueue(id);
                    return Json(new { success = true });
                default:
                    return Results.NotFound();
            }
        }

        private string ConfigLink(Sentinel sentinel) => new Uri(Address, "config/" + sentinel.ConfigLinkID).ToString();

        private object Mail(string to, string link)
        {
            if (string.IsNullOrEmpty(to) || !to.Contains('@'))
                return Failure("Not an email address: " + to);
            SentOut.Enqueue("mail " + to + " " + link);
            return new { success = true, message = "Sent to " + to };
        }

        private static object Failure(string message) => new { success = false, message };

        private static IResult Json(object value) => Results.Text(JsonConvert.SerializeObject(value), "application/json");
    }
}
