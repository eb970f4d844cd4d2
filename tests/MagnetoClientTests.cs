/*
 * Runs a real MagnetoClient against an in-process MagHub stub that listens on a local port and
 * records every message and outgoing action. The tests start the connection maintainer and poll
 * the stub's recorded state until the expected outcome appears. They cover the order of connection
 * states, reconnecting after a drop or a failed sync, the two rejection cases, session sync,
 * running batches one session at a time, waiting for replies, the sentinel and account HTTP calls,
 * and a single clean Close.
 */
using MagHubClient;
using MagHubShared;
using MagHubShared.ClientConnection;
using MagHubShared.Data_Transfer_Objects;
using MagHubShared.Messaging.Messages.HubMessages;
using MagHubShared.Messaging.Messages.MagnetoMessages;
using MagHubShared.Messaging.Messages.SentinelMessages;
using MagHubShared.SessionSyncState;
using MagHubStub;
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

public class MagnetoClientTests
{
    /// <summary>
    /// The security key the stub hub expects; clients built with another key are rejected.
    /// </summary>
    const string Key = "secret-key";

    /// <summary>
    /// Fixed client details, so the test can check what reaches the hub in the
    /// ClientDetailsMessage.
    /// </summary>
    class Details : IClientInfo
    {
        public ClientPlatform Platform => ClientPlatform.Linux;
        public bool ServiceRunning => true;
        public string Version => "2.1";
        public string MachineID => "m-1";
        public string MachineName => "desk";
    }

    /// <summary>
    /// Port 0 lets the system pick a free port, and a fresh unique id per hub keeps tests that run
    /// in parallel apart.
    /// </summary>
    static MagHub StartHub() => MagHub.Start("http://127.0.0.1:0", Guid.NewGuid().ToString("N"), Key);

    /// <summary>
    /// Builds a client that uses the hub's address, id and key unless told otherwise. The sync
    /// callback returns the given sessions, or none.
    /// </summary>
    static MagnetoClient NewClient(MagHub hub, string key = Key, string id = null, CerebroSessionSyncRequest[] sessions = null, int? threads = null) =>
        new MagnetoClient(new MagHubConfigUrl(hub.Address, id ?? hub.UniqueID, key), "m-1", "2.1", 0,
            _ => sessions ?? new CerebroSessionSyncRequest[0], threads, () => new Details());

    /// <summary>
    /// Polls every 20 ms and throws TimeoutException after 20 seconds, so a test that hangs fails
    /// instead of blocking.
    /// </summary>
    static async Task Until(Func<bool> condition)
    {
        var sw = Stopwatch.StartNew();
        while (!condition())
        {
            if (sw.Elapsed > TimeSpan.FromSeconds(20))
                throw new TimeoutException();
            await Task.Delay(20);
        }
    }

    static async Task<MagnetoClient> Connected(MagHub hub, CerebroSessionSyncRequest[] sessions = null, int? threads = null)
    {
        var client = NewClient(hub, sessions: sessions, threads: threads);
        client.StartConnectionMaintainer();
        // The hub receives the client details only at the end of a successful connection, so this
        // marks the client as fully connected.
        await Until(() => hub.Received.OfType<ClientDetailsMessage>().Any());
        return client;
    }

    [Fact]
    public async Task KeepsALiveConnectionAndReconnectsAfterADrop()
    {
        using var hub = StartHub();
        var client = NewClient(hub);
        var states = new ConcurrentQueue<MagHubClientConnectionState>();
        int established = 0;
        client.ConnectionChanged += states.Enqueue;
        client.ConnectionEstablished += () => Interlocked.Increment(ref established);
        client.StartConnectionMaintainer();
        await Until(() => hub.Received.OfType<ClientDetailsMessage>().Any());

        // A first connection passes through exactly these three states, in this order.
        Assert.Equal(new[] { MagHubClientConnectionState.AttemptingConnection, MagHubClientConnectionState.SyncingData, MagHubClientConnectionState.ConnectionEstablished }, states);
        var details = hub.Received.OfType<ClientDetailsMessage>().Single();
        Assert.Equal((hub.UniqueID, ClientPlatform.Linux, "desk"), (details.UniqueID, details.Platform, details.MachineName));

        hub.DropConnection();
        // established reaching 2 shows the client reconnected on its own after the drop, and the
        // hub counts a second identification.
        await Until(() => established == 2 && client.IsConnected && hub.IsClientConnected);
        Assert.Equal(2, hub.Identifications);
        client.Close();
    }

