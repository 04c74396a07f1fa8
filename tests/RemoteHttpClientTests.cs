/*
 * Checks the three RemoteHttpClient calls against a local listener that sends each request back as
 * JSON. An upload must produce an exact multipart body, a post a URL-encoded form, and a get a
 * query string. A port where nothing listens must give the library's error JSON. One listener is
 * shared by all tests of the class.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using _CALBEZA_Software;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    public class RemoteHttpClientTests : IClassFixture<RemoteHttpClientTests.EchoServer>
    {
        /// <summary>
        /// Answers every request with its method, query, content type and body as JSON.
        /// </summary>
        public class EchoServer
        {
            public readonly string Url = "http://localhost:" + LoopbackServer.FreePort() + "/upload";
            private readonly HttpListener _Listener = new HttpListener();

            public EchoServer()
            {
                // HttpListener prefixes must end in a slash, so the listener takes Url plus "/"
                // and answers every path below it.
                _Listener.Prefixes.Add(Url + "/");
                _Listener.Start();
                // Requests are served one at a time without end; as a background thread it does
                // not keep the test process alive.
                new Thread(() =>
                {
                    while (true)
                    {
                        HttpListenerContext context = _Listener.GetContext();
                        JObject answer = new JObject();
                        answer["method"] = context.Request.HttpMethod;
                        answer["a"] = context.Request.QueryString["a"];
                        answer["b"] = context.Request.QueryString["b"];
                        answer["type"] = context.Request.ContentType;
                        answer["body"] = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                        // Turning + into spaces and undoing percent escapes decodes a URL-encoded
                        // body, so the posted form can be compared as plain text.
                        answer["form"] = Uri.UnescapeDataString(((string)answer["body"]).Replace('+', ' '));
                        byte[] bytes = Encoding.UTF8.GetBytes(answer.ToString());
                        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                        context.Response.Close();
                    }
                }) { IsBackground = true }.Start();
            }
        }

        private readonly EchoServer _Server;
        private readonly NameValueCollection _Fields = new NameValueCollection { { "a", "1" }, { "b", "two & Zoë" } };

        public RemoteHttpClientTests(EchoServer server)
        {
            _Server = server;
        }

        [Fact]
        public void UploadSendsTheFieldsAndFilesAsMultipart()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".wav");
            File.WriteAllText(file, "wave data");

            JObject echo = JObject.Parse(RemoteHttpClient.UploadFilesToRemoteUrl(_Server.Url, new[] { file }, _Fields));

            Assert.Equal("POST", (string)echo["method"]);
            // The boundary is taken from the content type so the expected body can be built around
            // it.
            string boundary = ((string)echo["type"]).Replace("multipart/form-data; boundary=", "");
            // The body opens with CRLF and the boundary, each field header ends with a semicolon,
            // the file part carries the full local path as filename, and the closing boundary ends
            // in "--".
            Assert.Equal("\r\n--" + boundary + "\r\nContent-Disposition: form-data; name=\"a\";\r\n\r\n1"
                + "\r\n--" + boundary + "\r\nContent-Disposition: form-data; name=\"b\";\r\n\r\ntwo & Zoë"
                + "\r\n--" + boundary + "\r\nContent-Disposition: form-data; name=\"file\"; filename=\"" + file + "\"\r\n"
                + "Content-Type: application/octet-stream\r\n\r\nwave data"
                + "\r\n--" + boundary + "--", (string)echo["body"]);
        }

        [Fact]
        public void PostSendsAFormAndGetSendsAQuery()
        {
            JObject posted = JObject.Parse(RemoteHttpClient.PostToRemoteUrl(_Server.Url, _Fields));
            Assert.Equal(new[] { "POST", "application/x-www-form-urlencoded", "a=1&b=two & Zoë" },
                new[] { (string)posted["method"], (string)posted["type"], (string)posted["form"] });

            JObject got = JObject.Parse(RemoteHttpClient.GetFromRemoteUrl(_Server.Url, _Fields));
            // The listener decodes the query, so both values come back as they were sent.
            Assert.Equal(new[] { "GET", "1", "two & Zoë" }, new[] { (string)got["method"], (string)got["a"], (string)got["b"] });
        }

        [Fact]
        public void AnAbsentServerGivesTheErrorJson()
        {
            // Nothing is started on this port, so every call fails to connect.
            string url = "http://localhost:" + LoopbackServer.FreePort() + "/";
            string file = Path.GetTempFileName();
            foreach (string answer in new[] { RemoteHttpClient.UploadFilesToRemoteUrl(url, new[] { file }), RemoteHttpClient.PostToRemoteUrl(url, _Fields), RemoteHttpClient.GetFromRemoteUrl(url) })
            {
                JObject error = JObject.Parse(answer);
                // Each call turns the failure into JSON with status -10 and a non-empty message.
                Assert.Equal(-10, (int)error["status"]);
                Assert.NotEqual("", (string)error["statusstr"]);
            }
        }
    }
}
