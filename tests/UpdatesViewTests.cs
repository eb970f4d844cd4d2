/*
 * Covers the version report builder, the expiry banner, the callback menu and its delegate, and
 * the crash exception. It reuses UpdatesFixture for isolated shared state and for capturing log
 * output in memory, which lets the report and menu tests compare logged "logger|message" strings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using App;
using AppKit;
using c;
using CoreGraphics;
using LocalizationResources;
using Menus;
using PingPlotter.Mac.Models;
using Resources;
using Updates;
using Xunit;

[Collection( "Updates" )]
public class UpdatesViewTests : UpdatesFixture
{
    [Fact]
    public void ReportAddsTokenLinesOnlyWithATokenAndLogsThroughTheNamedLogger()
    {
        var log = Log();
        string nl = Environment.NewLine;
        // Built from cz with null, the report is a single line; built with "token", it is five
        // lines, and the id is wrapped inside the second one.
        Assert.Equal( StringTable.Eu() + nl, VersionService.BuildReport( new cz( null ), "id-7" ) );
        string[] lines = { StringTable.ET(), StringTable.Et() + "id-7" + StringTable.cs(), StringTable.EU(), StringTable.Eu(), StringTable.EV() };
        Assert.Equal( string.Join( nl, lines ) + nl, VersionService.BuildReport( new cz( "token" ), "id-7" ) );
        string logged = StringTable.EW() + "|" + StringTable.Ew() + StringTable.Es();
        // Each of those two calls logs the same entry through the logger named by
        // StringTable.EW().
        Assert.Equal( new[] { logged, logged }, log.Logs );

        // A null argument yields an empty report and logs a different message.
        Assert.Equal( "", VersionService.BuildReport( null, "id-7" ) );
        Assert.StartsWith( StringTable.EW() + "|" + StringTable.Ew() + StringTable.Ev(), log.Logs.Last() );
    }

    [Fact]
    public void ExpiryBannerShowsTextRenewsAndHides()
    {
        ExpiryBannerView banner = new ExpiryBannerView();
        // The banner holds exactly one label and one segment control, and the control starts with
        // the renew text.
        Label label = Assert.Single( banner.Subviews.OfType<Label>() );
        TrialSegmentControl renew = Assert.Single( banner.Subviews.OfType<TrialSegmentControl>() );
        Assert.Equal( Strings.MaintenanceMenuRenewNow, renew.GetLabel( 0 ) );
        banner.BannerText = "Ends soon";
        Assert.Equal( "Ends soon", label.Value );
        Assert.Equal( "Ends soon", banner.BannerText );

        // In a 400-wide frame the control's right edge stays at 397; a longer label widens it
        // toward the left.
        banner.Frame = new CGRect( 0, 0, 400, 30 );
        banner.SegmentLabel = "Renew";
        Assert.Equal( "Renew", renew.GetLabel( 0 ) );
        double width = (double)renew.Frame.Width;
        Assert.Equal( 397.0, (double)( renew.Frame.X + renew.Frame.Width ) );
        banner.SegmentLabel = "Renew the plan";
        Assert.True( (double)renew.Frame.Width > width );
        Assert.Equal( 397.0, (double)( renew.Frame.X + renew.Frame.Width ) );

        var opened = NSWorkspace.SharedWorkspace.OpenedUrls;
        int count = opened.Count;
        // Segment 1 does nothing when sent its action; segment 0 opens the renew URL and then
        // clears the selection to -1.
        renew.SelectedSegment = 1;
        Assert.False( renew.SendAction( null, null ) );
        Assert.Equal( count, opened.Count );
        renew.SelectedSegment = 0;
        Assert.False( renew.SendAction( null, null ) );
        Assert.Equal( new Uri( StringTable.o() ).AbsoluteUri, opened.Last().AbsoluteString );
        Assert.Equal( -1, (int)renew.SelectedSegment );

        int kept = 0, removed = 0;
        Action keep = () => kept++, remove = () => removed++;
        // A removed handler is not called when the single item in segment 1's menu fires the
        // activated event.
        banner.AddActivatedHandler( keep );
        banner.AddActivatedHandler( remove );
        banner.RemoveActivatedHandler( remove );
        NSMenu menu = renew.GetMenu( 1 );
        Assert.Equal( Strings.MaintenanceMenuHideNotification, Assert.Single( menu.Items ).Title );
        menu.PerformActionForItem( 0 );
        Assert.Equal( (1, 0), (kept, removed) );

        // An appearance change resets the layer background to clear.
        banner.Layer.BackgroundColor = NSColor.Black.CGColor;
        banner.ViewDidChangeEffectiveAppearance();
        Assert.Same( NSColor.Clear.CGColor, banner.Layer.BackgroundColor );
    }

    [Fact]
    public void CallbackMenuRelaysEventsRunsItsCallbackLastAndLogsHandlerErrors()
    {
        var log = Log();
        List<string> order = new List<string>();
        List<NSMenuItem> lit = new List<NSMenuItem>();
        // The constructor's callback runs after the opened handlers, and a removed handler never
        // runs.
        CallbackMenu menu = new CallbackMenu( "Tools", () => order.Add( "callback" ) );
        Assert.Equal( "Tools", menu.Title );
        Action opened = () => order.Add( "opened" ), gone = () => order.Add( "removed" );
        Action<NSMenuItem> highlighted = lit.Add, unhooked = i => order.Add( "removed" );
        menu.AddMenuOpened( opened );
        menu.AddMenuOpened( gone );
        menu.RemoveMenuOpened( gone );
        menu.AddItemHighlighted( highlighted );
        menu.AddItemHighlighted( unhooked );
        menu.RemoveItemHighlighted( unhooked );

        NSMenuItem item = new NSMenuItem( "Item" );
        menu.Delegate.MenuWillHighlightItem( menu, item );
        menu.Delegate.MenuWillOpen( menu );
        Assert.Same( item, Assert.Single( lit ) );
        Assert.Equal( new[] { "opened", "callback" }, order );

        order.Clear();
        // A throwing handler is logged under ExceptionLog with its message; the earlier handler
        // still ran, but the callback did not.
        menu.AddMenuOpened( () => throw new InvalidOperationException( "boom" ) );
        menu.Delegate.MenuWillOpen( menu );
        Assert.Equal( new[] { "opened" }, order );
        Assert.Equal( typeof( ExceptionLog ).FullName + "|boom", Assert.Single( log.Logs ) );

        order.Clear();
        // A directly built MenuDelegate also runs its own action after the opened handlers.
        MenuDelegate own = new MenuDelegate( () => order.Add( "opening" ) );
        own.AddMenuOpened( opened );
        own.MenuWillOpen( menu );
        Assert.Equal( new[] { "opened", "opening" }, order );
    }

    [Fact]
    public void AppCrashedExceptionCarriesTheTableMessageAndTheCause()
    {
        // The message comes from the string table, and the cause is kept as the inner exception.
        IOException cause = new IOException( "disk" );
        AppCrashedException crash = new AppCrashedException( cause );
        Assert.Equal( StringTable.EX(), crash.Message );
        Assert.Same( cause, crash.InnerException );
    }
}
