/*
 * Wraps one entry of a post's actions array, reading its name and its URL, which is stored under
 * the link key.
 */
using MiroVel.Json;

namespace MiroVel.Facebook.Graph
{
    public class PostAction
    {
        public JsonObject data { get; private set; }
        
        internal PostAction(JsonObject jo)
        {
            data = jo;
            return;
        }
        
        public string Name
        {
            get { return data["name"] as string; }
        }
        
        public string Url
        {
            get { return data["link"] as string; }
        }
    }
}
