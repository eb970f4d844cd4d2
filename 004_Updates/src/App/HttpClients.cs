using System.Net.Http;
using Common;

namespace A
{
    public static class t
    {
        /// <summary>
        /// The app's HTTP clients come from the shared provider.
        /// </summary>
        public static HttpClient A( string _userAgent )
        {
            return HttpClientProvider.CreateClient( _userAgent );
        }
    }
}
