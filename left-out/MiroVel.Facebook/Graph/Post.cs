/*
 * Wraps one post's JSON object and reads its fields on demand. The public constructors fetch it
 * through Api.Get, with or without an access_token argument. The internal one wraps objects from
 * connections such as User.GetFeed. Nested objects become NameIdPair, Place, LinkAttachment,
 * LikesData and CommentsData wrappers, and list fields become arrays, all rebuilt on every read.
 * The static GetComments and GetLikes read a post's connections by id and token.
 */
using MiroVel.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace MiroVel.Facebook.Graph
{
    public class Post
    {
        public JsonObject data { get; private set; }
        
        internal Post(JsonObject jo)
        {
            data = jo;
            return;
        }
        
        public Post(string id, string accessToken)
        {
            var args = new Dictionary<string, string>();
            args["access_token"] = accessToken;
            data = Api.Get(id, args);
            return;
        }
        
        public Post(string id)
        {
            data = Api.Get(id);
            return;
        }
        
        public string Id
        {
            get { return data["id"] as string; }
        }
        
        /// <summary>
        /// Returns a new NameIdPair for the from object on each read, or null when the field is
        /// null.
        /// </summary>
        public NameIdPair Owner
        {
            get
            {
                if (data["from"] != null)
                {
                    return new NameIdPair(data["from"] as JsonObject);
                }
                else
                {
                    return null;
                }
            }
        }
        
        /// <summary>
        /// Expects to to be an object wrapping a data array, giving one NameIdPair per recipient in
        /// order. An empty data array gives a zero-length array and a null field gives null.
        /// </summary>
        public NameIdPair[] Targets
        {
            get
            {
                if (data["to"] != null)
                {
                    var objs = ((data["to"] as JsonObject)["data"] as JsonArray);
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
        
        public string Message
        {
            get { return data["message"] as string; }
        }
        
        public string Story
        {
            get { return data["story"] as string; }
        }
        
        public string PictureUrl
        {
            get { return data["picture"] as string; }
        }
        
        public string IconUrl
        {
            get { return data["icon"] as string; }
        }
        
        /// <summary>
        /// The link, name, caption and description are fields of the post itself, so the wrapper
        /// reads them from the post's data.
        /// </summary>
        public LinkAttachment AttachedLink
        {
            get
            {
                if (data["link"] != null)
                {
                    return new LinkAttachment(data);
                }
                else
                {
                    return null;
                }
            }
        }
        
        /// <summary>
        /// Reads the application field; a null field gives null rather than an empty pair.
        /// </summary>
        public NameIdPair Aplication
        {
            get
            {
                if (data["application"] != null)
                {
                    return new NameIdPair(data["application"] as JsonObject);
                }
                else
                {
                    return null;
                }
            }
        }
        
        public Place Place
        {
            get
            {
                if (data["place"] != null)
                {
                    return new Place(data["place"] as JsonObject);
                }
                else
                {
                    return null;
                }
            }
        }
        
        /// <summary>
        /// Both dates parse with the invariant culture; unparsable text throws FormatException.
        /// </summary>
        public DateTime? CreatedTime
        {
            get
            {
                if (data["created_time"] != null)
                {
                    return DateTime.Parse(data["created_time"] as string, CultureInfo.InvariantCulture);
                }
                else
                {
                    return (DateTime?)null;
                }
            }
        }
        
        public DateTime? UpdatedTime
        {
            get
            {
                if (data["updated_time"] != null)
                {
                    return DateTime.Parse(data["updated_time"] as string, CultureInfo.InvariantCulture);
                }
                else
                {
                    return (DateTime?)null;
                }
            }
        }
        
        /// <summary>
        /// The likes object goes whole to LikesData instead of being unwrapped to its data array,
        /// as StatusMessage.Likes does.
        /// </summary>
        public LikesData Likes
        {
            get
            {
                if (data["likes"] != null)
                {
                    return new LikesData(data["likes"] as JsonObject);
                }
                else
                {
                    return null;
                }
            }
        }
        
        /// <summary>
        /// Comments go whole to CommentsData in the same way, leaving the unwrapping to that type.
        /// </summary>
        public CommentsData Comments
        {
            get
            {
                if (data["comments"] != null)
                {
                    return new CommentsData(data["comments"] as JsonObject);
                }
                else
                {
                    return null;
                }
            }
        }
        
        /// <summary>
        /// Actions is a plain array, unlike to and with_tags; each entry becomes a PostAction in
        /// order.
        /// </summary>
        public PostAction[] Actions
        {
            get
            {
                if (data["actions"] != null)
                {
                    var objs = (data["actions"] as JsonArray);
                    var array = new PostAction[objs.Count];
                    for (int i = 0; i < array.Length; i++)
                    {
                        array[i] = new PostAction(objs[i] as JsonObject);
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
        /// with_tags uses the same object-with-data shape as Targets, with the same null and empty
        /// results.
        /// </summary>
        public NameIdPair[] WithTags
        {
            get
            {
                if (data["with_tags"] != null)
                {
                    var objs = ((data["with_tags"] as JsonObject)["data"] as JsonArray);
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
        /// Fetches the comments connection by id and token, independent of any loaded Post; an
        /// empty connection gives an empty array.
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
        /// Unlike the Likes property, this returns NameIdPair values built directly from the likes
        /// connection.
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
