/*
 * Read-only view over one bookmark entry's JSON, turning its id, name, version flag and list
 * position into typed values; it is only built from an already-fetched object.
 */
using System;
using MiroVel.Json;

namespace MiroVel.Facebook.Graph
{
    /// <summary>
    /// BookmarkOrder goes through Convert.ToInt64, so a stored 3 or "3" both give 3. An absent
    /// value gives null rather than zero.
    /// </summary>
    public class GroupBookmark
    {
        public JsonObject data { get; private set; }

        internal GroupBookmark(JsonObject jo)
        {
            data = jo;
        }

        ///<summary>The ID of the group. Could be null.</summary>
        public string Id {get{if (data["id"] != null) return (data["id"] as string); return null;}}
        ///<summary>The name of the group. Could be null.</summary>
        public string Name {get{if (data["name"] != null) return (data["name"] as string); return null;}}
        ///<summary>This field will be true of this is a Page, and will be false if this is still a legacy "Fanpage". Could be null.</summary>
        public bool? IsNewVersion {get{if (data["version"] != null) return Convert.ToBoolean(data["version"]); return null;}}
        ///<summary>The position of the bookmark in the bookmark list. Could be null.</summary>
        public long? BookmarkOrder {get{if (data["bookmark_order"] != null) return Convert.ToInt64(data["bookmark_order"]); return null;}}
    }
}
