using System;
using System.Globalization;

using MiroVel.Json;

namespace MiroVel.Facebook.Graph
{
    /// <summary>
    /// Represents a Facebook location which can be associated with a <see cref="Place"/>.
    /// </summary>
    public class Location
    {
        /// <summary>
        /// A <see cref="JsonObject"/> containing all of the information associated with the location.
        /// </summary>
        public JsonObject data { get; private set; }

        /// <returns>
        /// A <see cref="Location"/> constructed from the provided data.
        /// </returns>
        /// <returns name="jo">
        /// A <see cref="JsonObject"/> containing the information required to 
        /// construct the desired <see cref="Location"/> instance.
        /// </returns>
        internal Location(JsonObject jo)
        {
            // Wraps the caller's object without copying it; the properties read from it lazily.
            data = jo;
        }


        /// <summary>
        /// A <see cref="String"/> containing the unique id of the location.
        /// </summary>
        public string Id
        {
            get
            {
                if (data["id"] != null)
                    return data["id"] as string;
                else
                    return null;
            }
        }

        /// <summary>
        /// A <see cref="String"/> containing the street name portion of the street address for the location.
        /// </summary>
        public string Street
        {
            get
            {
                if (data["street"] != null)
                    return data["street"] as string;
                else
                    return null;
            }
        }

        /// <summary>
        /// A <see cref="String"/> containing the city or primary locality for the location.
        /// </summary>
        public string City
        {
            get
            {
                if (data["city"] != null)
                    return data["city"] as string;
                else
                    return null;
            }
        }

        /// <summary>
        /// A <see cref="String"/> containing the state or secondary locality for the location.
        /// </summary>
        public string State
        {
            get
            {
                if (data["state"] != null)
                    return data["state"] as string;
                else
                    return null;
            }
        }

        /// <summary>
        /// A <see cref="String"/> containing the country code (ISO-2) with which the location is associated. 
        /// </summary>
        public string Country
        {
            get
            {
                if (data["country"] != null)
                    return data["country"] as string;
                else
                    return null;
            }
        }

        /// <summary>
        /// A <see cref="String"/> containing the postal code for the location.
        /// </summary>
        public string Zip
        {
            get
            {
                if (data["zip"] != null)
                    return data["zip"] as string;
                else
                    return null;
            }
        }

        /// <summary>
        /// A <see cref="String"/> containing the location hub with which the location is associated. Eg. a town with
        /// a global unque id which serves as a location exists for all of the neighbourhoods or areas contained in
        /// the town.
        /// </summary>
        public string LocatedIn
        {
            get
            {
                // Returns the raw value only when it is a string; any other JSON type gives null.
                if (data["located_in"] != null)
                    return data["located_in"] as string;
                else
                    return null;
            }
        }

        /// <summary>
        /// A <see cref="Double"/> containing the latitude component of the coordinates of the location.
        /// </summary>
        public double? Latitude
        {
            get
            {
                if (data["latitude"] != null)
                    return Convert.ToDouble(data["latitude"]);
                else
                    return null;
            }
        }

        /// <summary>
        /// A <see cref="Double"/> containing the longitude component of the coordinates of the location.
        /// </summary>
        public double? Longitude
        {
            get
            {
                if (data["longitude"] != null)
                    return Convert.ToDouble(data["longitude"]);
                else
                    return null;
            }
        }
    }
}