    [Fact]
    public async Task RetriesAFailedSyncOnAFreshConnectionAndNeedsNoClientDetails()
    {
        using var hub = StartHub();
        int calls = 0;
        // The sync callback throws on its first call only, which fails the first connection during
        // SyncingData.
        var client = new MagnetoClient(new MagHubConfigUrl(hub.Address, hub.UniqueID, Key), "m-1", "2.1", 0,
            _ => Interlocked.Increment(ref calls) == 1 ? throw new InvalidOperationException("store busy") : new CerebroSessionSyncRequest[0]);
        var states = new ConcurrentQueue<MagHubClientConnectionState>();
        var errors = new ConcurrentQueue<Exception>();
        bool waiting = false;
        client.ConnectionChanged += states.Enqueue;
        client.ContextException += (e, _) => errors.Enqueue(e);
        // This log line marks the point where the client waits for the failed socket to close
        // before it tries again.
        client.InfoLogger += (m, _) => waiting |= m.StartsWith("Waiting on socket close");
        client.StartConnectionMaintainer();
        await Until(() => waiting);
        // The pause gives the second attempt time to finish before its states are checked.
        await Task.Delay(300);

        var attempt = new[] { MagHubClientConnectionState.AttemptingConnection, MagHubClientConnectionState.SyncingData };
        // The failed attempt and the retry each show AttemptingConnection and SyncingData, and
        // only the retry reaches ConnectionEstablished.
        Assert.Equal(attempt.Concat(attempt).Append(MagHubClientConnectionState.ConnectionEstablished), states);
        Assert.Equal("store busy", Assert.Single(errors).Message);
        Assert.Equal(2, hub.Identifications);
        Assert.True(client.IsConnected && hub.IsClientConnected);
        // The connection is established on the retry, yet the hub never gets a
        // ClientDetailsMessage in this run.
        Assert.Empty(hub.Received.OfType<ClientDetailsMessage>());
        client.Close();
    }

    [Fact]
    public async Task WrongKeyKeepsRetryingWhileUnknownCredentialsStop()
    {
        using var hub = StartHub();
        var wrongKey = NewClient(hub, key: "bad");
        var unknown = NewClient(hub, id: "nobody");
        var wrongKeyReasons = new ConcurrentQueue<StreamConnectionResult>();
        var unknownReasons = new ConcurrentQueue<StreamConnectionResult>();
        wrongKey.ConnectionRejected += wrongKeyReasons.Enqueue;
        unknown.ConnectionRejected += unknownReasons.Enqueue;
        wrongKey.StartConnectionMaintainer();
        unknown.StartConnectionMaintainer();

        // both first attempts start together, so an unknown client's retry would come with the second wrong-key one
        await Until(() => wrongKeyReasons.Count == 2);
        // The extra second leaves room for a retry from the unknown client to show up if one were
        // made.
        await Task.Delay(1000);
        Assert.All(wrongKeyReasons, r => Assert.Equal(StreamConnectionResult.IncorrectClientSecurityKey, r));
        // The unknown client is rejected once and does not try again, while the wrong-key client
        // keeps trying.
        Assert.Equal(new[] { StreamConnectionResult.UnmatchedUniqueCredentialsKey }, unknownReasons);
        Assert.Contains("IncorrectClientSecurityKey", wrongKey.LastConnectionErrorMessage);
        Assert.Contains("UnmatchedUniqueCredentialsKey", unknown.LastConnectionErrorMessage);
        Assert.False(wrongKey.IsConnected);
        // The unknown client is not closed here, since it made no further attempt during the wait.
        wrongKey.Close();
    }

