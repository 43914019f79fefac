/*
 * Sealed FacebookException subtype that outside code can catch but cannot construct.
 */
namespace MiroVel.Facebook
{
	using System;

	/// <summary>
	/// Exception for errors relating to OAuthing
	/// </summary>
	/// <exclude />
	public sealed class OAuthException : FacebookException
	{
		/// <summary>
		/// Passes the message and cause straight to the base constructor.
		/// </summary>
		internal OAuthException(string message, Exception ex) : base(message, ex)
		{
		}
	}
}
