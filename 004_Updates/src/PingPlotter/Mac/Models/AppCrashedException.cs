/*
 * Wraps any exception as the inner exception of a new one whose message comes from
 * StringTable.EX().
 */
using System;
using System.Reflection;
using Resources;

namespace PingPlotter.Mac.Models
{
    [Obfuscation( ApplyToMembers = true )]
    public class AppCrashedException : Exception
    {
        public AppCrashedException( Exception ex ) : base( StringTable.EX(), ex )
        {
        }
    }

}
