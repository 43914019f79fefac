/*
 * Exchanges the authorization code from the query string for an access token by sending the app
 * credentials and the code to the oauth/access_token endpoint, then reads the token from a
 * form-encoded reply.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Web;

using MiroVel.Json;

namespace MiroVel.Facebook.Server
{
    public class WebContext
    {
        public string AccessToken { get; private set; }

        public WebContext(HttpContextBase httpContext, LoginSettings loginSettings)
        {
            if(httpContext.Request.QueryString["code"] == null)
                throw new InvalidOperationException("code parameter is missing in querystring");

            Dictionary<string, string> param = new Dictionary<string, string>();
            param["client_id"] = loginSettings.AppId;
            param["client_secret"] = loginSettings.AppSecret;
            // The dialog came back to its redirect URL with the code added, so the code is taken
            // off to send that same URL again, as the exchange requires.
            param["redirect_uri"] = Regex.Replace(httpContext.Request.Url.AbsoluteUri, "(?<=[?&])code=[^&]*&|[?&]code=[^&]*$", "");
            param["code"] = httpContext.Request.QueryString["code"];

            FacebookRequest request = FacebookRequest.CreateGet("oauth/access_token", param);

            string response = request.GetResponse();
            Dictionary<string, string> vars = new Dictionary<string, string>();

            // For example "access_token=abc&expires=5183" yields access_token abc; a pair without
            // '=' or a repeated key throws, as does a reply without access_token.
            foreach (var i in response.Split('&'))
            {
                var pair = i.Split('=');
                vars.Add(pair[0], pair[1]);
            }
            AccessToken = vars["access_token"];
        }
    }
}
