/*
 * Wraps a page's JSON record and fetches the page's connected content. An instance holds one
 * JsonObject in data. It is either wrapped as given or fetched by id through Api.Get, with the
 * token under the access_token key or with no token. Properties read data on every access and
 * return null for absent keys. The six static methods each request one named connection (feed,
 * posts, links, albums, photos or videos) through Api.GetConnectionObjects and wrap every returned
 * object in the matching type, so no Page instance is needed to call them.
 */
using System;
using System.Collections.Generic;
using MiroVel.Json;

namespace MiroVel.Facebook.Graph
{
    /// <summary>
    /// LikesCount and TalkingAboutCount unbox with a direct (int) cast, so the stored value must be
    /// a boxed int; a boxed long or double throws InvalidCastException. IsPublished and CanPost use
    /// Convert.ToBoolean, where "true" gives true and 0 gives false. NavigateUrl reads "link",
    /// PictureUrl reads "picture", WebsiteUrl reads "website" and Biography reads "bio". Founded
    /// stays a string and is never parsed as a date.
    /// </summary>
    public class Page
    {
        /// <summary>
        /// The raw record every property reads; only the constructors assign it.
        /// </summary>
        public JsonObject data { get; private set; }

        /// <summary>
        /// Used when a page record is already in hand, so no new request is made.
        /// </summary>
        internal Page(JsonObject jo)
        {
            data = jo;
        }

        ///<summary>Gets information about the page and loads it into the 'data' field.</summary>
        ///<param name="id">The ID for the page.</param>
        ///<param name="accessToken">A valid access token with the right permissions.</param>
        public Page(string id, string accessToken)
        {
            // The token is the only entry in the parameter dictionary passed to Api.Get.
            data = Api.Get(id, new Dictionary<string, string>{{"access_token", accessToken}});
        }

        ///<summary>Gets information about the page and loads it into the 'data' field.</summary>
        ///<param name="id">The ID for the page.</param>
        public Page(string id)
        {
            // Calls Api.Get with the id alone, passing no token.
            data = Api.Get(id);
        }

        ///<summary>The ID of the page, used when sending API calls. Could be null.</summary>
        public string Id {get{if (data["id"] != null) return (data["id"] as string); return null;}}
        ///<summary>The name of the page. Could be null.</summary>
        public string Name {get{if (data["name"] != null) return (data["name"] as string); return null;}}
        ///<summary>The URL of the image of the page. Could be null.</summary>
        public string PictureUrl {get{if (data["picture"] != null) return (data["picture"] as string); return null;}}
        ///<summary>The URL to navigate to view the page on Facebook. Could be null.</summary>
        public string NavigateUrl {get{if (data["link"] != null) return (data["link"] as string); return null;}}
        ///<summary>The category of the page. Could be null.</summary>
        public string Category {get{if (data["category"] != null) return (data["category"] as string); return null;}}
        ///<summary>The website of the page. Could be null.</summary>
        public string WebsiteUrl {get{if (data["website"] != null) return (data["website"] as string); return null;}}
        ///<summary>The username of the page, meaning http://www.facebook.com/whateverthisvariableis. Could be null.</summary>
        public string Username {get{if (data["username"] != null) return (data["username"] as string); return null;}}
        ///<summary>Information that the page wishes to be known about by the public. Could be null.</summary>
        public string About {get{if (data["about"] != null) return (data["about"] as string); return null;}}
        ///<summary>When the company was founded. Could be null.</summary>
        public string Founded {get{if (data["founded"] != null) return (data["founded"] as string); return null;}}
        ///<summary>This is here for "Company" pages. Gives information about the company. This is free form. Could be null.</summary>
        public string CompanyOverview {get{if (data["company_overview"] != null) return (data["company_overview"] as string); return null;}}
        ///<summary>The mission of an organization. This is free form. Could be null.</summary>
        public string Mission {get{if (data["mission"] != null) return (data["mission"] as string); return null;}}
        ///<summary>Genre, for bands and music pages. Could be null.</summary>
        public string Genre {get{if (data["genre"] != null) return (data["genre"] as string); return null;}}
        ///<summary>A biography, for people. Could be null.</summary>
        public string Biography {get{if (data["bio"] != null) return (data["bio"] as string); return null;}}
        ///<summary>The total number of people that like this page. Could be null.</summary>
        public int? LikesCount {get{if (data["likes"] != null) return (int)data["likes"]; return null;}}
        ///<summary>Whether the page is published or not, true for yes. Could be null.</summary>
        public bool? IsPublished {get{if (data["is_published"] != null) return Convert.ToBoolean(data["is_published"]); return null;}}
        ///<summary>Whether the user can post on the page, true for yes. Could be null.</summary>
        public bool? CanPost {get{if (data["can_post"] != null) return Convert.ToBoolean(data["can_post"]); return null;}}
        ///<summary>The number of people who are talking about this page. Could be null.</summary>
        public int? TalkingAboutCount {get{if (data["talking_about_count"] != null) return (int)data["talking_about_count"]; return null;}}

