using System;
using System.Globalization;

using MiroVel.Json;

namespace MiroVel.Facebook.Graph
{
    /// <summary>
    /// Represents a Facebook photo.
    /// </summary>
    public class Photo
    {
        /// <summary>
        /// A <see cref="JsonObject"/> containing all of the information associated with the photo.
        /// </summary>
        public JsonObject data { get; private set; }

        /// <returns>
        /// A <see cref="Photo"/> constructed from the provided data.
        /// </returns>
        /// <returns name="jo">
        /// A <see cref="JsonObject"/> containing the information required to 
        /// construct the desired <see cref="Photo"/> instance.
        /// </returns>
        internal Photo(JsonObject jo)
        {
            // Keeps the caller's object as is; every property reads from it on each access, so
            // later changes to the object show through.
            data = jo;
        }

        /// <summary>
        /// Retrieves the photo specified by the provided id from the Facebook servers, and constructs a
        /// <see cref="Photo"/> instance from that information.
        /// </summary>
        /// <returns>
        /// A <see cref="Photo"/> instance constructed from the photo specified by the provided id.
        /// </returns>
        /// <param name="id">
        /// The <see cref="String"/> id of the photo which is to be accessed.
        /// </param>
        /// <param name="accessToken">
        /// The <see cref="String"/> containing the access token for the Facebook account which has permission to
        /// retrieve information about the specified photo.
        /// </param>
        public Photo(string id, string accessToken)
        {
            // The token is the only query parameter sent, so the fields returned are whatever the
            // server gives by default for this id.
            var parameters = new System.Collections.Generic.Dictionary<string, string>();
            parameters["access_token"] = accessToken;

            // Each property below reads this object lazily, so a field the server left out only
            // shows up as a null property, not as an error here.
            data = Api.Get(id, parameters);
        }



        /// <summary>
        /// A <see cref="String"/> containing the unique id of the photo.
        /// </summary>
        public string Id
        {
            get
            {
                // A missing key and a key whose value is not a string both give null, because the
                // "as" cast turns a wrong type into null.
                if (data["id"] != null)
                    return data["id"] as string;
                else
                    return null;
            }
        }

        /// <summary>
        /// A <see cref="NameIdPair"/> object containing the name and unique id of the author of the photo.
        /// </summary>
        public NameIdPair Owner
        {
            get
            {
                // Builds a new NameIdPair on every read, so two reads return different instances
                // over the same JSON.
                if (data["from"] != null)
                    return new NameIdPair(data["from"] as JsonObject);
                else
                    return null;
            }
        }

        /// <summary>
        /// A <see cref="string"/> containing the URL for this photo on the Facebook website.
        /// </summary>
        public string NavigateUrl
        {
            get
            {
                if (data["link"] != null)
                    return data["link"] as string;
                else
                    return null;
            }
        }

        /// <summary>
        /// A <see cref="DateTime"/> object containing the time when the photo was added.
        /// </summary>
        public DateTime? CreatedTime
        {
            get
            {
                // Parsed with the invariant culture so the result does not depend on the machine's
                // regional settings; a value that is present but not a valid date throws
                // FormatException on each read.
                if (data["created_time"] != null)
                    return DateTime.Parse(data["created_time"] as string, CultureInfo.InvariantCulture);
                else
                    return null;
            }
        }

        /// <summary>
        /// The height of the photo in pixels, if this information is available.
        /// </summary>
        public int? Height
        {
            get
            {
                // This is an unboxing cast, so it throws InvalidCastException if the JSON library
                // stores the number as any type other than a boxed int.
                if (data["height"] != null)
                    return (int)data["height"];
                else
                    return null;
            }
        }

        /// <summary>
        /// A <see cref="string"/> containing the URL for the icon for this photo in Facebook.
        /// </summary>
        public string IconUrl
        {
            get
            {
                if (data["icon"] != null)
                    return data["icon"] as string;
                else
                    return null;
            }
        }

        /// <summary>
        /// A <see cref="string"/> containing the title of this photo in Facebook.
        /// </summary>
        public string Name
        {
            get
            {
                if (data["name"] != null)
                    return data["name"] as string;
                else
                    return null;
            }
        }

        /// <summary>
        /// A <see cref="string"/> containing the URL for the film-strip thumbnail of this photo in Facebook.
        /// </summary>
        public string ThumbnailUrl
        {
            get
            {
                if (data["picture"] != null)
                    return data["picture"] as string;
                else
                    return null;
            }
        }

        /// <summary>
        /// A <see cref="string"/> containing the URL for the full resolution image of this photo in Facebook.
        /// </summary>
        public string FullResolutionUrl
        {
            get
            {
                if (data["source"] != null)
                    return data["source"] as string;
                else
                    return null;
            }
        }

