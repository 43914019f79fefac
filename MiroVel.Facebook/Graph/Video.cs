/*
 * Wraps one video object of a user's, page's or event's videos connection.
 */
using MiroVel.Json;

namespace MiroVel.Facebook.Graph
{
    public class Video
    {
        public JsonObject data { get; private set; }

        internal Video(JsonObject jo)
        {
            data = jo;
        }
    }
}
