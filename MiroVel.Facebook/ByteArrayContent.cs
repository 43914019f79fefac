/*
 * Content variant carrying raw bytes together with their content type string.
 */
namespace MiroVel.Facebook
{
    public sealed class ByteArrayContent : HttpContent
    {
        public byte[] Bytes;
        public string ContentType;
    }
}
