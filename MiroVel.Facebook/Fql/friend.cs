using System;
using System.Globalization;

using MiroVel.Json;

namespace MiroVel.Facebook.Fql
{
    /// <summary>
    /// A <see cref="friend"/> represents a relationship between two people.
    /// </summary>
    public class friend
    {
        /// <summary>
        /// Unlike the Graph types, the JSON is private here, so only the two id properties expose
        /// it.
        /// </summary>
        private JsonObject data;

        /// <returns>
        /// A <see cref="friend"/> constructed from the provided data.
        /// </returns>
        /// <returns name="data">
        /// A <see cref="JsonObject"/> containing the information required to construct the desired
        /// <see cref="friend"/> instance.
        /// </returns>
        internal friend(JsonObject data)
        {
            this.data = data;
        }



        /// <summary>
        /// A <see cref="Nullable <Int64>"/> containing the id of the first person.
        /// </summary>
        public Int64? uid1
        {
            get
            {
                // Convert.ToInt64 accepts a numeric string as well as a number, so an id sent as
                // "1234" reads as 1234; a string that is not a number throws FormatException.
                if (data["uid1"] != null)
                    return Convert.ToInt64(data["uid1"]);
                else
                    return null;
            }
        }

        /// <summary>
        /// A <see cref="Nullable <Int64>"/> containing the id of the second person.
        /// </summary>
        public Int64? uid2
        {
            get
            {
                // Same conversion rule as uid1.
                if (data["uid2"] != null)
                    return Convert.ToInt64(data["uid2"]);
                else
                    return null;
            }
        }
    }
}
