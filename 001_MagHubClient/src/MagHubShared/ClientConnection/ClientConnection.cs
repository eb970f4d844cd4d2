/*
 * Sends messages over a web socket, one JSON text frame each. MessageFraming turns objects into
 * frames and back. ClientConnection reads frames into a Dataflow inbox on a background task and
 * writes outgoing messages one at a time through an ActionBlock. MagnetoConnection opens the
 * socket itself and must identify before any other message. Close may be called from any thread,
 * any number of times: the first call marks the connection closed, so messages still queued are
 * skipped, and then the socket is closed and Closed is raised.
 */
using MagHubShared.Messaging.Messages.HubMessages;
using MagHubShared.Messaging.Messages.MagnetoMessages;
using MagHubShared.Messaging.Messages.SentinelMessages;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;

namespace MagHubShared.ClientConnection
{
    public enum StreamConnectionResult
    {
        Success,
        IncorrectClientSecurityKey,
        UnmatchedUniqueCredentialsKey
    }

    public class ClientRejectedException : Exception
    {
        public ClientRejectedException(StreamConnectionResult reason)
            : base("The hub rejected the connection: " + reason)
        {
            Reason = reason;
        }

        public StreamConnectionResult Reason { get; }
    }

    // Messages cross the socket as JSON text frames: { "Type": "<message type>", "Body": { ... } }.
    public static class MessageFraming
    {
        /// <summary>
        /// Frames name types by their short Name only, so ReadAsync accepts just the types listed
        /// here. Two listed classes with the same Name would make ToDictionary throw when the class
        /// is first used.
        /// </summary>
        private static readonly Dictionary<string, Type> MessageTypes = new[]
        {
            typeof(MagnetoIdentification), typeof(StreamConnectionResponse), typeof(ClientDetailsMessage),
            typeof(SyncSessionRequestMessage), typeof(CerebroSessionSyncRequest), typeof(CerebroSessionUptoDate),
            typeof(CerebroSessionSyncLockAcquired), typeof(BatchUpdateMessage)
        }.ToDictionary(t => t.Name);

        public static Task WriteAsync(WebSocket socket, object message, CancellationToken token)
        {
            var text = JsonConvert.SerializeObject(new { Type = message.GetType().Name, Body = message });
            return socket.SendAsync(Encoding.UTF8.GetBytes(text), WebSocketMessageType.Text, true, token);
        }

        // The next message, or null once the other end closes the socket.
        public static async Task<object> ReadAsync(WebSocket socket, CancellationToken token)
        {
            // A message larger than this 8 KB buffer arrives over several receives, which are
            // gathered in the stream until EndOfMessage.
            var buffer = new byte[8192];
            using (var frame = new MemoryStream())
            {
                WebSocketReceiveResult received;
                do
                {
                    received = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), token);
                    if (received.MessageType == WebSocketMessageType.Close)
                        return null;
                    frame.Write(buffer, 0, received.Count);
                } while (!received.EndOfMessage);

