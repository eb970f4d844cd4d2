/*
 * Builds a window holding a message label and a version label, then runs it modally from the
 * constructor, so creating the controller shows the prompt.
 */
using App;
using AppKit;
using CoreGraphics;

namespace PingPlotter.Mac
{
    /// <summary>
    /// Shows the new-version prompt, a modal window holding the message and the version.
    /// </summary>
    public class NewVersionModalController
    {
        public NSWindow Window { get; } = new NSWindow();

        public NewVersionModalController( string _message, string _version, PlatformSettings _settings, bool _expired )
        {
            Label message = new Label( _message );
            Label version = new Label( _version );
            // Labels size themselves to their text when made, so the version sits at a y of the
            // message's height plus 8; a 17-point-high message gives 25.
            version.Frame = new CGRect( 0, message.Frame.Height + 8, version.Frame.Width, version.Frame.Height );
            Window.ContentView.AddSubview( message );
            Window.ContentView.AddSubview( version );
            NSApplication.SharedApplication.RunModalForWindow( Window );
        }
    }
}
