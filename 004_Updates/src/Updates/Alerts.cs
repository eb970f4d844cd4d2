using System.Threading.Tasks;
using AppKit;

namespace Updates
{
    public static class Alerts
    {
        /// <summary>
        /// Shows an alert with the message and buttons on the window; the task ends with the index
        /// of the button chosen.
        /// </summary>
        public static Task<int> ShowAsync( NSWindow _window, string _message, string[] _buttons )
        {
            NSAlert alert = new NSAlert { MessageText = _message };
            foreach ( string button in _buttons ) alert.AddButton( button );
            TaskCompletionSource<int> chosen = new TaskCompletionSource<int>( TaskCreationOptions.RunContinuationsAsynchronously );
            alert.BeginSheetModalForWindow( _window, _code => chosen.TrySetResult( (int)_code - 1000 ) );
            return chosen.Task;
        }
    }
}