        ///<summary>Gets the posts on a Page's wall.</summary>
        ///<param name="id">The ID for the page.</param>
        ///<param name="accessToken">A valid access token with the correct permissions.</param>
        public static Post[] GetFeed(string id, string accessToken)
        {
            // Uses the "feed" connection, while GetPosts below uses "posts". Both wrap results as
            // Post, so the connection name is the only difference between them. An empty list
            // gives an empty array.
            List<JsonObject> resultObjects = Api.GetConnectionObjects(id, "feed", accessToken);
            Post[] ret = new Post[resultObjects.Count];
            for (int i = 0; i < ret.Length; i++)
            {
                ret[i] = new Post(resultObjects[i]);
            }
            return ret;
        }

        ///<summary>Gets the posts made by the page itself.</summary>
        ///<param name="id">The ID for the page.</param>
        ///<param name="accessToken">A valid access token with the correct permissions.</param>
        public static Post[] GetPosts(string id, string accessToken)
        {
            // Same shape as GetFeed with the "posts" connection; the output length always equals
            // the number of returned objects.
            var resultObjects = Api.GetConnectionObjects(id, "posts", accessToken);
            var ret = new Post[resultObjects.Count];
            for (var i = 0; i < ret.Length; i++)
                ret[i] = new Post(resultObjects[i]);
            return ret;
        }

        ///<summary>Gets the Links posted by a Page.</summary>
        ///<param name="id">The ID for the page.</param>
        ///<param name="accessToken">A valid access token with the correct permissions.</param>
        public static Link[] GetLinks(string id, string accessToken)
        {
            // Each element goes through Link's internal constructor, so the links expose only what
            // this connection returned. Fetching a link's full comments or likes takes a further
            // Link.GetComments or Link.GetLikes request per link.
            var resultObjects = Api.GetConnectionObjects(id, "links", accessToken);
            var ret = new Link[resultObjects.Count];
            for (var i = 0; i < ret.Length; i++)
                ret[i] = new Link(resultObjects[i]);
            return ret;
        }

        ///<summary>Gets the Albums for a Page.</summary>
        ///<param name="id">The ID for the page.</param>
        ///<param name="accessToken">A valid access token with the correct permissions.</param>
        public static Album[] GetAlbums(string id, string accessToken)
        {
            // Each returned object is wrapped as an Album, one per object and in list order.
            var resultObjects = Api.GetConnectionObjects(id, "albums", accessToken);
            var ret = new Album[resultObjects.Count];
            for (var i = 0; i < ret.Length; i++)
                ret[i] = new Album(resultObjects[i]);
            return ret;
        }

        ///<summary>Gets all Photos from all albums in a page.</summary>
        ///<param name="id">The ID for the page.</param>
        ///<param name="accessToken">A valid access token with the correct permissions.</param>
        public static Photo[] GetPhotos(string id, string accessToken)
        {
            // One request to the page's "photos" connection; every returned object becomes a
            // Photo, and a page with none gives an empty array.
            var resultObjects = Api.GetConnectionObjects(id, "photos", accessToken);
            var ret = new Photo[resultObjects.Count];
            for (var i = 0; i < ret.Length; i++)
                ret[i] = new Photo(resultObjects[i]);
            return ret;
        }

        ///<summary>Gets the Videos posted by a Page.</summary>
        ///<param name="id">The ID for the page.</param>
        ///<param name="accessToken">A valid access token with the correct permissions.</param>
        public static Video[] GetVideos(string id, string accessToken)
        {
            // Same pattern with "videos"; like the other connection methods here, it returns an
            // array or throws, and never returns null.
            var resultObjects = Api.GetConnectionObjects(id, "videos", accessToken);
            var ret = new Video[resultObjects.Count];
            for (var i = 0; i < ret.Length; i++)
                ret[i] = new Video(resultObjects[i]);
            return ret;
        }
    }
}
