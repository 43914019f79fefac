/*
 * Reads and verifies the signed_request value posted to a canvas page, exposes its access token
 * and user id, and can send the browser to a URL from inside the embedding frame. The constructor
 * does all the parsing and checking, so a missing or badly signed request fails while the object
 * is being built.
 */
using MiroVel.Json;
using System;
using System.Web;

namespace MiroVel.Facebook.Server
{
    public class CanvasContext
    {
        private HttpContextBase httpContext;
        protected internal JsonObject data;
        private LoginSettings loginSettings;

        public string AccessToken { get; private set; }
        public string UserId { get; private set; }

        public CanvasContext(HttpContextBase httpContext, LoginSettings loginSettings)
        {
            string signedRequest = httpContext.Request["signed_request"];
            if (signedRequest == null)
                throw new InvalidOperationException("Cannot find Facebook POST data. Make sure you're viewing this page in a Facebook iframe");
            data = Helper.ParseSignedRequest(signedRequest, loginSettings.AppSecret);
            this.httpContext = httpContext;
            this.loginSettings = loginSettings;
            // Either value is null when the payload lacks the key or holds something other than a
            // string.
            AccessToken = data["oauth_token"] as string;
            UserId = data["user_id"] as string;
        }

        public void IframeRedirect(string url)
        {
            httpContext.Response.ClearContent();
            string script = string.Format("<script type=\"text/javascript\">\n" +
                "if (parent != self) \n" +
                "top.location.href = \"{0}\";\n" +
                "else self.location.href = \"{0}\";\n" +
                "</script>", HttpUtility.JavaScriptStringEncode(url));

            httpContext.Response.Write(script);
            // Ending the response stops further page output, so nothing rendered later follows the
            // script.
            httpContext.Response.End();
        }
    }
}
