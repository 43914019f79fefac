using System;
using System.Collections.Generic;
using System.Net;
using MiroVel.Json;
using System.IO;
using System.Text;

namespace MiroVel.Facebook
{
	/// <summary>
	/// Represents a mutli-purpose request to a Facebook resource.
	/// </summary>
	public class FacebookRequest
	{
		/// <summary>
		/// Every path given to the Create methods is appended to this base, so paths must be
		/// relative and must not start with a slash. FACEBOOK_GRAPH_URL, when set, takes its place.
		/// </summary>
		private static string root { get { return Environment.GetEnvironmentVariable("FACEBOOK_GRAPH_URL") ?? "https://graph.facebook.com/v2.0/"; } }

		/// <summary>
		/// The amount of time that should need for a FacebookRequest to respond.
		/// </summary>
		public static TimeSpan Timeout = TimeSpan.FromSeconds(15);

		/// <summary>
		/// One FacebookRequest wraps exactly one HttpWebRequest, so each instance can be sent only
		/// once.
		/// </summary>
		private HttpWebRequest request;
		/// <summary>
		/// Set by BeginGetResponse and cleared in EndGetResponse's finally block, so EndGetResponse
		/// can tell whether a response is pending.
		/// </summary>
		private IAsyncResult requestAsyncResult;



		#region Construction

		private FacebookRequest(HttpWebRequest request)
		{
			this.request = request;
		}

		/// <summary>
		/// Returns a new GET request to a given resource.
		/// </summary>
		/// <param name="path">The relative path of the resource.</param>
		/// <returns></returns>
		public static FacebookRequest CreateGet(string path)
		{
			// No query string is added, so any access token has to be part of the path.
			var request = WebRequest.CreateHttp(root + path);
			return new FacebookRequest(request);
		}

		/// <summary>
		/// Returns a new GET request to a given resource.
		/// </summary>
		/// <param name="path">The relative path of the resource.</param>
		/// <param name="query">A collection of key and value pairs to send with the request.</param>
		/// <returns></returns>
		public static FacebookRequest CreateGet(string path, IDictionary<string, string> query)
		{
			// An empty or null query leaves the URL without a trailing '?'.
			var request = WebRequest.CreateHttp(mergeQueryIntoUrl(root + path, query));
			return new FacebookRequest(request);
		}

		/// <summary>
		/// Returns a new POST request to a given resource.
		/// </summary>
		/// <param name="path">The relative path of the resource.</param>
		/// <param name="query">A collection of key and value pairs to send with the request.</param>
		/// <returns></returns>
		public static FacebookRequest CreatePost(string path, IDictionary<string, string> query)
		{
			var request = WebRequest.CreateHttp(root + path);
			request.Method = "POST";
			request.ContentType = "application/x-www-form-urlencoded";

			// Write the query string to the POST request
			var body = Encoding.UTF8.GetBytes(buildQueryString(query));
			// The body is written while the request is built, so a POST or DELETE blocks in its
			// Create method until the request stream is available.
			var asyncResult = request.BeginGetRequestStream(null, null);
			// Blocks with no timeout, so Timeout does not apply to opening the request stream.
			asyncResult.AsyncWaitHandle.WaitOne();
			using (var stream = request.EndGetRequestStream(asyncResult))
				stream.Write(body, 0, body.Length);

			// Return the new request
			return new FacebookRequest(request);
		}

		/// <summary>
		/// Returns a new POST request to a given resource that uses multi-part form encoding to send data.
		/// </summary>
		/// <param name="path">The relative path of the resource.</param>
		/// <param name="data">A collection of named contents to send with the request.</param>
		/// <returns></returns>
		public static FacebookRequest CreateMultipartPost(string path, IDictionary<string, HttpContent> data)
		{
			// Generate a boundary that should uniquely identify each part of the form
			string boundary = (DateTime.UtcNow.Ticks).ToString("x");

			// Build the request
			var request = WebRequest.CreateHttp(root + path);
			request.Method = "POST";
			// The header boundary has no leading dashes; the body writes "--" before each
			// boundary, as multipart form encoding requires.
			request.ContentType = "multipart/form-data; boundary=" +  boundary;

			// Write the multipart data
			var asyncResult = request.BeginGetRequestStream(null, null);
			// Unlike CreatePost, this calls EndGetRequestStream without waiting on the handle
			// first, so EndGetRequestStream does the blocking itself.
			using (var stream = request.EndGetRequestStream(asyncResult))
			{
				var writer = new MultipartWriter(stream, boundary);
				foreach (var pair in data)
				{
					// Each part begins with "--boundary" and CRLF, and its data ends with a CRLF, so
					// the next boundary line is a delimiter.
					writer.WriteSeperator().WriteBoundary().WriteNewline();
					// Parts that are neither StringContent nor ByteArrayContent still get a
					// boundary line but no headers or body.
					if (pair.Value is StringContent)
					{
						writer
							.Write("Content-Disposition: form-data; name=\"" + pair.Key + "\"").WriteNewline()
							       .WriteNewline()
							.Write((pair.Value as StringContent).Value).WriteNewline();
					}
					else if (pair.Value is ByteArrayContent)
					{
						// Byte parts are always labelled image/jpeg, whatever the bytes hold, and
						// the key is sent both as the field name and as the filename.
						writer
							.Write("Content-Disposition: form-data; name=\"" + pair.Key + "\"; filename=\"" + pair.Key + "\"").WriteNewline()
							       .Write("Content-Type: image/jpeg").WriteNewline()
							       .WriteNewline()
							       .Write((pair.Value as ByteArrayContent).Bytes).WriteNewline();
					}
				}
				// The closing delimiter is "--boundary--", CRLF, after the last part's own CRLF; an
				// empty data dictionary produces only this delimiter.
				writer.WriteSeperator().WriteBoundary().WriteSeperator().WriteNewline();
			}

			// Return the request
			return new FacebookRequest(request);
		}

