/*
 * Wraps a group's JSON record, reads typed values out of it on demand, and fetches the group's
 * feed and member list. An instance holds one JsonObject in data. That object is either handed in
 * through the internal constructor or fetched by id through Api.Get, with or without an access
 * token. Properties read data afresh on every access, so nothing is cached and Owner builds a new
 * wrapper on each read. The static GetFeed and GetMembers need no instance: they ask
 * Api.GetConnectionObjects for one named connection and wrap each returned object.
 */
using System;
using System.Collections.Generic;
using MiroVel.Json;
using System.Globalization;

namespace MiroVel.Facebook.Graph
{
    /// <summary>
    /// Each getter returns null when its key's value is null. GroupPrivacy maps only the exact
    /// strings "OPEN", "CLOSED" and "SECRET". Any other present value, such as "open", or a
    /// non-string that the as-cast turns into null, throws FacebookException naming the value.
    /// UpdatedTime parses with the invariant culture and throws FormatException on unreadable text.
    /// IsNewVersion uses Convert.ToBoolean, so "true" gives true and 0 gives false.
    /// </summary>
    public class Group
    {
        public JsonObject data { get; private set; }
        
        /// <summary>
        /// Used when the record was already fetched, for example as one element of a connection
        /// list.
        /// </summary>
        internal Group(JsonObject jo)
        {
            data = jo;
        }

        ///<summary>Gets information about the group and loads it into the 'data' field.</summary>
        ///<param name="id">The ID for the group.</param>
        ///<param name="accessToken">A valid access token with the correct permissions.</param>
        public Group(string id, string accessToken)
        {
            // The token reaches Api.Get in a one-entry dictionary under the key access_token.
            data = Api.Get(id, new Dictionary<string, string>{{"access_token", accessToken}});
        }

        ///<summary>Gets information about the group and loads it into the 'data' field.</summary>
        ///<param name="id">The ID for the group.</param>
        public Group(string id)
        {
            data = Api.Get(id);
        }

        ///<summary>The ID of the group. Could be null.</summary>
        public string Id {get{if (data["id"] != null) return (data["id"] as string); return null;}}
        ///<summary>The author of the group. Could be null.</summary>
        public NameIdPair Owner {get{if (data["owner"] != null) return new NameIdPair(data["owner"] as JsonObject); return null;}}
        ///<summary>The name of the group. Could be null.</summary>
        public string Name {get{if (data["name"] != null) return (data["name"] as string); return null;}}
        ///<summary>The description of the group. Could be null.</summary>
        public string Description {get{if (data["description"] != null) return (data["description"] as string); return null;}}
        ///<summary>The url for this group on Facebook. Could be null.</summary>
        public string Url {get{if (data["link"] != null) return (data["link"] as string); return null;}}
        ///<summary>The privacy enum for the group. Could be null.</summary>
        public OrganizationPrivacy? GroupPrivacy {get{if (data["privacy"] != null) {switch (data["privacy"] as string) {case "OPEN" : return OrganizationPrivacy.Open; case "CLOSED" : return OrganizationPrivacy.Closed; case "SECRET" : return OrganizationPrivacy.Secret;} throw new FacebookException("Unknown enum value \"" + data["privacy"].ToString() + "\" for field \"privacy\"");} return null;}}
        ///<summary>The url for the icon for the group. Could be null.</summary>
        public string IconUrl {get{if (data["icon"] != null) return (data["icon"] as string); return null;}}
        ///<summary>The DateTime when the group was last updated. Could be null.</summary>
        public DateTime? UpdatedTime {get{if (data["updated_time"] != null) return DateTime.Parse(data["updated_time"] as string, CultureInfo.InvariantCulture); return null;}}
        ///<summary>This field will be true of this is a Page, and will be false if this is still a legacy "Fanpage". Could be null.</summary>
        public bool? IsNewVersion {get{if (data["version"] != null) return Convert.ToBoolean(data["version"]); return null;}}

        ///<summary>Gets the posts in the feed of a given group. Requires UserOAuth!</summary>
        ///<param name="id">The ID for the group.</param>
        ///<param name="accessToken">A valid access token with the correct permissions.</param>
        public static Post[] GetFeed(string id, string accessToken)
        {
            // The array is sized to the returned list, so a group with no posts yields an empty
            // array rather than null, and posts keep the list's order.
            List<JsonObject> resultObjects = Api.GetConnectionObjects(id, "feed", accessToken);
            Post[] ret = new Post[resultObjects.Count];
            for (int i = 0; i < ret.Length; i++)
            {
                ret[i] = new Post(resultObjects[i]);
            }
            return ret;
        }

        ///<summary>Gets information about the members in the group. Requires UserOAuth! Only admins can use this call.</summary>
        ///<param name="id">The ID for the group.</param>
        ///<param name="accessToken">A valid access token with the correct permissions.</param>
        public static GroupMember[] GetMembers(string id, string accessToken)
        {
            // Same pattern as GetFeed with the "members" connection; each element becomes a
            // GroupMember.
            List<JsonObject> resultObjects = Api.GetConnectionObjects(id, "members", accessToken);
            GroupMember[] ret = new GroupMember[resultObjects.Count];
            for (int i = 0; i < ret.Length; i++)
            {
                ret[i] = new GroupMember(resultObjects[i]);
            }
            return ret;
        }
    }
}
