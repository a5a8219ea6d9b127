/*
 * Defines an exception for the HTTP namespace that carries only a message, which it passes to
 * Exception.
 */
using System;

namespace HTTP
{
    public class HTTPException : Exception
    {
        public HTTPException(String message)
            : base(message)
        {
        }
    }
}
