/*
 * Wraps one photo's JSON object and converts its fields on each read. The public constructor
 * fetches the photo by id and token through Api.Get, and the internal one wraps an object that is
 * already parsed. Tags come from the embedded tags.data array as PhotoTag wrappers. The static
 * GetComments and GetLikes take an id and a token, so no loaded instance is needed to read a
 * photo's connections.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MiroVel.Json;

namespace MiroVel.Facebook.Graph
{
    public class Photo
    {
        public JsonObject data { get; private set; }
        
        internal Photo(JsonObject jo)
        {
            data = jo;
            return;
        }
        
        public Photo(string id, string accessToken)
        {
            var args = new Dictionary<string, string>();
            args["access_token"] = accessToken;
            data = Api.Get(id, args);
            return;
        }
        
        public string Id
        {
            get { return data["id"] as string; }
        }
        
        /// <summary>
        /// A null from field gives null; a non-object value reaches NameIdPair as null through `as
        /// JsonObject`.
        /// </summary>
        public NameIdPair Owner
        {
            get
            {
                if (data["from"] != null)
                    return new NameIdPair(data["from"] as JsonObject);
                else
                    return null;
            }
        }
        
        public string Name
        {
            get { return data["name"] as string; }
        }
        
        public string ThumbnailUrl
        {
            get { return data["picture"] as string; }
        }
        
        public string FullResolutionUrl
        {
            get { return data["source"] as string; }
        }
        
        public string NavigateUrl
        {
            get { return data["link"] as string; }
        }
        
        /// <summary>
        /// The (int) cast unboxes, so Height, Width and AlbumPosition each throw
        /// InvalidCastException for a boxed long or double, and each gives null only when the field
        /// is null.
        /// </summary>
        public int? Height
        {
            get
            {
                if (data["height"] != null)
                    return ((int)data["height"]);
                else
                    return (int?)null;
            }
        }
        
        public int? Width
        {
            get
            {
                if (data["width"] != null)
                    return ((int)data["width"]);
                else
                    return (int?)null;
            }
        }
        
        public int? AlbumPosition
        {
            get
            {
                if (data["position"] != null)
                    return ((int)data["position"]);
                else
                    return (int?)null;
            }
        }
        
        /// <summary>
        /// Invariant-culture parsing gives the same DateTime on every machine; unparsable text
        /// throws FormatException.
        /// </summary>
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
        
        public DateTime? UpdatedTime
        {
            get
            {
                if (data["updated_time"] != null)
                    return DateTime.Parse(data["updated_time"] as string, CultureInfo.InvariantCulture);
                else
                    return (DateTime?)null;
            }
        }
        
        /// <summary>
        /// Expects tags to be an object whose data member is an array, so {"data":[t1,t2]} gives
        /// two PhotoTag wrappers in that order. A null field gives null, while an empty data array
        /// gives a zero-length array, so callers can tell the two apart.
        /// </summary>
        public PhotoTag[] Tags
        {
            get
            {
                if (data["tags"] != null)
                {
                    var objs = ((data["tags"] as JsonObject)["data"] as JsonArray);
                    var array = new PhotoTag[objs.Count];
                    for (int i = 0; i < array.Length; i++)
                    {
                        array[i] = new PhotoTag(objs[i] as JsonObject);
                    }
                    return array;
                }
                else
                {
                    return null;
                }
            }
        }
        
        /// <summary>
        /// Wraps each comment in the order returned; the length equals the number of objects, so a
        /// photo with no comments gives an empty array.
        /// </summary>
        public static Comment[] GetComments(string id, string accessToken)
        {
            var objs = Api.GetConnectionObjects(id, "comments", accessToken);
            var array = new Comment[objs.Count];
            for (int i = 0; i < array.Length; i++)
            {
                array[i] = new Comment(objs[i]);
            }
            return array;
        }
        
        /// <summary>
        /// People who liked the photo come back as NameIdPair values built straight from the
        /// connection objects.
        /// </summary>
        public static NameIdPair[] GetLikes(string id, string accessToken)
        {
            var objs = Api.GetConnectionObjects(id, "likes", accessToken);
            var array = new NameIdPair[objs.Count];
            for (int i = 0; i < array.Length; i++)
            {
                array[i] = new NameIdPair(objs[i]);
            }
            return array;
        }
    }
}
