/*
 * Holds two wrappers: Link, a shared link read from its JSON record together with its inline
 * comments, and LinkAttachment, metadata describing a URL. A Link is either wrapped around a
 * record another call already fetched, as Page.GetLinks does, or fetched by id with an access
 * token through Api.Get. Its properties read data on each access and return null for absent keys.
 * The static GetComments and GetLikes fetch whole connections by id through
 * Api.GetConnectionObjects, independent of any instance. The Comments property only reflects what
 * arrived inline with the record.
 */
using System;
using System.Collections.Generic;
using MiroVel.Json;
using System.Globalization;

namespace MiroVel.Facebook.Graph
{
    /// <summary>
    /// A link shared on Facebook.
    /// </summary>
    public class Link
    {
        /// <summary>
        /// Gets the underlying JSON compatible dynamic object for this entity.
        /// </summary>
        public JsonObject data { get; private set; }

        /// <summary>
        /// Called by Page.GetLinks for each element of the "links" connection.
        /// </summary>
        internal Link(JsonObject jo)
        {
            data = jo;
        }

        ///<summary>Gets information about the link and loads it into the 'data' field.</summary>
        ///<param name="id">The ID for the link.</param>
        ///<param name="accessToken">A valid access token with the correct permissions.</param>
        public Link(string id, string accessToken)
        {
            // Only a token-taking form exists here; unlike Group, Note and Page, there is no
            // constructor that fetches by id alone.
            data = Api.Get(id, new Dictionary<string, string>{{"access_token", accessToken}});
        }

        ///<summary>The identifier to use when sending API calls. Returns null if no identifer was returned by Facebook.</summary>
        public string Id {get{if (data["id"] != null) return (data["id"] as string); return null;}}
        ///<summary>The author of the link shared. Note that there are two posible types, a User, or a Page. Returns null if no owner was set.</summary>
        public NameIdPair Owner {get{if (data["from"] != null) return new NameIdPair(data["from"] as JsonObject); return null;}}
        ///<summary>The URL of the link shared. Returns null if no URL was set.</summary>
        public string SharedUrl {get{if (data["link"] != null) return (data["link"] as string); return null;}}
        ///<summary>The name of the link. Returns null if no name was set.</summary>
        public string Name {get{if (data["name"] != null) return (data["name"] as string); return null;}}
        ///<summary>The description of the link. Returns null if no description was set.</summary>
        public string Description {get{if (data["description"] != null) return (data["description"] as string); return null;}}
        ///<summary>The message shared along with the link, like 'Check this out whoever is reading this!' Returns null if no message was set.</summary>
        public string Message {get{if (data["message"] != null) return (data["message"] as string); return null;}}
        ///<summary>The icon URL of the link. Returns null if no icon was set.</summary>
        public string IconUrl {get{if (data["icon"] != null) return (data["icon"] as string); return null;}}
        ///<summary>The thumbnail URL of the link; an external image that is shared. Returns null if no image was set.</summary>
        public string ThumbnailUrl {get{if (data["picture"] != null) return (data["picture"] as string); return null;}}
        ///<summary>The time the link was created. Returns null if no time was set.</summary>
        public DateTime? CreatedTime {get{if (data["created_time"] != null) return DateTime.Parse(data["created_time"] as string, CultureInfo.InvariantCulture); return null;}}
        ///<summary>The comments made for this link. Returns null if there are no comments.</summary>
        public Comment[] Comments
        {
            // Rebuilt on every read, so each access allocates a fresh array and fresh Comment
            // wrappers.
            get
            {
                // The comments value is an object whose "data" member holds the array. Only the
                // outer key is checked for null, so the inner "data" array must be present
                // whenever "comments" is.
                if (data["comments"] != null)
                {
                    var jsonObjectList = (data["comments"] as JsonObject)["data"] as JsonArray;
                    var retArray = new Comment[jsonObjectList.Count];
                    for (var i = 0; i < retArray.Length; i++)
                        retArray[i] = new Comment(jsonObjectList[i] as JsonObject);
                    return retArray;
                }
                return null;
            }
        }

        ///<summary>Gets comments for the link. Requires either UserAuth or AppAuth. Both give different results, so be sure to choose the right one.</summary>
        ///<param name="id">The link to query.</param>
        ///<param name="accessToken">And access token to be used when sending the API call.</param>
        ///<returns>If there are comments, an array containing all of the comments, otherwise this will return an empty array.</returns>
        public static Comment[] GetComments(string id, string accessToken)
        {
            // Unlike the Comments property, this asks the API for the "comments" connection. An
            // item with none yields an empty array instead of null.
            var resultObjects = Api.GetConnectionObjects(id, "comments", accessToken);
            var ret = new Comment[resultObjects.Count];
            for (var i = 0; i < ret.Length; i++)
                ret[i] = new Comment(resultObjects[i]);
            return ret;
        }

        ///<summary>Gets likes for the link. Requires either UserAuth or AppAuth. Both give different results, so be sure to choose the right one.</summary>
        ///<param name="id">The link to query.</param>
        ///<param name="accessToken">And access token to be used when sending the API call.</param>
        ///<returns>If there are likes, an array containing all of the likes, otherwise this will return an empty array.</returns>
        public static NameIdPair[] GetLikes(string id, string accessToken)
        {
            // Each liker is wrapped as a NameIdPair, keeping only name and id. The array length
            // always equals the number of objects returned.
            var resultObjects = Api.GetConnectionObjects(id, "likes", accessToken);
            var ret = new NameIdPair[resultObjects.Count];
            for (var i = 0; i < ret.Length; i++)
                ret[i] = new NameIdPair(resultObjects[i]);
            return ret;
        }
    }

    /// <summary>
    /// Metadata for a URL that can be shared back to Facebook.
    /// </summary>
    public class LinkAttachment
    {
        /// <summary>
        /// Gets the underlying JSON compatible dynamic object for this entity.
        /// </summary>
        public JsonObject data { get; private set; }

        /// <summary>
        /// The only constructor, so instances come from code that already holds the JSON object;
        /// the class never fetches anything itself.
        /// </summary>
        internal LinkAttachment(JsonObject jo)
        {
            data = jo;
        }

        ///<summary>The name of the URL.</summary>
        public string Name {get{if (data["name"] != null) return (data["name"] as string); return null;}}
        ///<summary>The actual URL to fetch.</summary>
        public string Url {get{if (data["link"] != null) return (data["link"] as string); return null;}}
        ///<summary>The caption of the URL.</summary>
        public string Caption {get{if (data["caption"] != null) return (data["caption"] as string); return null;}}
        ///<summary>The description of the URL.</summary>
        public string Description {get{if (data["description"] != null) return (data["description"] as string); return null;}}
    }
}
