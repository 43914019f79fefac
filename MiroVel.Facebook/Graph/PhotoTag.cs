/*
 * Wraps one tag object from a photo's tags list, exposing its id and name, x and y as nullable
 * doubles, and created_time as a DateTime. It has only an internal constructor, so code outside
 * this assembly can read tags but never create them.
 */
using System;
using System.Globalization;
using MiroVel.Json;

namespace MiroVel.Facebook.Graph
{
    public class PhotoTag
    {
        public JsonObject data { get; private set; }
        
        internal PhotoTag(JsonObject jo)
        {
            data = jo;
            return;
        }
        
        public string Id
        {
            get { return data["id"] as string; }
        }
        
        public string Name
        {
            get { return data["name"] as string; }
        }
        
        public double? X
        {
            get
            {
                if (data["x"] != null)
                    return (Convert.ToDouble(data["x"]));
                else
                    return (double?)null;
            }
        }
        
        public double? Y
        {
            get
            {
                if (data["y"] != null)
                    return (Convert.ToDouble(data["y"]));
                else
                    return (double?)null;
            }
        }
        
        public DateTime? CreatedTime
        {
            get
            {
                if (data["created_time"] != null)
                    return DateTime.Parse(data["created_time"] as string, CultureInfo.InvariantCulture);
                else
                    return (DateTime?)null;
            }
        }
    }
}
