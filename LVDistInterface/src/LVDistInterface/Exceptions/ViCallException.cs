/*
 * Exception type with the usual message, inner-exception and serialization constructors. Each one
 * only passes its arguments to the matching base Exception constructor.
 */
using System;
using System.Runtime.Serialization;

namespace LVDistInterface.Exceptions
{
    public class ViCallException : Exception
    {
        public ViCallException(string message) : base(message)
        {
        }

        public ViCallException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected ViCallException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
