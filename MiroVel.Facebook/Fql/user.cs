/*
 * Wraps one JSON user record as a read-only object. Each property looks its key up in the held
 * JsonObject on every read and converts the value, returning null when the indexer returns null
 * for that key. Text goes through an as-String cast, counts and ids through Convert.ToInt64, the
 * timezone through an int cast, and the birthday through an invariant-culture date parse, so
 * results do not depend on the machine's regional settings.
 */
using System;
using MiroVel.Json;
using System.Globalization;

namespace MiroVel.Facebook.Fql
{
    /// <summary>
    /// An a Facebook user
    /// See http://developers.facebook.com/docs/reference/fql/user/ for the WIKI page.
    /// </summary>
    public class user
    {
        /// <summary>
        /// The record this wrapper reads from; it is never reassigned after construction.
        /// </summary>
        private JsonObject data;

        /// <summary>
        /// Internal constructor: callers inside this assembly pass an already parsed record, and no
        /// request is made here.
        /// </summary>
        internal user(JsonObject data)
        {
            this.data = data;
        }

        /// <summary>
        /// Retrieves 'about_me' for this Facebook user
        /// </summary>
        public string about_me
        {
            get
            {
                // Because of the as cast, a stored value of any type other than string also reads
                // as null.
                if (this.data["about_me"] != null)
                    return this.data["about_me"] as String;

                return null;
            }
        }

        /// <summary>
        /// Retrieves 'activities' for this Facebook user
        /// </summary>
        public string activities
        {
            get
            {
                if (this.data["activities"] != null)
                    return this.data["activities"] as String;

                return null;
            }
        }

        /// <summary>
        /// Retrieves 'birthday_date' for this Facebook user
        /// </summary>
        public DateTime? birthday_date
        {
            get
            {
                // DateTime.Parse with the invariant culture reads slash-separated dates month
                // first, whatever the machine's regional settings; text without an offset gives a
                // value of unspecified kind.
                if (this.data["birthday_date"] != null)
                    return DateTime.Parse(this.data["birthday_date"] as String, CultureInfo.InvariantCulture);

                return null;
            }
        }

        /// <summary>
        /// Retrieves 'books' for this Facebook user
        /// </summary>
        public string books
        {
            get
            {
                if (this.data["books"] != null)
                    return this.data["books"] as String;

                return null;
            }
        }

        /// <summary>
        /// Retrieves 'email' for this Facebook user
        /// </summary>
        public string email
        {
            get
            {
                if (this.data["email"] != null)
                    return this.data["email"] as String;

                return null;
            }
        }

        /// <summary>
        /// Retrieves 'first_name' for this Facebook user
        /// </summary>
        public string first_name
        {
            get
            {
                if (this.data["first_name"] != null)
                    return this.data["first_name"] as String;

                return null;
            }
        }

        /// <summary>
        /// Retrieves 'friend_count' for this Facebook user
        /// </summary>
        public long? friend_count
        {
            get
            {
                // Convert.ToInt64 turns a stored number or numeric text into a long, so 250 and
                // "250" both give 250.
                if (this.data["friend_count"] != null)
                    return Convert.ToInt64(this.data["friend_count"]);

                return null;
            }
        }

        /// <summary>
        /// Retrieves 'friend_request_count' for this Facebook user
        /// </summary>
        public long? friend_request_count
        {
            get
            {
                if (this.data["friend_request_count"] != null)
                    return Convert.ToInt64(this.data["friend_request_count"]);

                return null;
            }
        }

        /// <summary>
        /// Retrieves 'middle_name' for this Facebook user
        /// </summary>
        public string middle_name
        {
            get
            {
                if (this.data["middle_name"] != null)
                    return this.data["middle_name"] as String;

                return null;
            }
        }

        /// <summary>
        /// Retrieves 'mutual_friend_count' for this Facebook user
        /// </summary>
        public long? mutual_friend_count
        {
            get
            {
                if (this.data["mutual_friend_count"] != null)
                    return Convert.ToInt64(this.data["mutual_friend_count"]);

                return null;
            }
        }

        /// <summary>
        /// Retrieves 'name' for this Facebook user
        /// </summary>
        public string name
        {
            get
            {
                if (this.data["name"] != null)
                    return this.data["name"] as String;

                return null;
            }
        }

        /// <summary>
        /// Retrieves 'timezone' for this Facebook user
        /// </summary>
        public int? timezone
        {
            get
            {
                // Unlike the long fields, this uses an explicit cast on the stored value rather
                // than Convert, so it relies on that value converting directly to int.
                if (this.data["timezone"] != null)
                    return (int)this.data["timezone"];

                return null;
            }
        }

        /// <summary>
        /// Retrieves 'uid' for this Facebook user
        /// </summary>
        public long? uid
        {
            get
            {
                // Uses the same conversion as the counts; a null entry keeps the id null rather
                // than 0, so callers can tell an absent id from zero.
                if (this.data["uid"] != null)
                    return Convert.ToInt64(this.data["uid"]);

                return null;
            }
        }

        /// <summary>
        /// Retrieves 'username' for this Facebook user
        /// </summary>
        public string username
        {
            get
            {
                // As with every text field, the value is read on each access rather than stored,
                // so repeated reads repeat the lookup.
                if (this.data["username"] != null)
                    return this.data["username"] as String;

                return null;
            }
        }
    }
}
