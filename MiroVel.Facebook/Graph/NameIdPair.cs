/*
 * Minimal wrapper over any JSON object carrying "name" and "id". The other wrappers use it for
 * owners, senders, receivers, applications, likers and sample likes.
 */
using MiroVel.Json;

namespace MiroVel.Facebook.Graph
{
    /// <summary>
    /// A small class that holds the 'name' and 'id' fields of objects. A lot of these classes return names and IDs like this.
    /// </summary>
    public class NameIdPair
    {
        /// <summary>
        /// Gets the underlying JSON compatible dynamic object for this entity.
        /// </summary>
        public JsonObject data { get; private set; }

        /// <summary>
        /// Internal, so only this library builds pairs. It stores the object as given, and each
        /// getter returns null when its key is absent.
        /// </summary>
        internal NameIdPair(JsonObject jo)
        {
            data = jo;
        }

        ///<summary>The name of the object that was returned in the name/id pair. Could be null.</summary>
        public string Name {get{if (data["name"] != null) return (data["name"] as string); return null;}}
        ///<summary>The ID of the object that was returned in the name/id pair. Could be null.</summary>
        public string Id {get{if (data["id"] != null) return (data["id"] as string); return null;}}
    }
}
