/*
 * Base exception for errors reported by the API; it can only be constructed inside this assembly,
 * with or without an inner exception.
 */
using System;

namespace MiroVel.Facebook {
	/// <summary>
	/// Represents an error returned by the Facebook API.
	/// </summary>
	public class FacebookException : Exception {
		internal FacebookException( string message )
			: base( message ) { }

		internal FacebookException( string message, Exception ex )
			: base( message, ex )
		{ }
	}
}
