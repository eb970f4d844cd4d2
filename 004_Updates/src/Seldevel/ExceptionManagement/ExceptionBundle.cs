using System;

namespace Seldevel.ExceptionManagement
{
    /// <summary>
    /// An exception with what is reported along with it.
    /// </summary>
    public class ExceptionBundle
    {
        public Exception Exception { get; set; }
    }
}
