/*
 * Holds the state of one exception report shown in a window, with no behaviour of its own; users
 * set and read its properties.
 */
using System.Threading.Tasks;
using AppKit;
using Seldevel.ExceptionManagement;

namespace Updates
{
    public class ExceptionReportController
    {
        public ExceptionBundle ExceptionBundle { get; set; }
        public NSWindow Window { get; set; }
        public TaskCompletionSource<bool> CompletionSource { get; set; }
        public bool IsClosing { get; set; }
        public int? ResultCode { get; set; }
    }
}