        /// <summary>
        /// The width of the photo in pixels, if this information is available.
        /// </summary>
        public int? Width
        {
            get
            {
                // Same unboxing rule as Height: the stored value must be a boxed int or the getter
                // throws.
                if (data["width"] != null)
                    return (int)data["width"];
                else
                    return null;
            }
        }

        /// <summary>
        /// A <see cref="DateTime"/> object containing the time when the photo was last updated.
        /// </summary>
        public DateTime? UpdatedTime
        {
            get
            {
                // Parsed again on every access; the result is not cached.
                if (data["updated_time"] != null)
                    return DateTime.Parse(data["updated_time"] as string, CultureInfo.InvariantCulture);
                else
                    return null;
            }
        }

        /// <summary>
        /// An array of <see cref="Photo.PhotoTag"/> elements who are listed in and tagged to this photo.
        /// </summary>
        public PhotoTag[] Tags
        {
            get
            {
                // The tag list is read from the "data" array nested under "tags", not from "tags"
                // itself.
                if (data["tags"] != null)
                {
                    // If "tags" is not an object or has no "data" array, photoTags is null and the
                    // next line throws NullReferenceException.
                    var photoTags = (data["tags"] as JsonObject)["data"] as JsonArray;
                    // An empty "data" array gives an empty array, not null; null means only that
                    // the "tags" key is absent.
                    var tags = new PhotoTag[photoTags.Count];

                    // Each read builds a new array of new wrappers, so changing the returned array
                    // does not affect later reads.
                    for (int i = 0; i < tags.Length; i++)
                        tags[i] = new PhotoTag(photoTags[i] as JsonObject);

                    return tags;
                }
                else
                    return null;
            }
        }



        /// <summary>
        /// Retrieves the comments associated with the photo specified by the provided id from the Facebook servers,
        /// and returns them wrapped in an array of <see cref="Comment"/>.
        /// </summary>
        /// <returns>
        /// An array of <see cref="Comment"/> wrapping the comments associated with the photo specified by the provided
        /// id.
        /// </returns>
        /// <param name="id">
        /// The <see cref="String"/> id of the photo for which the comments should be retrieved.
        /// </param>
        /// <param name="accessToken">
        /// The <see cref="String"/> containing the access token for the Facebook account which has permission to
        /// retrieve information about the comments accosicated with the specified photo.
        /// </param>
        public static Comment[] GetComments(string id, string accessToken)
        {
            // This fetches over the network on every call; nothing is cached between calls.
            var comments = Api.GetConnectionObjects(id, "comments", accessToken);
            // The result has one element per object returned, and an empty connection gives an
            // empty array.
            var ts = new Comment[comments.Count];

            for (int i = 0; i < ts.Length; i++)
                ts[i] = new Comment(comments[i]);

            return ts;
        }

        /// <summary>
        /// Retrieves the people who like the photo specified by the provided id from the Facebook servers,
        /// and returns them wrapped in an array of <see cref="NameIdPair"/>.
        /// </summary>
        /// <returns>
        /// An array of <see cref="NameIdPair"/> wrapping the people who like the photo specified by the provided
        /// id.
        /// </returns>
        /// <param name="id">
        /// The <see cref="String"/> id of the photo for which the likes should be retrieved.
        /// </param>
        /// <param name="accessToken">
        /// The <see cref="String"/> containing the access token for the Facebook account which has permission to
        /// retrieve information about the people who like the specified photo.
        /// </param>
        public static NameIdPair[] GetLikes(string id, string accessToken)
        {
            // The "likes" connection is wrapped as name and id pairs; any other fields the server
            // returns stay reachable through each pair's JSON.
            var likers = Api.GetConnectionObjects(id, "likes", accessToken);
            var ts = new NameIdPair[likers.Count];

            for (int i = 0; i < ts.Length; i++)
                ts[i] = new NameIdPair(likers[i]);

            return ts;
        }

        /// <summary>
        /// Retrieves the people who are tagged on the photo specified by the provided id from the Facebook servers,
        /// and returns them wrapped in an array of <see cref="PhotoTag"/>.
        /// </summary>
        /// <returns>
        /// An array of <see cref="PhotoTag"/> wrapping the people who are tagged on the photo specified by the
        /// provided id.
        /// </returns>
        /// <param name="id">
        /// The <see cref="String"/> id of the photo for which the photo tags should be retrieved.
        /// </param>
        /// <param name="accessToken">
        /// The <see cref="String"/> containing the access token for the Facebook account which has permission to
        /// retrieve information about the people who are tagged in the specified photo.
        /// </param>
        public static PhotoTag[] GetTags(string id, string accessToken)
        {
            // Unlike the Tags property, this asks the server for the "tags" connection directly
            // instead of reading tags that came with the photo.
            var tags = Api.GetConnectionObjects(id, "tags", accessToken);
            var ts = new PhotoTag[tags.Count];

            for (int i = 0; i < ts.Length; i++)
                ts[i] = new PhotoTag(tags[i]);

            return ts;
        }