    [Fact]
    public async Task SyncsRegisteredSessionsOnConnect()
    {
        using var hub = StartHub();
        var sessions = new[] { new CerebroSessionSyncRequest { SessionUniqueId = "s1" }, new CerebroSessionSyncRequest { SessionUniqueId = "s2" } };
        var client = NewClient(hub, sessions: sessions);
        var loaded = new ConcurrentQueue<string>();
        var errors = new ConcurrentQueue<Exception>();
        client.LoadUptoDateEntitiesForSession += loaded.Enqueue;
        client.ContextException += (e, _) => errors.Enqueue(e);
        client.StartConnectionMaintainer();
        await Until(() => hub.Received.OfType<ClientDetailsMessage>().Any());

        // The order is sorted before comparing, because the test does not fix the order in which
        // sessions are handled.
        Assert.Equal(new[] { "s1", "s2" }, loaded.OrderBy(s => s));
        var requested = hub.Received.OfType<CerebroSessionSyncRequest>().Select(r => (r.SessionUniqueId, r.RequestId)).OrderBy(r => r);
        var upToDate = hub.Received.OfType<CerebroSessionUptoDate>().Select(r => (r.SessionUniqueId, r.RequestId)).OrderBy(r => r);
        Assert.Equal(2, requested.Count());
        // Each sync request is answered with an up-to-date message carrying the same session and
        // request id pair.
        Assert.Equal(requested, upToDate);
        Assert.Empty(errors);
        client.Close();

        // without a subscriber the sync fails and reports it
        var unhandled = NewClient(hub, sessions: sessions);
        var unhandledErrors = new ConcurrentQueue<Exception>();
        unhandled.ContextException += (e, _) => unhandledErrors.Enqueue(e);
        unhandled.StartConnectionMaintainer();
        // One error is reported for each of the two sessions.
        await Until(() => unhandledErrors.Count == 2);
        Assert.All(unhandledErrors, e => Assert.Contains("without a SessionSyncStarted Handler", e.Message));
        unhandled.Close();
    }

    [Fact]
    public async Task HandlesBatchesOfOneSessionOneAtATime()
    {
        using var hub = StartHub();
        // With four handler threads, batches from different sessions can run at the same time.
        var client = await Connected(hub, threads: 4);
        // Indexed by session id; only 1 and 2 are used, so index 0 stays zero.
        var running = new int[3];
        int maxSameSession = 0, measured = 0;
        using var bothSessions = new ManualResetEventSlim();
        client.MessageHandledTimeMeasurement += _ => Interlocked.Increment(ref measured);
        client.MagHubMessageReceivedEvent += (_, e) =>
        {
            var session = ((BatchUpdateMessage)e.Message).SessionID;
            lock (running)
            {
                maxSameSession = Math.Max(maxSameSession, ++running[session]);
                if (running[1] > 0 && running[2] > 0)
                    bothSessions.Set();
            }
            // each batch stays in its handler until sessions 1 and 2 are handled together
            bothSessions.Wait(TimeSpan.FromSeconds(5));
            lock (running)
                running[session]--;
        };

        var sentinel = await client.CreateSentinel("front");
        using var http = new HttpClient();
        // Two batches for session 1 and one for session 2, all posted to the hub's sentinel
        // endpoint.
        foreach (var session in new[] { 1, 1, 2 })
        {
            var res = await http.PostAsync(new Uri(hub.Address, $"api/sentinel/{sentinel.UniqueID}/BatchUpdate"),
                new StringContent("{\"SessionID\":" + session + "}", Encoding.UTF8, "application/json"));
            Assert.Contains("\"success\":true", await res.Content.ReadAsStringAsync());
        }
        // All three batches have finished once the timing event has fired three times.
        await Until(() => measured == 3);
        Assert.True(bothSessions.IsSet);
        // The two session-1 batches never overlapped, even though session 2 ran alongside one of
        // them.
        Assert.Equal(1, maxSameSession);
        client.Close();
    }

    [Fact]
    public async Task ExpectedResponsesAreClaimedOrPeekedAndSyncStatesSent()
    {
        using var hub = StartHub();
        var client = await Connected(hub);
        var seen = new ConcurrentQueue<object>();
        client.MagHubMessageReceivedEvent += (_, e) => seen.Enqueue(e.Message);
        using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(20));

