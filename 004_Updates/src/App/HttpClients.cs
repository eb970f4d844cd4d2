using System.Net.Http;
using Common;

namespace A
{
    public static class t
    {
        /// <summary>
        /// The app's other name for HttpClientProvider.CreateClient, which its callers now use.
        /// </summary>
        public static HttpClient A( string _userAgent )
        {
            return HttpClientProvider.CreateClient( _userAgent );
        }
    }
}
