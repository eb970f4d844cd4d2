/*
 * Keeps one Magneto identity connected to the hub and wraps the hub's HTTP calls for managing
 * sentinels. A background maintainer loop connects and feeds incoming messages into an inbox
 * buffer. It then syncs the registered sessions, sends client details, waits for the connection to
 * close and starts over. Each inbox message either completes a pending request-response wait or
 * goes to MagHubMessageReceivedEvent under a semaphore, and batch updates for one session never
 * overlap. Outgoing messages pass through an outbox block that sends only while connected. Close
 * cancels the client-wide token, which ends the loop and completes both blocks.
 */
using MagHubShared;
using MagHubShared.ClientConnection;
using MagHubShared.Data_Transfer_Objects;
using MagHubShared.Messaging.Messages.HubMessages;
using MagHubShared.Messaging.Messages.MagnetoMessages;
using MagHubShared.Messaging.Messages.SentinelMessages;
using MagHubShared.SessionSyncState;
using Nito.AsyncEx;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;
using Seldevel.Utils;

namespace MagHubClient
{
    public class MagnetoClient : ClientBase
    {
        /// <summary>
        /// This field is static, so every client instance shares it. SendRegisteredSyncStates reads
        /// it once per call as the number of sessions synced at the same time. With the default of
        /// 1, sessions sync strictly one after another.
        /// </summary>
        public static int SYNC_CONCURRENCY_LIMIT = 1;


        /// <summary>
        /// Client-lifetime token, cancelled only by Close or by an unrecoverable rejection in
        /// ConnectionMaintainer. Once it is set, the maintainer stops, the block completion checks
        /// return quietly and Close does nothing more.
        /// </summary>
        private readonly CancellationTokenSource _cancelToken = new CancellationTokenSource();
        /// <summary>
        /// Holds the link from the inbox buffer to its servicing block, so Close can detach it.
        /// </summary>
        private readonly System.Reactive.Disposables.CompositeDisposable _reactiveStreamDisposables = new System.Reactive.Disposables.CompositeDisposable();

        public readonly string MagnetoUniqueID;
        public readonly string MagnetoKey;
        MagnetoConnection magnetoConnection;
        /// <summary>
        /// Passed unchanged to every MagnetoConnection the maintainer creates, reconnections
        /// included.
        /// </summary>
        private readonly long _lastMsgReceivedID;
        private readonly string _machineID;
        private readonly string _versionString;
        public Action<Exception, bool> ContextException;
        /// <summary>
        /// Backing field for ConnectionState; write through the property so that ConnectionChanged
        /// fires.
        /// </summary>
        private MagHubClientConnectionState _connectionState;
        /// <summary>
        /// Unbounded buffer that each connection feeds through ConsumeInbox. The one buffer
        /// outlives every connection, so messages already queued when a connection drops are still
        /// serviced.
        /// </summary>
        private readonly BufferBlock<object> _messageInboxQueue;
        /// <summary>
        /// Each message posted here is handed to ProcessMagnetoMessage one at a time, in posting
        /// order. Posts made while disconnected are dropped, not held back for the next connection.
        /// </summary>
        public readonly ActionBlock<object> MagnetoMessageOutboxQueue;
        /// <summary>
        /// Session IDs whose BatchUpdateMessage is currently inside a handler. It is read and
        /// written only while holding _sessionsBeingProcessedAsyncLock.
        /// </summary>
        private HashSet<long> _sessionBeingProcessed = new HashSet<long>();
        private AsyncLock _sessionsBeingProcessedAsyncLock = new AsyncLock();
        private Task connectionMaintainerTask;
        /// <summary>
        /// Pending request-response waits. ServiceMagHubMessage offers each incoming message here
        /// before doing anything else with it.
        /// </summary>
        private readonly BufferBlockInjector _awaitedResponses = new BufferBlockInjector();

        private Func<string, CerebroSessionSyncRequest[]> _getRegisteredSessionSyncStates;
        private Func<IClientInfo> _clientDetailsGetter;
        public Func<Task, object> HandleMagHubMessageForMagneto;
        /// <summary>
        /// False before the first connection, and also while the maintainer has cleared
        /// magnetoConnection for a reconnect.
        /// </summary>
        public bool IsConnected => magnetoConnection?.IsConnected ?? false;

