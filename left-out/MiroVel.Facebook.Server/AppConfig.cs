/*
 * Maps the FacebookAppConfig configuration section to two required string settings, AppId and
 * AppSecret, which LoginSettings reads through FromConfigFile.
 */
using System.Configuration;

namespace MiroVel.Facebook.Server
{
    public class AppConfig : ConfigurationSection
    {
        [ConfigurationProperty("AppId", IsRequired=true)]
        public string AppId { get { return this["AppId"] as string; } }
        [ConfigurationProperty("AppSecret", IsRequired = true)]
        public string AppSecret { get { return this["AppSecret"] as string; } }

        internal static AppConfig FromConfigFile
        {
            // Returns null when the section is not declared in the configuration file.
            get { return (AppConfig)ConfigurationManager.GetSection("FacebookAppConfig"); }
        }
    }
}
