/*
 * HttpClientProvider holds one static factory, starting with DefaultHttpClientFactory, and every
 * CreateClient call goes through whichever factory was registered last.
 */
using System.Net.Http;

namespace Common
{
    public interface IHttpClientFactory
    {
        HttpClient CreateClient(string userAgent);
    }

    public class DefaultHttpClientFactory : IHttpClientFactory
    {
        public HttpClient CreateClient(string userAgent)
        {
            var client = new HttpClient();
            // TryAddWithoutValidation keeps a user agent string that the strict header parser
            // would reject.
            client.DefaultRequestHeaders.TryAddWithoutValidation("User-Agent", userAgent);
            return client;
        }
    }
    public class HttpClientProvider
    {
        private static IHttpClientFactory httpClientFactory = new DefaultHttpClientFactory();
        public static void Register(IHttpClientFactory factory) => httpClientFactory = factory;
        public static HttpClient CreateClient(string userAgent) => httpClientFactory.CreateClient(userAgent);
    }
}
