/*
 * Abstract content base whose internal constructor confines subclasses to this assembly.
 */
namespace MiroVel.Facebook
{
    public abstract class HttpContent
    {
        internal HttpContent()
        { }
    }
}