		/// <summary>
		/// Returns a new DELETE request to a given resource.
		/// </summary>
		/// <param name="path">The relative path of the resource.</param>
		/// <param name="accessToken">The authorizing access token.</param>
		/// <returns></returns>
		public static FacebookRequest CreateDelete(string path, string accessToken)
		{
			// DELETE sends the token in a form body rather than in the URL, so the body must be
			// written before the response is requested.
			var query = new Dictionary<string, string>();
			query["access_token"] = accessToken;

			var request = WebRequest.CreateHttp(root + path);
			request.Method = "DELETE";
			request.ContentType = "application/x-www-form-urlencoded";

			// Write the query string to the DELETE request
			var body = Encoding.UTF8.GetBytes(buildQueryString(query));
			var asyncResult = request.BeginGetRequestStream(null, null);
			asyncResult.AsyncWaitHandle.WaitOne();
			using (var stream = request.EndGetRequestStream(asyncResult))
				stream.Write(body, 0, body.Length);

			// Return the new request
			return new FacebookRequest(request);
		}

		#endregion



		/// <summary>
		/// Aborts the current FacebookRequest.
		/// </summary>
		public void Abort()
		{
			// Abort can be called from another thread while GetResponse waits, and it ends that
			// wait.
			request.Abort();
		}

		/// <summary>
		/// Gets a value that indicates whether the FacebookRequest has received a response.
		/// </summary>
		public bool HaveResponse
		{
			get { return request.HaveResponse; }
		}

		#region Advanced Methods

		/// <summary>
		/// Begins waiting for a response to the request.
		/// </summary>
		/// <param name="callback">The asynchronous callback that should be invoked after the operation completes.</param>
		/// <param name="state">An object state that should be passed to the asynchronous callback.</param>
		/// <returns>Returns a new IAsyncResult that can be used to check the status of the request.</returns>
		public IAsyncResult BeginGetResponse(AsyncCallback callback, Object state)
		{
			// Calling this twice before EndGetResponse overwrites the stored result, and only the
			// later one can then be ended.
			// The caller's callback runs through one of ours that stores the result first, so an
			// EndGetResponse inside it works even when the response arrives before
			// request.BeginGetResponse returns. The lock keeps our own store below from landing
			// after such a callback has already ended the request.
			lock (request)
			{
				var result = request.BeginGetResponse(callback == null ? null : (AsyncCallback)(r => { lock (request) requestAsyncResult = r; callback(r); }), state);
				if (callback == null || !result.CompletedSynchronously)
					requestAsyncResult = result;
				return result;
			}
		}