        /// <summary>
        /// Represents a source-object from a Facebook photo. A Facebook photo has source-objects of different size and
        /// resolution.
        /// </summary>
        public class Source
        {
            /// <summary>
            /// A <see cref="JsonObject"/> containing all of the information associated with this source-object for the
            /// current photo.
            /// </summary>
            public JsonObject data { get; private set; }

            /// <returns>
            /// A <see cref="Photo.Source"/> constructed from the provided data.
            /// </returns>
            /// <returns name="jo">
            /// A <see cref="JsonObject"/> containing the information required to 
            /// construct the desired <see cref="Photo.Source"/> instance for a <see cref="Photo"/> instance.
            /// </returns>
            internal Source(JsonObject jo)
            {
                // A Source is only built from JSON the caller already holds; this type never makes
                // a request of its own.
                data = jo;
            }



            /// <summary>
            /// The height, in pixels, of the current source-object for the current photo.
            /// </summary>
            public int? Height
            {
                get
                {
                    // The pixel size must be stored as a boxed int or the cast throws.
                    if (data["height"] != null)
                        return (int)data["height"];
                    else
                        return null;
                }
            }

            /// <summary>
            /// A <see cref="String"/> containing the URL for this source-object for the current photo.
            /// </summary>
            public string Url
            {
                get
                {
                    // The URL comes from the "source" key, the same key that
                    // Photo.FullResolutionUrl reads.
                    if (data["source"] != null)
                        return data["source"] as string;
                    else
                        return null;
                }
            }

            /// <summary>
            /// The width, in pixels, of the current source-object for the current photo.
            /// </summary>
            public int? Width
            {
                get
                {
                    if (data["width"] != null)
                        return (int)data["width"];
                    else
                        return null;
                }
            }
        }

        /// <summary>
        /// Represents a tag-object from a Facebook photo. A Facebook photo has tag-objects for each of the people tagged in the photo.
        /// </summary>
        public class PhotoTag
        {
            /// <summary>
            /// A <see cref="JsonObject"/> containing all of the information associated with this tag-object for the
            /// current photo.
            /// </summary>
            public JsonObject data { get; private set; }

            /// <returns>
            /// A <see cref="Photo.PhotoTag"/> constructed from the provided data.
            /// </returns>
            /// <returns name="jo">
            /// A <see cref="JsonObject"/> containing the information required to 
            /// construct the desired <see cref="Photo.PhotoTag"/> instance for a <see cref="Photo"/> instance.
            /// </returns>
            internal PhotoTag(JsonObject jo)
            {
                // Tag objects come either from a photo's "tags.data" array or from the "tags"
                // connection.
                data = jo;
            }



            /// <summary>
            /// A <see cref="String"/> containing the id for the user associated with this tag-object for the current
            /// photo.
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
            /// A <see cref="String"/> containing the name of the user associated with this tag-object for the current
            /// photo.
            /// </summary>
            public string Name
            {
                get
                {
                    if (data["name"] != null)
                        return data["name"] as string;
                    else
                        return null;
                }
            }

            /// <summary>
            /// An <see cref="Double"/> containing the x-coordinate of the center of the tag in the current photo.
            /// </summary>
            public double? X
            {
                get
                {
                    if (data["x"] != null)
                        return Convert.ToDouble(data["x"]);
                    else
                        return null;
                }
            }

            /// <summary>
            /// An <see cref="Double"/> containing the y-coordinate of the center of the tag in the current photo.
            /// </summary>
            public double? Y
            {
                get
                {
                    if (data["y"] != null)
                        return Convert.ToDouble(data["y"]);
                    else
                        return null;
                }
            }

            /// <summary>
            /// A <see cref="DateTime"/> value containing the time when the tag-object for the current photo was
            /// created.
            /// </summary>
            public DateTime? CreatedTime
            {
                get
                {
                    // Parsed with the invariant culture, like the photo's own timestamps.
                    if (data["created_time"] != null)
                        return DateTime.Parse(data["created_time"] as string, CultureInfo.InvariantCulture);
                    else
                        return null;
                }
            }
        }
    }
}
