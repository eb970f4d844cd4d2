/*
 * Draws a 30-point bordered banner with a text label on the left and a two-segment control on the
 * right. Segment 0 opens a fixed URL in the default handler, while segment 1 carries an image and
 * drops down a one-item menu from RenewMenuProvider. Choosing that menu item raises the Activated
 * event, which outside code subscribes to through AddActivatedHandler.
 */
using System;
using App;
using AppKit;
using CoreGraphics;
using f;
using Foundation;
using LocalizationResources;
using Menus;
using Resources;

namespace Updates
{
    public class ExpiryBannerView : NSView
    {
        /// <summary>
        /// Used to centre the label vertically; the button's frame uses its own fixed offsets of 3
        /// and 25.
        /// </summary>
        public const float BannerHeight = 30;

        private event Action Activated;

        public void AddActivatedHandler( Action _handler )
        {
            Activated += _handler;
        }

        public void RemoveActivatedHandler( Action _handler )
        {
            Activated -= _handler;
        }

        /// <summary>
        /// A flipped view measures y from the top, so the button's y of 3 sits 3 points below the
        /// top edge.
        /// </summary>
        public override bool IsFlipped { get { return true; } }

        public ExpiryBannerView()
        {
            WantsLayer = true;
            Layer.BackgroundColor = NSColor.Clear.CGColor;
            Layer.BorderWidth = 1;
            Layer.BorderColor = NSColor.Black.CGColor;

            // On macOS 10.14 and later the border follows the system accent colour; earlier
            // systems keep the black border.
            if ( NSProcessInfo.ProcessInfo.IsOperatingSystemAtLeastVersion( new NSOperatingSystemVersion( 10, 14, 0 ) ) )
            {
                Layer.BorderColor = NSColor.ControlAccentColor.CGColor;
            }

            bannerLabel = new Label( StringTable.M() );
            // The label starts with zero width and grows with the banner through WidthSizable; a
            // label 17 high gets y = (30 - 17) / 2 = 6.5.
            bannerLabel.Frame = new CGRect( 0, ( BannerHeight - bannerLabel.Frame.Height ) / 2, 0, bannerLabel.Frame.Height );
            bannerLabel.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.MaxXMargin;
            AddSubview( bannerLabel );

            renewMenu = new RenewMenuProvider();

            renewButton = new TrialSegmentControl();
            renewButton.SegmentCount = 2;
            renewButton.AddSelectedHandler( OnRenewSelected );

            renewButton.SegmentStyle = NSSegmentStyle.SmallSquare;
            renewButton.SetImage( ft.ImageNamed( StringTable.aV() ), 1 );
            // Segment 1 shows the image and opens the menu, leaving segment 0 for the text label
            // set just below.
            renewButton.SetMenu( renewMenu.GetMenu(), 1 );
            // Setting this runs the setter's layout, so the button gets its frame here, before it
            // is added as a subview.
            SegmentLabel = Strings.MaintenanceMenuRenewNow;
            AddSubview( renewButton );

            renewMenu.RenewMenuItem.Activated += OnHideActivated;
        }

        public string BannerText
        {
            get { return bannerLabel.Value; }
            set { bannerLabel.Value = value; }
        }

        public string SegmentLabel
        {
            get { return renewButton.GetLabel( 0 ); }
            set
            {
                renewButton.SetLabel( value, 0 );
                // auto fill control to width
                nfloat width = renewButton.SizeThatFits( new CGSize( 200, 22 ) ).Width;
                // The button is right-aligned from the current banner width: width 120 in a
                // 600-wide banner gives x = 600 - 120 - 3 = 477, and MinXMargin keeps that right
                // gap when the banner resizes.
                renewButton.Frame = new CGRect( Frame.Width - width - 3, 3, width, 25 );
                renewButton.AutoresizingMask = NSViewResizingMask.MinXMargin;
                renewButton.AutoresizesSubviews = false;
            }
        }

        private void OnRenewSelected()
        {
            OpenRenewUrl();
        }

        private void OpenRenewUrl()
        {
            NSWorkspace.SharedWorkspace.OpenUrl( new NSUrl( StringTable.o() ) );
        }

        /// <summary>
        /// Forwards the menu item's activation to this view's own Activated subscribers.
        /// </summary>
        private void OnHideActivated( object _, EventArgs e )
        {
            Activated();
        }

        public override void ViewDidChangeEffectiveAppearance()
        {
            // A CGColor does not follow appearance changes by itself, so the layer colour is set
            // again whenever the light or dark appearance switches.
            Layer.BackgroundColor = NSColor.Clear.CGColor;
            base.ViewDidChangeEffectiveAppearance();
        }

        /// <summary>
        /// These fields are all created in the constructor and live as long as the view.
        /// </summary>
        private RenewMenuProvider renewMenu;
        private TrialSegmentControl renewButton;
        private Label bannerLabel;
    }
}
