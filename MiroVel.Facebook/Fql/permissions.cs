/*
 * Wraps one JSON permissions record as a read-only object. Every property except uid reads its key
 * from the held JsonObject and turns it into a nullable bool through Convert.ToBoolean, while uid
 * goes through Convert.ToInt64. A null from the indexer leaves the property null, so null means no
 * value was given, which is distinct from false.
 */
using System;
using MiroVel.Json;

namespace MiroVel.Facebook.Fql
{
    /// <summary>
    /// An a Facebook permissions
    /// See http://developers.facebook.com/docs/reference/fql/permissions/ for the WIKI page.
    /// </summary>
    public class permissions
    {
        /// <summary>
        /// The backing record; assigned once in the constructor and read by every property.
        /// </summary>
        private JsonObject data;

        /// <summary>
        /// Internal, so only this assembly creates these wrappers, always from an already parsed
        /// record.
        /// </summary>
        internal permissions(JsonObject data)
        {
            this.data = data;
        }

        /// <summary>
        /// Retrieves 'bookmarked' for this Facebook permissions
        /// </summary>
        public bool? bookmarked
        {
            get
            {
                // Convert.ToBoolean maps a number by a nonzero test and text by the words true or
                // false. So 1 gives true, 0 gives false and "False" gives false, while other text
                // such as "1" throws a FormatException.
                if (this.data["bookmarked"] != null)
                    return Convert.ToBoolean(this.data["bookmarked"]);

                return null;
            }
        }

        /// <summary>
        /// Retrieves 'create_event' for this Facebook permissions
        /// </summary>
        public bool? create_event
        {
            get
            {
                // Each flag is independent: a record can hold some keys and lack others, giving a
                // mix of true, false and null values.
                if (this.data["create_event"] != null)
                    return Convert.ToBoolean(this.data["create_event"]);

                return null;
            }
        }

        /// <summary>
        /// Retrieves 'create_note' for this Facebook permissions
        /// </summary>
        public bool? create_note
        {
            get
            {
                if (this.data["create_note"] != null)
                    return Convert.ToBoolean(this.data["create_note"]);

                return null;
            }
        }

        /// <summary>
        /// Retrieves 'friends_about_me' for this Facebook permissions
        /// </summary>
        public bool? friends_about_me
        {
            get
            {
                if (this.data["friends_about_me"] != null)
                    return Convert.ToBoolean(this.data["friends_about_me"]);

                return null;
            }
        }

        /// <summary>
        /// Retrieves 'friends_birthday' for this Facebook permissions
        /// </summary>
        public bool? friends_birthday
        {
            get
            {
                if (this.data["friends_birthday"] != null)
                    return Convert.ToBoolean(this.data["friends_birthday"]);

                return null;
            }
        }

        /// <summary>
        /// Retrieves 'photo_upload' for this Facebook permissions
        /// </summary>
        public bool? photo_upload
        {
            get
            {
                // The conversion runs on every read, so a value that cannot be converted throws
                // each time the property is accessed, not at construction.
                if (this.data["photo_upload"] != null)
                    return Convert.ToBoolean(this.data["photo_upload"]);

                return null;
            }
        }

        /// <summary>
        /// Retrieves 'publish_actions' for this Facebook permissions
        /// </summary>
        public bool? publish_actions
        {
            get
            {
                if (this.data["publish_actions"] != null)
                    return Convert.ToBoolean(this.data["publish_actions"]);

                return null;
            }
        }

        /// <summary>
        /// Retrieves 'publish_checkins' for this Facebook permissions
        /// </summary>
        public bool? publish_checkins
        {
            get
            {
                if (this.data["publish_checkins"] != null)
                    return Convert.ToBoolean(this.data["publish_checkins"]);

                return null;
            }
        }

        /// <summary>
        /// Retrieves 'publish_stream' for this Facebook permissions
        /// </summary>
        public bool? publish_stream
        {
            get
            {
                if (this.data["publish_stream"] != null)
                    return Convert.ToBoolean(this.data["publish_stream"]);

                return null;
            }
        }

        /// <summary>
        /// Retrieves 'read_stream' for this Facebook permissions
        /// </summary>
        public bool? read_stream
        {
            get
            {
                if (this.data["read_stream"] != null)
                    return Convert.ToBoolean(this.data["read_stream"]);

                return null;
            }
        }

        /// <summary>
        /// Retrieves 'uid' for this Facebook permissions
        /// </summary>
        public long? uid
        {
            get
            {
                // The only non-boolean field; Convert.ToInt64 turns a number or numeric text into
                // a long, so "1000" gives 1000.
                if (this.data["uid"] != null)
                    return Convert.ToInt64(this.data["uid"]);

                return null;
            }
        }

        /// <summary>
        /// Retrieves 'user_status' for this Facebook permissions
        /// </summary>
        public bool? user_status
        {
            get
            {
                // Reads the same way as the other flags; null here means the entry was absent or
                // null, not false.
                if (this.data["user_status"] != null)
                    return Convert.ToBoolean(this.data["user_status"]);

                return null;
            }
        }
    }
}
