using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using MiroVel.Facebook;
using MiroVel.Facebook.Graph;
using MiroVel.Facebook.Server;
using Xunit;

namespace MiroVel.Tests
{
    /// <summary>
    /// The server helpers, handed requests as ASP.NET would hand them in.
    /// </summary>
    public class ServerTests
    {
        /// <summary>
        /// The default secret in canvas matches this one, so its requests verify unless a test
        /// passes another secret. xUnit makes a new instance per test, so Permissions set in one
        /// test do not reach the others.
        /// </summary>
        private readonly LoginSettings settings = new LoginSettings("1001", "app-secret");
        private readonly StringWriter output = new StringWriter();

        private HttpContextBase request(string url, string query)
        {
            // The helpers read parameters only from the query argument, so a URL with no query
            // string can still carry no code or signed_request at all.
            return new HttpContextWrapper(new HttpContext(new HttpRequest("", url, query), new HttpResponse(output)));
        }

        private static string base64Url(byte[] bytes)
        {
            // Base64url without padding: for the bytes FB FF, the Base64 text "+/8=" becomes
            // "-_8".
            return Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }

        private static string signedRequest(string payloadJson, string secret)
        {
            var payload = base64Url(Encoding.UTF8.GetBytes(payloadJson));
            // The key is the secret's UTF-8 bytes, and the MAC covers the encoded payload text,
            // not the raw JSON.
            using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(secret)))
                return base64Url(hmac.ComputeHash(Encoding.UTF8.GetBytes(payload))) + "." + payload;
        }

        private HttpContextBase canvas(string payloadJson, string secret = "app-secret")
        {
            return request("http://apps.example/canvas/", "signed_request=" + Uri.EscapeDataString(signedRequest(payloadJson, secret)));
        }

        /// <summary>
        /// Once System.Web has started in a process, Mono reads configuration through it, so each
        /// configuration file is read in a fresh AppDomain, as a new application would read it.
        /// </summary>
        private static string[] settingsFromConfig(string configFile)
        {
            var domain = AppDomain.CreateDomain("config", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = configFile });
            try
            {
                // readSettings runs inside the new domain. It returns its strings through the
                // domain's data slots, and any exception it throws comes back through DoCallBack
                // to the caller.
                domain.DoCallBack(readSettings);
                return (string[])domain.GetData("settings");
            }
            finally
            {
                // Unloading in finally removes the domain even when reading the configuration
                // throws.
                AppDomain.Unload(domain);
            }
        }

        private static void readSettings()
        {
            var settings = new LoginSettings();
            // The redirect URL has its own query so the expected login URL shows how it is
            // escaped.
            AppDomain.CurrentDomain.SetData("settings", new[] { settings.AppId, settings.AppSecret, settings.GetLoginUrl("http://apps.example/back?x=1") });
        }

        [Fact]
        public void LoginSettingsFromTheConfigFileAndFromTheCaller()
        {
            // With no Permissions set, scope is empty, and the redirect URI is percent-encoded
            // with uppercase hex.
            Assert.Equal(new[] { "1001", "app-secret", "https://facebook.com/dialog/oauth?client_id=1001&redirect_uri=http%3A%2F%2Fapps.example%2Fback%3Fx%3D1&scope=" },
                settingsFromConfig(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile));
            settings.Permissions = new[] { "email", "user_likes" };
            // Permissions are joined with a bare comma, not escaped.
            Assert.Equal("https://facebook.com/dialog/oauth?client_id=1001&redirect_uri=http%3A%2F%2Fapps.example%2F&scope=email,user_likes",
                settings.GetLoginUrl("http://apps.example/"));

            var config = Path.GetTempFileName();
            // The configuration is valid but has no FacebookAppConfig section; Assert.Throws needs
            // the thrown type to be exactly Exception.
            File.WriteAllText(config, "<?xml version=\"1.0\"?><configuration></configuration>");
            try
            {
                var error = Assert.Throws<Exception>(() => settingsFromConfig(config));
                Assert.Equal("Cannot find FacebookAppConfig section in configuration file", error.Message);
            }
            finally
            {
                File.Delete(config);
            }
        }

        [Fact]
        public void CanvasContextReadsTheSignedRequest()
        {
            var context = new CanvasContext(canvas("{\"algorithm\":\"HMAC-SHA256\",\"oauth_token\":\"token-ann\",\"user_id\":\"10\",\"issued_at\":1400000000}"), settings);
            Assert.Equal("token-ann", context.AccessToken);
            Assert.Equal("10", context.UserId);

            // A request with no signed_request fails before any signature check.
            Assert.Throws<InvalidOperationException>(() => new CanvasContext(request("http://apps.example/canvas/", ""), settings));
            var forged = Assert.Throws<FacebookException>(() => new CanvasContext(canvas("{\"algorithm\":\"HMAC-SHA256\",\"user_id\":\"10\"}", "other-secret"), settings));
            Assert.Equal("Invalid signature. Check your Application Secret.", forged.Message);
            // The signature here is valid, so only the algorithm field makes this request fail.
            var algorithm = Assert.Throws<FacebookException>(() => new CanvasContext(canvas("{\"algorithm\":\"MD5\",\"user_id\":\"10\"}"), settings));
            Assert.Equal("Unknown algorithm. Expected HMAC-SHA256.", algorithm.Message);
        }

        [Fact]
        public void IframeRedirectWritesItsScript()
        {
            var context = new CanvasContext(canvas("{\"algorithm\":\"HMAC-SHA256\",\"user_id\":\"10\"}"), settings);
            try
            {
                // The catch exists because the redirect can end the response by aborting the
                // thread; ResetAbort cancels the abort so the assertion still runs.
                context.IframeRedirect("http://apps.example/next?a=\"b\"");
            }
            catch (System.Threading.ThreadAbortException)
            {
                System.Threading.Thread.ResetAbort();
            }
            // Quotes in the URL come out backslash-escaped inside the JavaScript string literal.
            Assert.Contains("top.location.href = \"http://apps.example/next?a=\\\"b\\\"\";", output.ToString());
        }

        [Fact]
        public void PageTabContextReadsThePage()
        {
            // Page fields come from the nested page object, while the user id still comes from the
            // top level.
            var tab = new PageTabContext(canvas("{\"algorithm\":\"HMAC-SHA256\",\"user_id\":\"10\",\"page\":{\"id\":\"700\",\"admin\":true,\"liked\":false}}"), settings);
            Assert.Equal("700", tab.PageId);
            Assert.True(tab.IsPageAdmin);
            Assert.False(tab.HasLikedPage);
            Assert.Equal("10", tab.UserId);
        }

        [Fact]
        public void WebContextExchangesTheCodeForAToken()
        {
            StandIn.Start();
            // The URL the dialog came back to: the one it was given, with the code added.
            var context = new WebContext(request("http://apps.example/login?code=login-code&state=1", "code=login-code&state=1"), settings);
            Assert.Equal("Bob Stone", new User("me", context.AccessToken).Name);

            Assert.Throws<InvalidOperationException>(() => new WebContext(request("http://apps.example/login", "state=1"), settings));
            Assert.Throws<OAuthException>(() => new WebContext(request("http://apps.example/login", "code=stale"), settings));
            Assert.Throws<OAuthException>(() => new WebContext(request("http://apps.example/login", "code=login-code"), new LoginSettings("1001", "wrong")));
        }
    }
}
