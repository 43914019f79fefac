/*
 * Wraps one JSON comment record as a read-only object and adds static helpers. Update builds a
 * request that posts a new message, and GetLikes and GetComments list connected items through
 * Api.GetConnectionObjects, wrapping each in NameIdPair or Comment. An instance either wraps a
 * record parsed elsewhere or fetches one with Api.Get at construction. Its properties read and
 * convert keys from that record on each access, returning null for null entries.
 */
using System;
using MiroVel.Json;
using System.Globalization;
using System.Collections.Generic;

namespace MiroVel.Facebook.Graph
{
    /// <summary>
    /// A Facebook comment
    /// </summary>
    public class Comment
    {
        /// <summary>
        /// Public getter over the raw record, keeping keys without a typed property reachable; set
        /// only by the constructors.
        /// </summary>
        public JsonObject data { get; private set; }

        /// <summary>
        /// Update the message for this comment
        /// </summary>
        /// <param name="message">The new message</param>
        public static FacebookRequest<bool> Update(string id, string accessToken, string message)
        {
            // The dictionary holds the access token and the new message as plain parameters; a
            // null message is stored as a null entry.
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary["access_token"] = accessToken;
            dictionary["message"] = message;

            // The result is a request object, not a bool: it pairs FacebookRequest.CreatePost(id,
            // dictionary) with FacebookRequest.TransformFunctions.IsTrue.
            return new FacebookRequest<bool>(FacebookRequest.CreatePost(id, dictionary), FacebookRequest.TransformFunctions.IsTrue);
        }

        /// <summary>
        /// Wraps an already parsed record without a request; GetComments uses it for each returned
        /// item.
        /// </summary>
        internal Comment(JsonObject jo)
        {
            this.data = jo;
        }

        /// <summary>
        /// Get the comment specified by <paramref name="id"/>
        /// </summary>
        /// <param name="id">The ID of the comment</param>
        /// <param name="accessToken">Your access token</param>
        public Comment(string id, string accessToken)
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary["access_token"] = accessToken;

            // The record is fetched during construction, so any exception from Api.Get escapes
            // from the constructor.
            this.data = Api.Get(id, dictionary);
        }

        /// <summary>
        /// The ID of the comment
        /// </summary>
        public string Id
        {
            get
            {
                if (this.data["id"] != null)
                    return this.data["id"] as String;

                return null;
            }

        }

        /// <summary>
        /// The comment's author
        /// </summary>
        public NameIdPair Owner
        {
            get
            {
                // The author comes from the from key and is wrapped in a new NameIdPair on each
                // read.
                if (this.data["from"] != null)
                    return new NameIdPair(this.data["from"] as JsonObject);

                return null;
            }

        }

        /// <summary>
        /// Numbler of comments for this comment
        /// </summary>
        public int? CommentCount
        {
            get
            {
                // Counts use an explicit int cast on the stored value rather than Convert, so they
                // rely on that value converting directly to int.
                if (this.data["comment_count"] != null)
                    return (int)this.data["comment_count"];

                return null;
            }

        }

        /// <summary>
        /// Date and time the objet was created
        /// </summary>
        public DateTime? CreatedTime
        {
            get
            {
                // Invariant-culture parsing keeps the result independent of regional settings;
                // text with a zone offset is converted to local time.
                if (this.data["created_time"] != null)
                    return DateTime.Parse(this.data["created_time"] as String, CultureInfo.InvariantCulture);

                return null;
            }

        }

        /// <summary>
        /// The message text
        /// </summary>
        public string Message
        {
            get
            {
                if (this.data["message"] != null)
                    return this.data["message"] as String;

                return null;
            }

        }

        /// <summary>
        /// Number of likes for this comment
        /// </summary>
        public int? LikesCount
        {
            get
            {
                if (this.data["like_count"] != null)
                    return (int)this.data["like_count"];

                return null;
            }

        }

        /// <summary>
        /// Can a user comment to this comment?
        /// </summary>
        /// <remarks>
        /// If null, it means the access token doesn't give the required permissions
        /// </remarks>
        public bool? IsCommentable
        {
            get
            {
                // A present value goes through Convert.ToBoolean, so nonzero numbers and the text
                // true in any letter case give true.
                if (this.data["can_comment"] != null)
                    return Convert.ToBoolean(this.data["can_comment"]);

                return null;
            }

        }

        /// <summary>
        /// Can the current user delete this comment?
        /// </summary>
        /// <remarks>
        /// If null, it means the access token doesn't give the required permissions
        /// </remarks>
        public bool? IsRemovable
        {
            get
            {
                if (this.data["can_remove"] != null)
                    return Convert.ToBoolean(this.data["can_remove"]);

                return null;
            }

        }

        /// <summary>
        /// Does the user of the access token like this comment?
        /// </summary>
        /// <remarks>
        /// If null, it means the access token doesn't give the required permissions
        /// </remarks>
        public bool? HasLiked
        {
            get
            {
                if (this.data["user_likes"] != null)
                    return Convert.ToBoolean(this.data["user_likes"]);

                return null;
            }

        }

        /// <summary>
        /// The users who like this comment
        /// </summary>
        public static NameIdPair[] GetLikes(string id, string accessToken)
        {List<JsonObject> list = Api.GetConnectionObjects(id, "likes", accessToken);
            // Copy them to an array of NameIdPair
            NameIdPair[] l = new NameIdPair[list.Count];
            
            // The array is sized from the list, so an empty result gives an empty array; order
            // follows the returned list.
            for (int i = 0; i < l.Length; i++)
                l[i] = new NameIdPair(list[i]);

            return l;
        }

        /// <summary>
        /// Comments on this comment
        /// </summary>
        public static Comment[] GetComments(string id, string accessToken)
        {List<JsonObject> list = Api.GetConnectionObjects(id, "comments", accessToken);
            // Copy them to an array of Comment
            Comment[] l = new Comment[list.Count];
            
            // Each nested comment goes through the internal constructor, so no further request is
            // made per item.
            for (int i = 0; i < l.Length; i++)
                l[i] = new Comment(list[i]);

            return l;
        }
    }
}
