using AppKit;

namespace Menus
{
    /// <summary>
    /// Provides a menu made on first use and filled by BuildMenu.
    /// </summary>
    public abstract class gF
    {
        private NSMenu menu;

        public NSMenu a()
        {
            if ( menu == null )
            {
                menu = new NSMenu();
                BuildMenu();
            }
            return menu;
        }

        protected abstract void BuildMenu();

        protected void A( NSMenuItem[] _items )
        {
            foreach ( NSMenuItem item in _items ) a().AddItem( item );
        }
    }

    public class go : NSMenuItem
    {
        public go( string _title ) : base( _title )
        {
        }
    }
}
