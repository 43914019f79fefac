/*
 * Typed view over a location record, giving city, country, street and coordinates, each null when
 * its key is.
 */
using System;
using MiroVel.Json;

namespace MiroVel.Facebook.Graph
{
    /// <summary>
    /// A geographic location referenced on Facebook, such as a bar, restaurant, or landmark
    /// </summary>
    public class Location
    {
        /// <summary>
        /// Gets the underlying JSON compatible dynamic object for this entity.
        /// </summary>
        public JsonObject data { get; private set; }

        internal Location(JsonObject jo)
        {
            data = jo;
        }

        ///<summary>The name of the city. Could be null.</summary>
        public string City {get{if (data["city"] != null) return (data["city"] as string); return null;}}
        ///<summary>The name of the country. Could be null.</summary>
        public string Country {get{if (data["country"] != null) return (data["country"] as string); return null;}}
        ///<summary>The latitude of the location. Could be null.</summary>
        public double? Latitude {get{if (data["latitude"] != null) return Convert.ToDouble(data["latitude"]); return null;}}
        ///<summary>The longitude of the location. Could be null.</summary>
        public double? Longitude {get{if (data["longitude"] != null) return Convert.ToDouble(data["longitude"]); return null;}}
        ///<summary>The name of the street. Could be null.</summary>
        public string Street {get{if (data["street"] != null) return (data["street"] as string); return null;}}
    }
}
