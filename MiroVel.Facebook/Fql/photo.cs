/*
 * Wraps one JSON photo record as a read-only object whose properties fetch and convert their key
 * from the held JsonObject on each access, yielding null when the indexer returns null. Text ids
 * and URLs come back through an as-String cast, object and owner ids through Convert.ToInt64, and
 * sizes and position through int casts. The created and modified times pass the int-cast value to
 * Helper.FromUnixTimestamp.
 */
using System;
using MiroVel.Json;

namespace MiroVel.Facebook.Fql
{
    /// <summary>
    /// An a Facebook photo
    /// See http://developers.facebook.com/docs/reference/fql/photo/ for the WIKI page.
    /// </summary>
    public class photo
    {
        /// <summary>
        /// The backing record; only the constructor assigns it and the properties only read it.
        /// </summary>
        private JsonObject data;

        /// <summary>
        /// Built inside this assembly from an already parsed record; no request is made.
        /// </summary>
        internal photo(JsonObject data)
        {
            this.data = data;
        }

        /// <summary>
        /// Retrieves 'aid' for this Facebook photo
        /// </summary>
        public string aid
        {
            get
            {
                // aid and pid are read as text rather than numbers, so any value that is not a
                // string gives null through the as cast.
                if (this.data["aid"] != null)
                    return this.data["aid"] as String;

                return null;
            }
        }

        /// <summary>
        /// Retrieves 'caption' for this Facebook photo
        /// </summary>
        public string caption
        {
            get
            {
                if (this.data["caption"] != null)
                    return this.data["caption"] as String;

                return null;
            }
        }

        /// <summary>
        /// Retrieves 'created' for this Facebook photo
        /// </summary>
        public DateTime? created
        {
            get
            {
                // The stored value is cast to int before Helper.FromUnixTimestamp converts it, so
                // the timestamp must fit the int range.
                if (this.data["created"] != null)
                    return Helper.FromUnixTimestamp((int)this.data["created"]);

                return null;
            }
        }

        /// <summary>
        /// Retrieves 'link' for this Facebook photo
        /// </summary>
        public string link
        {
            get
            {
                if (this.data["link"] != null)
                    return this.data["link"] as String;

                return null;
            }
        }

        /// <summary>
        /// Retrieves 'modified' for this Facebook photo
        /// </summary>
        public DateTime? modified
        {
            get
            {
                if (this.data["modified"] != null)
                    return Helper.FromUnixTimestamp((int)this.data["modified"]);

                return null;
            }
        }

        /// <summary>
        /// Retrieves 'object_id' for this Facebook photo
        /// </summary>
        public long? object_id
        {
            get
            {
                // Convert.ToInt64 accepts a number or numeric text, so 12345 and "12345" both give
                // 12345.
                if (this.data["object_id"] != null)
                    return Convert.ToInt64(this.data["object_id"]);

                return null;
            }
        }

        /// <summary>
        /// Retrieves 'owner' for this Facebook photo
        /// </summary>
        public long? owner
        {
            get
            {
                if (this.data["owner"] != null)
                    return Convert.ToInt64(this.data["owner"]);

                return null;
            }
        }

        /// <summary>
        /// Retrieves 'pid' for this Facebook photo
        /// </summary>
        public string pid
        {
            get
            {
                if (this.data["pid"] != null)
                    return this.data["pid"] as String;

                return null;
            }
        }

        /// <summary>
        /// Retrieves 'position' for this Facebook photo
        /// </summary>
        public int? position
        {
            get
            {
                // position uses an int cast, not Convert, so it depends on the stored value
                // converting directly to int.
                if (this.data["position"] != null)
                    return (int)this.data["position"];

                return null;
            }
        }

        /// <summary>
        /// Retrieves 'src' for this Facebook photo
        /// </summary>
        public string src
        {
            get
            {
                // A fresh lookup on every read; nothing is cached in the wrapper.
                if (this.data["src"] != null)
                    return this.data["src"] as String;

                return null;
            }
        }

        /// <summary>
        /// Retrieves 'src_big' for this Facebook photo
        /// </summary>
        public string src_big
        {
            get
            {
                if (this.data["src_big"] != null)
                    return this.data["src_big"] as String;

                return null;
            }
        }

        /// <summary>
        /// Retrieves 'src_big_height' for this Facebook photo
        /// </summary>
        public int? src_big_height
        {
            get
            {
                // Height and width are separate nullable reads, so one can be present while the
                // other is null; check both before using them as a pair.
                if (this.data["src_big_height"] != null)
                    return (int)this.data["src_big_height"];

                return null;
            }
        }

        /// <summary>
        /// Retrieves 'src_big_width' for this Facebook photo
        /// </summary>
        public int? src_big_width
        {
            get
            {
                if (this.data["src_big_width"] != null)
                    return (int)this.data["src_big_width"];

                return null;
            }
        }
    }
}
