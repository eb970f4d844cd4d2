/*
 * Receives AppKit menu-delegate notifications and fans them out to multicast handlers: highlights
 * go to item handlers, and will-open runs the registered handlers, then the single constructor
 * action.
 */
using System;
using AppKit;

namespace Menus
{
    public class MenuDelegate : NSMenuDelegate
    {
        private Action<NSMenuItem> itemHighlighted;
        public void AddItemHighlighted(Action<NSMenuItem> handler)
        {
            itemHighlighted += handler;
        }

        public void RemoveItemHighlighted(Action<NSMenuItem> handler)
        {
            itemHighlighted -= handler;
        }

        private Action menuOpened;
        public void AddMenuOpened(Action handler)
        {
            menuOpened += handler;
        }

        public void RemoveMenuOpened(Action handler)
        {
            menuOpened -= handler;
        }

        private Action opening;

        public override void MenuWillOpen(NSMenu Menu)
        {
            // An exception from a handler here stops the later handlers and the opening action,
            // and propagates to the caller.
            menuOpened?.Invoke();
            opening?.Invoke();
        }

        public override void NeedsUpdate(NSMenu Menu)
        {
        }

        public MenuDelegate(Action onOpening = null)
        {
            opening = onOpening;
        }

        public override void MenuWillHighlightItem(NSMenu Menu, NSMenuItem Item)
        {
            itemHighlighted?.Invoke(Item);
        }
    }
}
