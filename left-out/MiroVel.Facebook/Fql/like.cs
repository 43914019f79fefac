/*
 * Wraps one row of the like table in typed read-only properties; ids stay strings except user_id,
 * which is converted to long.
 */
using MiroVel.Json;
using System;

namespace MiroVel.Facebook.Fql
{
    /// <summary>
    /// Provides a model for the like FQL table.
    /// </summary>
    public class like
    {
        JsonObject data;

        internal like(JsonObject data)
        {
            this.data = data;
        }

        public string object_id { get { return data["object_id"] != null ? data["object_id"] as string : null; } }
        public string post_id { get { return data["post_id"] != null ? data["post_id"] as string : null; } }
        /// <summary>
        /// Convert.ToInt64 also parses numeric strings.
        /// </summary>
        public long? user_id { get { return data["user_id"] != null ? (long?)Convert.ToInt64(data["user_id"]) : null; } }
    }
}
