/*
 * Runs each part once in turn against locally started servers and a temporary folder, and prints
 * the results. A hub client creates and lists sentinels, a SQLite file gets its queries and two
 * rows, an update check runs against a local update server, the expiry banner's action is pressed,
 * and a GUID and a time span are converted and printed. The folder is removed even when a step
 * throws, after SQLite's pooled connections are released.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using App;
using AppKit;
using Common;
using CoreGraphics;
using f;
using MagHubClient;
using MagHubShared;
using MagHubShared.Data_Transfer_Objects;
using MagHubShared.Messaging.Messages.MagnetoMessages;
using Microsoft.Data.Sqlite;
using Newtonsoft.Json.Linq;
using Resources;
using Seldevel.Utils;
using Storage;
using Updates;

// Runs the parts once each, as a caller and host would, on the stand-ins in stubs/ and on input it
// makes itself, and prints what comes back.
class Program
{
    /// <summary>
    /// Fixed machine details, handed to the client as its clientDetailsGetter.
    /// </summary>
    class Details : IClientInfo
    {
        public ClientPlatform Platform => ClientPlatform.Linux;
        public bool ServiceRunning => true;
        public string Version => "1.0";
        public string MachineID => "example-machine";
        public string MachineName => Environment.MachineName;
    }

    static async Task Main()
    {
        // A fresh folder per run keeps runs from sharing a database or an override file.
        string folder = Path.Combine(Path.GetTempPath(), "parts-example-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        try
        {
            await Hub();
            Store(folder);
            await CheckForUpdate(folder);
            Banner();
            string guid = Guid.NewGuid().ToString();
            string encoded = GuidCodec.EncodeGuid(guid);
            Console.WriteLine($"guid {guid} -> {encoded} -> {GuidCodec.DecodeToGuid(encoded)}");
            Console.WriteLine("\"1,5d\" -> " + TimeSpanParser.TimeSpanFromString("1,5d").ToDisplayString());
        }
        finally
        {
            // Pooled SQLite connections keep the database file open; clearing the pools first lets
            // the folder be deleted.
            SqliteConnection.ClearAllPools();
            Directory.Delete(folder, true);
        }
    }

    static async Task Hub()
    {
        const string key = "example-key";
        // Port 0 lets the server pick a free port, which is read back from hub.Address; the hub
        // accepts only this unique ID and key.
        using (var hub = MagHubStub.MagHub.Start("http://127.0.0.1:0", GuidExtensions.NewBase32Guid(), key))
        {
            // The client must present the hub's UniqueID and the same key, or the hub rejects its
            // stream and API calls.
            var client = new MagnetoClient(new MagHubConfigUrl(hub.Address, hub.UniqueID, key), "example-machine", "1.0", 0,
                _ => new CerebroSessionSyncRequest[0], clientDetailsGetter: () => new Details());
            var established = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            client.ConnectionChanged += state => Console.WriteLine("hub connection: " + state);
            client.ConnectionEstablished += () => established.TrySetResult(true);
            client.StartConnectionMaintainer();
            // Waits up to 30 seconds for the first ConnectionEstablished before any API call;
            // WaitAsync throws TimeoutException if it never comes.
            await established.Task.WaitAsync(TimeSpan.FromSeconds(30));
            await client.CreateSentinel("office");
            await client.CreateSentinel("branch");
            foreach (var sentinel in await client.GetClusterSentinels())
                Console.WriteLine($"sentinel {sentinel.ID}: {sentinel.Name} ({sentinel.UniqueID})");
            client.Close();
        }
    }

    static void Store(string folder)
    {
        string file = Path.Combine(folder, "values.db");
        using (var connection = new SqliteConnection("Data Source=" + file))
        {
            connection.Open();
            foreach (var query in new Batches.QueryBase[] { new TableQuery(), new IndexQuery() })
            {
                query.Prepare(connection);
                query.Execute();
            }
            var write = new ParameterizedQuery();
            write.Prepare(connection);
            // One prepared write is reused for both rows by setting its parameter values before
            // each Execute.
            foreach (var (key, value) in new[] { (1L, "first"), (2L, "second") })
            {
                write.KeyParameter.Value = key;
                write.ValueParameter.Value = value;
                write.Execute();
            }
        }
        Console.WriteLine("stored two values in " + file);
    }

    static async Task CheckForUpdate(string folder)
    {
        var release = new UpdateServer.Release("99.0", "Version 99.0 is out.", "What changed in 99.0.", "https://download.invalid/",
            DateTimeOffset.Now.AddDays(30), DateTimeOffset.Now.AddDays(60));
        using (var server = UpdateServer.Server.Start("http://127.0.0.1:0", release))
        {
            // The local overrides point the check at the update-server stand-in.
            LocalOverrides.DataFolder = folder;
            // The override file maps the key returned by StringTable.ig() to the local server's
            // address, and DataFolder is set to the folder the file is written to before the check
            // runs.
            File.WriteAllText(Path.Combine(folder, "overrides.json"), new JObject { [StringTable.ig()] = server.Address }.ToString());
            await UpdateChecker.CheckForUpdateAsync(ft.Settings, true);
        }
        // The prompt is read back from the application's modal window, and the values of its text
        // fields are printed.
        var prompt = NSApplication.SharedApplication.ModalWindow;
        Console.WriteLine("update prompt: " + string.Join(" | ", prompt.ContentView.Subviews.OfType<NSTextField>().Select(l => l.StringValue)));
    }

    static void Banner()
    {
        var banner = new ExpiryBannerView { Frame = new CGRect(0, 0, 600, ExpiryBannerView.BannerHeight) };
        banner.BannerText = "Your maintenance has ended.";
        // Single throws unless the banner holds exactly one TrialSegmentControl.
        var renew = banner.Subviews.OfType<TrialSegmentControl>().Single();
        renew.SelectedSegment = 0;
        // Selecting segment 0 and sending the control's action acts as a click on that segment;
        // the URL it opened is then read from NSWorkspace's OpenedUrls.
        renew.SendAction(null, null);
        Console.WriteLine($"banner \"{banner.BannerText}\", {banner.SegmentLabel} opened {NSWorkspace.SharedWorkspace.OpenedUrls.Last()}");
    }
}
