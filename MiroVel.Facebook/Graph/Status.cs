using System;
using System.Globalization;

using MiroVel.Json;

namespace MiroVel.Facebook.Graph
{
    /// <summary>
    /// Represents a Facebook status message.
    /// </summary>
    public class Status
    {
        /// <summary>
        /// A <see cref="JsonObject"/> containing all of the information associated with the status.
        /// </summary>
        public JsonObject data { get; private set; }

        /// <returns>
        /// A <see cref="Status"/> constructed from the provided data.
        /// </returns>
        /// <returns name="jo">
        /// A <see cref="JsonObject"/> containing the information required to 
        /// construct the desired <see cref="Status"/> instance.
        /// </returns>
        internal Status(JsonObject jo)
        {
            // Wraps the caller's object as is; the same object can also be used by other wrappers.
            data = jo;
        }

        /// <summary>
        /// Retrieves the post specified by the provided id from the Facebook servers, and constructs a
        /// <see cref="Status"/> instance from that information.
        /// </summary>
        /// <returns>
        /// A <see cref="Status"/> instance constructed from the post specified by the provided id.
        /// </returns>
        /// <param name="id">
        /// The <see cref="String"/> id of the post which is to be accessed.
        /// </param>
        /// <param name="accessToken">
        /// The <see cref="String"/> containing the access token for the Facebook account which has permission to
        /// retrieve information about the specified post.
        /// </param>
        public Status(string id, string accessToken)
        {
            var parameters = new System.Collections.Generic.Dictionary<string, string>();
            parameters["access_token"] = accessToken;

            // One request is made at construction; the properties below never go back to the
            // server.
            data = Api.Get(id, parameters);
        }



        /// <summary>
        /// A <see cref="String"/> containing the unique id of the status.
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
        /// A <see cref="NameIdPair"/> object containing the name and unique id of the author of the status.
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

        /// <summary>
        /// The message of the status.
        /// </summary>
        public string Message
        {
            get
            {
                if (data["message"] != null)
                    return data["message"] as string;
                else
                    return null;
            }
        }

        /// <summary>
        /// The location of the status.
        /// </summary>
        public Place Place
        {
            get
            {
                // Builds a Place from the nested "place" object each time it is read.
                if (data["place"] != null)
                    return new Place(data["place"] as JsonObject);
                else
                    return null;
            }
        }

        /// <summary>
        /// A <see cref="DateTime"/> object containing the time when the status was last updated.
        /// </summary>
        public DateTime? UpdatedTime
        {
            get
            {
                if (data["updated_time"] != null)
                    return DateTime.Parse(data["updated_time"] as string, CultureInfo.InvariantCulture);
                else
                    return null;
            }
        }

        /// <summary>
        /// An array of <see cref="NameIdPair"/> elements who have liked the status.
        /// </summary>
        public NameIdPair[] Likes
        {
            get
            {
                if (data["likes"] != null)
                {
                    // Only the likes embedded in this response are read, which may be fewer than
                    // the "likes" connection would return; GetLikes fetches the connection itself.
                    var likes = (data["likes"] as JsonObject)["data"] as JsonArray;
                    // If "likes" lacks a "data" array this throws NullReferenceException; an empty
                    // array gives an empty result.
                    var ls = new NameIdPair[likes.Count];

                    for (int i = 0; i < ls.Length; i++)
                        ls[i] = new NameIdPair(likes[i] as JsonObject);

                    return ls;
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// An array of <see cref="Comment"/> elements which contain the comments which have been posted in response
        /// to this status.
        /// </summary>
        public Comment[] Comments
        {
            get
            {
                if (data["comments"] != null)
                {
                    // Reads the embedded comment page from the "data" array under "comments"; null
                    // is returned only when "comments" is absent.
                    var comments = (data["comments"] as JsonObject)["data"] as JsonArray;
                    var cs = new Comment[comments.Count];

                    for (int i = 0; i < cs.Length; i++)
                        cs[i] = new Comment(comments[i] as JsonObject);

                    return cs;
                }
                else
                    return null;
            }
        }



        /// <summary>
        /// Retrieves the comments associated with the post specified by the provided id from the Facebook servers,
        /// and returns them wrapped in an array of <see cref="Comment"/>.
        /// </summary>
        /// <returns>
        /// An array of <see cref="Comment"/> wrapping the comments associated with the post specified by the provided
        /// id.
        /// </returns>
        /// <param name="id">
        /// The <see cref="String"/> id of the post for which the comments should be retrieved.
        /// </param>
        /// <param name="accessToken">
        /// The <see cref="String"/> containing the access token for the Facebook account which has permission to
        /// retrieve information about the comments accosicated with the specified post.
        /// </param>
        public static Comment[] GetComments(string id, string accessToken)
        {
            // Makes a network call on each use, independent of any Status instance.
            var comments = Api.GetConnectionObjects(id, "comments", accessToken);
            var cs = new Comment[comments.Count];

            for (int i = 0; i < cs.Length; i++)
                cs[i] = new Comment(comments[i]);

            return cs;
        }

        /// <summary>
        /// Retrieves the people who like the post specified by the provided id from the Facebook servers, and
        /// returns them wrapped in an array of <see cref="NameIdPair"/>.
        /// </summary>
        /// <returns>
        /// An array of <see cref="NameIdPair"/> wrapping the people who like the post specified by the provided
        /// id.
        /// </returns>
        /// <param name="id">
        /// The <see cref="String"/> id of the post for which the likes should be retrieved.
        /// </param>
        /// <param name="accessToken">
        /// The <see cref="String"/> containing the access token for the Facebook account which has permission to
        /// retrieve information about the people who like the specified post.
        /// </param>
        public static NameIdPair[] GetLikes(string id, string accessToken)
        {
            var likers = Api.GetConnectionObjects(id, "likes", accessToken);
            var ls = new NameIdPair[likers.Count];

            for (int i = 0; i < ls.Length; i++)
                ls[i] = new NameIdPair(likers[i]);

            return ls;
        }

        /// <summary>
        /// Retrieves the posts which are shared in response to the post specified by the provided id from the
        /// Facebook servers, and returns them wrapped in an array of <see cref="Post"/>.
        /// </summary>
        /// <returns>
        /// An array of <see cref="Post"/> wrapping the posts which are shared in response to the post specified by the
        /// provided id.
        /// </returns>
        /// <param name="id">
        /// The <see cref="String"/> id of the post for which the sharedposts should be retrieved.
        /// </param>
        /// <param name="accessToken">
        /// The <see cref="String"/> containing the access token for the Facebook account which has permission to
        /// retrieve information about the posts which are shared in response to the specified post.
        /// </param>
        public static Post[] GetSharedposts(string id, string accessToken)
        {
            // Each shared item is wrapped as a Post, not as a Status.
            var sharedposts = Api.GetConnectionObjects(id, "sharedposts", accessToken);
            var posts = new Post[sharedposts.Count];

            for (int i = 0; i < posts.Length; i++)
                posts[i] = new Post(sharedposts[i]);

            return posts;
        }
    }
}
