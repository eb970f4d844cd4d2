/*
 * Builds a menu holding one item, exposed as RenewMenuItem, with automatic item enabling turned
 * off so AppKit leaves the item's enabled state as set.
 */
using AppKit;
using LocalizationResources;

namespace Menus
{
    public class RenewMenuProvider : MenuProvider
    {
        public MenuItem RenewMenuItem { get; private set; } = new MenuItem( Strings.MaintenanceMenuHideNotification );

        public RenewMenuProvider()
        {
            base.GetMenu().AutoEnablesItems = false;
        }

        protected override void BuildMenu()
        {
            // The MenuItem array is handed over as NSMenuItem[] through array covariance.
            NSMenuItem[] items = new MenuItem[] { RenewMenuItem };
            AddItems( items );
        }
    }
}
