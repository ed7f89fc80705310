/*
 * Tests HttpHelper's request methods against an echo listener that runs in the same process on
 * loopback. EchoServer takes a free port, starts an HttpListener and serves requests on a
 * background loop. For each request it writes back the method, the content type and the body it
 * received, so a test can assert exactly what was sent. A multipart body is flattened to
 * name[:file]=value; entries. Through IClassFixture, xUnit shares one EchoServer across the class
 * and disposes it at the end, which closes the listener.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace CommonTools.Tests
{
    /// <summary>
    /// A listener on 127.0.0.1 that answers "METHOD content-type" and the body it received;
    /// /missing answers 404 with a body, and a multipart body comes back as its parts.
    /// </summary>
    public sealed class EchoServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        public readonly string Url;

        public EchoServer()
        {
            // The URL ends with a slash because HttpListener prefixes must end with one, and tests
            // append their paths to it.
            Url = "http://127.0.0.1:" + FreePort() + "/";
            listener.Prefixes.Add(Url);
            listener.Start();
            // The serve loop runs on the thread pool, so the constructor returns as soon as the
            // listener has started.
            Task.Run(() => Serve());
        }

        public static int FreePort()
        {
            // Binding to port 0 lets the operating system pick a free port. The port is read back
            // and then released, so the caller can bind it.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private async Task Serve()
        {
            while (listener.IsListening)
            {
                // Once Dispose closes the listener, the pending wait ends with an exception, and
                // the loop stops with it.
                HttpListenerContext context = await listener.GetContextAsync();
                HttpListenerRequest request = context.Request;
                string body;
                if ((request.ContentType ?? "").StartsWith("multipart/form-data"))
                {
                    StreamContent content = new StreamContent(request.InputStream);
                    // The request stream is wrapped and given the request's Content-Type header so
                    // that ReadAsMultipartAsync can find the boundary.
                    content.Headers.TryAddWithoutValidation("Content-Type", request.ContentType);
                    StringBuilder parts = new StringBuilder();
                    foreach (HttpContent part in (await content.ReadAsMultipartAsync()).Contents)
                    {
                        var disposition = part.Headers.ContentDisposition;
                        // Each part becomes name=value; or name:file=value; with quotes stripped.
                        // The file test, for example, expects file:study.txt=自学习;jqm=abc;.
                        parts.Append(disposition.Name.Trim('"')).Append(disposition.FileName == null ? "" : ":" + disposition.FileName.Trim('"'))
                             .Append("=").Append(await part.ReadAsStringAsync()).Append(";");
                    }
                    body = parts.ToString();
                }
                else
                {
                    body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
                }
                // Only the path /missing answers 404, and it still echoes the body, so error
                // handling can be checked while content is present.
                context.Response.StatusCode = request.Url.AbsolutePath == "/missing" ? 404 : 200;
                // A request without a body has no content type, which gives, for example, "GET \n"
                // with a space before the newline.
                byte[] answer = Encoding.UTF8.GetBytes(request.HttpMethod + " " + request.ContentType + "\n" + body);
                context.Response.OutputStream.Write(answer, 0, answer.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            listener.Close();
        }
    }

    public class HttpHelperTests : IClassFixture<EchoServer>
    {
        private readonly string url;

        public HttpHelperTests(EchoServer server)
        {
            url = server.Url;
        }

        [Fact]
        public async Task EachVerbSendsItsBody()
        {
            HttpResponse get = await HttpHelper.GetHttpRequest(url + "config");
            HttpResponse delete = await HttpHelper.DeleteHttpRequest(url + "config");
            HttpResponse post = await HttpHelper.PostHttpRequestJson(url, "{\"a\":\"庭\"}");
            HttpResponse put = await HttpHelper.PutHttpRequestJson(url, "{\"a\":2}");

            Assert.Equal(HttpResponse.Type.success, get.type);
            Assert.Equal(HttpStatusCode.OK, get.code);
            // GET and DELETE send no body, so no content type is echoed.
            Assert.Equal("GET \n", get.message);
            Assert.Equal("DELETE \n", delete.message);
            // JSON bodies are sent with a UTF-8 charset, and the non-ASCII character survives the
            // round trip.
            Assert.Equal("POST application/json; charset=utf-8\n{\"a\":\"庭\"}", post.message);
            Assert.Equal("PUT application/json; charset=utf-8\n{\"a\":2}", put.message);
        }

        [Fact]
        public async Task FormPostJoinsTheFields()
        {
            var form = new Dictionary<string, string> { { "a", "1" }, { "b", "x&y=z+庭" } };

            HttpResponse response = await HttpHelper.PostHttpRequestDictory(url, form);

            // Fields are joined with & in insertion order. The characters &, = and + are
            // percent-encoded, and so are the UTF-8 bytes of the non-ASCII character.
            Assert.Equal("POST application/x-www-form-urlencoded; charset=utf-8\na=1&b=x%26y%3Dz%2B%E5%BA%AD", response.message);
        }

        [Fact]
        public async Task FilePostSendsTheFileAndTheFields()
        {
            var fields = new Dictionary<string, string> { { "jqm", "abc" } };
            using (MemoryStream file = new MemoryStream(Encoding.UTF8.GetBytes("自学习")))
            {
                HttpResponse response = await HttpHelper.PostHttpFile(url, fields, file);

                Assert.Equal(HttpResponse.Type.success, response.type);
                // The stream goes as part file with the name study.txt, followed by the fields.
                // EndsWith skips the echoed content-type line, whose boundary differs on each run.
                Assert.EndsWith("\nfile:study.txt=自学习;jqm=abc;", response.message);
            }
        }

        [Fact]
        public async Task ErrorsGiveTypeError()
        {
            HttpResponse missing = await HttpHelper.MakeHttpRequest(url + "missing", HttpType.GET);
            // The port from FreePort has no listener, so the connection fails and is reported as
            // an error type instead of surfacing as an exception.
            HttpResponse closed = await HttpHelper.GetHttpRequest("http://127.0.0.1:" + EchoServer.FreePort() + "/");

            Assert.Equal(HttpResponse.Type.error, missing.type);
            Assert.Equal(HttpStatusCode.NotFound, missing.code);
            // A 404 still carries its status code and body, so message holds the echoed text.
            Assert.Equal("GET \n", missing.message);
            Assert.Equal(HttpResponse.Type.error, closed.type);
        }
    }
}
