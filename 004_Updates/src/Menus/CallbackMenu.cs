/*
 * An AppKit menu that creates its own MenuDelegate and forwards that delegate's highlight and
 * will-open notifications to handlers registered on the menu, plus an optional constructor
 * callback run on each opening.
 */
using System;
using System.Reflection;

using AppKit;

namespace Menus
{
    public class CallbackMenu : NSMenu
    {
        [Obfuscation(Exclude = true)]
        new public MenuDelegate Delegate
        {
            get { return (MenuDelegate)base.Delegate; }
            set { base.Delegate = value; }
        }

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

        public CallbackMenu(string title = null, Action callback = null)
        {
            // Items keep whatever Enabled state is set on them instead of being validated by
            // AppKit.
            AutoEnablesItems = false;
            Delegate = new MenuDelegate();
            // The lambdas read the fields when invoked, so handlers added or removed after
            // construction still apply.
            Delegate.AddItemHighlighted(item => itemHighlighted?.Invoke(item));
            Delegate.AddMenuOpened(() =>
            {
                // Exceptions are logged rather than thrown into AppKit's menu opening; a throwing
                // menuOpened handler skips callback for that opening.
                try
                {
                    menuOpened?.Invoke();
                    callback?.Invoke();
                }
                catch(Exception ex)
                {
                    ExceptionLog.Instance().Log(ex);
                }
            });

            if(title != null)
                Title = title;
        }
    }
}
