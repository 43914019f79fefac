/*
 * Typed view over one liked-page record, giving id, name, category and when the like happened.
 */
using System;
using MiroVel.Json;

namespace MiroVel.Facebook.Graph
{
    public class LikedPage
    {
        public JsonObject data { get; private set; }

        /// <summary>
        /// LikedTime reads the "created_time" key and parses it with the invariant culture. Text
        /// that DateTime.Parse cannot read throws FormatException instead of returning null.
        /// </summary>
        internal LikedPage(JsonObject jo)
        {
            data = jo;
        }

        ///<summary>The ID of the page. Could be null.</summary>
        public string Id {get{if (data["id"] != null) return (data["id"] as string); return null;}}
        ///<summary>The name of the page. Could be null.</summary>
        public string Name {get{if (data["name"] != null) return (data["name"] as string); return null;}}
        ///<summary>The category that the page was added under. Could be null.</summary>
        public string Category {get{if (data["category"] != null) return (data["category"] as string); return null;}}
        ///<summary>The time the page was liked. Could be null.</summary>
        public DateTime? LikedTime {get{if (data["created_time"] != null) return DateTime.Parse(data["created_time"] as string, System.Globalization.CultureInfo.InvariantCulture); return null;}}
    }
}
