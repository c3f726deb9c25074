/*
 * Wraps one HttpClient that keeps cookies, follows redirects and decompresses gzip and deflate,
 * and sends a bearer token set through AccessToken. The GET, POST, stream and string helpers check
 * IsConnected first. Without internet access they return an already completed task holding null
 * (or Stream.Null) instead of throwing, so callers must check for null. The JSON helpers serialize
 * request objects with Newtonsoft.Json and can pass them through EncryptTEA. Replies are read by
 * ReadResposne, which tries the raw body, then DecryptFast, then DecryptTEA, until the text starts
 * with "{". TEAKey is shared by the encrypt and decrypt helpers, and Dispose releases the client
 * together with its handler.
 */
using NLog;
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.Essentials;
namespace Lanvatec.AppXam.HttpClient
{
    public class RHttpClient : IDisposable
    {
        /// <summary>
        /// Static, so every instance writes to the same class logger.
        /// </summary>
        protected static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
        private readonly System.Net.Http.HttpClient _httpClient;
        /// <summary>
        /// Static, so AccessToken updates are serialized across all instances, not only within one
        /// client.
        /// </summary>
        private static readonly object headerLock = new object();
        private string accessToken;
        public RHttpClient()
        {
            HttpClientHandler httpClientHandler = new HttpClientHandler
            {
                AllowAutoRedirect = true,
                AutomaticDecompression = DecompressionMethods.Deflate | DecompressionMethods.GZip,
                CookieContainer = new CookieContainer(),
                UseCookies = true
            };
            // The handler is passed without a disposeHandler flag, so disposing this client also
            // disposes the handler and its cookie container.
            _httpClient = new System.Net.Http.HttpClient(httpClientHandler);
            // Asks servers for gzip on every request; the handler's AutomaticDecompression then
            // inflates such replies before ReadResposne sees the text.
            HttpClient.DefaultRequestHeaders.AcceptEncoding.Add(new StringWithQualityHeaderValue("gzip"));

            // Default key for EncryptTEA and DecryptTEA; callers may replace it through the TEAKey
            // property before sending.
            TEAKey = "1234567890123456";
        }

        public System.Net.Http.HttpClient HttpClient => _httpClient;

        public bool IsConnected
        {
            get
            {
                // Any exception from the connectivity query is logged and treated as offline, so
                // the request helpers then return their null results.
                try
                {
                    return Connectivity.NetworkAccess == NetworkAccess.Internet;
                }
                catch (Exception exc)
                {
                    logger.Error(exc);
                    return false;
                }
            }
        }

        public string UserName { get; set; }

        public string Password { get; set; }
        public string TEAKey { get; set; }


        public string AccessToken
        {
            get { return accessToken; }
            set
            {
                lock (headerLock)
                {
                    // Assigning the same token again returns early and leaves the default headers
                    // untouched.
                    if (accessToken == value) return;
                    accessToken = value;
                    var scheme = "Bearer";
                    if (HttpClient.DefaultRequestHeaders.Contains(scheme))
                        HttpClient.DefaultRequestHeaders.Remove(scheme);
                    // Sets the Authorization header on the shared default headers, so every later
                    // request from this client carries the token.
                    HttpClient.DefaultRequestHeaders.Authorization =
                            new System.Net.Http.Headers.AuthenticationHeaderValue(scheme, accessToken);
                }
            }
        }

        public string RefreshToken { get; set; }


        public Task<HttpResponseMessage> GetAsync(string requestUri)
        {
            if (IsConnected)
            {
                // ResponseContentRead makes the task complete only after the whole body is
                // buffered, so ReadResposne can read it after this returns.
                return HttpClient.GetAsync(requestUri, HttpCompletionOption.ResponseContentRead);
            }

            return Task.FromResult<HttpResponseMessage>(null);
        }

        public Task<HttpResponseMessage> GetAsync(string requestUri, CancellationTokenSource cts)
        {
            if (IsConnected)
            {
                // A null source falls back to the default token, which never cancels.
                return HttpClient.GetAsync(requestUri, HttpCompletionOption.ResponseContentRead, cts?.Token ?? default);
            }

            return Task.FromResult<HttpResponseMessage>(null);
        }

        public async Task<R> GetJsonAsync<R>(string requestUri) where R : class
        {
            try
            {
                // The response is disposed only after ReadResposne has awaited its content.
                using (var response = await GetAsync(requestUri))
                {
                    if (response == null) return await Task.FromResult<R>(null);
                    return await ReadResposne<R>(response);
                }
            }
            catch (Exception exc)
            {
                // Network, cancellation and deserialization exceptions are logged as warnings, and
                // the caller gets null instead of an exception.
                logger.Warn(exc);
            }
            return await Task.FromResult<R>(null);
        }
        public async Task<R> GetJsonAsync<R>(string requestUri, CancellationTokenSource cts) where R : class
        {
            try
            {
                using (var response = await GetAsync(requestUri, cts))
                {
                    if (response == null) return await Task.FromResult<R>(null);
                    return await ReadResposne<R>(response);
                }
            }
            catch (Exception exc)
            {
                logger.Warn(exc);
            }
            return await Task.FromResult<R>(null);
        }

        /// <summary>
        /// Unlike the GET and POST helpers, this method, SendAsync and DeleteJsonAsync do not check
        /// IsConnected first.
        /// </summary>
        public Task<HttpResponseMessage> DeleteAsync(string requestUri)
        {
            return HttpClient.DeleteAsync(requestUri);
        }

        public Task<HttpResponseMessage> SendAsync(HttpRequestMessage request)
        {
            return HttpClient.SendAsync(request);
        }

