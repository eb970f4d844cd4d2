using System;
using f;

namespace Menus
{
    /// <summary>
    /// The app's exception log, written through NLog.
    /// </summary>
    public class gO
    {
        private static readonly gO log = new gO();

        public static gO b()
        {
            return log;
        }

        public void b( Exception _exception )
        {
            fT.a().GetLogger( typeof( gO ).FullName ).Error( _exception, _exception.Message );
        }
    }
}
