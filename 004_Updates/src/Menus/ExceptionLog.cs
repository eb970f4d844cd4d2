/*
 * Keeps one shared ExceptionLog, made when the class is first used. It logs each exception at
 * Error level through Logging.LogFactory(), under the class's full name, with the exception's
 * message as the text.
 */
using System;
using f;

namespace Menus
{
    /// <summary>
    /// The app's exception log, written through NLog.
    /// </summary>
    public class ExceptionLog
    {
        private static readonly ExceptionLog log = new ExceptionLog();

        public static ExceptionLog Instance()
        {
            return log;
        }

        public void Log( Exception _exception )
        {
            Logging.LogFactory().GetLogger( typeof( ExceptionLog ).FullName ).Error( _exception, _exception.Message );
        }
    }
}