        var claimed = await client.SendMessageWithExpectedResponse<CerebroSessionSyncLockAcquired>(cts.Token,
            new CerebroSessionSyncRequest { SessionUniqueId = "a", RequestId = "r1" }, m => m.RequestId == "r1", peekOnly: false);
        var peeked = await client.SendMessageWithExpectedResponse<CerebroSessionSyncLockAcquired>(cts.Token,
            new CerebroSessionSyncRequest { SessionUniqueId = "b", RequestId = "r2" }, m => m.RequestId == "r2");
        Assert.Equal(("a", true), (claimed.SessionUniqueId, claimed.Successful));
        Assert.Equal("b", peeked.SessionUniqueId);
        // messages are handled in order, so once r2 reached the subscribers r1 would have too
        await Until(() => seen.OfType<CerebroSessionSyncLockAcquired>().Any(m => m.RequestId == "r2"));
        Assert.DoesNotContain(seen.OfType<CerebroSessionSyncLockAcquired>(), m => m.RequestId == "r1");

        client.SendRegisteredSyncState(new MagnetoSessionSyncState { SentinelID = 7, SessionID = 9 });
        await Until(() => hub.Received.OfType<SyncSessionRequestMessage>().Any());
        var sync = hub.Received.OfType<SyncSessionRequestMessage>().Single();
        // The session id appears both on the request message and inside the sync state it carries.
        Assert.Equal((7L, 9L, 9L), (sync.SentinelID, sync.SessionID, sync.SyncState.SessionID));
        client.Close();
    }

    [Fact]
    public async Task InjectorCompletesFittingAwaitersAndClaimsOnlyForNonPeekers()
    {
        var injector = new BufferBlockInjector();
        var claim = injector.WaitForResponse<CerebroSessionUptoDate>(m => m.RequestId == "2", false, CancellationToken.None);
        var peek = injector.WaitForResponse<CerebroSessionUptoDate>(m => true, true, CancellationToken.None);

        // A message of another type fulfils neither awaiter, and false means it was not taken.
        Assert.False(injector.ReleaseAwaitersAndPossiblyHandle(new CerebroSessionSyncRequest { RequestId = "2" }));
        // The peek awaiter accepts any reply and completes, but the result is false because a
        // peeker does not take the message; the claim's predicate rejects "3".
        Assert.False(injector.ReleaseAwaitersAndPossiblyHandle(new CerebroSessionUptoDate { RequestId = "3" }));
        Assert.Equal("3", (await peek).RequestId);
        Assert.False(claim.IsCompleted);
        // The matching reply completes the claim, and true tells the caller the message is now
        // taken.
        Assert.True(injector.ReleaseAwaitersAndPossiblyHandle(new CerebroSessionUptoDate { RequestId = "2" }));
        Assert.Equal("2", (await claim).RequestId);
        // A second identical reply finds no awaiter left, because each completed awaiter is
        // removed.
        Assert.False(injector.ReleaseAwaitersAndPossiblyHandle(new CerebroSessionUptoDate { RequestId = "2" }));

        using var cts = new CancellationTokenSource();
        var cancelled = injector.WaitForResponse<CerebroSessionUptoDate>(m => true, false, cts.Token);
        cts.Cancel();
        // Cancelling the token completes the awaiter as cancelled at once, and afterwards it no
        // longer takes messages.
        Assert.True(cancelled.IsCanceled);
        Assert.False(injector.ReleaseAwaitersAndPossiblyHandle(new CerebroSessionUptoDate()));
    }

    [Fact]
    public async Task ManagesSentinelsOverTheApi()
    {
        using var hub = StartHub();
        var client = NewClient(hub);
        var front = await client.CreateSentinel("front");
        var back = await client.CreateSentinel("back");
        // Sentinels are listed in the order they were created.
        Assert.Equal(new[] { front.UniqueID, back.UniqueID }, (await client.GetClusterSentinels()).Select(s => s.UniqueID));

        await client.UpdateSentinelName(front.UniqueID, "Desk #2 & co");
        // The stub records a reconnect request in SentOut under the sentinel's unique id.
        await client.ForceReconnect(front.UniqueID);
        Assert.Contains("reconnect " + front.UniqueID, hub.SentOut);
        // GetSentinelInfo is looked up by the numeric ID, not the unique id.
        var info = await client.GetSentinelInfo(front.ID);
        // The name with # and & comes back unchanged.
        Assert.Equal((front.UniqueID, "Desk #2 & co"), (info.info.UniqueID, info.info.Name));

        await client.DeleteSentinel(back.UniqueID, true);
        Assert.Equal(new[] { front.UniqueID }, (await client.GetClusterSentinels()).Select(s => s.UniqueID));
        // Once the sentinel is deleted, the server's error text is wrapped in this fixed prefix
        // and thrown as a plain Exception.
        var ex = await Assert.ThrowsAsync<Exception>(() => client.ForceReconnect(back.UniqueID));
        Assert.Equal("Error from server while forcing reconnect of sentinel: Unknown sentinel " + back.UniqueID, ex.Message);

        // With a bad key the listing returns null instead of throwing.
        Assert.Null(await NewClient(hub, key: "bad").GetClusterSentinels());
    }

    [Fact]
    public async Task SendsLinksAndManagesTheAccount()
    {
        using var hub = StartHub();
        var client = NewClient(hub);
        var sentinel = await client.CreateSentinel("front");

        var link = await client.GetSentinelConfigLink(sentinel.UniqueID);
        Assert.True(link.success);
        // The config link ends with the link id the hub issues for that sentinel.
        Assert.EndsWith("/" + await client.GetSentinelConfigLinkID(sentinel.UniqueID), link.message);
        Assert.True((await client.SendMagicLink(sentinel.UniqueID, "a@b.example")).success);
        // Failures come back as a success flag and the server's message, not as an exception.
        Assert.Equal((false, "Unknown sentinel x"), await client.SendMagicLink("x", "a@b.example"));

        var auto = await client.GetAutoSentinelConfigLink();
        Assert.True(auto.success);
        Assert.StartsWith(hub.Address.ToString(), auto.message);
        Assert.True((await client.SendSentinelAutoConfigLink("c@d.example")).success);
        // Each mail is recorded with its recipient and the link it carried, in the order sent.
        Assert.Equal(new[] { "mail a@b.example " + link.message, "mail c@d.example " + auto.message }, hub.SentOut);

        Assert.True(await client.AdoptSessions(new[] { "s1", "s2" }));
        Assert.Equal(new[] { "s1", "s2" }, hub.AdoptedSessions);

        Assert.True(await client.IsValidMagnetoCredentials());
        Assert.False(await NewClient(hub, key: "bad").IsValidMagnetoCredentials());
        // Deleting a magneto id other than the client's own throws, while deleting its own then
        // makes its credentials invalid.
        await Assert.ThrowsAsync<Exception>(() => client.DeleteMagneto("someone-else"));
        await client.DeleteMagneto(hub.UniqueID);
        Assert.False(await client.IsValidMagnetoCredentials());
    }

    [Fact]
    public async Task CloseEndsTheConnectionAndTheMaintainerOnce()
    {
        using var hub = StartHub();
        var client = await Connected(hub);
        int closed = 0;
        var errors = new ConcurrentQueue<Exception>();
        client.Closed += () => Interlocked.Increment(ref closed);
        client.ContextException += (e, _) => errors.Enqueue(e);
        EventHandler<UnobservedTaskExceptionEventArgs> unobserved = (_, e) =>
        {
            // Only exceptions tagged with this hub's magneto id are counted, so faults from other
            // tests running in parallel are ignored.
            if (e.Exception.Flatten().InnerExceptions.Any(x => Equals(x.Data["MagnetoUniqueID"], hub.UniqueID)))
                errors.Enqueue(e.Exception);
        };
        TaskScheduler.UnobservedTaskException += unobserved;
        try
        {
            client.Close();
            // The second Close is ignored: Closed fires once.
            client.Close();
            Assert.Equal(1, closed);
            Assert.False(client.IsConnected);
            await Until(() => !hub.IsClientConnected);
            // The pause and the forced collection let any faulted task that nobody observed be
            // finalized and raise UnobservedTaskException before errors is checked.
            await Task.Delay(300);
            GC.Collect();
            GC.WaitForPendingFinalizers();
            // A single identification shows the maintainer did not reconnect after Close.
            Assert.Equal(1, hub.Identifications);
            Assert.Empty(errors);
        }
        finally
        {
            TaskScheduler.UnobservedTaskException -= unobserved;
        }
    }
}
