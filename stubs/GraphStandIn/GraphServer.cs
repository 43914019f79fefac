/*
 * Stand-in for the Facebook Graph API, which these machines cannot reach. It serves HTTP on
 * 127.0.0.1, holds the data of seed.json in memory and computes every answer from it, in the
 * shapes that MiroVel.Facebook reads: objects and their connections, creating, updating and
 * deleting objects, photo uploads, FQL queries and the OAuth code exchange (a plain stand-in for
 * the sign-in service), with errors as the Graph API gives them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GraphStandIn
{
    public class GraphServer : IDisposable
    {
        /// <summary>
        /// The connections an event computes from its "invited" list, with the reply each keeps.
        /// </summary>
        private static readonly Dictionary<string, string> replies = new Dictionary<string, string>
        {
            {"attending", "attending"}, {"maybe", "unsure"}, {"declined", "declined"}, {"noreply", "not_replied"}
        };

        private readonly object sync = new object();
        private readonly Dictionary<string, JObject> objects = new Dictionary<string, JObject>();
        private readonly JObject app, tokens, tables;
        private HttpListener listener;
        private int nextId = 900000;

        public GraphServer(string seedPath)
        {
            JObject seed;
            using (var reader = new JsonTextReader(File.OpenText(seedPath)) { DateParseHandling = DateParseHandling.None })
                seed = JObject.Load(reader);
            foreach (JObject obj in seed["objects"])
                objects[(string)obj["id"]] = obj;
            app = (JObject)seed["app"];
            tokens = (JObject)seed["tokens"];
            tables = (JObject)seed["fql"];
        }

        public static string DefaultSeedPath
        {
            get { return Path.Combine(Path.GetDirectoryName(new Uri(typeof(GraphServer).Assembly.CodeBase).LocalPath), "seed.json"); }
        }

        public int Port { get; private set; }

        public string Url
        {
            get { return "http://127.0.0.1:" + Port + "/"; }
        }

        /// <summary>
        /// Starts serving on the port; 0 takes a free one.
        /// </summary>
        public void Start(int port)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Port = port;
            listener = new HttpListener();
            listener.Prefixes.Add(Url);
            listener.Start();
            new Thread(serve) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            if (listener != null)
                listener.Close();
        }

        private void serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }

                int status = 200;
                string body;
                try
                {
                    lock (sync)
                        body = answer(context.Request);
                }
                catch (GraphError error)
                {
                    status = 400;
                    body = error.Body;
                }
                catch (Exception error)
                {
                    // An unexpected failure is answered with status 500 and the exception's own
                    // text as the body, whereas the Graph API reports its errors as a JSON error
                    // object.
                    status = 500;
                    body = error.ToString();
                }
                var bytes = Encoding.UTF8.GetBytes(body);
                context.Response.StatusCode = status;
                context.Response.ContentType = body.StartsWith("access_token=") ? "text/plain" : "application/json";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        private string answer(HttpListenerRequest request)
        {
            var path = request.Url.AbsolutePath.Trim('/').Split('/').Select(Uri.UnescapeDataString).ToArray();
            var query = request.QueryString.AllKeys.Where(k => k != null).ToDictionary(k => k, k => request.QueryString[k]);
            byte[] body;
            using (var buffer = new MemoryStream())
            {
                request.InputStream.CopyTo(buffer);
                body = buffer.ToArray();
            }
            var contentType = request.ContentType ?? "";
            var form = contentType.StartsWith("application/x-www-form-urlencoded") ? parseForm(Encoding.UTF8.GetString(body)) : new Dictionary<string, string>();
            string token;
            query.TryGetValue("access_token", out token);
            if (token == null)
                form.TryGetValue("access_token", out token);

            if (request.HttpMethod == "GET" && path.Length == 2 && path[0] == "oauth" && path[1] == "access_token")
                return exchangeCode(query);
            if (request.HttpMethod == "GET" && path.Length == 1 && path[0] == "fql")
                return fql(query.ContainsKey("q") ? query["q"] : "", userOf(token, true));

            if (request.HttpMethod == "GET" && path.Length == 1)
                return render(objects[resolve(path[0], userOf(token, false))]).ToString(Formatting.None);
            if (request.HttpMethod == "GET" && path.Length == 2)
            {
                var id = resolve(path[0], userOf(token, true));
                // The whole connection comes back in a single response with no paging field, while
                // the Graph API splits long connections into pages and links them through paging.
                return new JObject { { "data", entries(objects[id], path[1]) } }.ToString(Formatting.None);
            }
            if (request.HttpMethod == "POST" && path.Length == 2 && contentType.StartsWith("multipart/form-data"))
                return upload(path, contentType, body);
            if (request.HttpMethod == "POST" && path.Length == 2)
            {
                var user = userOf(token, true);
                return create(resolve(path[0], user), path[1], form, user);
            }
            if (request.HttpMethod == "POST" && path.Length == 1)
            {
                var obj = objects[resolve(path[0], userOf(token, true))];
                foreach (var field in form.Where(f => f.Key != "access_token"))
                    obj[field.Key] = field.Value;
                return "true";
            }
            if (request.HttpMethod == "DELETE" && path.Length == 1)
            {
                var id = resolve(path[0], userOf(token, true));
                objects.Remove(id);
                foreach (var list in objects.Values.Select(o => o["connections"]).OfType<JObject>().SelectMany(c => c.Properties()).Select(p => p.Value).OfType<JArray>())
                    foreach (var entry in list.Where(e => e.Type == JTokenType.String && (string)e == id).ToList())
                        entry.Remove();
                return "true";
            }
            throw new GraphError("GraphMethodException", "Unsupported " + request.HttpMethod.ToLowerInvariant() + " request.", 100);
        }

        /// <summary>
        /// Returns the user that a token stands for; a token, when given, must be valid and not
        /// expired.
        /// </summary>
        private string userOf(string token, bool required)
        {
            if (string.IsNullOrEmpty(token))
            {
                if (required)
                    throw new GraphError("OAuthException", "An access token is required to request this resource.", 104);
                return null;
            }
            var entry = tokens[token] as JObject;
            if (entry == null)
                throw new GraphError("OAuthException", "Invalid OAuth access token.", 190);
            if ((bool?)entry["expired"] == true)
                throw new GraphError("OAuthException", "Error validating access token: Session has expired.", 190, 463);
            return (string)entry["user"];
        }

        private string resolve(string id, string user)
        {
            if (id == "me")
            {
                if (user == null)
                    throw new GraphError("OAuthException", "An active access token must be used to query information about the current user.", 2500);
                id = user;
            }
            if (!objects.ContainsKey(id))
                throw new GraphError("GraphMethodException", "Unsupported get request. Object with ID '" + id + "' does not exist.", 100);
            return id;
        }

        /// <summary>
        /// An object as the Graph API shows it: its fields, with its comments, likes and tags
        /// connections inlined under "data".
        /// </summary>
        private JObject render(JObject obj)
        {
            var result = new JObject();
            foreach (var field in obj.Properties().Where(p => p.Name != "connections"))
                result.Add(field.Name, field.Value.DeepClone());
            var connections = obj["connections"] as JObject;
            foreach (var name in new[] { "comments", "likes", "tags" })
            {
                if (connections == null || connections[name] == null)
                    continue;
                var data = entries(obj, name);
                // Inlined comments, likes and tags also carry no paging field here, so every entry
                // is included, while the Graph API inlines only the first page of each.
                result[name] = name == "likes" ? new JObject { { "data", data }, { "count", data.Count } } : new JObject { { "data", data } };
            }
            return result;
        }

        /// <summary>
        /// The objects of a connection: listed ids are looked up, inline objects kept as they are;
        /// an event's reply lists are drawn from its invitations.
        /// </summary>
        private JArray entries(JObject obj, string connection)
        {
            var connections = obj["connections"] as JObject ?? new JObject();
            string reply;
            if (replies.TryGetValue(connection, out reply) && connections["invited"] != null)
                return new JArray(connections["invited"].Where(i => (string)i["rsvp_status"] == reply).Select(i => i.DeepClone()));

            var result = new JArray();
            foreach (var entry in connections[connection] as JArray ?? new JArray())
            {
                if (entry.Type != JTokenType.String)
                    result.Add(entry.DeepClone());
                else if (objects.ContainsKey((string)entry))
                    result.Add(render(objects[(string)entry]));
            }
            return result;
        }

        private string create(string ownerId, string connection, IDictionary<string, string> fields, string user)
        {
            var obj = new JObject
            {
                {"id", (nextId++).ToString(CultureInfo.InvariantCulture)},
                {"from", new JObject { { "name", objects[user]["name"] }, { "id", user } }},
                {"created_time", DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture) + "+0000"}
            };
            // The Graph API shows an album's message as its description.
            foreach (var field in fields.Where(f => f.Key != "access_token"))
                obj[connection == "albums" && field.Key == "message" ? "description" : field.Key] = field.Value;
            objects[(string)obj["id"]] = obj;

            var owner = objects[ownerId];
            if (owner["connections"] == null)
                owner["connections"] = new JObject();
            // A post without a link to the token's own user's feed is a status update, which the
            // Graph API also lists in the user's statuses and posts.
            var lists = connection == "feed" && ownerId == user && !fields.ContainsKey("link") ? new[] { connection, "statuses", "posts" } : new[] { connection };
            foreach (var list in lists)
            {
                if (owner["connections"][list] == null)
                    owner["connections"][list] = new JArray();
                ((JArray)owner["connections"][list]).Add((string)obj["id"]);
            }
            return new JObject { { "id", obj["id"] } }.ToString(Formatting.None);
        }

        /// <summary>
        /// A multipart/form-data POST: string parts become fields, and the file part becomes the
        /// photo's source, as a data URL holding the uploaded bytes.
        /// </summary>
        private string upload(string[] path, string contentType, byte[] body)
        {
            var boundary = Regex.Match(contentType, "boundary=\"?([^\";]+)").Groups[1].Value;
            var delimiter = Encoding.ASCII.GetBytes("\r\n--" + boundary);
            // The first delimiter may start the body without the CRLF before it.
            var data = Encoding.ASCII.GetBytes("\r\n").Concat(body).ToArray();
            var fields = new Dictionary<string, string>();
            const string malformed = "Malformed multipart body.";

            int position = indexOf(data, delimiter, 0);
            while (true)
            {
                if (position < 0)
                    throw new GraphError("GraphMethodException", malformed, 100);
                position += delimiter.Length;
                if (position + 1 < data.Length && data[position] == '-' && data[position + 1] == '-')
                    break;
                if (position + 1 >= data.Length || data[position] != '\r' || data[position + 1] != '\n')
                    throw new GraphError("GraphMethodException", malformed, 100);
                int next = indexOf(data, delimiter, position);
                if (next < 0)
                    throw new GraphError("GraphMethodException", malformed, 100);
                int headerEnd = indexOf(data, Encoding.ASCII.GetBytes("\r\n\r\n"), position);
                if (headerEnd < 0 || headerEnd > next)
                    throw new GraphError("GraphMethodException", malformed, 100);
                var headers = Encoding.UTF8.GetString(data, position + 2, headerEnd - position - 2);
                var content = data.Skip(headerEnd + 4).Take(next - headerEnd - 4).ToArray();
                // The uploaded file part is not stored as an image here: its bytes become a data
                // URL marked image/jpeg whatever the part's own content type, while the Graph API
                // keeps the photo and serves it from image URLs.
                var name = Regex.Match(headers, "\\bname=\"([^\"]*)\"");
                // A part without a field name is dropped, as form parsers do.
                if (name.Success && Regex.IsMatch(headers, "filename=\""))
                    fields["source"] = "data:image/jpeg;base64," + Convert.ToBase64String(content);
                else if (name.Success)
                    fields[name.Groups[1].Value] = Encoding.UTF8.GetString(content);
                position = next;
            }

            string token;
            fields.TryGetValue("access_token", out token);
            var user = userOf(token, true);
            return create(resolve(path[0], user), path[1], fields, user);
        }

        private static int indexOf(byte[] data, byte[] pattern, int start)
        {
            for (int i = start; i <= data.Length - pattern.Length; i++)
            {
                int j = 0;
                while (j < pattern.Length && data[i + j] == pattern[j])
                    j++;
                if (j == pattern.Length)
                    return i;
            }
            return -1;
        }

        private string exchangeCode(IDictionary<string, string> query)
        {
            string clientId, clientSecret, code, redirectUri;
            query.TryGetValue("client_id", out clientId);
            query.TryGetValue("client_secret", out clientSecret);
            query.TryGetValue("code", out code);
            query.TryGetValue("redirect_uri", out redirectUri);
            if (clientId != (string)app["id"] || clientSecret != (string)app["secret"])
                throw new GraphError("OAuthException", "Error validating client secret.", 1);
            // Each code was given out for the redirect_uri of its login dialog, and only that one
            // can exchange it.
            var issued = code == null ? null : app["codes"][code];
            if (issued == null)
                throw new GraphError("OAuthException", "Invalid verification code format.", 100);
            if (redirectUri != (string)issued["redirect_uri"])
                throw new GraphError("OAuthException", "Error validating verification code. The redirect_uri differs from the one used in the OAuth dialog.", 100);
            var user = (string)issued["user"];

            var token = "token-" + (nextId++).ToString(CultureInfo.InvariantCulture);
            tokens[token] = new JObject { { "user", user } };
            // The expires value is the same for every token issued here, while the real code
            // exchange reports the lifetime of the token it actually gives out.
            return "access_token=" + token + "&expires=5183999";
        }

        private static Dictionary<string, string> parseForm(string text)
        {
            var form = new Dictionary<string, string>();
            foreach (var pair in text.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = pair.Split(new[] { '=' }, 2);
                form[Uri.UnescapeDataString(parts[0].Replace('+', ' '))] = parts.Length > 1 ? Uri.UnescapeDataString(parts[1].Replace('+', ' ')) : "";
            }
            return form;
        }

        /// <summary>
        /// Runs SELECT columns FROM table WHERE condition on the table's rows.
        /// </summary>
        private string fql(string text, string user)
        {
            // Only a SELECT with a single WHERE condition is understood, which is far less than
            // FQL offers. IN, ORDER BY and LIMIT are not supported, so text such as "ORDER BY
            // name" is taken into the condition and rejected with a parser error.
            var match = Regex.Match(text, @"^\s*SELECT\s+(.+?)\s+FROM\s+(\w+)\s+WHERE\s+(.+?)\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (!match.Success)
                throw parserError("unexpected query.");
            var rows = tables[match.Groups[2].Value] as JArray;
            if (rows == null)
                throw parserError("unknown table " + match.Groups[2].Value + ".");
            var columns = match.Groups[1].Value.Split(',').Select(c => c.Trim()).ToArray();
            var condition = new FqlCondition(match.Groups[3].Value, user);

            var data = new JArray();
            foreach (JObject row in rows.Where(r => condition.Matches((JObject)r)))
            {
                var selected = new JObject();
                foreach (var column in columns.Where(c => row[c] != null))
                    selected[column] = row[column].DeepClone();
                data.Add(selected);
            }
            return new JObject { { "data", data } }.ToString(Formatting.None);
        }

        private static GraphError parserError(string what)
        {
            return new GraphError("GraphMethodException", "(#601) Parser error: " + what, 601);
        }

        private class GraphError : Exception
        {
            public GraphError(string type, string message, int code, int subcode = 0)
            {
                var error = new JObject { { "type", type }, { "message", message }, { "code", code } };
                if (subcode != 0)
                    error["error_subcode"] = subcode;
                Body = new JObject { { "error", error } }.ToString(Formatting.None);
            }

            public string Body { get; private set; }
        }

        /// <summary>
        /// A WHERE condition: columns, literals ('text' with backslash escapes, numbers, true,
        /// false, null), me(), =, !=, &lt;, &lt;=, &gt;, &gt;=, AND, OR, NOT and parentheses.
        /// </summary>
        private class FqlCondition
        {
            private static readonly Regex tokenPattern = new Regex(@"\s*('(?:[^'\\]|\\.)*'|-?\d+(?:\.\d+)?|<=|>=|!=|=|<|>|\(|\)|me\(\)|\w+)");
            private readonly List<string> tokens = new List<string>();
            private readonly Func<JObject, object> evaluate;
            private readonly string user;
            private int position;

            public FqlCondition(string text, string user)
            {
                this.user = user;
                int index = 0;
                while (index < text.Length && text.Substring(index).Trim().Length > 0)
                {
                    var match = tokenPattern.Match(text, index);
                    if (!match.Success || match.Index != index)
                        throw parserError("unexpected '" + text.Substring(index).Trim() + "'.");
                    tokens.Add(match.Groups[1].Value);
                    index += match.Length;
                }
                evaluate = or();
                if (position != tokens.Count)
                    throw parserError("unexpected '" + tokens[position] + "'.");
            }

            public bool Matches(JObject row)
            {
                return truthy(evaluate(row));
            }

            private string peek()
            {
                return position < tokens.Count ? tokens[position] : null;
            }

            private string next()
            {
                if (position >= tokens.Count)
                    throw parserError("unexpected end of query.");
                return tokens[position++];
            }

            private bool keyword(string word)
            {
                if (!string.Equals(peek(), word, StringComparison.OrdinalIgnoreCase))
                    return false;
                position++;
                return true;
            }

            private Func<JObject, object> or()
            {
                var left = and();
                while (keyword("OR"))
                {
                    var l = left;
                    var r = and();
                    left = row => truthy(l(row)) || truthy(r(row));
                }
                return left;
            }

            private Func<JObject, object> and()
            {
                var left = not();
                while (keyword("AND"))
                {
                    var l = left;
                    var r = not();
                    left = row => truthy(l(row)) && truthy(r(row));
                }
                return left;
            }

            private Func<JObject, object> not()
            {
                if (keyword("NOT"))
                {
                    var operand = not();
                    return row => !truthy(operand(row));
                }
                var left = primary();
                var op = peek();
                if (op != "=" && op != "!=" && op != "<" && op != "<=" && op != ">" && op != ">=")
                    return left;
                position++;
                var right = primary();
                return row =>
                {
                    var order = compare(left(row), right(row));
                    switch (op)
                    {
                        case "=": return order == 0;
                        case "!=": return order != 0;
                        case "<": return order < 0;
                        case "<=": return order <= 0;
                        case ">": return order > 0;
                        default: return order >= 0;
                    }
                };
            }

            private Func<JObject, object> primary()
            {
                var token = next();
                if (token == "(")
                {
                    var inner = or();
                    if (next() != ")")
                        throw parserError("')' expected.");
                    return inner;
                }
                if (token.StartsWith("'"))
                {
                    var text = Regex.Replace(token.Substring(1, token.Length - 2), @"\\(.)", "$1");
                    return row => text;
                }
                decimal number;
                if (decimal.TryParse(token, NumberStyles.Number, CultureInfo.InvariantCulture, out number))
                    return row => number;
                switch (token.ToLowerInvariant())
                {
                    case "true": return row => true;
                    case "false": return row => false;
                    case "null": return row => null;
                    case "me()": return row => user;
                }
                if (!Regex.IsMatch(token, @"^[A-Za-z_]\w*$"))
                    throw parserError("unexpected '" + token + "'.");
                return row => row[token] is JValue ? ((JValue)row[token]).Value : null;
            }

            private static bool truthy(object value)
            {
                return value is bool ? (bool)value : value != null && !(value is long && (long)value == 0);
            }

            /// <summary>
            /// Numbers, and text that reads as a number, compare as numbers; other values as
            /// text. Null equals only null and has no order, so a null in an order test is false.
            /// </summary>
            private static int? compare(object a, object b)
            {
                if (a == null || b == null)
                    return a == b ? 0 : (int?)null;
                decimal x, y;
                if (decimal.TryParse(Convert.ToString(a, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out x)
                    && decimal.TryParse(Convert.ToString(b, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out y))
                    return x.CompareTo(y);
                return string.CompareOrdinal(Convert.ToString(a, CultureInfo.InvariantCulture), Convert.ToString(b, CultureInfo.InvariantCulture));
            }
        }
    }
}
