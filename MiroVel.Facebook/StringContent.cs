/*
 * Content variant carrying a text payload in a public, settable field.
 */
namespace MiroVel.Facebook
{
    public sealed class StringContent : HttpContent
    {
        public string Value;
    }
}
