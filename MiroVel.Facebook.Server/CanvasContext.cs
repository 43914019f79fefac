/*
 * Reads the signed_request value sent to a canvas page, verifies and decodes it with the app
 * secret through Helper.ParseSignedRequest, and exposes the token and user id from the payload.
 * PageTabContext builds on the same payload through data, and IframeRedirect uses the stored HTTP
 * context to move the whole browser window.
 */
using System;
using System.Web;

using System.Security.Cryptography;
using MiroVel.Json;

namespace MiroVel.Facebook.Server
{
    public class CanvasContext
    {
        //hold current http context
        HttpContextBase httpContext = null; 

        //hold the json object data we got
        protected internal JsonObject data = null;

        //hold all the settings used in this context
        LoginSettings loginSettings = null; 

        public string AccessToken { get; private set; }
        public string UserId { get; private set; }

        public CanvasContext(HttpContextBase httpContext, LoginSettings loginSettings)
        {
            // HttpRequest's indexer looks in the query string, form, cookies and server variables,
            // so a POSTed field is found.
            string signedRequest = httpContext.Request["signed_request"];

            if (signedRequest == null)
                throw new InvalidOperationException("Cannot find Facebook POST data. Make sure you're viewing this page in a Facebook iframe");

            // Parsing runs before any field is set, so a bad signature or algorithm throws with
            // nothing stored.
            data = Helper.ParseSignedRequest(signedRequest, loginSettings.AppSecret);
            this.httpContext = httpContext;
            this.loginSettings = loginSettings;

            AccessToken = data["oauth_token"] as string;
            UserId = data["user_id"] as string;
        }

        /// <summary>
        /// Redirect browser out of iframe if page is inside a frameset
        /// </summary>
        /// <param name="url"></param>
        public void IframeRedirect(string url)
        {
            httpContext.Response.ClearContent();
            string redirect = String.Format(
@"<script type=""text/javascript"">
if (parent != self) 
top.location.href = ""{0}"";
else self.location.href = ""{0}"";
</script>", HttpUtility.JavaScriptStringEncode(url));

            httpContext.Response.Write(redirect);
            httpContext.Response.End();
        }
    }
}
