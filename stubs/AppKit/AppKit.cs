// Stand-in for the macOS SDK's AppKit namespace (Xamarin.Mac), which no registry serves here:
// only the members the 004 part calls, each doing the plain work of the real one. Shown alerts,
// modal windows and opened addresses are kept where a host can see them.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreAnimation;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
    [Flags]
    public enum NSViewResizingMask { NotSizable = 0, MinXMargin = 1, WidthSizable = 2, MaxXMargin = 4 }

    public enum NSSegmentStyle { Automatic, Rounded, SmallSquare }

    public class NSView : NSObject
    {
        private readonly List<NSView> subviews = new List<NSView>();
        private bool wantsLayer;

        public virtual CGRect Frame { get; set; }
        public CALayer Layer { get; set; }
        public NSViewResizingMask AutoresizingMask { get; set; }
        public bool AutoresizesSubviews { get; set; } = true;
        public virtual bool IsFlipped { get { return false; } }
        public NSView[] Subviews { get { return subviews.ToArray(); } }

        /// <summary>
        /// Asking for a layer gives the view a backing layer.
        /// </summary>
        public bool WantsLayer
        {
            get { return wantsLayer; }
            set { wantsLayer = value; if ( value && Layer == null ) Layer = new CALayer(); }
        }

        public void AddSubview( NSView _view ) { subviews.Add( _view ); }

        public virtual void ViewDidChangeEffectiveAppearance() { }
    }

    public class NSControl : NSView
    {
        public string StringValue { get; set; } = "";

        public virtual CGSize SizeThatFits( CGSize _size ) { return new CGSize( 4 + 7 * ( StringValue?.Length ?? 0 ), 17 ); }

        public void SizeToFit()
        {
            CGSize size = SizeThatFits( new CGSize( 0, 0 ) );
            Frame = new CGRect( Frame.X, Frame.Y, size.Width, size.Height );
        }

        public virtual bool SendAction( Selector _action, NSObject _target ) { return false; }
    }

    public class NSTextField : NSControl
    {
    }

    public class NSButton : NSControl
    {
        public string Title { get; set; }

        public event EventHandler Activated;

        public void PerformClick( NSObject _sender ) { Activated?.Invoke( this, EventArgs.Empty ); }
    }

    public class NSSegmentedControl : NSControl
    {
        private class Segment { public string Label; public NSImage Image; public NSMenu Menu; public bool Selected; }

        private readonly List<Segment> segments = new List<Segment>();

        public NSSegmentStyle SegmentStyle { get; set; }

        public nint SegmentCount
        {
            get { return segments.Count; }
            set
            {
                while ( segments.Count < value ) segments.Add( new Segment() );
                while ( segments.Count > value ) segments.RemoveAt( segments.Count - 1 );
            }
        }

        /// <summary>
        /// The first selected segment, or -1 when none is; setting it selects that segment alone.
        /// </summary>
        public nint SelectedSegment
        {
            get { return segments.FindIndex( s => s.Selected ); }
            set { for ( int i = 0; i < segments.Count; i++ ) segments[i].Selected = i == value; }
        }

        public void SetLabel( string _label, nint _segment ) { segments[(int)_segment].Label = _label; }
        public string GetLabel( nint _segment ) { return segments[(int)_segment].Label; }
        public void SetImage( NSImage _image, nint _segment ) { segments[(int)_segment].Image = _image; }
        public void SetMenu( NSMenu _menu, nint _segment ) { segments[(int)_segment].Menu = _menu; }
        public NSMenu GetMenu( nint _segment ) { return segments[(int)_segment].Menu; }
        public void SetSelected( bool _selected, nint _segment ) { segments[(int)_segment].Selected = _selected; }

        /// <summary>
        /// Each segment is as wide as its label and image plus padding.
        /// </summary>
        public override CGSize SizeThatFits( CGSize _size )
        {
            return new CGSize( segments.Sum( s => 12 + 7 * ( s.Label?.Length ?? 0 ) + ( s.Image != null ? 16 : 0 ) ), 22 );
        }
    }

    public class NSImage : NSObject
    {
        private static readonly Dictionary<string, NSImage> named = new Dictionary<string, NSImage>();
        private string name;

        /// <summary>
        /// Naming an image registers it, so ImageNamed finds it; unknown names give null.
        /// </summary>
        public string Name
        {
            get { return name; }
            set { lock ( named ) { name = value; named[value] = this; } }
        }

        public static NSImage ImageNamed( string _name )
        {
            lock ( named ) return named.TryGetValue( _name, out NSImage image ) ? image : null;
        }
    }

    public class NSColor : NSObject
    {
        public static NSColor Clear { get; } = new NSColor();
        public static NSColor Black { get; } = new NSColor();
        public static NSColor ControlAccentColor { get; } = new NSColor();

        public CGColor CGColor { get; } = new CGColor();
    }

    public class NSWorkspace : NSObject
    {
        public static NSWorkspace SharedWorkspace { get; } = new NSWorkspace();

        public List<NSUrl> OpenedUrls { get; } = new List<NSUrl>();

        public bool OpenUrl( NSUrl _url ) { OpenedUrls.Add( _url ); return true; }
    }

    public class NSWindow : NSObject
    {
        public NSView ContentView { get; set; } = new NSView();
    }

    public class NSApplication : NSObject
    {
        public static NSApplication SharedApplication { get; } = new NSApplication();

        public NSWindow MainWindow { get; set; }

        /// <summary>
        /// The window being run modally, until StopModal.
        /// </summary>
        public NSWindow ModalWindow { get; private set; }

        public nint RunModalForWindow( NSWindow _window ) { ModalWindow = _window; return 0; }

        public void StopModal() { ModalWindow = null; }
    }

    /// <summary>
    /// A sheet stays shown (in Shown) until one of its buttons is clicked, which ends it with
    /// 1000 for the first button, 1001 for the second and so on.
    /// </summary>
    public class NSAlert : NSObject
    {
        public static NSAlert Shown { get; set; }

        private readonly List<NSButton> buttons = new List<NSButton>();
        private Action<nint> ended;

        public string MessageText { get; set; }
        public NSButton[] Buttons { get { return buttons.ToArray(); } }

        public NSButton AddButton( string _title )
        {
            NSButton button = new NSButton { Title = _title };
            nint code = 1000 + buttons.Count;
            button.Activated += ( s, e ) => ended?.Invoke( code );
            buttons.Add( button );
            return button;
        }

        public void BeginSheetModalForWindow( NSWindow _window, Action<nint> _ended )
        {
            ended = _ended;
            Shown = this;
        }
    }

    public class NSMenuItem : NSObject
    {
        public NSMenuItem( string _title ) { Title = _title; }

        public string Title { get; set; }

        public event EventHandler Activated;

        internal void Activate() { Activated?.Invoke( this, EventArgs.Empty ); }
    }

    public class NSMenuDelegate : NSObject
    {
        public virtual void MenuWillOpen( NSMenu _menu ) { }
        public virtual void NeedsUpdate( NSMenu _menu ) { }
        public virtual void MenuWillHighlightItem( NSMenu _menu, NSMenuItem _item ) { }
    }

    public class NSMenu : NSObject
    {
        private readonly List<NSMenuItem> items = new List<NSMenuItem>();

        public string Title { get; set; } = "";
        public bool AutoEnablesItems { get; set; } = true;
        public NSMenuDelegate Delegate { get; set; }
        public NSMenuItem[] Items { get { return items.ToArray(); } }

        public void AddItem( NSMenuItem _item ) { items.Add( _item ); }

        /// <summary>
        /// Performs the item at the index as if the user chose it, raising its Activated.
        /// </summary>
        public void PerformActionForItem( nint _index ) { items[(int)_index].Activate(); }
    }
}
