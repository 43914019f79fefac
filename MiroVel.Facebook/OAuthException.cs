/*
 * Exception for API errors raised during the authorization phase, sorting the numeric error code
 * into a fixed set of kinds.
 */
using System;

namespace MiroVel.Facebook {
	/// <summary>
	/// Represents an error returned by the Facebook API caught during the OAuth phase.
	/// </summary>
	public sealed class OAuthException : FacebookException {
		public enum ErrorType {
			/// <summary>
			/// The application attempted to perform an action the current user is not logged in for
			/// </summary>
			AppNotInstalled = 458,
			PasswordChanged = 460,
			SessionExpired = 463,
			/// <summary>
			/// The current session has been invalidated.
			/// This can happen if the user changes their password or if Facebook has determined that the current access token may have been compromised.
			/// </summary>
			InvalidAccessToken = 467,
			Unknown = 0
		}

		public ErrorType Type { get; private set; }

		internal OAuthException( string message, int errorCode, Exception ex )
			: base( message, ex ) {
			// Enum.IsDefined checks the code against the declared members, so 460 becomes
			// PasswordChanged while an undeclared code such as 999 falls back to Unknown.
			if ( Enum.IsDefined( typeof( ErrorType ), errorCode ) )
				Type = (ErrorType)errorCode;
			else
				Type = ErrorType.Unknown;
		}
	}
}
