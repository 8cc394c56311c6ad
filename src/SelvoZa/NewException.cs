/*
 * Internal exception type that carries a message and, optionally, the exception that caused it.
 */
using System;

namespace SelvoZa
{
    internal class NewException : Exception
    {
        public NewException(string message) : base(message)
        {
        }

        public NewException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
