using System;

namespace MiroVel.Facebook
{
	/// <summary>
	/// Represents a request to the Facebook Graph API that can return a specific type.
	/// </summary>
	public class FacebookRequest<T>
	{
		/// <summary>
		/// The untyped request does the sending, timeout and error mapping; this class only adds
		/// conversion of the body.
		/// </summary>
		private FacebookRequest request;
		/// <summary>
		/// Runs on every successful response body; any exception it throws reaches the caller
		/// unchanged.
		/// </summary>
		private Func<string, T> transformResponse;

		internal FacebookRequest(FacebookRequest request, Func<string, T> transformer)
		{
			this.request = request;
			transformResponse = transformer;
		}

		/// <summary>
		/// Aborts the current FacebookRequest.
		/// </summary>
		public void Abort()
		{
			request.Abort();
		}

		/// <summary>
		/// Gets a value that indicates whether the FacebookRequest has received a response.
		/// </summary>
		public bool HaveResponse
		{
			get { return request.HaveResponse; }
		}

		/// <summary>
		/// Waits for a response to the request.
		/// </summary>
		/// <returns>Returns the value that resulted from the response to this request.</returns>
		public T GetResponse()
		{
			// Timeout and server errors are thrown before the transformer runs, so the transformer
			// only ever sees a successful body.
			return transformResponse(request.GetResponse());
		}

		/// <summary>
		/// Begins waiting for a response to the request.
		/// </summary>
		/// <param name="callback">The asynchronous callback that should be invoked after the operation completes.</param>
		/// <param name="state">An object state that should be passed to the asynchronous callback.</param>
		/// <returns>Returns a new IAsyncResult that can be used to check the status of the request.</returns>
		public IAsyncResult BeginGetResponse(AsyncCallback callback, Object state)
		{
			// The callback receives the underlying request's IAsyncResult; call EndGetResponse on
			// this object to get the typed value.
			return request.BeginGetResponse(callback, state);
		}

		/// <summary>
		/// Ends waiting for a response to the request.
		/// </summary>
		/// <returns>Returns the value that resulted from the response to this request.</returns>
		public T EndGetResponse()
		{
			// Throws InvalidOperationException when no BeginGetResponse is pending, as the untyped
			// request does.
			return transformResponse(request.EndGetResponse());
		}
	}
}
