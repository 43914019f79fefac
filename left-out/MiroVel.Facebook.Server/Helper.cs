/*
 * Decodes and verifies signed requests. The payload segment is base64url-decoded into JSON and its
 * algorithm field is checked. The signature segment is then compared with an HMAC-SHA256 of the
 * raw payload text, keyed by the app secret. Also joins values into comma-separated strings for
 * login scopes.
 */
using MiroVel.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace MiroVel.Facebook.Server
{
    class Helper
    {
        #region base64

        /// <summary>
        /// Converts standard base64 into the URL-safe alphabet and pads it with '=' to a multiple
        /// of four; for a 43-character signature, 43 % 4 = 3, so one '=' is added.
        /// </summary>
        public static string Base64UrlDecode(string s)
        {
            s = s.Replace('+', '-').Replace('/', '_').Trim();
            int pad = s.Length % 4;
            if (pad > 0)
            {
                pad = 4 - pad;
            }

            return s.PadRight(s.Length + pad, '=');
        }

        public static string Base64Decode(string s)
        {
            byte[] decodedBytes = Convert.FromBase64String(s.Replace('-', '+').Replace('_', '/'));
            return Encoding.UTF8.GetString(decodedBytes);
        }

        #endregion

        /// <summary>
        /// Parses a signed request string, verifies its signature and returns its payload.
        /// </summary>
        /// <param name="SignedRequest">signed_request value received from a POST.</param>
        /// <returns>the decoded payload of the signed request</returns>
        public static JsonObject ParseSignedRequest(string SignedRequest, string AppSecret)
        {
            string[] split = SignedRequest.Split('.');

            string dec = Base64Decode(Base64UrlDecode(split[1]));

            JsonObject obj = new JsonObject(dec);

            if (obj["algorithm"].ToString() != "HMAC-SHA256")
                throw new FacebookException("Unknown algorithm. Expected HMAC-SHA256.");

            HMACSHA256 alg = new HMACSHA256(Encoding.UTF8.GetBytes(AppSecret));

            // The hash covers the payload text as received, not the decoded JSON.
            byte[] digest = alg.ComputeHash(Encoding.UTF8.GetBytes(split[1]));

            // Both sides are put into the URL-safe padded form before comparing: a 32-byte digest
            // encodes to 44 characters, which matches a 43-character signature padded to 44.
            string checkSignautre = Base64UrlDecode(Convert.ToBase64String(digest));
            string sig = Base64UrlDecode(split[0]);
            alg.Clear();
            if (sig != checkSignautre)
                throw new FacebookException("Invalid signature. Check your Application Secret.");

            return obj;
        }

        public static string ToCommaString<T>(IEnumerable<T> elements)
        {
            if (elements == null)
                return string.Empty;
            StringBuilder sb = new StringBuilder();

            foreach (T element in elements)
            {
                if (sb.Length > 0)
                    sb.Append(',');
                sb.Append(element.ToString());
            }
            return sb.ToString();
        }
    }
}
