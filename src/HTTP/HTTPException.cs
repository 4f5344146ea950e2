/*
 * Exception that carries only a message, which it passes straight to Exception.
 */
using System;


namespace HTTP
{
    /*!
     *  Represents an HTTPException
     */
    public class HTTPException : Exception
    {
        public HTTPException( string message )
            : base( message )
        {
        }
    }
}
