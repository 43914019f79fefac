/*
 * Wraps one JSON notification record as a read-only object, built either around a record parsed
 * elsewhere or around one fetched with Api.Get at construction, using only the access token as
 * parameter. Properties read their key on each access and return null for null entries. Sender,
 * receiver and application are wrapped as new NameIdPair objects, times are parsed with the
 * invariant culture, and the unread flag goes through Convert.ToBoolean.
 */
using System;
using MiroVel.Json;
using System.Globalization;
using System.Collections.Generic;

namespace MiroVel.Facebook.Graph
{
    /// <summary>
    /// A Facebook notification
    /// </summary>
    public class Notification
    {
        /// <summary>
        /// Public getter over the raw record; set only by the constructors, never by a property.
        /// </summary>
        public JsonObject data { get; private set; }

        internal Notification(JsonObject jo)
        {
            this.data = jo;
        }

        /// <summary>
        /// Get the notification specified by <paramref name="id"/>
        /// </summary>
        /// <param name="id">The ID of the notification</param>
        /// <param name="accessToken">Your access token</param>
        public Notification(string id, string accessToken)
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary["access_token"] = accessToken;

            // Fetching happens during construction, so an exception from Api.Get escapes from the
            // constructor and no object is made.
            this.data = Api.Get(id, dictionary);
        }

        /// <summary>
        /// Read as text through an as cast, so a non-string id reads as null.
        /// </summary>
        public string Id
        {
            get
            {
                if (this.data["id"] != null)
                    return this.data["id"] as String;

                return null;
            }

        }

        /// <summary>
        /// The sender's name and ID
        /// </summary>
        /// <remarks>
        /// This is usually an application
        /// </remarks>
        public NameIdPair Sender
        {
            get
            {
                // The sender comes from the from key and the receiver from the to key; each read
                // builds a new NameIdPair.
                if (this.data["from"] != null)
                    return new NameIdPair(this.data["from"] as JsonObject);

                return null;
            }

        }

        /// <summary>
        /// The receiver's name and ID
        /// </summary>
        /// <remarks>
        /// This will always be the current user
        /// </remarks>
        public NameIdPair Receiver
        {
            get
            {
                if (this.data["to"] != null)
                    return new NameIdPair(this.data["to"] as JsonObject);

                return null;
            }

        }

        /// <summary>
        /// Date and time the notification was created
        /// </summary>
        public DateTime? CreatedTime
        {
            get
            {
                // Invariant-culture parsing keeps results independent of regional settings; text
                // with a zone offset is converted to local time.
                if (this.data["created_time"] != null)
                    return DateTime.Parse(this.data["created_time"] as String, CultureInfo.InvariantCulture);

                return null;
            }

        }

        /// <summary>
        /// Date and time the notification was last updated
        /// </summary>
        public DateTime? UpdatedTime
        {
            get
            {
                // Created and updated times are read separately, so either may be null on its own.
                if (this.data["updated_time"] != null)
                    return DateTime.Parse(this.data["updated_time"] as String, CultureInfo.InvariantCulture);

                return null;
            }

        }

        /// <summary>
        /// The notification text
        /// </summary>
        /// <remarks>
        /// This can contain inline links (stripped out of the object and put here)
        /// </remarks>
        public string Title
        {
            get
            {
                if (this.data["title"] != null)
                    return this.data["title"] as String;

                return null;
            }

        }

        /// <summary>
        /// Did the current user not see this notification yet?
        /// </summary>
        public bool? IsUnread
        {
            get
            {
                // Convert.ToBoolean gives true for nonzero numbers and for the text true in any
                // letter case, and false for 0 or false.
                if (this.data["unread"] != null)
                    return Convert.ToBoolean(this.data["unread"]);

                return null;
            }

        }

        /// <summary>
        /// The URL this notification points to
        /// </summary>
        /// <remarks>
        /// If null, there's no page that is more applicable than the one this was retrieved from).
        /// </remarks>
        public string Url
        {
            get
            {
                // The JSON key is link although the property is named Url; keep the key as it is
                // when renaming.
                if (this.data["link"] != null)
                    return this.data["link"] as String;

                return null;
            }

        }

        /// <summary>
        /// The application that send this notification
        /// </summary>
        public NameIdPair Application
        {
            get
            {
                if (this.data["application"] != null)
                    return new NameIdPair(this.data["application"] as JsonObject);

                return null;
            }

        }
    }
}
