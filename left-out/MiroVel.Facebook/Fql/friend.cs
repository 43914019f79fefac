using MiroVel.Json;
using System;

namespace MiroVel.Facebook.Fql
{
    /// <summary>
    /// Provides a model for the friend FQL table.
    /// </summary>
    public class friend
    {
        JsonObject data;

        internal friend(JsonObject data)
        {
            this.data = data;
        }

        /// <summary>
        /// Both user ids are read as 64-bit, from numbers or numeric strings.
        /// </summary>
        public long? uid1 { get { return data["uid1"] != null ? (long?)Convert.ToInt64(data["uid1"]) : null; } }
        public long? uid2 { get { return data["uid2"] != null ? (long?)Convert.ToInt64(data["uid2"]) : null; } }
    }
}
