/*
 * Conversions shared by the FQL table models.
 */
using System;

namespace MiroVel.Facebook
{
    internal static class Helper
    {
        /// <summary>
        /// Turns Unix seconds into a UTC DateTime.
        /// </summary>
        public static DateTime FromUnixTimestamp(int timestamp)
        {
            return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(timestamp);
        }
    }
}