		/// <summary>
		/// Ends waiting for a response to the request.
		/// </summary>
		/// <returns>Returns the body of the response to this request.</returns>
		/// <exception cref="System.InvalidOperationException">EndGetResponse must be called after BeginGetResponse.</exception>
		/// <exception cref="System.Net.WebException">An error occurred while processing the request.</exception>
		/// <exception cref="FacebookException">The server responded with an error.</exception>
		public string EndGetResponse()
		{
			// Guards against EndGetResponse being called without a pending BeginGetResponse, or
			// being called twice for one begin.
			if (requestAsyncResult == null)
				throw new InvalidOperationException();

			// The outer try exists only so the finally clears requestAsyncResult on both success
			// and every thrown exception.
			try
			{
				string response;
				try
				{
					// Get the full response from Facebook
					using (var stream = request.EndGetResponse(requestAsyncResult))
						using (var reader = new StreamReader(stream.GetResponseStream()))
							response = reader.ReadToEnd();

					return response;
				}
				catch (WebException error)
				{
					// Check for a response. If there isn't one there, this wasn't an error, it was a connection issue.
					if (error.Response == null)
						throw;

					// Read the response
					using (error.Response)
						using (var reader = new StreamReader(error.Response.GetResponseStream()))
							response = reader.ReadToEnd();

					// Error bodies that parse as JSON become OAuthException or FacebookException;
					// a JsonException while parsing rethrows the original WebException.
					try
					{
						// Try to extract an error from the reponse. If it succeeds, it has an error.
						var errorObj  = (new JsonObject(response)["error"] as JsonObject);
						if (errorObj == null)
							throw error;
						var type      = errorObj["type"]    as string;
						var message   = errorObj["message"] as string;

						// If it's an OAuth error, be more specific about that.
						if (type == "OAuthException")
						{
							// The subcode is optional in the error object; 0 stands for none.
							if (errorObj.ContainsKey("error_subcode")) throw new OAuthException(message, (int)errorObj["error_subcode"], error);
							else                                       throw new OAuthException(message, 0,                             error);
						}

						// Otherwise, it's a generic error.
						throw new FacebookException(type + ": " + message, error);
					}
					catch (JsonException)
					{
						// The error didn't have the expected format. Cough up the WebException.
						throw error;
					}
				}
			}
			finally
			{
				// Clearing this lets the same instance be begun again, and makes a second End call
				// throw InvalidOperationException.
				requestAsyncResult = null;
			}
		}

		#endregion

		#region Basic Methods

		/// <summary>
		/// Waits for a response to the request.
		/// </summary>
		/// <returns>Returns the body of the response to this request.</returns>
		/// <exception cref="TimeoutException">The server did not respond before the timeout period was reached.</exception>
		public string GetResponse()
		{
			// Timeout counts only the wait for the response, not the body upload that happens in
			// the Create methods.
			var asyncResult = BeginGetResponse(null, null);
			// WaitOne returns false only when the wait timed out; a request that failed early,
			// with no response, is ended below so its WebException is thrown.
			// On timeout the request is aborted before throwing, so the connection is not left
			// open.
			if (!asyncResult.AsyncWaitHandle.WaitOne(Timeout))
			{
				request.Abort();
				throw new TimeoutException("The Facebook server did not respond in time.");
			}

			return EndGetResponse();
		}

		#endregion

		/// <summary>
		/// Tacks a query string onto a URL.
		/// </summary>
		/// <param name="url">The URL.</param>
		/// <param name="query">The key and value pairs.</param>
		/// <returns></returns>
		private static string mergeQueryIntoUrl(string url, IDictionary<string, string> query)
		{
			// A null query is allowed here, but buildQueryString itself would throw on null.
			if (query == null || query.Count == 0)
				return url;
			else
				return url + '?' + buildQueryString(query);
		}

		/// <summary>
		/// Returns a query string containing all the key/value pairs.
		/// </summary>
		/// <param name="query"></param>
		/// <returns></returns>
		private static string buildQueryString(IDictionary<string, string> query)
		{
			var builder = new StringBuilder();
			bool first = true;
			foreach (var pair in query)
			{
				// Pairs whose value is null or empty are left out entirely, so no "key=" entry is
				// sent.
				if (String.IsNullOrEmpty(pair.Value))
					continue;

				if (first)
					first = false;
				else
					builder.Append('&');

				// Only values are escaped; keys are sent as given and must already be URL-safe.
				builder.Append(pair.Key).Append('=').Append(Uri.EscapeDataString(pair.Value));
			}
			return builder.ToString();
		}

		/// <summary>
		/// Used to build a multipart form post request.
		/// </summary>
		private class MultipartWriter
		{
			/// <summary>
			/// Shared read-only byte arrays, written on every separator and newline.
			/// </summary>
			private static readonly byte[] seperatorBytes = Encoding.UTF8.GetBytes("--");
			private static readonly byte[] newlineBytes =   Encoding.UTF8.GetBytes("\r\n");
			private byte[] boundaryBytes;
			private Stream stream;

			/// <summary>
			/// Creates a new MultipartWriter.
			/// </summary>
			/// <param name="stream">The Stream to write data to.</param>
			/// <param name="boundary">The boundary to separate form chunks.</param>
			public MultipartWriter(Stream stream, string boundary)
			{
				this.stream = stream;
				this.boundaryBytes = Encoding.UTF8.GetBytes(boundary);
			}

			/// <summary>
			/// Every write method returns this, so calls can be chained in the order the multipart
			/// format needs.
			/// </summary>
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

		/// <summary>
		/// Converters passed to FacebookRequest&lt;T&gt; to turn a raw response body into a typed
		/// result.
		/// </summary>
		internal static class TransformFunctions
		{
			public static string GetId(string s)
			{
				// Returns null when the reply has no "id" or its value is not a string.
				return new JsonObject(s)["id"] as string;
			}

			public static bool IsTrue(string s)
			{
				// Matches only the exact lowercase body "true"; anything else, including " true"
				// or "TRUE", gives false.
				return s == "true";
			}
		}
	}
}
