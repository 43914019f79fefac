/*
 * Trades the code query parameter from the login redirect for an access token. It sends the app
 * id, the secret, the current request URL without its code as redirect_uri, and the code to
 * oauth/access_token.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Web;

namespace MiroVel.Facebook.Server
{
    public class WebContext
    {
        public string AccessToken { get; private set; }

        public WebContext(HttpContextBase httpContext, LoginSettings loginSettings)
        {
            if (httpContext.Request.QueryString["code"] == null)
                throw new InvalidOperationException("code parameter is missing in querystring");

            Dictionary<string, string> query = new Dictionary<string, string>();
            query["client_id"] = loginSettings.AppId;
            query["client_secret"] = loginSettings.AppSecret;
            // The dialog came back to its redirect URL with the code added, so the code is taken
            // off to send that same URL again, as the exchange requires.
            query["redirect_uri"] = Regex.Replace(httpContext.Request.Url.AbsoluteUri, "(?<=[?&])code=[^&]*&|[?&]code=[^&]*$", "");
            query["code"] = httpContext.Request.QueryString["code"];

            FacebookRequest request = FacebookRequest.CreateGet("oauth/access_token", query);
            string response = request.GetResponse();

            // The response is read as key=value pairs joined by '&', so
            // access_token=abc&expires=5183999 gives two entries; a repeated key makes Add throw,
            // and a missing access_token throws at lookup.
            Dictionary<string, string> result = new Dictionary<string, string>();
            foreach (string item in response.Split('&'))
            {
                string[] keyValue = item.Split('=');
                result.Add(keyValue[0], keyValue[1]);
            }

            AccessToken = result["access_token"];

        }

    }
}