        public async Task DeleteJsonAsync(string requestUri, string json)
        {
            // new Uri(string) throws for a relative address, so requestUri must be absolute here,
            // unlike the string overloads.
            HttpRequestMessage httpRequestMessage = new HttpRequestMessage()
            {
                Content = new StringContent(json, Encoding.UTF8, "application/json"),
                Method = HttpMethod.Delete,
                RequestUri = new Uri(requestUri)
            };
            await HttpClient.SendAsync(httpRequestMessage);
        }

        public Task<Stream> GetStreamAsync(string requestUri)
        {
            if (IsConnected)
            {
                return HttpClient.GetStreamAsync(requestUri);
            }

            // Offline callers get an empty stream whose reads return 0 bytes instead of null.
            return Task.FromResult(Stream.Null);
        }

        public Task<string> GetStringAsync(string requestUri)
        {
            if (IsConnected)
            {
                return HttpClient.GetStringAsync(requestUri);
            }
            
            return Task.FromResult<string>(null);
        }
        public Task<HttpResponseMessage> PostAsync(string requestUri, HttpContent content)
        {
            if (IsConnected)
            {
                return HttpClient.PostAsync(requestUri, content);
            }

            return Task.FromResult<HttpResponseMessage>(null);
        }
        public Task<HttpResponseMessage> PostJsonStringAsync(string requestUri, string data, CancellationTokenSource cts = null)
        {
            if (IsConnected)
            {
                var content = new StringContent(data,
                    Encoding.UTF8);
                content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                // This try only catches exceptions thrown while the request is being started;
                // faults inside the returned task reach whoever awaits it.
                try
                {
                    return HttpClient.PostAsync(requestUri, content, cts?.Token ?? default(CancellationToken));
                }
                catch (Exception exp)
                {
                    logger.Warn(exp);
                    return Task.FromResult<HttpResponseMessage>(null);
                }
            }
            return Task.FromResult<HttpResponseMessage>(null);
        }
        public Task<HttpResponseMessage> PostJsonObjectAsync<T>(string requestUri, T data, bool teaEncrypt = false, CancellationTokenSource cts = null) where T : class
        {
            if (IsConnected)
            {
                // Null properties are left out, and the JSON is written without indentation.
                string json = JsonConvert.SerializeObject(data,
                    new JsonSerializerSettings
                    {
                        NullValueHandling = NullValueHandling.Ignore,
                        Formatting = Formatting.None
                    });
                // The JSON is URI-escaped before encryption, so the posted body is the encrypted
                // form of the escaped text.
                if (teaEncrypt)
                    json = EncryptTEA(Uri.EscapeDataString(json));
                return PostJsonStringAsync(requestUri, json, cts);

            }
            return Task.FromResult<HttpResponseMessage>(null);

        }
        /// <summary>
        /// Unlike GetJsonAsync, exceptions from sending or deserializing are not caught here and
        /// reach the caller.
        /// </summary>
        public async Task<R> PostJsonObjectAsync<T, R>(string requestUri, T data, bool expetcJson = true, bool teaEncrypt = false, CancellationTokenSource cts = null) where T : class where R : class
        {
            if (IsConnected)
            {
                using (var response = await PostJsonObjectAsync(requestUri, data, teaEncrypt, cts: cts))
                {
                    if (response == null) return await Task.FromResult<R>(null);
                    return await ReadResposne<R>(response, expetcJson);
                }
            }
            return await Task.FromResult<R>(null);
        }

        /// <summary>
        /// A non-success status gives default(T). A body such as {"a":1} starts with "{" and is
        /// deserialized directly. Any other body is passed to DecryptFast, and if that result still
        /// lacks a leading "{", DecryptTEA is applied to the original body. A top-level array
        /// beginning with "[" or a body with leading whitespace also goes through both decrypt
        /// steps.
        /// </summary>
        public async Task<T> ReadResposne<T>(HttpResponseMessage response, bool expetcJson = true)
        {
            if (response.IsSuccessStatusCode)
            {
                var json = await response.Content.ReadAsStringAsync();
                if (expetcJson)
                {
                    string contentss = json;
                    if (!contentss.StartsWith("{"))
                        contentss = DecryptFast(json);
                    if (!contentss.StartsWith("{"))
                        contentss = DecryptTEA(json);
                    if (contentss.StartsWith("{"))
                    {
                        // When T is string, the decrypted or raw JSON text is returned without
                        // parsing.
                        if (typeof(T) == typeof(string))
                            return (T)Convert.ChangeType(contentss, typeof(T));
                        return JsonConvert.DeserializeObject<T>(contentss);
                    }
                    // If no decryption produced JSON, a string caller gets the original body and
                    // other types get default(T).
                    if (typeof(T) == typeof(string))
                        return (T)Convert.ChangeType(json, typeof(T));
                    return default(T);
                
                }
                // With expetcJson false, Convert.ChangeType turns the raw body into T; this works
                // for string and IConvertible targets and throws InvalidCastException for other
                // types.
                return (T)Convert.ChangeType(json, typeof(T));
            }
            return default(T);
        }
        public string DecryptTEA(string message)
        {
            // Uses the instance TEAKey, so changing that property affects every later decryption.
            return Owin.Common.TEAEncryption.Decrypt(message, TEAKey);
        }
        public string DecryptFast(string message)
        {
            // Takes no key, unlike DecryptTEA.
            return Owin.Common.TEAEncryption.fastDecrypt(message);
        }

        public string EncryptTEA(string message)
        {
            return Owin.Common.TEAEncryption.Encrypt(message, TEAKey);
        }
        public string EncryptFast(string message)
        {
            return Owin.Common.TEAEncryption.fastEncrypt(message);
        }
        public void Dispose()
        {
            if (HttpClient != null)
                HttpClient.Dispose();
        }
    }
}
