/*
 * Holds a menu root, its stub item and child items as one value; copies share the same AppKit
 * objects.
 */
using System.Reflection;

using AppKit;

namespace PingPlotter.Mac
{
    [Obfuscation(ApplyToMembers = true)]
    public struct MenuEntries
    {
        public NSMenu MenuRoot;
        public NSMenuItem MenuStub;
        public NSMenuItem[] Children;

        public MenuEntries(NSMenu menuRoot, NSMenuItem menuStub, params NSMenuItem[] children)
        {
            MenuRoot = menuRoot;
            MenuStub = menuStub;
            Children = children;
        }
    }
}
