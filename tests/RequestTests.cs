using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using MiroVel.Facebook;
using MiroVel.Facebook.Graph;
using Xunit;

namespace MiroVel.Tests
{
    /// <summary>
    /// Api and FacebookRequest against the Graph stand-in.
    /// </summary>
    public class RequestTests
    {
        private static readonly string token = StandIn.Token;

        [Fact]
        public void ApiGetsPostsListsAndQueries()
        {
            // A public object is readable without a token.
            Assert.Equal("Bob Stone", Api.Get("11")["name"]);
            Assert.Equal("Ann Lee", Api.Get("me", new Dictionary<string, string> { { "access_token", token } })["name"]);

            // The ampersand in the message must survive form encoding, so the reread note holds it
            // unchanged.
            var id = Api.Post("me/notes", new Dictionary<string, string> { { "access_token", token }, { "subject", "Tides" }, { "message", "Spring & neap" } })["id"] as string;
            var note = Api.GetConnectionObjects("me", "notes", token).Single(n => (string)n["id"] == id);
            Assert.Equal("Spring & neap", note["message"]);

            // Api.Fql yields one row per result, here exactly one.
            var rows = Api.Fql("SELECT name FROM user WHERE uid = me()", token);
            Assert.Equal("Ann Lee", Assert.Single(rows)["name"]);
        }

        [Fact]
        public void RequestsGetPostDeleteAndAnswerAsynchronously()
        {
            // A parameter with an empty value must not break the request.
            var get = FacebookRequest.CreateGet("me", new Dictionary<string, string> { { "access_token", token }, { "unused", "" } });
            var done = new ManualResetEvent(false);
            get.BeginGetResponse(result => done.Set(), null);
            Assert.True(done.WaitOne(TimeSpan.FromSeconds(10)));
            // EndGetResponse returns the raw body text, not parsed JSON.
            Assert.Contains("\"Ann Lee\"", get.EndGetResponse());
            Assert.True(get.HaveResponse);
            // The response can be collected only once; a second EndGetResponse throws
            // InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => get.EndGetResponse());

            // EndGetResponse inside the callback, for many posts in a row: their bodies are sent
            // before BeginGetResponse, so a response can arrive before it returns.
            for (int i = 0; i < 200; i++)
            {
                var status = User.CreateStatus("me", token, "Tack " + i);
                string created = null;
                object state = null;
                done.Reset();
                // The catch turns a failure into text so the regex assertion reports it; an
                // exception escaping the callback would skip done.Set and show up only as a
                // timeout. The loop index passed as state must come back as AsyncState.
                status.BeginGetResponse(result => { state = result.AsyncState; try { created = status.EndGetResponse(); } catch (Exception e) { created = e.ToString(); } done.Set(); }, i);
                Assert.True(done.WaitOne(TimeSpan.FromSeconds(10)));
                Assert.Equal(i, state);
                Assert.Matches("^[0-9]+$", created);
            }

            // GetId pulls the id out of the JSON reply text.
            var id = FacebookRequest.TransformFunctions.GetId(FacebookRequest.CreatePost("me/notes",
                new Dictionary<string, string> { { "access_token", token }, { "subject", "Old" } }).GetResponse());
            // A successful DELETE answers with the text true.
            Assert.Equal("true", FacebookRequest.CreateDelete(id, token).GetResponse());
            // Fetching the deleted id fails; the message begins with the error type and a colon,
            // and the WebException is kept as InnerException.
            var error = Assert.Throws<FacebookException>(() => FacebookRequest.CreateGet(id).GetResponse());
            Assert.StartsWith("GraphMethodException: ", error.Message);
            Assert.IsType<WebException>(error.InnerException);
        }

        [Fact]
        public void MultipartPostUploadsAPhotoWithEveryPartExact()
        {
            var bytes = new byte[] { 0xFF, 0xD8, 0x0D, 0x0A, 0x2D, 0x2D, 0xFF, 0xD9 };
            var id = FacebookRequest.TransformFunctions.GetId(FacebookRequest.CreateMultipartPost("me/photos", new Dictionary<string, HttpContent>
            {
                { "access_token", new StringContent { Value = token } },
                { "boat.jpg", new ByteArrayContent { Bytes = bytes, ContentType = "image/jpeg" } },
                { "name", new StringContent { Value = "Launch day" } }
            }).GetResponse());

            var photo = new Photo(id, token);
            Assert.Equal("Launch day", photo.Name);
            // The stored photo comes back as a data URL of exactly the uploaded bytes, so any byte
            // changed by the multipart encoding fails this comparison.
            Assert.Equal("data:image/jpeg;base64," + Convert.ToBase64String(bytes), photo.FullResolutionUrl);
            Assert.Contains(User.GetPhotos("me", token), p => p.Id == id);
        }

        [Fact]
        public void ErrorRepliesBecomeFacebookExceptions()
        {
            // The token is given in the path's query string, and the test expects an
            // expired-session reply typed as SessionExpired.
            var expired = Assert.Throws<OAuthException>(() => FacebookRequest.CreateGet("me?access_token=token-expired").GetResponse());
            Assert.Equal(OAuthException.ErrorType.SessionExpired, expired.Type);
            Assert.Equal("Error validating access token: Session has expired.", expired.Message);

            // The constructor itself makes the request, so a bad token surfaces there, with
            // ErrorType.Unknown for a message it does not recognise.
            var invalid = Assert.Throws<OAuthException>(() => new User("me", "no-such-token"));
            Assert.Equal(OAuthException.ErrorType.Unknown, invalid.Type);

            // An empty token still produces an OAuthException.
            Assert.Throws<OAuthException>(() => Api.GetConnectionObjects("10", "friends", ""));
            var unknown = Assert.Throws<FacebookException>(() => new Album("no-such-album", token));
            // A non-OAuth error comes back as the base FacebookException.
            Assert.IsNotType<OAuthException>(unknown);
        }

        [Fact]
        public void AnErrorBodyThatIsNotJsonRethrowsTheWebException()
        {
            // A proxy in front of the Graph API that answers with an HTML page.
            var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            // Binding to port 0 lets the system pick a free port, which is read and then released
            // for the HttpListener to claim.
            probe.Start();
            var url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            using (var proxy = new HttpListener())
            {
                proxy.Prefixes.Add(url);
                proxy.Start();
                // The listener answers a single request with a 502 status and an HTML body.
                proxy.BeginGetContext(result =>
                {
                    var context = proxy.EndGetContext(result);
                    var body = System.Text.Encoding.UTF8.GetBytes("<html><body>502 Bad Gateway</body></html>");
                    context.Response.StatusCode = 502;
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }, null);

                // The test relies on FacebookRequest reading this variable for its base URL.
                Environment.SetEnvironmentVariable("FACEBOOK_GRAPH_URL", url);
                try
                {
                    // A body that is not JSON cannot become a FacebookException, so a WebException
                    // with ProtocolError status is expected instead.
                    var error = Assert.Throws<WebException>(() => FacebookRequest.CreateGet("me").GetResponse());
                    Assert.Equal(WebExceptionStatus.ProtocolError, error.Status);
                }
                finally
                {
                    Environment.SetEnvironmentVariable("FACEBOOK_GRAPH_URL", StandIn.Url);
                }
            }
        }
    }
}
