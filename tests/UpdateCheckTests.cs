/*
 * Exercises the update checker against a local HTTP server, covering manual and automatic checks,
 * stored and built-in fallbacks, overrides and the trial expiry of debug builds. UpdatesFixture
 * gives each test a new data folder and resets the static state the checker and the AppKit types
 * share. Its helpers start a server that advertises one release, write the overrides file the
 * checker reads from that folder, read back the modal prompt, and answer the blocking alert. Tests
 * in the "Updates" collection run one at a time because of that shared state.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using App;
using AppKit;
using f;
using Foundation;
using LocalizationResources;
using Newtonsoft.Json.Linq;
using NLog.Config;
using NLog.Targets;
using PingPlotter.Mac;
using Resources;
using UpdateServer;
using Updates;
using Xunit;

/// <summary>
/// Parallel runs are turned off because LocalOverrides.DataFolder, ft.Settings, NSAlert.Shown, the
/// modal window and the main bundle's InfoDictionary are static and shared by every test here.
/// </summary>
[CollectionDefinition( "Updates", DisableParallelization = true )]
public class UpdatesCollection { }

/// <summary>
/// Gives each test a fresh data folder and clean shared AppKit state.
/// </summary>
public abstract class UpdatesFixture : IDisposable
{
    /// <summary>
    /// The timeout bounds every awaited check, so a hang fails the test instead of stalling the
    /// run.
    /// </summary>
    protected static readonly TimeSpan Timeout = TimeSpan.FromSeconds( 30 );
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own folder.
    /// </summary>
    private readonly string folder = Path.Combine( Path.GetTempPath(), Guid.NewGuid().ToString( "N" ) );

    protected UpdatesFixture()
    {
        Directory.CreateDirectory( folder );
        LocalOverrides.DataFolder = folder;
        ft.Settings = new PlatformSettings();
        NSAlert.Shown = null;
        // Stopping any modal window left over from another test means Prompt sees only what this
        // test opens.
        NSApplication.SharedApplication.StopModal();
        NSBundle.MainBundle.InfoDictionary.Clear();
    }

    public void Dispose()
    {
        NSBundle.MainBundle.InfoDictionary.Clear();
        // The recursive delete also removes overrides.json and any settings the checks saved into
        // the folder.
        Directory.Delete( folder, true );
    }

    protected static Server Serve( string latest, string user = null, string password = null )
    {
        // Port 0 lets the system pick a free port, and callers take the real URL from Address;
        // Serve("99.0") advertises the alert text "alert 99.0".
        return Server.Start( "http://127.0.0.1:0", new Release( latest, "alert " + latest, "what changed", "https://download.invalid/", DateTimeOffset.Now.AddDays( 10 ), DateTimeOffset.Now.AddDays( 20 ) ), user, password );
    }

    protected static void Overrides( string address, params (string key, string value)[] more )
    {
        // The server address is stored under the key from StringTable.ig(); extra pairs are added
        // after it and overwrite on a repeated key.
        JObject o = new JObject { [StringTable.ig()] = address };
        foreach ( var (key, value) in more ) o[key] = value;
        File.WriteAllText( Path.Combine( LocalOverrides.DataFolder, "overrides.json" ), o.ToString() );
    }

    protected static string[] Prompt()
    {
        NSWindow window = NSApplication.SharedApplication.ModalWindow;
        // Returns null when no modal window is open; otherwise the label texts in subview order,
        // for example { "alert 99.0", "99.0" }.
        return window?.ContentView.Subviews.OfType<NSTextField>().Select( l => l.StringValue ).ToArray();
    }

    /// <summary>
    /// Waits for the alert a manual check shows, checks its text and OK button, and clicks it.
    /// </summary>
    protected static async Task AnswerAlert( Task check, string text )
    {
        // The loop polls every 25 ms up to 1200 times, about 30 seconds, which matches Timeout.
        for ( int i = 0; i < 1200 && NSAlert.Shown == null; i++ ) await Task.Delay( 25 );
        Assert.NotNull( NSAlert.Shown );
        // The check must still be pending while the alert is up, which proves that it waits for
        // the alert to be answered.
        Assert.False( check.IsCompleted );
        Assert.Equal( text, NSAlert.Shown.MessageText );
        Assert.Equal( Strings.DialogOkayButton, Assert.Single( NSAlert.Shown.Buttons ).Title );
        // Clicking the single OK button lets the check finish; Shown is then reset so a later wait
        // does not see this stale alert.
        NSAlert.Shown.Buttons[0].PerformClick( null );
        await check.WaitAsync( Timeout );
        NSAlert.Shown = null;
    }

    protected static Task Check( PlatformSettings settings, bool manual = false )
    {
        // WaitAsync throws a TimeoutException if the check takes longer than 30 seconds.
        return UpdateChecker.CheckForUpdateAsync( settings, manual ).WaitAsync( Timeout );
    }

    protected static MemoryTarget Log()
    {
        // The layout joins the logger name and the message with "|", which is the form the tests
        // compare against.
        MemoryTarget memory = new MemoryTarget { Layout = "${logger}|${message}" };
        LoggingConfiguration config = new LoggingConfiguration();
        config.AddRuleForAllLevels( memory );
        // Replacing the whole configuration sends every level from every logger only to this
        // memory target.
        Logging.LogFactory().Configuration = config;
        return memory;
    }
}

[Collection( "Updates" )]
public class UpdateCheckTests : UpdatesFixture
{
    [Fact]
    public async Task ManualCheckPostsVersionSavesAnswerAndPromptsOrAlerts()
    {
        using Server server = Serve( "99.0" );
        Overrides( server.Address );
        PlatformSettings settings = ft.Settings;
        // Manual check against a server advertising a newer release.
        await Check( settings, true );

        // Exactly one request is posted, carrying the running app's version text and a fixed value
        // from the string table.
        var post = Assert.Single( server.Posts );
        Assert.Equal( RunningApp.Current().MainAssembly().VersionText(), post[StringTable.iH()] );
        Assert.Equal( StringTable.bN(), post[StringTable.ih()] );
        Assert.Equal( "99.0", JObject.Parse( settings.LastVersioncheckResults ).Value<string>( StringTable.iA() ) );
        Assert.Equal( RunningApp.Current().MainAssembly().VersionText(), settings.LastCheckedVersionNumber );
        Assert.InRange( settings.LastVersionCheckDate, DateTime.Now.AddMinutes( -1 ), DateTime.Now );
        // Reloading through ft.Load shows that the answer and the check date were saved, not only
        // set in memory.
        PlatformSettings saved = ft.Load();
        Assert.Equal( settings.LastVersioncheckResults, saved.LastVersioncheckResults );
        Assert.Equal( settings.LastVersionCheckDate, saved.LastVersionCheckDate );
        Assert.Equal( new[] { "alert 99.0", "99.0" }, Prompt() );

        // The prompt from the first check is closed so that the next check can open its own
        // window.
        NSApplication.SharedApplication.StopModal();
        using Server current = Serve( "0.1" );
        Overrides( current.Address );
        // The server now advertises an older release, so a manual check shows a blocking alert
        // instead of a prompt.
        await AnswerAlert( UpdateChecker.CheckForUpdateAsync( settings, true ), "alert 0.1" );
        Assert.Null( Prompt() );
    }

    [Fact]
    public async Task AutomaticCheckFollowsTheNotifyChoiceAndFallsBackWhenTheServerIsDown()
    {
        Server server = Serve( "99.0" );
        Overrides( server.Address );
        // With notifications set to Never, no request reaches the server at all.
        await Check( new PlatformSettings { NotifyVersionMethod = NotifyVersionMethod.Never } );
        Assert.Empty( server.Posts );

        // A notification delay in the future still lets the check post, but it suppresses the
        // prompt.
        await Check( new PlatformSettings { DelayVersionNotificationTill = DateTime.Now.AddDays( 1 ) } );
        Assert.Single( server.Posts );
        Assert.Null( Prompt() );

        // NextVersion with a stored answer equal to the server's 99.0 shows nothing and keeps
        // NextVersion.
        PlatformSettings same = new PlatformSettings { NotifyVersionMethod = NotifyVersionMethod.NextVersion, LastVersioncheckResults = new JObject { [StringTable.iA()] = "99.0" }.ToString() };
        await Check( same );
        Assert.Null( Prompt() );
        Assert.Equal( NotifyVersionMethod.NextVersion, same.NotifyVersionMethod );

        // A stored 98.0 is older than the advertised 99.0, so the method switches back to Normal
        // and the prompt appears.
        PlatformSettings next = new PlatformSettings { NotifyVersionMethod = NotifyVersionMethod.NextVersion, LastVersioncheckResults = new JObject { [StringTable.iA()] = "98.0" }.ToString() };
        await Check( next );
        Assert.Equal( NotifyVersionMethod.Normal, next.NotifyVersionMethod );
        Assert.Equal( new[] { "alert 99.0", "99.0" }, Prompt() );

        NSApplication.SharedApplication.StopModal();
        // Once the server is disposed, checks can no longer reach it and must fall back on stored
        // data.
        server.Dispose();
        // The cached answer supplies both the alert text and the version that the prompt shows.
        string cached = new JObject { [StringTable.Iw()] = StringTable.aO(), [StringTable.Ix()] = "cached alert", [StringTable.Iz()] = "98.5" }.ToString();
        await Check( new PlatformSettings { LastVersioncheckResults = cached } );
        Assert.Equal( new[] { "cached alert", "98.5" }, Prompt() );

        NSApplication.SharedApplication.StopModal();
        // With no cache and no server, a manual check alerts with the text from the built-in JSON
        // in StringTable.hi().
        string builtIn = JObject.Parse( StringTable.hi() ).Value<string>( StringTable.Ix() );
        await AnswerAlert( UpdateChecker.CheckForUpdateAsync( new PlatformSettings(), true ), builtIn );
        Assert.Null( Prompt() );
    }

    [Fact]
    public async Task OverridesGiveCredentialsAndTheShownVersion()
    {
        using Server server = Serve( "99.0", "ann", "s3cret密码" );
        // The overrides give the credentials the server requires and a version text that replaces
        // 99.0 in the prompt.
        Overrides( server.Address, ( StringTable.ie(), "ann" ), ( StringTable.iF(), "s3cret密码" ), ( StringTable.Iz(), "local build" ) );
        await Check( new PlatformSettings(), true );
        Assert.Single( server.Posts );
        Assert.Equal( new[] { "alert 99.0", "local build" }, Prompt() );

        NSApplication.SharedApplication.StopModal();
        // With a wrong password the post count stays at one, and the check falls back to the
        // built-in alert.
        Overrides( server.Address, ( StringTable.ie(), "ann" ), ( StringTable.iF(), "wrong" ) );
        string builtIn = JObject.Parse( StringTable.hi() ).Value<string>( StringTable.Ix() );
        await AnswerAlert( UpdateChecker.CheckForUpdateAsync( new PlatformSettings(), true ), builtIn );
        Assert.Single( server.Posts );
    }

    [Fact]
    public async Task DebugBuildsExpireAfterTheTrialAndShowIt()
    {
        // The assembly file's last write time acts as the build date; it is saved here and
        // restored in finally so later tests are not affected.
        string file = typeof( UpdateChecker ).Assembly.Location;
        DateTime written = File.GetLastWriteTime( file );
        // The server is started and disposed at once, so the overrides point at an address that
        // does not answer.
        Server stopped = Serve( "99.0" );
        Overrides( stopped.Address );
        stopped.Dispose();
        try
        {
            // Even a 200-day-old build counts as expired only once the InfoDictionary entry
            // matches exactly.
            File.SetLastWriteTime( file, DateTime.Now.AddDays( -200 ) );
            Assert.False( UpdateChecker.IsTrialExpired() );
            // An entry with an extra suffix does not match.
            NSBundle.MainBundle.InfoDictionary[StringTable.ER()] = new NSString( StringTable.ES() + ".other" );
            Assert.False( UpdateChecker.IsInfoDictionaryMatch() );
            Assert.False( UpdateChecker.IsTrialExpired() );

            NSBundle.MainBundle.InfoDictionary[StringTable.ER()] = new NSString( StringTable.ES() );
            Assert.True( UpdateChecker.IsInfoDictionaryMatch() );
            Assert.True( UpdateChecker.IsTrialExpired() );
            // An expired build prompts even with Never; the first label wraps the write date plus
            // TrialDays in table text.
            await Check( new PlatformSettings { NotifyVersionMethod = NotifyVersionMethod.Never } );
            string expiry = File.GetLastWriteTime( file ).AddDays( UpdateChecker.TrialDays ).ToShortDateString();
            Assert.Equal( StringTable.ib() + expiry + StringTable.iC(), Prompt()[0] );

            NSApplication.SharedApplication.StopModal();
            // At 100 days the build is not expired, but the prompt uses different text, so the
            // assertions place TrialDays between 100 and 200.
            File.SetLastWriteTime( file, DateTime.Now.AddDays( -100 ) );
            Assert.False( UpdateChecker.IsTrialExpired() );
            await Check( new PlatformSettings() );
            expiry = File.GetLastWriteTime( file ).AddDays( UpdateChecker.TrialDays ).ToShortDateString();
            Assert.Equal( StringTable.ic() + expiry + StringTable.iD(), Prompt()[0] );

            NSApplication.SharedApplication.StopModal();
            // A build written now shows no prompt.
            File.SetLastWriteTime( file, DateTime.Now );
            Assert.False( UpdateChecker.IsTrialExpired() );
            await Check( new PlatformSettings() );
            Assert.Null( Prompt() );
        }
        finally
        {
            File.SetLastWriteTime( file, written );
        }
    }
}
