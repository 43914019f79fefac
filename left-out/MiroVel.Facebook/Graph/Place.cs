/*
 * Wraps a place object and exposes only its location, as a new Location wrapper on each read, or
 * null when that field is null.
 */
using MiroVel.Json;

namespace MiroVel.Facebook.Graph
{
    public class Place
    {
        public JsonObject data { get; private set; }
        
        internal Place(JsonObject jo)
        {
            data = jo;
            return;
        }
        
        public Location Location
        {
            get
            {
                if (data["location"] != null)
                    return new Location(data["location"] as JsonObject);
                else
                    return null;
            }
        }
    }
}
