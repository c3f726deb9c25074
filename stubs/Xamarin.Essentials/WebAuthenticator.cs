// Stand-in for Xamarin.Essentials WebAuthenticator: fetches the sign-in URL without following redirects and
// returns the parameters of a redirect to the callback URL.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public class WebAuthenticatorResult
    {
        public WebAuthenticatorResult(Uri uri)
        {
            // Query first, then fragment, as a browser redirect can carry either.
            foreach (var part in new[] { uri.Query, uri.Fragment })
            {
                foreach (var pair in part.TrimStart('?', '#').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    var kv = pair.Split(new[] { '=' }, 2);
                    Properties[Uri.UnescapeDataString(kv[0])] = kv.Length > 1 ? Uri.UnescapeDataString(kv[1].Replace('+', ' ')) : string.Empty;
                }
            }
        }

        public Dictionary<string, string> Properties { get; } = new Dictionary<string, string>();
    }

    public static class WebAuthenticator
    {
        public static async Task<WebAuthenticatorResult> AuthenticateAsync(Uri url, Uri callbackUrl)
        {
            // Makes one GET and reads only its Location header, where Xamarin.Essentials shows the
            // page in a browser and waits, through any redirects and user input, for the callback.
            using (var client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }))
            using (var response = await client.GetAsync(url).ConfigureAwait(false))
            {
                var location = response.Headers.Location;
                if (location != null && !location.IsAbsoluteUri)
                    location = new Uri(url, location);
                if (location == null || !location.GetLeftPart(UriPartial.Path).Equals(callbackUrl.GetLeftPart(UriPartial.Path), StringComparison.OrdinalIgnoreCase))
                    throw new TaskCanceledException("The sign-in page did not return to the callback URL.");
                return new WebAuthenticatorResult(location);
            }
        }
    }
}
