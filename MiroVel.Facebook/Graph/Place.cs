/*
 * Wraps one JSON place record: the id and name are read as text, and the location is wrapped in a
 * new Location around the nested object on each read.
 */
using System;
using MiroVel.Json;

namespace MiroVel.Facebook.Graph
{
    /// <summary>
    /// A Facebook place
    /// </summary>
    public class Place
    {
        /// <summary>
        /// Public getter exposing the raw record, so callers can read keys that have no typed
        /// property; only the constructor sets it.
        /// </summary>
        public JsonObject data { get; private set; }

        internal Place(JsonObject jo)
        {
            this.data = jo;
        }

        /// <summary>
        /// Id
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
        /// Name
        /// </summary>
        public string Name
        {
            get
            {
                if (this.data["name"] != null)
                    return this.data["name"] as String;

                return null;
            }

        }

        /// <summary>
        /// The location
        /// </summary>
        public Location Location
        {
            get
            {
                if (this.data["location"] != null)
                    return new Location(this.data["location"] as JsonObject);

                return null;
            }

        }
    }
}
