/*
 * Wraps a note's JSON record: author, title, body, timestamps, inline comments and icon. Title
 * reads the "subject" key and Body reads "message", so the property names differ from the keys
 * behind them. A note is either wrapped around an already-fetched record or fetched by id through
 * Api.Get, with or without an access token. Properties read data each time they are accessed. The
 * static GetComments and GetLikes fetch the note's "comments" and "likes" connections by id,
 * separately from the inline Comments property.
 */
using System;
using System.Collections.Generic;
using MiroVel.Json;
using System.Globalization;

namespace MiroVel.Facebook.Graph
{
    /// <summary>A Facebook note.</summary>
    public class Note
    {
        /// <summary>
        /// The JSON object for this note.
        /// </summary>
        public JsonObject data { get; private set; }

        /// <summary>
        /// Lets other code wrap a note it already holds without another request.
        /// </summary>
        internal Note(JsonObject jo)
        {
            data = jo;
        }

        ///<summary>Gets the note with UserOAuth.</summary>
        ///<param name="id">The Note ID.</param>
        ///<param name="accessToken">An access token with the "user_notes" permission, and relavent administrator permissions.</param>
        public Note(string id, string accessToken)
        {
            // The token is the only entry in the parameter dictionary passed to Api.Get.
            data = Api.Get(id, new Dictionary<string, string> { { "access_token", accessToken } });
        }

        ///<summary>Gets the note with AppAuth</summary>
        ///<param name="id">The Note ID.</param>
        public Note(string id)
        {
            // Calls Api.Get with the id alone, passing no token.
            data = Api.Get(id);
        }
        
        ///<summary>The note ID, used when sending API calls. May be null.</summary>
        public string Id {get{if (data["id"] != null) return (data["id"] as string); return null;}}
        ///<summary>The author of the note. May be null.</summary>
        public NameIdPair Owner {get{if (data["from"] != null) return new NameIdPair(data["from"] as JsonObject); return null;}}
        ///<summary>The title of the note. May be null.</summary>
        public string Title {get{if (data["subject"] != null) return (data["subject"] as string); return null;}}
        ///<summary>The note body, could be TAGGED. May be null.</summary>
        public string Body {get{if (data["message"] != null) return (data["message"] as string); return null;}}
        ///<summary>The time the note was created. May be null.</summary>
        public DateTime? CreatedTime {get{if (data["created_time"] != null) return DateTime.Parse(data["created_time"] as string, CultureInfo.InvariantCulture); return null;}}
        ///<summary>The time the note was updated. May be null.</summary>
        public DateTime? UpdatedTime {get{if (data["updated_time"] != null) return DateTime.Parse(data["updated_time"] as string, CultureInfo.InvariantCulture); return null;}}
        ///<summary>Comments made on the note. May be null.</summary>
        public Comment[] Comments
        {
            // Builds a new array on each read. It returns null when "comments" is absent, whereas
            // GetComments returns an empty array when there are none.
            get
            {
                if (data["comments"] != null)
                {
                    // Expects "comments" to be an object holding a "data" array; each element is
                    // wrapped as a Comment in order.
                    var jsonObjectList = (data["comments"] as JsonObject)["data"] as JsonArray;
                    var retArray = new Comment[jsonObjectList.Count];
                    for (var i = 0; i < retArray.Length; i++)
                        retArray[i] = new Comment(jsonObjectList[i] as JsonObject);
                    return retArray;
                }
                return null;
            }
        }
        ///<summary>The icon URL of the note, possibly the author's profile picture. May be null.</summary>
        public string IconUrl {get{if (data["icon"] != null) return (data["icon"] as string); return null;}}

        ///<summary>Returns an array of comments, AppAuth supported.</summary>
        ///<param name="id">The ID for the note.</param>
        ///<param name="accessToken">A valid access token with the correct permissions.</param>
        public static Comment[] GetComments(string id, string accessToken)
        {
            // Issues a request on every call, and results are wrapped in the order the list
            // returns them.
            var resultObjects = Api.GetConnectionObjects(id, "comments", accessToken);
            var ret = new Comment[resultObjects.Count];
            for (var i = 0; i < ret.Length; i++)
                ret[i] = new Comment(resultObjects[i]);
            return ret;
        }

        ///<summary>Returns an array of users who like this note.</summary>
        ///<param name="id">The ID for the note.</param>
        ///<param name="accessToken">A valid access token with the correct permissions.</param>
        public static NameIdPair[] GetLikes(string id, string accessToken)
        {
            // Likers are reduced to NameIdPair, so only name and id are exposed; a note with no
            // likes gives an empty array.
            var resultObjects = Api.GetConnectionObjects(id, "likes", accessToken);
            var ret = new NameIdPair[resultObjects.Count];
            for (var i = 0; i < ret.Length; i++)
                ret[i] = new NameIdPair(resultObjects[i]);
            return ret;
        }
    }
}
