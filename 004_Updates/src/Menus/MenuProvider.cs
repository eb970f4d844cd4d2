/*
 * Builds a subclass's NSMenu lazily: the first GetMenu call creates it and calls BuildMenu, which
 * adds items through AddItems, and later calls return the same menu.
 */
using AppKit;

namespace Menus
{
    /// <summary>
    /// Provides a menu made on first use and filled by BuildMenu.
    /// </summary>
    public abstract class MenuProvider
    {
        private NSMenu menu;

        public NSMenu GetMenu()
        {
            if ( menu == null )
            {
                menu = new NSMenu();
                // menu is assigned before BuildMenu runs, so the GetMenu calls AddItems makes from
                // inside BuildMenu get this menu instead of recursing.
                BuildMenu();
            }
            return menu;
        }

        protected abstract void BuildMenu();

        protected void AddItems( NSMenuItem[] _items )
        {
            foreach ( NSMenuItem item in _items ) GetMenu().AddItem( item );
        }
    }

    public class MenuItem : NSMenuItem
    {
        public MenuItem( string _title ) : base( _title )
        {
        }
    }
}
