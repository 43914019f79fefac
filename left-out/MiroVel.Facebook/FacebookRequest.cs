/*
 * Builds HttpWebRequests against the Graph API root and reads their replies as text. The static
 * factories prepare a GET, a form-encoded POST or a multipart POST, writing any body before the
 * object is returned. The caller then uses either GetResponse, which blocks for up to Timeout, or
 * the BeginGetResponse and EndGetResponse pair. Error replies that carry a JSON error object
 * become OAuthException or FacebookException, and FacebookRequest<T> wraps a request to run a
 * transformer over the returned text.
 */
using MiroVel.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace MiroVel.Facebook
{
    public class FacebookRequest
    {
        /// <summary>
        /// The dash pair and CRLF are shared by every MultipartWriter for framing parts.
        /// </summary>
        private static readonly byte[] seperatorBytes = Encoding.UTF8.GetBytes("--");
        private static readonly byte[] newlineBytes = Encoding.UTF8.GetBytes("\r\n");
        /// <summary>
        /// Every factory prefixes the given path with this root, adding no separator of its own.
        /// </summary>
        private const string root = "https://graph.facebook.com/";

        /// <summary>
        /// Gets or sets the amount of time a request is allowed to take before it is canceled.
        /// </summary>
        public static TimeSpan Timeout = TimeSpan.FromSeconds(15);

        /// <summary>
        /// Creates a <see cref="FacebookRequest"/> that sends a GET request to the Facebook Graph API.
        /// </summary>
        /// <param name="path">The path to the request.</param>
        /// <returns>A <see cref="FacebookRequest"/> that sends a GET request to the Facebook Graph API.</returns>
        public static FacebookRequest CreateGet(string path)
        {
            // The path is used unchanged, so any query string must already be in it.
            var webRequest = WebRequest.CreateHttp(root + path);
            return new FacebookRequest(webRequest);
        }

        public static FacebookRequest CreateGet(string path, IDictionary<string, string> query)
        {
            // Query pairs are appended after a question mark; a null or empty dictionary leaves
            // the URL bare.
            var webRequest = WebRequest.CreateHttp(mergeQueryIntoUrl(root + path, query));
            return new FacebookRequest(webRequest);
        }

        public static FacebookRequest CreatePost(string path, IDictionary<string, string> query)
        {
            var webRequest = WebRequest.CreateHttp(root + path);
            webRequest.Method = "POST";
            webRequest.ContentType = "application/x-www-form-urlencoded";
            // The body is the same encoded pair list that GET requests put in the URL.
            var postData = Encoding.UTF8.GetBytes(buildQueryString(query));
            var asyncResult = webRequest.BeginGetRequestStream(null, null);
            // The request stream is obtained and filled here, so the body is complete before any
            // response is requested.
            asyncResult.AsyncWaitHandle.WaitOne();
            using (var stream = webRequest.EndGetRequestStream(asyncResult))
            {
                stream.Write(postData, 0, postData.Length);
            }
            return new FacebookRequest(webRequest);
        }

        public static FacebookRequest CreateMultipartPost(string path, IDictionary<string, HttpContent> data)
        {
            // The boundary is the current UTC tick count written in hexadecimal.
            var boundary = DateTime.UtcNow.Ticks.ToString("x");
            var webRequest = WebRequest.CreateHttp(root + path);
            webRequest.Method = "POST";
            webRequest.ContentType = "multipart/form-data; boundary=" + boundary;
            var asyncResult = webRequest.BeginGetRequestStream(null, null);
            // EndGetRequestStream blocks until the stream is ready, so no separate wait is needed
            // here.
            var stream = webRequest.EndGetRequestStream(asyncResult);
            try
            {
                var writer = new MultipartWriter(stream, boundary);
                foreach (var pair in data)
                {
                    // Each part opens with a line made of two dashes and the boundary.
                    writer.WriteSeperator().WriteBoundary().WriteNewline();
                    // Only StringContent and ByteArrayContent write headers and a body; a value of
                    // any other type leaves just the opening line.
                    if (pair.Value is StringContent)
                    {
                        writer.Write("Content-Disposition: form-data; name=\"" + pair.Key + "\"").WriteNewline();
                        writer.WriteNewline();
                        // A text part is its disposition header, a blank line, the value and a
                        // CRLF.
                        writer.Write((pair.Value as StringContent).Value).WriteNewline();
                    }
                    else if (pair.Value is ByteArrayContent)
                    {
                        // Byte parts use the dictionary key as the field name and the file name,
                        // and are always labelled as JPEG.
                        writer.Write("Content-Disposition: form-data; name=\"" + pair.Key + "\"; filename=\"" + pair.Key + "\"").WriteNewline();
                        writer.Write("Content-Type: image/jpeg").WriteNewline();
                        writer.WriteNewline();
                        writer.Write((pair.Value as ByteArrayContent).Bytes).WriteNewline();
                    }
                }
                // Closing delimiter: "--", boundary, "--", CRLF, after the CRLF that ends the last
                // part's content.
                writer.WriteSeperator().WriteBoundary().WriteSeperator().WriteNewline();
            }
            finally
            {
                // The stream is closed whether or not writing throws, and closing it ends the
                // body.
                if (stream != null)
                    stream.Dispose();
            }
            return new FacebookRequest(webRequest);
        }

        private HttpWebRequest request;
        /// <summary>
        /// Set by BeginGetResponse and cleared by EndGetResponse, which pairs each end with one
        /// begin.
        /// </summary>
        private IAsyncResult requestAsyncResult;

        private FacebookRequest(HttpWebRequest request)
        {
            this.request = request;
        }

        public IAsyncResult BeginGetResponse(AsyncCallback callback, object state)
        {
            // Calling Begin again before End replaces the stored result.
            requestAsyncResult = request.BeginGetResponse(callback, state);
            return requestAsyncResult;
        }

        public string EndGetResponse()
        {
            // Ending without a pending begin throws InvalidOperationException.
            if (requestAsyncResult == null)
                throw new InvalidOperationException();

            WebResponse response = null;
            try
            {
                string responseText;
                response = request.EndGetResponse(requestAsyncResult);
                using (var responseReader = new StreamReader(response.GetResponseStream()))
                {
                    responseText = responseReader.ReadToEnd();
                }
                return responseText;
            }
            catch (WebException ex)
            {
                // Failures with no HTTP reply, such as a refused connection, rethrow the original
                // WebException.
                if (ex.Response == null)
                    throw;

                string bodyText;
                using (var responseReader = new StreamReader(ex.Response.GetResponseStream()))
                {
                    bodyText = responseReader.ReadToEnd();
                }

                // The FacebookException and OAuthException thrown inside this try are not caught
                // by the handlers below, which only turn parse failures into a FacebookException
                // carrying the raw body.
                try
                {
                    // An error body is expected to hold an error object with type, message and
                    // code; for type OAuthException the code is copied into Data["ErrorCode"],
                    // otherwise the message reads type, colon, message.
                    var errorResult = (new JsonObject(bodyText)["error"]) as JsonObject;
                    if (errorResult == null)
                        throw new FacebookException(bodyText, ex);
                    var errorType = errorResult["type"] as string;
                    var errorMessage = errorResult["message"] as string;

                    if (errorType == "OAuthException")
                    {
                        var oauthException = new OAuthException(errorMessage, ex);
                        oauthException.Data["ErrorCode"] = errorResult["code"];
                        throw oauthException;
                    }
                    else
                    {
                        throw new FacebookException(errorType + ": " + errorMessage, ex);
                    }
                }
                catch (FormatException)
                {
                    throw new FacebookException(bodyText, ex);
                }
                catch (JsonException)
                {
                    throw new FacebookException(bodyText, ex);
                }
            }
            finally
            {
                // Cleared on success and failure alike, so the same result cannot be ended twice.
                requestAsyncResult = null;
            }
        }

        public string GetResponse()
        {
            // Blocks the calling thread for up to Timeout, which is read anew at each call.
            IAsyncResult result = BeginGetResponse(null, null);
            // A wait that runs out means timeout; the request is aborted so the pending call ends.
            // A request that failed early is ended below, which throws its WebException.
            if (!result.AsyncWaitHandle.WaitOne(Timeout))
            {
                request.Abort();
                throw new TimeoutException("The Facebook server did not respond in time.");
            }

            return EndGetResponse();
        }

        private static string mergeQueryIntoUrl(string url, IDictionary<string, string> query)
        {
            if (query == null || query.Count == 0)
                return url;

            return url + '?' + buildQueryString(query);
        }

        private static string buildQueryString(IDictionary<string, string> query)
        {
            var queryString = new StringBuilder();
            bool first = true;
            foreach (var pair in query)
            {
                // Null or empty values drop the whole pair, so {access_token: "", q: x} gives q=x.
                if (string.IsNullOrEmpty(pair.Value))
                    continue;

                if (first) { first = false; }
                else { queryString.Append('&'); }

                // Only values are escaped; keys are appended as given.
                queryString.Append(pair.Key).Append('=').Append(Uri.EscapeDataString(pair.Value));
            }
            return queryString.ToString();
        }

        /// <summary>
        /// Writes raw bytes to the request stream, encoding strings as UTF-8; every method returns
        /// the writer so calls can be chained.
        /// </summary>
        private class MultipartWriter
        {
            private byte[] boundaryBytes;
            private Stream stream;
            public MultipartWriter(Stream stream, string boundary)
            {
                this.stream = stream;
                boundaryBytes = Encoding.UTF8.GetBytes(boundary);
            }

            public MultipartWriter Write(byte[] data)
            {
                stream.Write(data, 0, data.Length);
                return this;
            }

            public MultipartWriter Write(string s)
            {
                Write(Encoding.UTF8.GetBytes(s));
                return this;
            }

            public MultipartWriter WriteBoundary()
            {
                Write(boundaryBytes);
                return this;
            }

            public MultipartWriter WriteSeperator()
            {
                Write(seperatorBytes);
                return this;
            }

            public MultipartWriter WriteNewline()
            {
                Write(newlineBytes);
                return this;
            }
        }
    }

    /// <summary>
    /// Runs the given transformer on the text returned by either the blocking or the asynchronous
    /// path; exceptions from the inner request pass through unchanged.
    /// </summary>
    public class FacebookRequest<T>
    {
        private FacebookRequest request;
        private Func<string, T> transformResponse;

        internal FacebookRequest(FacebookRequest request, Func<string, T> transformer)
        {
            this.request = request;
            this.transformResponse = transformer;
        }

        public T GetResponse()
        {
            return transformResponse(request.GetResponse());
        }

        public IAsyncResult BeginGetResponse(AsyncCallback callback, object state)
        {
            return request.BeginGetResponse(callback, state);
        }

        public T EndGetResponse()
        {
            return transformResponse(request.EndGetResponse());
        }
    }
}