                var json = JObject.Parse(Encoding.UTF8.GetString(frame.ToArray()));
                var typeName = (string)json["Type"];
                // An unknown or missing Type throws instead of being skipped, which ends
                // ClientConnection's read loop and with it the connection.
                if (typeName == null || !MessageTypes.TryGetValue(typeName, out var type))
                    throw new InvalidDataException("Unknown message type: " + typeName);
                return json["Body"].ToObject(type);
            }
        }
    }

    public class ClientConnection
    {
        /// <summary>
        /// Posted to the outbox to make Write close and dispose the socket; it is matched by
        /// reference, so no real message can equal it.
        /// </summary>
        private static readonly object CloseSocket = new object();

        protected WebSocket Socket;
        protected readonly CancellationToken CancelToken;
        protected bool Established;
        // Writes one message at a time, in order, without blocking the sender.
        private readonly ActionBlock<object> _outbox;
        private int _closed;

        // Wraps a socket that is already open and identified.
        public ClientConnection(WebSocket socket, CancellationToken cancelToken)
        {
            Socket = socket;
            CancelToken = cancelToken;
            // A socket passed in counts as established at once. MagnetoConnection passes null, so
            // it stays unestablished until Connect succeeds, and only an established connection
            // raises Closed.
            Established = socket != null;
            // ActionBlock runs one Write at a time by default, which keeps frames whole and in
            // order; a WebSocket takes only one send at a time.
            _outbox = new ActionBlock<object>(Write);
        }

        public event Action<Exception> ContextException;
        // Raised once, when an established connection ends.
        public event Action<ClientConnection> Closed;

        public bool IsClosed => Volatile.Read(ref _closed) == 1;
        public bool IsConnected => !IsClosed && Socket?.State == WebSocketState.Open;

        // Posts every message read from the socket to the inbox until the socket ends.
        public void ConsumeInbox(BufferBlock<object> inbox)
        {
            Task.Run(async () =>
            {
                try
                {
                    object message;
                    while ((message = await MessageFraming.ReadAsync(Socket, CancelToken)) != null)
                        inbox.Post(message);
                }
                catch (Exception e)
                {
                    // Failures after Close or cancellation are the expected end of reading and are
                    // not reported.
                    if (!IsClosed && !CancelToken.IsCancellationRequested)
                        ContextException?.Invoke(e);
                }
                finally
                {
                    Close();
                }
            });
        }

        public void SendMessage(object message)
        {
            if (!IsClosed)
                _outbox.Post(message);
        }

        private async Task Write(object message)
        {
            if (message == CloseSocket)
            {
                try
                {
                    // Only a socket that can still send a close frame gets one, and the two-second
                    // timeout bounds the wait on an unresponsive peer.
                    if (Socket != null && (Socket.State == WebSocketState.Open || Socket.State == WebSocketState.CloseReceived))
                    {
                        using (var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(2)))
                            await Socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "closed", timeout.Token);
                    }
                }
                catch (Exception)
                {
                    // the socket is already gone
                }
                // The socket is disposed even if the close frame failed, which also ends any
                // receive still pending in ConsumeInbox; because the connection is already closed,
                // that failure goes unreported.
                Socket?.Dispose();
                return;
            }
            // Messages still queued when Close ran are skipped, not written; only CloseSocket gets
            // through.
            if (IsClosed)
                return;
            try
            {
                await MessageFraming.WriteAsync(Socket, message, CancelToken);
            }
            catch (Exception e)
            {
                if (IsClosed || CancelToken.IsCancellationRequested)
                    return;
                // A failed write is reported once and closes the connection, so later SendMessage
                // calls are dropped.
                ContextException?.Invoke(e);
                Close();
            }
        }

        public void Close()
        {
            if (Interlocked.Exchange(ref _closed, 1) == 1)
                return;
            // Post must come before Complete, because a completed block declines new messages.
            _outbox.Post(CloseSocket);
            _outbox.Complete();
            if (Established)
                Closed?.Invoke(this);
        }
    }

    public class MagnetoConnection : ClientConnection
    {
        private readonly MagnetoIdentification _identification;

        public MagnetoConnection(string uniqueID, string key, string machineID, string version, long lastMessageReceivedID, CancellationToken cancelToken)
            : base(null, cancelToken)
        {
            _identification = new MagnetoIdentification
            {
                UniqueID = uniqueID,
                SecurityKey = key,
                MachineID = machineID,
                Version = version,
                LastMessageReceivedID = lastMessageReceivedID
            };
        }

        // Opens the socket at {hub}/magneto/stream and identifies the client. Throws
        // ClientRejectedException when the hub does not accept it.
        public async Task Connect(Uri hubEndPoint, Func<ClientWebSocket> webSocketFactory)
        {
            var socket = webSocketFactory();
            Socket = socket;
            var streamUri = new UriBuilder(new Uri(hubEndPoint, "magneto/stream"))
            {
                Scheme = hubEndPoint.Scheme == Uri.UriSchemeHttps ? "wss" : "ws"
            }.Uri;
            try
            {
                await socket.ConnectAsync(streamUri, CancelToken);
                await MessageFraming.WriteAsync(socket, _identification, CancelToken);
                // The reply must be the next message and must be a StreamConnectionResponse.
                // Anything else, or a closed socket giving null, counts as no answer.
                var response = await MessageFraming.ReadAsync(socket, CancelToken) as StreamConnectionResponse;
                if (response == null)
                    throw new InvalidDataException("The hub did not answer the identification");
                if (response.Result != StreamConnectionResult.Success)
                    throw new ClientRejectedException(response.Result);
            }
            catch
            {
                // A failure closes the half-opened socket without raising Closed, as Established
                // is still false. The object stays closed for good, so a retry needs a new
                // MagnetoConnection.
                Close();
                throw;
            }
            Established = true;
        }
    }
}
