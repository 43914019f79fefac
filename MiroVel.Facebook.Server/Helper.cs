/*
 * Turns a signed request (a signature and a payload joined by a dot) into a verified JSON object,
 * and joins values into a comma list for URLs. ParseSignedRequest relies on Base64UrlToBase64 to
 * bring the received and the computed signature to the same padded base64 form before comparing
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography;

using MiroVel.Json;

namespace MiroVel.Facebook.Server
{
    internal class Helper
    {
        /// <summary>
        /// Convert base64url to base64
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static string Base64UrlToBase64(string s)
        {
            s = s.Replace('-', '+').Replace('_', '/')
                .Trim();

            // Padding example: a 43-character signature gives rest 3, so one '=' is added to reach
            // 44, the length of base64 for a 32-byte HMAC-SHA256 hash.
            int rest = s.Length % 4;
            if (rest > 0)
            {
                rest = 4 - rest;
            }

            return s.PadRight(s.Length + rest, '=');
        }

        public static string Base64Decode(string s)
        {
            var bytes = Convert.FromBase64String(s);
            return Encoding.UTF8.GetString(bytes);
        }

        /// <summary>
        /// Fetch data from Base64 encoded signed request
        /// </summary>
        /// <param name="SignedRequest"></param>
        /// <param name="AppSecret"></param>
        /// <returns></returns>
        public static JsonObject ParseSignedRequest(string SignedRequest, string AppSecret)
        {
            string[] parts = SignedRequest.Split('.');
            string rawPayload = Base64Decode(Base64UrlToBase64(parts[1]));
            JsonObject payload = new JsonObject(rawPayload);

            if (payload["algorithm"].ToString() != "HMAC-SHA256")
                throw new FacebookException(@"Unknown algorithm. Expected HMAC-SHA256.");

            // verify signature
            HMACSHA256 sha256 = new HMACSHA256(Encoding.UTF8.GetBytes(AppSecret));
            // The hash covers the payload segment exactly as received, still in base64url, not its
            // decoded text.
            byte[] byteSignature = sha256.ComputeHash(Encoding.UTF8.GetBytes(parts[1]));
            // Standard base64 has no '-' or '_' and is already padded, so this call changes
            // nothing, but it puts both sides through the same step.
            string signature = Base64UrlToBase64(Convert.ToBase64String(byteSignature));
            string signatureReceived = Base64UrlToBase64(parts[0]);
            sha256.Clear();

            if(signatureReceived != signature)
                throw new FacebookException(@"Invalid signature. Check your Application Secret.");

            return payload;
        }

        /// <summary>
        /// transform a collection into comma-seperated string
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="elements"></param>
        /// <returns></returns>
        public static string ToCommaString<T>(IEnumerable<T> elements)
        {
            if (elements == null)
                return string.Empty;

            StringBuilder sb = new StringBuilder();

            // Commas go only between items, so email and user_likes become "email,user_likes", and
            // null gives an empty string.
            foreach (var i in elements)
            {
                if (sb.Length > 0)
                    sb.Append(',');
                sb.Append(i.ToString());
            }

            return sb.ToString();
        }
    }
}
