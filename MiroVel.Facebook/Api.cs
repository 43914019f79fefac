/*
 * Sends Graph API requests through FacebookRequest and parses each response body into a
 * JsonObject. Get and Post block until the reply arrives, while Fql and GetConnectionObjects both
 * issue a GET and flatten the reply's "data" array into a list, returning an empty list when that
 * key is absent.
 */
using MiroVel.Json;
using System.Collections.Generic;

namespace MiroVel.Facebook
{
    /// <summary>
    /// Provides methods that process requests to the Facebook Graph API.
    /// </summary>
    public static class Api
    {
        /// <summary>
        /// Sends a GET request to the Facebook Graph API.
        /// </summary>
        /// <param name="path">The method path.</param>
        /// <returns>A <see cref="JsonObject"/> containing the result.</returns>
        public static JsonObject Get(string path)
        {
            // The path is used unchanged, so it may already carry a query string.
            var request = FacebookRequest.CreateGet(path);
            return new JsonObject(request.GetResponse());
        }

        public static JsonObject Get(string path, IDictionary<string, string> query)
        {
            var request = FacebookRequest.CreateGet(path, query);
            return new JsonObject(request.GetResponse());
        }

        public static JsonObject Post(string path, IDictionary<string, string> query)
        {
            var request = FacebookRequest.CreatePost(path, query);
            return new JsonObject(request.GetResponse());
        }

        /// <summary>
        /// Sends the FQL text as the q argument of a GET on fql; the dictionary is merged into the
        /// URL, where values are escaped and empty ones are dropped.
        /// </summary>
        public static List<JsonObject> Fql(string query, string accessToken)
        {
            var args = new Dictionary<string, string>
            {
                {"access_token", accessToken},
                {"q", query}
            };
            var response = Get("fql", args);
            var ret = new List<JsonObject>();
            if (response.ContainsKey("data"))
            {
                // Each element of data is cast to JsonObject by the foreach, so a row of any other
                // kind throws InvalidCastException.
                foreach (JsonObject obj in response["data"] as JsonArray)
                {
                    ret.Add(obj);
                }
            }
            return ret;
        }

        public static List<JsonObject> GetConnectionObjects(string id, string connection, string accessToken)
        {
            // For id me and connection friends, the path becomes me/friends?access_token= followed
            // by the token.
            var response = Get(id + "/" + connection + "?access_token=" + accessToken);
            var ret = new List<JsonObject>();
            if (response.ContainsKey("data"))
            {
                foreach (JsonObject obj in response["data"] as JsonArray)
                {
                    ret.Add(obj);
                }
            }
            return ret;
        }
    }
}