        /// <summary>
        /// maghubServicerThreadCount defaults to 1 and sizes both the servicing semaphore and the
        /// servicing block's parallelism. At most that many messages are therefore inside handlers
        /// at once.
        /// </summary>
        public MagnetoClient(MagHubConfigUrl magHubConfigUrl, string machineID,
            string version, long lastMessageReceived,
            Func<string, CerebroSessionSyncRequest[]> getRegisteredSessionSyncStates, int? maghubServicerThreadCount = null, Func<IClientInfo> clientDetailsGetter = null,
            HttpClient httpClient = null)
    : base(magHubConfigUrl, httpClient)
        {
            _clientDetailsGetter = clientDetailsGetter;
            this._versionString = version;
            this._machineID = machineID;
            this._lastMsgReceivedID = lastMessageReceived;
            this._getRegisteredSessionSyncStates = getRegisteredSessionSyncStates;
            MagHubMessageServicerThrottle = new SemaphoreSlim(maghubServicerThreadCount ?? 1, maghubServicerThreadCount ?? 1);


            _messageInboxQueue = new BufferBlock<object>();
            // The inbox only completes through Close, which cancels first, so this returns early.
            // Any other completion throws with the identity data attached, and the exception ends
            // up in the continuation task.
            _messageInboxQueue.Completion.ContinueWith((f) =>
            {
                if (_cancelToken.IsCancellationRequested)
                    return;
                var e = new Exception("should not have completed");
                AddExtendedExceptionData(e);
                throw e;
            });

            // The link's disposable goes into _reactiveStreamDisposables so that Close can detach
            // the servicing block. ServiceMagHubMessage runs up to maghubServicerThreadCount calls
            // at once.
            _reactiveStreamDisposables.Add(_messageInboxQueue.LinkTo(new ActionBlock<object>(ServiceMagHubMessage, new ExecutionDataflowBlockOptions()
            {
                MaxDegreeOfParallelism = maghubServicerThreadCount ?? 1
            })));


            // Default options run one message at a time, so sends leave in the order they were
            // posted.
            MagnetoMessageOutboxQueue = new ActionBlock<object>(ProcessMagnetoMessage);
            // Same completion guard as the inbox: quiet after Close, otherwise an exception tagged
            // with the identity data.
            MagnetoMessageOutboxQueue.Completion.ContinueWith((f) =>
            {
                if (_cancelToken.IsCancellationRequested)
                    return;
                var e = new Exception("should not have completed");
                AddExtendedExceptionData(e);
                throw e;
            });

            this.MagnetoUniqueID = magHubConfigUrl.UniqueID;
            this.MagnetoKey = magHubConfigUrl.SecurityKey;
        }


        /// <summary>
        /// Attaches this client's identity and machine ID under fixed keys in Exception.Data before
        /// an exception is thrown or reported.
        /// </summary>
        private void AddExtendedExceptionData(Exception exception)
        {
            exception.Data.Add("MagnetoUniqueID", MagnetoUniqueID);
            exception.Data.Add("MagnetoKey", MagnetoKey);
            exception.Data.Add("MachineID", _machineID);
        }

        /// <summary>
        /// The silent flag is passed through unchanged. The maintainer passes true for connection
        /// and restart failures, while Connection_ContextException passes false.
        /// </summary>
        private void HandleContextException(Exception ex, bool silent)
        {
            AddExtendedExceptionData(ex);
            ContextException?.Invoke(ex, silent);
        }

        private object PostProcessIncomingMessage(object msg)
        {
            //noop but can be a place for only magneto to do stuff/conversions/modifications to messages          
            return msg;
        }

        public event Action<StreamConnectionResult> ConnectionRejected;
        public event Action ConnectionEstablished;
        public event Action Closed;
        public event Action<MagHubClientConnectionState> ConnectionChanged;
        public delegate void InfoLoggerDelegate(string message, params object[] args);
        public event InfoLoggerDelegate InfoLogger;

        /// <summary>
        /// Setting the value the property already holds raises nothing. ConnectionChanged fires
        /// only on a real change, on the thread that made the change.
        /// </summary>
        public MagHubClientConnectionState ConnectionState
        {
            get { return _connectionState; }
            set
            {
                if (value == _connectionState) return;
                _connectionState = value;
                ConnectionChanged?.Invoke(_connectionState);
            }
        }

        /// <summary>
        /// Holds the message of the latest failed or rejected connection attempt. A successful
        /// connection leaves it unchanged.
        /// </summary>
        public string LastConnectionErrorMessage { get; private set; }

        public event EventHandler<MagHubMessageHandlerEventArgs> MagHubMessageReceivedEvent;

