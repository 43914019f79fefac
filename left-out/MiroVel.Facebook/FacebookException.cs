using System;

namespace MiroVel.Facebook
{
    /// <summary>
    /// The exception that is thrown when an error is returned in a <see cref="FacebookRequest"/>.
    /// </summary>
    public class FacebookException : Exception
    {
        /// <summary>
        /// Constructors are internal, so only this library raises the exception, with the message
        /// built from the error reply.
        /// </summary>
        internal FacebookException(string message) : base(message) { }
        internal FacebookException(string message, Exception ex) : base(message, ex) { }
    }
}
