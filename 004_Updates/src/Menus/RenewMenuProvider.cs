using AppKit;
using LocalizationResources;

namespace Menus
{
    public class RenewMenuProvider : gF
    {
        public go RenewMenuItem { get; private set; } = new go( Strings.MaintenanceMenuHideNotification );

        public RenewMenuProvider()
        {
            // With auto-enabling turned off, the menu items keep the enabled state they are given.
            base.a().AutoEnablesItems = false;
        }

        protected override void BuildMenu()
        {
            // The menu holds a single item, the one exposed through RenewMenuItem.
            NSMenuItem[] items = new go[] { RenewMenuItem };
            A( items );
        }
    }
}
