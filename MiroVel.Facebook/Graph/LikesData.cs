/*
 * Wraps a likes summary: a total count plus a sample of who liked the item, each as a NameIdPair.
 */
using MiroVel.Json;

namespace MiroVel.Facebook.Graph
{
    /// <summary>
    /// Count unboxes with a direct (int) cast, so the stored value must be a boxed int; a boxed
    /// long or double throws InvalidCastException.
    /// </summary>
    public class LikesData
    {
        public JsonObject data { get; private set; }

        internal LikesData(JsonObject jo)
        {
            data = jo;
        }

        ///<summary>The number of likes. Could be null.</summary>
        public int? Count {get{if (data["count"] != null) return (int)data["count"]; return null;}}

        ///<summary>Some sample results of who has liked the item.</summary>
        public NameIdPair[] SampleData
        {
            get
            {
                // Returns null when "data" is absent. Otherwise it returns one NameIdPair per
                // array element in array order, so an empty array yields an empty result.
                if (data["data"] != null)
                {
                    var jsonObjectList = data["data"] as JsonArray;
                    var retArray = new NameIdPair[jsonObjectList.Count];
                    for (var i = 0; i < retArray.Length; i++)
                        retArray[i] = new NameIdPair(jsonObjectList[i] as JsonObject);
                    return retArray;
                }
                return null;
            }
        }
    }
}
