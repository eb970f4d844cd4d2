using Resources;

namespace c
{
    public static class ci
    {
        /// <summary>
        /// The built-in update address; it never resolves, so only the local overrides lead a check
        /// to a server.
        /// </summary>
        public static string KP { get { return StringTable.KP(); } }
    }

    /// <summary>
    /// The registration token a report is built for; A() tells whether it holds one.
    /// </summary>
    public class cz
    {
        private readonly string token;

        public cz( string _token )
        {
            token = _token;
        }

        public bool A()
        {
            return !string.IsNullOrEmpty( token );
        }
    }
}
