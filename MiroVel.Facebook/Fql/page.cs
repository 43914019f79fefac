/*
 * Wraps one JSON record as a read-only page object whose properties look their key up in the held
 * JsonObject on every access; nothing is cached or copied. Text fields come back through an
 * as-String cast and page_id through Convert.ToInt64. Every property yields null when the indexer
 * returns null for its key.
 */
using System;
using MiroVel.Json;

namespace MiroVel.Facebook.Fql
{
    /// <summary>
    /// An a Facebook page
    /// </summary>
    public class page
    {
        /// <summary>
        /// The backing record, set once by the constructor and only read afterwards; every property
        /// looks up its key here.
        /// </summary>
        private JsonObject data;

        /// <summary>
        /// Internal, so instances are only created inside this assembly, always from an already
        /// parsed object.
        /// </summary>
        internal page(JsonObject data)
        {
            this.data = data;
        }

        /// <summary>
        /// Retrieves 'about' for this Facebook page
        /// </summary>
        public string about
        {
            get
            {
                // The as cast also gives null when the stored value exists but is not a string, so
                // null covers both an absent value and a value of another type.
                if (this.data["about"] != null)
                    return this.data["about"] as String;

                return null;
            }
        }

        /// <summary>
        /// Retrieves 'access_token' for this Facebook page
        /// </summary>
        public string access_token
        {
            get
            {
                if (this.data["access_token"] != null)
                    return this.data["access_token"] as String;

                return null;
            }
        }

        /// <summary>
        /// Retrieves 'keywords' for this Facebook page
        /// </summary>
        public string keywords
        {
            get
            {
                if (this.data["keywords"] != null)
                    return this.data["keywords"] as String;

                return null;
            }
        }

        /// <summary>
        /// Retrieves 'name' for this Facebook page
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
        /// Retrieves 'page_id' for this Facebook page
        /// </summary>
        public long? page_id
        {
            get
            {
                // Convert.ToInt64 accepts a number or numeric text, so a stored 42 and a stored
                // "42" both give 42.
                if (this.data["page_id"] != null)
                    return Convert.ToInt64(this.data["page_id"]);

                return null;
            }
        }

        /// <summary>
        /// Retrieves 'username' for this Facebook page
        /// </summary>
        public string username
        {
            get
            {
                if (this.data["username"] != null)
                    return this.data["username"] as String;

                return null;
            }
        }

        /// <summary>
        /// Retrieves 'website' for this Facebook page
        /// </summary>
        public string website
        {
            get
            {
                if (this.data["website"] != null)
                    return this.data["website"] as String;

                return null;
            }
        }
    }
}
