/*
 * Wraps one notification record: sender and receiver, creation and update times, title, message,
 * read state, link and originating application. It is either wrapped around existing JSON or
 * fetched by id with an access token through Api.Get. Every property reads data lazily, so a
 * record with missing keys can be wrapped without error and each absent field reads as null.
 */
using System;
using System.Collections.Generic;
using MiroVel.Json;
using System.Globalization;

namespace MiroVel.Facebook.Graph
{
    /// <summary>
    /// Sender, Receiver and Application build a new NameIdPair on every read from the "from", "to"
    /// and "application" objects. IsUnread goes through Convert.ToBoolean, so a stored 1 also gives
    /// true. Both timestamps parse with the invariant culture and throw FormatException on
    /// unreadable text.
    /// </summary>
    public class Notification
    {
        public JsonObject data { get; private set; }

        /// <summary>
        /// Stores the given object without checking it.
        /// </summary>
        internal Notification(JsonObject jo)
        {
            data = jo;
        }

        ///<summary>Gets information about the notification and loads it into the 'data' field.</summary>
        ///<param name="id">The ID for the notification.</param>
        ///<param name="accessToken">A valid access token with the right permissions.</param>
        public Notification(string id, string accessToken)
        {
            // The only fetching constructor, so a notification cannot be loaded by id without a
            // token.
            data = Api.Get(id, new Dictionary<string, string>{{"access_token", accessToken}});
        }

        ///<summary>The ID of the notification. Could be null.</summary>
        public string Id {get{if (data["id"] != null) return (data["id"] as string); return null;}}
        ///<summary>The author of the notification. Could be null.</summary>
        public NameIdPair Sender {get{if (data["from"] != null) return new NameIdPair(data["from"] as JsonObject); return null;}}
        ///<summary>The receipient of the notification. Could be null.</summary>
        public NameIdPair Receiver {get{if (data["to"] != null) return new NameIdPair(data["to"] as JsonObject); return null;}}
        ///<summary>The time the notification was created. Could be null.</summary>
        public DateTime? CreatedTime {get{if (data["created_time"] != null) return DateTime.Parse(data["created_time"] as string, CultureInfo.InvariantCulture); return null;}}
        ///<summary>The time the notification was updated. Could be null.</summary>
        public DateTime? UpdatedTime {get{if (data["updated_time"] != null) return DateTime.Parse(data["updated_time"] as string, CultureInfo.InvariantCulture); return null;}}
        ///<summary>The title of the notification. This may include Facebook Markup Language (FBML) tags that should be compiled to HTML before rendering. Could be null.</summary>
        public string Title {get{if (data["title"] != null) return (data["title"] as string); return null;}}
        ///<summary>The body of the notification. This may include Facebook Markup Language (FBML) tags that should be compiled to HTML before rendering. Could be null.</summary>
        public string Message {get{if (data["message"] != null) return (data["message"] as string); return null;}}
        ///<summary>Whether or not the notification has been read. Could be null.</summary>
        public bool? IsUnread {get{if (data["unread"] != null) return Convert.ToBoolean(data["unread"]); return null;}}
        ///<summary>The URL the notification links to. Could be null.</summary>
        public string Url {get{if (data["link"] != null) return (data["link"] as string); return null;}}
        ///<summary>The application that generated the notification. Could be null.</summary>
        public NameIdPair Application {get{if (data["application"] != null) return new NameIdPair(data["application"] as JsonObject); return null;}}
    }
}
