/*
 * Wraps one status message's JSON object, either fetched through Api.Get with an access token or
 * wrapped directly by internal code such as User.GetStatuses. Likes and Comments unwrap the
 * likes.data and comments.data arrays embedded in the loaded object. The static GetLikes and
 * GetComments instead call Api.GetConnectionObjects with an id and a token.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MiroVel.Json;

namespace MiroVel.Facebook.Graph
{
    public class StatusMessage
    {
        public MiroVel.Json.JsonObject data { get; private set; }
        
        internal StatusMessage(JsonObject jo)
        {
            data = jo;
            return;
        }
        
        public StatusMessage(string id, string accessToken)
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
        /// A null from field gives null; otherwise a new NameIdPair is built on each read.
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
        
        public string Message
        {
            get { return data["message"] as string; }
        }
        
        /// <summary>
        /// Returns a new Place wrapper on each read, or null when the place field is null.
        /// </summary>
        public Place Place
        {
            get
            {
                if (data["place"] != null)
                    return new Place(data["place"] as JsonObject);
                else
                    return null;
            }
        }
        
        public DateTime? UpdatedTime
        {
            get
            {
                // Invariant-culture parsing; a non-string value reaches DateTime.Parse as null and
                // throws ArgumentNullException.
                if (data["updated_time"] != null)
                    return DateTime.Parse(data["updated_time"] as string, CultureInfo.InvariantCulture);
                else
                    return (DateTime?)null;
            }
        }
        
        /// <summary>
        /// Reads only the likes already embedded in this object, so {"data":[a,b]} gives two
        /// NameIdPair values in that order. An empty data array gives a zero-length array and a
        /// null field gives null.
        /// </summary>
        public NameIdPair[] Likes
        {
            get
            {
                if (data["likes"] != null)
                {
                    var objs = ((data["likes"] as JsonObject)["data"] as JsonArray);
                    var array = new NameIdPair[objs.Count];
                    for (int i = 0; i < array.Length; i++)
                    {
                        array[i] = new NameIdPair(objs[i] as JsonObject);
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
        /// Unwraps comments.data the same way, wrapping each entry as a Comment.
        /// </summary>
        public Comment[] Comments
        {
            get
            {
                if (data["comments"] != null)
                {
                    var objs = ((data["comments"] as JsonObject)["data"] as JsonArray);
                    var array = new Comment[objs.Count];
                    for (int i = 0; i < array.Length; i++)
                    {
                        array[i] = new Comment(objs[i] as JsonObject);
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
        /// Needs no instance: it calls Api.GetConnectionObjects with the id and token and wraps
        /// each object, giving an empty array when none are returned.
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
