/*
 * Tests RHttpClient's JSON POST against an HttpListener on a free loopback port. Each test starts
 * ServeOnce before posting, so the listener is already waiting for the single request the client
 * sends. It then awaits the server task after the client call, so any failure on the server side
 * fails the test. xUnit builds a new instance per test, so each test gets its own port, listener
 * and client, and Dispose releases them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Lanvatec.AppXam.HttpClient;
using Lanvatec.Owin.Common;
using Newtonsoft.Json.Linq;
using Xunit;

namespace JallaTro.Tests
{
    public class RHttpClientTests : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly string _url;
        private readonly RHttpClient _client = new RHttpClient();

        public RHttpClientTests()
        {
            // Binding to port 0 makes the OS pick a free port; the probe is stopped so
            // HttpListener can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // HttpListener prefixes must end with a slash.
            _url = $"http://127.0.0.1:{port}/";
            _listener.Prefixes.Add(_url);
            _listener.Start();
        }

        public void Dispose()
        {
            _client.Dispose();
            _listener.Close();
        }

        // Answers one request with the reply built from its body; returns the body received.
        private async Task<string> ServeOnce(Func<string, string> reply)
        {
            var ctx = await _listener.GetContextAsync();
            string body;
            using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                body = await reader.ReadToEndAsync();
            var bytes = Encoding.UTF8.GetBytes(reply(body));
            ctx.Response.ContentType = "text/plain";
            await ctx.Response.OutputStream.WriteAsync(bytes, 0, bytes.Length);
            // Closing the response finishes it, which lets the client's awaited post complete.
            ctx.Response.Close();
            return body;
        }

        [Fact]
        public async Task NonJsonReplyGivesRawTextOrNull()
        {
            var request = new Dictionary<string, string> { ["query"] = "Ljubljana" };

            var served = ServeOnce(_ => "Service busy");
            // With string as the reply type, a body that is not JSON comes back as its raw text.
            Assert.Equal("Service busy", await _client.PostJsonObjectAsync<Dictionary<string, string>, string>(_url, request));
            await served;

            served = ServeOnce(_ => "Service busy");
            // With JObject as the reply type, the same body gives null instead of throwing.
            Assert.Null(await _client.PostJsonObjectAsync<Dictionary<string, string>, JObject>(_url, request));
            await served;
        }

        // Geocoding posts TEA(Uri-escaped JSON) with the client's key; an encrypted reply is read back as JSON.
        [Fact]
        public async Task TeaEncryptedBodyRoundTrips()
        {
            var request = new Dictionary<string, string> { ["query"] = "Celje čšž", ["InCrs"] = "EPSG:4326" };

            var served = ServeOnce(body =>
            {
                var json = JObject.Parse(Uri.UnescapeDataString(TEAEncryption.Decrypt(body, _client.TEAKey)));
                return TEAEncryption.Encrypt(new JObject { ["found"] = json["query"] }.ToString(), _client.TEAKey);
            });
            var reply = await _client.PostJsonObjectAsync<Dictionary<string, string>, JObject>(_url, request, teaEncrypt: true);
            var body = await served;

            // The wire body is ciphertext, so the plain query word never appears in it.
            Assert.DoesNotContain("Celje", body);
            // Non-ASCII letters survive escaping, encryption and the way back.
            Assert.Equal("Celje čšž", (string)reply["found"]);
        }
    }
}
