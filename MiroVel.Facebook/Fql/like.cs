using System;
using System.Globalization;

using MiroVel.Json;

namespace MiroVel.Facebook.Fql
{
    /// <summary>
    /// A <see cref="like"/> represents a relationship between a person and an entity, where the person has "liked"
    /// the entity.
    /// </summary>
    public class like
    {
        private JsonObject data;

        /// <returns>
        /// A <see cref="like"/> constructed from the provided data.
        /// </returns>
        /// <returns name="data">
        /// A <see cref="JsonObject"/> containing the information required to construct the desired
        /// <see cref="like"/> instance.
        /// </returns>
        internal like(JsonObject data)
        {
            // Holds the row's JSON; each property converts its own field on every read.
            this.data = data;
        }



        /// <summary>
        /// A <see cref="String"/> containing the unique object id, if the target is an object.
        /// </summary>
        public string object_id
        {
            get
            {
                // An id stored as a JSON number rather than a string reads as null here, because
                // the "as" cast turns any other type into null.
                if (data["object_id"] != null)
                    return data["object_id"] as string;
                else
                    return null;
            }
        }

        /// <summary>
        /// A <see cref="String"/> containing the unique post id, if the target is a post.
        /// </summary>
        public string post_id
        {
            get
            {
                if (data["post_id"] != null)
                    return data["post_id"] as string;
                else
                    return null;
            }
        }

        /// <summary>
        /// A <see cref="Nullable <Int64>"/> containing the user who clicked the like button to like the entity.
        /// </summary>
        public Int64? user_id
        {
            get
            {
                // The id is converted with Convert.ToInt64, so either a JSON number or a numeric
                // string is accepted.
                if (data["user_id"] != null)
                    return Convert.ToInt64(data["user_id"]);
                else
                    return null;
            }
        }
    }
}
