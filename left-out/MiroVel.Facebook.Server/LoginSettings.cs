/*
 * Holds the app id, secret and requested permissions, read either from the configuration section
 * or passed in, and builds the login dialog URL from them.
 */
using System;
using System.Collections.Generic;

namespace MiroVel.Facebook.Server
{
    public class LoginSettings
    {
        public string AppId;
        public string AppSecret;
        public IEnumerable<string> Permissions;

        public LoginSettings()
        {
            AppConfig config = AppConfig.FromConfigFile;
            if (config == null)
                throw new System.Exception("Cannot find FacebookAppConfig section in configuration file");
            this.AppId = config.AppId;
            this.AppSecret = config.AppSecret;
        }

        public LoginSettings(string appId, string appSecret)
        {
            this.AppId = appId;
            this.AppSecret = appSecret;
        }

        public string GetLoginUrl(string redirectUrl)
        {
            // Only the redirect URL is escaped; with Permissions left null the scope parameter is
            // empty, and ["email","user_likes"] gives scope=email,user_likes.
            return string.Format("https://facebook.com/dialog/oauth?client_id={0}&redirect_uri={1}&scope={2}", AppId, Uri.EscapeDataString(redirectUrl), Helper.ToCommaString(Permissions));
        }
    }
}
