/*
 * Holds the app id, secret and requested permissions, taken either from the FacebookAppConfig
 * section of the configuration file or from the caller, and builds the OAuth dialog link from
 * them. The contexts read AppId and AppSecret from this object to verify requests and exchange
 * codes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Configuration;

namespace MiroVel.Facebook.Server
{
    public class AppConfig : ConfigurationSection
    {
        [ConfigurationProperty("AppId", IsRequired = true)]
        public string AppId
        {
            get { return this["AppId"] as string; }
        }

        [ConfigurationProperty("AppSecret", IsRequired = true)]
        public string AppSecret
        {
            get { return this["AppSecret"] as string; }
        }

        internal static AppConfig FromConfigFile
        {
            get
            {
                // GetSection returns null when the section is absent, which the parameterless
                // LoginSettings constructor turns into an exception.
                return (AppConfig)ConfigurationManager.GetSection("FacebookAppConfig");
            }
        }
    }

    public class LoginSettings
    {
        public string AppId;
        public string AppSecret;
        /// <summary>
        /// Neither constructor sets this, so it stays null until assigned, and the login link then
        /// has an empty scope.
        /// </summary>
        public IEnumerable<string> Permissions;

        /// <summary>
        /// obtain the app id and app secret from the configuration file
        /// </summary>
        public LoginSettings()
        {
            AppConfig appConfig = AppConfig.FromConfigFile;

            if (appConfig == null)
                throw new Exception("Cannot find FacebookAppConfig section in configuration file");

            AppId = appConfig.AppId;
            AppSecret = appConfig.AppSecret;
        }

        public LoginSettings(string appId, string appSecret)
        {
            this.AppId = appId;
            this.AppSecret = appSecret;
        }

        /// <summary>
        /// Get the official URL for logging in to Facebook. This is an OAuth 2.0 URL
        /// </summary>
        /// <param name="redirectUrl"></param>
        /// <returns></returns>
        public string GetLoginUrl(string redirectUrl)
        {
            // Only the redirect URL is escaped, so it can carry its own query string without
            // breaking this link's parameters.
            return string.Format(
                "https://facebook.com/dialog/oauth?client_id={0}&redirect_uri={1}" + 
                "&scope={2}",
                AppId, Uri.EscapeDataString(redirectUrl),
                Helper.ToCommaString(Permissions));
        }
    }
}
