/*
 * Exposes one row of the album table as typed read-only properties over the JsonObject it was
 * built from, reading that object again on every access. When no Select supplies fields,
 * FqlQueryInfo selects every public property here by name, so property names must match the
 * table's columns.
 */
using MiroVel.Json;
using System;

namespace MiroVel.Facebook.Fql
{
    /// <summary>
    /// Provides a model for the album FQL table.
    /// </summary>
    public class album
    {
        JsonObject data;

        /// <summary>
        /// Internal, so rows are built inside this assembly, where FqlQueryProvider finds this
        /// constructor among the non-public ones.
        /// </summary>
        internal album(JsonObject data)
        {
            this.data = data;
        }

        public string aid { get { return data["aid"] != null ? data["aid"] as string : null; } }
        public string cover_object_id { get { return data["cover_object_id"] != null ? data["cover_object_id"] as string : null; } }
        public string cover_pid { get { return data["cover_pid"] != null ? data["cover_pid"] as string : null; } }
        /// <summary>
        /// Timestamps are cast to int and passed to Helper.FromUnixTimestamp; a null value gives
        /// null.
        /// </summary>
        public DateTime? created { get { return data["created"] != null ? (DateTime?)Helper.FromUnixTimestamp((int)data["created"]) : null; } }
        public string description { get { return data["description"] != null ? data["description"] as string : null; } }
        public string link { get { return data["link"] != null ? data["link"] as string : null; } }
        public string location { get { return data["location"] != null ? data["location"] as string : null; } }
        public DateTime? modified { get { return data["modified"] != null ? (DateTime?)Helper.FromUnixTimestamp((int)data["modified"]) : null; } }
        public DateTime? modified_major { get { return data["modified_major"] != null ? (DateTime?)Helper.FromUnixTimestamp((int)data["modified_major"]) : null; } }
        public string name { get { return data["name"] != null ? data["name"] as string : null; } }
        /// <summary>
        /// Ids go through Convert.ToInt64, which accepts both numbers and numeric strings.
        /// </summary>
        public long? object_id { get { return data["object_id"] != null ? (long?)Convert.ToInt64(data["object_id"]) : null; } }
        public long? owner { get { return data["owner"] != null ? (long?)Convert.ToInt64(data["owner"]) : null; } }
        public int? photo_count { get { return data["photo_count"] != null ? (int?)(int)data["photo_count"] : null; } }
        public int? video_count { get { return data["video_count"] != null ? (int?)(int)data["video_count"] : null; } }
    }
}
