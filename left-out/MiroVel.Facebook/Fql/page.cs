/*
 * Wraps one row of the page table, reading each property from the stored JsonObject on access and
 * returning null where the value is null.
 */
using MiroVel.Json;
using System;

namespace MiroVel.Facebook.Fql
{
    /// <summary>
    /// Provides a model for the page FQL table.
    /// </summary>
    public class page
    {
        JsonObject data;

        /// <summary>
        /// FqlQueryProvider finds this as the first non-public instance constructor and gives it
        /// one result row.
        /// </summary>
        internal page(JsonObject data)
        {
            this.data = data;
        }

        public string about { get { return data["about"] != null ? data["about"] as string : null; } }
        public string access_token { get { return data["access_token"] != null ? data["access_token"] as string : null; } }
        public string keywords { get { return data["keywords"] != null ? data["keywords"] as string : null; } }
        public string name { get { return data["name"] != null ? data["name"] as string : null; } }
        /// <summary>
        /// page_id is the only numeric column here.
        /// </summary>
        public long? page_id { get { return data["page_id"] != null ? (long?)Convert.ToInt64(data["page_id"]) : null; } }
        public string username { get { return data["username"] != null ? data["username"] as string : null; } }
        public string website { get { return data["website"] != null ? data["website"] as string : null; } }
    }
}
