/*
 * Holds a shared protected byte sequence named EOL for derived HTTP classes.
 */
namespace HTTP
{
    public class BaseHTTP
    {
        protected static byte[] EOL = new byte[] { 13, 10 };
    }
}