        /// <summary>
        /// Runs for every inbox message on the servicing block. A message that answers a pending
        /// SendMessageWithExpectedResponse wait is taken there and goes no further. Otherwise each
        /// pass takes a semaphore slot, and for a BatchUpdateMessage it also claims the message's
        /// session ID. If that session is already claimed, the pass frees its slot, waits a
        /// millisecond and tries again. Two batch updates for one session therefore never run
        /// together, while other messages keep flowing.
        /// </summary>
        private async Task ServiceMagHubMessage(object message)
        {

            if (_awaitedResponses.ReleaseAwaitersAndPossiblyHandle(message))
                return;

            // Becomes true only once the message may be handled, meaning the slot is held and any
            // session is claimed. It ends the loop and tells the finally block to free the
            // session.
            bool acquiredSemaphore = false;
            long sessionId = 0;
            // The loop also ends when the current connection's token is cancelled. A message still
            // waiting for its session is then dropped without reaching handlers.
            while (!_connectionCancellationTokenSource.IsCancellationRequested && !acquiredSemaphore)
            {
                await MagHubMessageServicerThrottle.WaitAsync();
                try
                {
                    if (message is BatchUpdateMessage batchUpdateMessage)
                    {
                        sessionId = batchUpdateMessage.SessionID;
                        using (await _sessionsBeingProcessedAsyncLock.LockAsync())
                        {
                            if (_sessionBeingProcessed.Contains(sessionId))
                            {
                                // The finally block still runs on continue and releases the slot.
                                // This lets the session's current handler, or other messages,
                                // proceed before the retry.
                                await Task.Delay(1);
                                continue;
                            }
                            _sessionBeingProcessed.Add(sessionId);
                        }
                    }

                    acquiredSemaphore = true;

                    // Handlers run on the thread pool and receive the same semaphore as
                    // ConcurrencyLimiter.
                    await Task.Run(() =>
                    {
                        var sw = Stopwatch.StartNew();
                        try
                        {
                            // If a handler throws, the timing below is still recorded. The
                            // exception then propagates once the slot and the session claim have
                            // been freed.
                            MagHubMessageReceivedEvent?.Invoke(null, new MagHubMessageHandlerEventArgs()
                            {
                                Message = message,
                                ConcurrencyLimiter = MagHubMessageServicerThrottle
                            });
                        }
                        finally
                        {
                            sw.Stop();

                            var elapsed = sw.ElapsedMilliseconds;
                            MessageHandledTimeMeasurement?.Invoke(elapsed);

                            // A handler that takes 1500 ms produces an InfoLogger entry with the
                            // message's type and its JSON. One that takes exactly 1000 ms does
                            // not, because the check is strictly greater.
                            const int timeThreshold = 1000;
                            if (elapsed > timeThreshold)
                            {
                                InfoLogger?.Invoke("Message {MsgType} took {elapsed}ms to execute with the following data: {MsgData}", message.GetType().FullName, elapsed, Newtonsoft.Json.JsonConvert.SerializeObject(message));
                            }
                        }
                    });
                }
                finally
                {
                    // Paired with the WaitAsync at the top of each pass, retry passes included.
                    MagHubMessageServicerThrottle.Release();
                    // Only the pass that actually claimed the session removes it. A retry pass
                    // must not free a claim that belongs to another handler.
                    if (sessionId > 0 && acquiredSemaphore)
                    {
                        using (await _sessionsBeingProcessedAsyncLock.LockAsync())
                        {
                            _sessionBeingProcessed.Remove(sessionId);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sized in the constructor. It is shared by the servicing loop and, through
        /// ConcurrencyLimiter, by the handlers themselves.
        /// </summary>
        private SemaphoreSlim MagHubMessageServicerThrottle { get; set; }

        public event Action<long> MessageHandledTimeMeasurement;

        /// <summary>
        /// The wait is registered before the message is posted, so a reply that arrives quickly is
        /// not missed. The predicate picks that reply out of the inbox stream. If the client is
        /// disconnected the post is dropped, so no reply to this request can come.
        /// </summary>
        public async Task<TResponseType> SendMessageWithExpectedResponse<TResponseType>(CancellationToken cancelToken, object msg, Func<TResponseType, bool> expectedMsgPredict, bool peekOnly = true)
        {
            var responseTask = _awaitedResponses.WaitForResponse<TResponseType>(expectedMsgPredict, peekOnly, cancelToken);

            MagnetoMessageOutboxQueue.Post(msg);

            return await responseTask;
        }

        /// <summary>
        /// Starts at most one maintainer; calling again while one is running does nothing.
        /// </summary>
        public void StartConnectionMaintainer()
        {
            if (connectionMaintainerTask != null)
                return;

            connectionMaintainerTask = Task.Run(ConnectionMaintainer);
            // NotOnRanToCompletion means this runs only when the maintainer faults or is
            // cancelled. A maintainer that returns normally, which happens after Close, is not
            // restarted.
            connectionMaintainerTask.ContinueWith((t) =>
            {
                if (_cancelToken.IsCancellationRequested) return;

                // The reference is cleared before restarting, otherwise the null check in
                // StartConnectionMaintainer would make the restart a no-op.
                connectionMaintainerTask = null;
                StartConnectionMaintainer(); //if it fails due to exception, restart it
                if (t.Status == TaskStatus.Faulted)
                    HandleContextException(t.Exception, true);
                else
                    HandleContextException(new Exception("Magneto connection maintainer ended unexpectedly"), true);

            }, TaskContinuationOptions.NotOnRanToCompletion);

        }

        /// <summary>
        /// Per-connection token linked to _cancelToken, so Close cancels it too. It is also
        /// cancelled after each connection ends, which stops ServiceMagHubMessage loops left over
        /// from the old connection.
        /// </summary>
        CancellationTokenSource _connectionCancellationTokenSource;

        /// <summary>
        /// Each outer pass connects, retrying every 2.5 s until an attempt succeeds or the client
        /// closes. It then waits for that connection to close, cancels the per-connection token and
        /// starts over.
        /// </summary>
        async Task ConnectionMaintainer()
        {
            //loop forever (until canceled) attempting connection then awaiting possible socket close
            while (!_cancelToken.IsCancellationRequested)
            {
                try
                {
                    // Completed by the connection's Closed event or by the client-wide cancel.
                    // Both lambdas capture the variable, not its value, so after it is replaced
                    // below they complete the new instance.
                    var connectionClosedTcs = new TaskCompletionSource<object>();
                    using var cancelRegistration = _cancelToken.Token.Register(() => connectionClosedTcs.TrySetResult(null));

                    //we are reconnecting, so clean up potentially connected connection                    
                    magnetoConnection = null;

                    // A failure after magnetoConnection is published closes that connection, so
                    // IsClosed keeps this loop going. A successful attempt leaves through break.
                    while (!_cancelToken.IsCancellationRequested && (magnetoConnection == null || magnetoConnection.IsClosed))
                    {
                        // Each attempt gets a fresh linked token, and the previous one is disposed
                        // first.
                        _connectionCancellationTokenSource?.Dispose();
                        _connectionCancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(_cancelToken.Token);
                        try
                        {
                            ConnectionState = MagHubClientConnectionState.AttemptingConnection;
                            var connection = new MagnetoConnection(MagnetoUniqueID, MagnetoKey,
                                _machineID, _versionString, _lastMsgReceivedID,
                                _cancelToken.Token);

                            connection.ContextException += Connection_ContextException;

                            connection.Closed += (sender) => connectionClosedTcs.TrySetResult(null);
                            await connection.Connect(HubEndPoint, WebSocketFactory);
                            // The inbox is wired before syncing, because sync replies arrive
                            // through it and are matched by _awaitedResponses.
                            connection.ConsumeInbox(_messageInboxQueue);

                            ConnectionState = MagHubClientConnectionState.SyncingData;
                            // Published before syncing, because SendRegisteredSyncStates,
                            // ProcessMagnetoMessage and IsConnected all read magnetoConnection.
                            // Until this line, outbox posts are dropped.
                            magnetoConnection = connection;

                            await SendRegisteredSyncStates();
                            ConnectionState = MagHubClientConnectionState.ConnectionEstablished;
                            ConnectionEstablished?.Invoke();


                            InfoLogger?.Invoke("Sending Client Details to MagHub");
                            // Goes through the outbox, so it is sent after anything queued before
                            // it. The break skips the retry delay.
                            SendClientDetails();
                            break;
                        }
                        catch (ClientRejectedException rjex) when (!_cancelToken.IsCancellationRequested)
                        {
                            //do not kill the loop, since may fail due to incorrect CredentialsId or other (temporary) problems.
                            LastConnectionErrorMessage = rjex.Message;

                            // Only UnmatchedUniqueCredentialsKey cancels the whole client. Every
                            // other reason, IncorrectClientSecurityKey included, falls through to
                            // the delay and another attempt.
                            if (rjex.Reason != StreamConnectionResult.IncorrectClientSecurityKey
                                && rjex.Reason == StreamConnectionResult.UnmatchedUniqueCredentialsKey)
                            {
                                //killing the loop as this really is unrecoverable
                                _cancelToken.Cancel();
                            }
                            // Raised for every rejection, whether or not the client was just
                            // cancelled.
                            ConnectionRejected?.Invoke(rjex.Reason);

                        }
                        catch (Exception ex) when (!_cancelToken.IsCancellationRequested)
                        {
                            // The filter sends failures during shutdown past this block to the
                            // outer catch, which only logs them.
                            HandleContextException(ex, true);
                            LastConnectionErrorMessage = ex.Message;
                            // A sync or client details step that failed on a published connection
                            // closes it, so the loop retries on a fresh one. The wait below then
                            // only ends when the fresh connection closes.
                            magnetoConnection?.Close();
                            connectionClosedTcs = new TaskCompletionSource<object>();
                        }

                        //wait a bit since we failed
                        await Task.Delay(TimeSpan.FromMilliseconds(2500));
                    }

                    //when reconnected, attempts complete, now that we are connected, wait until socket connection closes to attempt reconnection
                    if (!_cancelToken.IsCancellationRequested)
                    {
                        InfoLogger?.Invoke("Waiting on socket close in MagHub (connected and sending messages)");
                        // Blocks here for the whole life of a working connection.
                        await connectionClosedTcs.Task;
                    }
                }
                catch (Exception ex)
                {
                    // Catches anything from the pass. Exceptions are always logged, but reported
                    // only while the client is still running. The pass then falls through to
                    // cancel the connection token.
                    InfoLogger?.Invoke(ex.Message + "thrown in MagHub connection maintainer");
                    if (!_cancelToken.IsCancellationRequested)
                    {
                        ex = new Exception(ex.Message + "thrown from connection maintainer");
                        HandleContextException(ex, true);
                    }
                }
                // Cancelling after every pass makes ServiceMagHubMessage loops still waiting for a
                // session give up, instead of carrying over into the next connection.
                if (!_connectionCancellationTokenSource.IsCancellationRequested)
                    _connectionCancellationTokenSource.Cancel();
            }
        }

        /// <summary>
        /// The details are read fresh from the getter on every call, and the timestamp is local
        /// time.
        /// </summary>
        public void SendClientDetails()
        {
            // Without a clientDetailsGetter, which is optional in the constructor, there is
            // nothing to send.
            if (_clientDetailsGetter == null)
                return;
            var clientDetails = _clientDetailsGetter.Invoke();
            var msg = new ClientDetailsMessage()
            {
                Timestamp = DateTime.Now,
                UniqueID = MagnetoUniqueID,
                Platform = clientDetails.Platform,
                ServiceRunning = clientDetails.ServiceRunning,
                Version = clientDetails.Version,
                MachineID = clientDetails.MachineID,
                MachineName = clientDetails.MachineName
            };

            // Dropped by ProcessMagnetoMessage if the client is not connected when the outbox
            // reaches it.
            MagnetoMessageOutboxQueue.Post(msg);
        }

        /// <summary>
        /// With no argument, this asks the constructor's getRegisteredSessionSyncStates callback
        /// for this identity's states. Every request goes through RequestSessionSync, limited by
        /// SYNC_CONCURRENCY_LIMIT, and the task finishes when all of them have finished. It needs
        /// magnetoConnection to be set; the maintainer calls it right after publishing.
        /// </summary>
        public async Task SendRegisteredSyncStates(CerebroSessionSyncRequest[] syncStates = null)
        {
            if (syncStates == null)
                syncStates = _getRegisteredSessionSyncStates.Invoke(MagnetoUniqueID);
            // This is the maximum possible time.  if a connection disconnects
            // It is assumed this needs to be re-established.  Under 30 minutes,
            // We're assuming the connection can be re-established without further intervention
            // If it's over 30 minutes, we need to leave it upto the user to restart the sentinels.
            CancellationTokenSource syncCancelToken = new CancellationTokenSource(TimeSpan.FromMinutes(30));
            // Closing the connection cancels the whole sync, so requests still waiting for a slot
            // or a reply abort. Every call adds its own handler.
            magnetoConnection.Closed += (_) => syncCancelToken.Cancel();
            // Checked after the handler is wired, so a connection that closed before wiring is
            // still caught here.
            if (magnetoConnection.IsClosed || _cancelToken.IsCancellationRequested
                || syncCancelToken.IsCancellationRequested)
            {
                return;
            }

            var sessConcurrenyLimit = SYNC_CONCURRENCY_LIMIT;
            var sw = Stopwatch.StartNew();
            // With limit 1 and three states, the second state waits until the first has its lock
            // reply, has loaded its entities and has posted its up-to-date message. A cancel while
            // a state waits for a slot throws OperationCanceledException out of WhenAll.
            using (var semaphore = new SemaphoreSlim(sessConcurrenyLimit))
            {
                InfoLogger?.Invoke("Starting session sync");
                // An empty array completes at once, and only the timing is logged.
                await Task.WhenAll(syncStates.Select(async (syncState) =>
                {
                    await semaphore.WaitAsync(syncCancelToken.Token);
                    try
                    {
                        await RequestSessionSync(syncState, syncCancelToken);
                    }
                    finally
                    {
                        semaphore.Release();
                    }
                }).ToArray());
                sw.Stop();
                InfoLogger?.Invoke($"Took {sw.ElapsedMilliseconds}ms to sync");
            }
        }

        /// <summary>
        /// Returns true only when it skips the work because the connection is closed or the sync is
        /// cancelled. It returns false after any attempt, successful or not. Errors other than
        /// cancellation are reported through ContextException rather than thrown.
        /// </summary>
        private async Task<bool> RequestSessionSync(CerebroSessionSyncRequest syncRequest, CancellationTokenSource syncCancelToken)
        {
            if (magnetoConnection.IsClosed || _cancelToken.IsCancellationRequested
                || syncCancelToken.IsCancellationRequested)
            {
                return true;
            }

            // A fresh ID is written onto the caller's request object, so a request object reused
            // in a later sync carries the new ID.
            var syncRequestId = GuidExtensions.NewBase32Guid();
            syncRequest.RequestId = syncRequestId;
            try
            {
                // Matching on both the session and the request ID keeps concurrent or repeated
                // syncs of one session from taking each other's reply.
                var result = await SendMessageWithExpectedResponse<CerebroSessionSyncLockAcquired>(syncCancelToken.Token, syncRequest,
                    (res) => res.SessionUniqueId == syncRequest.SessionUniqueId && res.RequestId == syncRequestId);
                // An unsuccessful lock is reported non-silently, but the method still loads the
                // entities and posts CerebroSessionUptoDate.
                if (!result.Successful)
                {
                    try
                    {
                        // Throwing and catching gives the reported exception a stack trace.
                        throw new Exception("Sync Request " + syncRequest.RequestId + " for session " + syncRequest.SessionUniqueId + " was not successful");
                    }
                    catch (Exception e)
                    {
                        ContextException?.Invoke(e, false);
                    }
                }

                // Without a LoadUptoDateEntitiesForSession handler this throws. The catch below
                // reports it, and no up-to-date message is sent.
                if (LoadUptoDateEntitiesForSession == null)
                {
                    throw new InvalidOperationException("Attempted to sync a cerebro session without a SessionSyncStarted Handler");
                }

                LoadUptoDateEntitiesForSession?.Invoke(syncRequest.SessionUniqueId);

                // Tells the hub, under the same request ID, that this session's entities are
                // loaded.
                MagnetoMessageOutboxQueue.Post(new CerebroSessionUptoDate()
                {
                    SessionUniqueId = syncRequest.SessionUniqueId,
                    RequestId = syncRequest.RequestId
                });
            }
            catch (Exception e) when (!(e is OperationCanceledException))
            {
                // Cancellation is excluded from this catch, so a closed connection or the
                // 30-minute limit propagates to SendRegisteredSyncStates instead of being reported
                // once per session.
                ContextException?.Invoke(new Exception($"Error while syncing CloudConnect session {syncRequest.SessionUniqueId}. {e.Message}", e), false);
            }
            return false;
        }

        public event Action<string> LoadUptoDateEntitiesForSession;

        /// <summary>
        /// Sent directly through ProcessMagnetoMessage on the caller's thread, outside the outbox
        /// order. It is dropped if the client is not connected.
        /// </summary>
        public void SendRegisteredSyncState(MagnetoSessionSyncState syncState)
        {
            var msg = new SyncSessionRequestMessage()
            {
                SentinelID = syncState.SentinelID,
                SessionID = syncState.SessionID,
                SyncState = syncState
            };

            ProcessMagnetoMessage(msg);
        }



        /// <summary>
        /// Errors a connection raises after Close are ignored; any others are reported
        /// non-silently.
        /// </summary>
        private void Connection_ContextException(Exception ex)
        {
            if (!_cancelToken.IsCancellationRequested)
                HandleContextException(ex, false);
        }

        /// <summary>
        /// Outbox action with no queue of its own, so a message reaching it while disconnected is
        /// lost.
        /// </summary>
        void ProcessMagnetoMessage(object msg)
        {
            if (IsConnected)
            {
                magnetoConnection?.SendMessage(msg);
            }
        }

        /// <summary>
        /// Any failure in the request, the status check or the JSON returns null instead of
        /// throwing. The other HTTP calls below let such errors escape.
        /// </summary>
        public async Task<SentinelInfo[]> GetClusterSentinels()
        {
            try
            {
                var uri = ApiUriBuilder.CreateMagnetoApiUri(HubEndPoint, MagnetoUniqueID, MagnetoKey, _machineID, "GetClusterSentinels");
                using (var res = await _httpClient.GetAsync(uri))
                {
                    res.EnsureSuccessStatusCode();

                    return Newtonsoft.Json.JsonConvert.DeserializeObject<SentinelInfo[]>(
                        await res.Content.ReadAsStringAsync());
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// A non-success status throws through EnsureSuccessStatusCode; otherwise the body is
        /// parsed as a single SentinelInfo.
        /// </summary>
        public async Task<SentinelInfo> CreateSentinel(string name)
        {
            var uri = ApiUriBuilder.CreateMagnetoApiUri(HubEndPoint, MagnetoUniqueID, MagnetoKey, _machineID, "CreateSentinel",
                ("name", name));
            using (var res = await _httpClient.GetAsync(uri))
            {
                res.EnsureSuccessStatusCode();

                return Newtonsoft.Json.JsonConvert.DeserializeObject<SentinelInfo>(await res.Content.ReadAsStringAsync());
            }
        }

        /// <summary>
        /// A 2xx reply can still fail. If the body's success flag is false, this throws with the
        /// server's message, the identity data and the magneto ID passed in, which can differ from
        /// this client's own.
        /// </summary>
        public async Task DeleteMagneto(string magnetoUniqueID)
        {
            var uri = ApiUriBuilder.CreateMagnetoApiUri(HubEndPoint, MagnetoUniqueID, MagnetoKey, _machineID, "DeleteMagneto",
                  ("magnetoUniqueID", magnetoUniqueID));
            using var res = await _httpClient.GetAsync(uri);

            res.EnsureSuccessStatusCode();
            var resultData = Newtonsoft.Json.JsonConvert.DeserializeAnonymousType(await res.Content.ReadAsStringAsync(), new { success = true, message = "" });

            if (!resultData.success)
            {
                Exception ex = new Exception("Error from server while deleting magneto: " + resultData.message);
                AddExtendedExceptionData(ex);
                ex.Data.Add("magnetoUniqueID", magnetoUniqueID);
                throw ex;
            }

            return;
        }

        /// <summary>
        /// Same success-flag check as DeleteMagneto. shouldUninstall travels as a query parameter.
        /// </summary>
        public async Task DeleteSentinel(string sentinelUniqueID, bool shouldUninstall = false)
        {
            var uri = ApiUriBuilder.CreateMagnetoApiUri(HubEndPoint, MagnetoUniqueID, MagnetoKey, _machineID, "DeleteSentinel",
                  ("sentinelUniqueID", sentinelUniqueID), ("shouldUninstall", shouldUninstall));
            using (var res = await _httpClient.GetAsync(uri))
            {
                res.EnsureSuccessStatusCode();
                var resultData = Newtonsoft.Json.JsonConvert.DeserializeAnonymousType(await res.Content.ReadAsStringAsync(), new { success = true, message = "" });

                if (!resultData.success)
                {
                    Exception ex = new Exception("Error from server while deleting sentinel: " + resultData.message);
                    AddExtendedExceptionData(ex);
                    ex.Data.Add("sentinelUniqueID", sentinelUniqueID);
                    throw ex;
                }

                return;
            }
        }

        /// <summary>
        /// Same success-flag check; a server-side failure throws with the sentinel ID attached.
        /// </summary>
        public async Task ForceReconnect(string sentinelUniqueID)
        {
            var uri = ApiUriBuilder.CreateMagnetoApiUri(HubEndPoint, MagnetoUniqueID, MagnetoKey, _machineID, "ForceReconnect",
                  ("sentinelUniqueID", sentinelUniqueID));
            using var res = await _httpClient.GetAsync(uri);

            res.EnsureSuccessStatusCode();
            var resultData = Newtonsoft.Json.JsonConvert.DeserializeAnonymousType(await res.Content.ReadAsStringAsync(), new { success = true, message = "" });
            
            if (!resultData.success)
            {
                Exception ex = new Exception("Error from server while forcing reconnect of sentinel: " + resultData.message);
                AddExtendedExceptionData(ex);
                ex.Data.Add("sentinelUniqueID", sentinelUniqueID);
                throw ex;
            }

            return;
        }

        /// <summary>
        /// Same success-flag check; the new name travels as a query parameter.
        /// </summary>
        public async Task UpdateSentinelName(string sentinelUniqueID, string newName)
        {
            var uri = ApiUriBuilder.CreateMagnetoApiUri(HubEndPoint, MagnetoUniqueID, MagnetoKey, _machineID, "UpdateSentinelName",
                  ("sentinelUniqueID", sentinelUniqueID), ("newName", newName));
            using var res = await _httpClient.GetAsync(uri);

            res.EnsureSuccessStatusCode();

            var resultData = Newtonsoft.Json.JsonConvert.DeserializeAnonymousType(await res.Content.ReadAsStringAsync(), new { success = true, message = "" });

            if (!resultData.success)
            {
                Exception ex = new Exception("Error from server while editing agent name: " + resultData.message);
                AddExtendedExceptionData(ex);
                ex.Data.Add("sentinelUniqueID", sentinelUniqueID);
                throw ex;
            }

            return;
        }

        /// <summary>
        /// Server-side failures come back as (false, message) rather than as an exception; only
        /// HTTP errors throw.
        /// </summary>
        public async Task<(bool success, string message)> SendMagicLink(string sentinelUniqueID, string destinationEmail)
        {
            var uri = ApiUriBuilder.CreateMagnetoApiUri(HubEndPoint, MagnetoUniqueID, MagnetoKey, _machineID, "SendMagicLink",
                  ("sentinelUniqueID", sentinelUniqueID), ("destinationEmail", destinationEmail));
            using var res = await _httpClient.GetAsync(uri);

            res.EnsureSuccessStatusCode();

            var resultData = Newtonsoft.Json.JsonConvert.DeserializeAnonymousType(await res.Content.ReadAsStringAsync(), new { success = false, message = (string)null });

            return (resultData.success, resultData.message);
        }

        /// <summary>
        /// On success the second item carries shortenedUrl; on failure it carries the server's
        /// message.
        /// </summary>
        public async Task<(bool success, string message)> GetAutoSentinelConfigLink()
        {
            var uri = ApiUriBuilder.CreateMagnetoApiUri(HubEndPoint, MagnetoUniqueID, MagnetoKey, _machineID, "GetAutoSentinelConfigLink");
            using var res = await _httpClient.GetAsync(uri);
            res.EnsureSuccessStatusCode();

            var resultData = Newtonsoft.Json.JsonConvert.DeserializeAnonymousType(await res.Content.ReadAsStringAsync(), new { success = false, message = (string)null, shortenedUrl = (string)null, shortenedUrlDomain = (string)null });

            return (resultData.success, resultData.success ? resultData.shortenedUrl : resultData.message);
        }

        /// <summary>
        /// The server action here is GetSentinelMagicLink, and the result fields map through as in
        /// SendMagicLink.
        /// </summary>
        public async Task<(bool success, string message)> GetSentinelConfigLink(string sentinelUniqueID)
        {
            var uri = ApiUriBuilder.CreateMagnetoApiUri(HubEndPoint, MagnetoUniqueID, MagnetoKey, _machineID, "GetSentinelMagicLink",
                  ("sentinelUniqueID", sentinelUniqueID));
            using var res = await _httpClient.GetAsync(uri);

            res.EnsureSuccessStatusCode();

            var resultData = Newtonsoft.Json.JsonConvert.DeserializeAnonymousType(await res.Content.ReadAsStringAsync(), new { success = false, message = (string)null });

            return (resultData.success, resultData.message);
        }

        public async Task<(bool success, string message)> SendSentinelAutoConfigLink(string destinationEmail)
        {
            var uri = ApiUriBuilder.CreateMagnetoApiUri(HubEndPoint, MagnetoUniqueID, MagnetoKey, _machineID, "SendSentinelAutoConfigLink",
                 ("destinationEmail", destinationEmail));
            using var res = await _httpClient.GetAsync(uri);

            res.EnsureSuccessStatusCode();

            var resultData = Newtonsoft.Json.JsonConvert.DeserializeAnonymousType(await res.Content.ReadAsStringAsync(), new { success = false, message = (string)null });

            return (resultData.success, resultData.message);
        }

        /// <summary>
        /// hubSentinelID is sent as sentinelID, and the three JSON fields come back as the tuple.
        /// </summary>
        public async Task<(int allSessionCount, int associatedSessionsCount, SentinelInfo info)> GetSentinelInfo(long hubSentinelID)
        {
            var uri = ApiUriBuilder.CreateMagnetoApiUri(HubEndPoint, MagnetoUniqueID, MagnetoKey, _machineID, "GetSentinelInfo",
                ("sentinelID", hubSentinelID));
            using (var res = await _httpClient.GetAsync(uri))
            {
                res.EnsureSuccessStatusCode();
                var resultData = Newtonsoft.Json.JsonConvert.DeserializeAnonymousType(
                    await res.Content.ReadAsStringAsync(), new { allSessionCount = 0, associatedSessionsCount = 0, info = (SentinelInfo)null });
                return (resultData.allSessionCount, resultData.associatedSessionsCount, resultData.info);
            }
        }

        /// <summary>
        /// True only when status is exactly "ok", compared case-sensitively; any other value gives
        /// false, while HTTP errors throw.
        /// </summary>
        public async Task<bool> IsValidMagnetoCredentials()
        {
            var uri = ApiUriBuilder.CreateMagnetoApiUri(HubEndPoint, MagnetoUniqueID, MagnetoKey, _machineID, "ValidateCredentials");
            using var res = await _httpClient.GetAsync(uri);
            res.EnsureSuccessStatusCode();
            var resultData = Newtonsoft.Json.JsonConvert.DeserializeAnonymousType(await res.Content.ReadAsStringAsync(), new { status = "" });
            return resultData.status == "ok";
        }
        /// <summary>
        /// Returns the raw response body without parsing it.
        /// </summary>
        public async Task<string> GetSentinelConfigLinkID(string sentinelUniqueID)
        {
            var uri = ApiUriBuilder.CreateMagnetoApiUri(HubEndPoint, MagnetoUniqueID, MagnetoKey, _machineID, "GetSentinelConfigLinkID",
                ("sentinelUniqueID", sentinelUniqueID));
            using var res = await _httpClient.GetAsync(uri);
            res.EnsureSuccessStatusCode();
            return await res.Content.ReadAsStringAsync();
        }

        /// <summary>
        /// Sends the IDs as a JSON array in a POST body. It returns true or throws, never false.
        /// </summary>
        public async Task<bool> AdoptSessions(IEnumerable<string> sessionIds)
        {
            var uri = GetAuthorizedMagHubUri("AdoptSessions");
            using (var res = await _httpClient.PostAsync(uri,
                    new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(sessionIds.ToArray()), Encoding.UTF8, "application/json")))
            {
                res.EnsureSuccessStatusCode();
                return true;
            }
        }

        /// <summary>
        /// Builds the same authorized URI that the other calls build inline.
        /// </summary>
        private Uri GetAuthorizedMagHubUri(string action, params (string, object)[] queryParams)
        {
            return ApiUriBuilder.CreateMagnetoApiUri(HubEndPoint, MagnetoUniqueID, MagnetoKey, _machineID, action, queryParams);
        }

        /// <summary>
        /// Only the first call does anything. Closed handlers run first, and their exceptions are
        /// reported silently so that shutdown goes on. Cancelling before completing the blocks
        /// makes their completion checks return quietly and stops the maintainer from reconnecting.
        /// </summary>
        public void Close()
        {
            if (_cancelToken.IsCancellationRequested)
            {
                return; //already closed
            }
            try
            {
                Closed?.Invoke();
            }
            catch (Exception e)
            {
                HandleContextException(e, true);
            }
            _cancelToken.Cancel();
            magnetoConnection?.Close();
            _reactiveStreamDisposables.Dispose();

            _messageInboxQueue.Complete();
            MagnetoMessageOutboxQueue.Complete();
        }
    }
}
