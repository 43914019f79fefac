/*
 * Typed view over one member record returned by Group.GetMembers, exposing name, id and an
 * administrator flag.
 */
using System;
using MiroVel.Json;

namespace MiroVel.Facebook.Graph
{
    public class GroupMember
    {
        public JsonObject data { get; private set; }

        /// <summary>
        /// IsAdministrator converts with Convert.ToBoolean, so a stored 1 reads as true; an absent
        /// value reads as null, not false.
        /// </summary>
        internal GroupMember(JsonObject jo)
        {
            data = jo;
        }

        ///<summary>The name of the person. Could be null.</summary>
        public string Name {get{if (data["name"] != null) return (data["name"] as string); return null;}}
        ///<summary>The ID of the person. Could be null.</summary>
        public string Id {get{if (data["id"] != null) return (data["id"] as string); return null;}}
        ///<summary>Whether or not the member is an administrator. Could be null.</summary>
        public bool? IsAdministrator {get{if (data["administrator"] != null) return Convert.ToBoolean(data["administrator"]); return null;}}
    }
}
