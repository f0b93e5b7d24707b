/*
 * Exception that DockLayoutSerializer.CheckLayoutVersion throws when a layout version string
 * cannot be parsed or is newer than the application version.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace NationalInstruments.PackageBuilder.Editor
{
    [Serializable]
    public class IncompatibleLayoutVersionException : Exception
    {
        public IncompatibleLayoutVersionException()
        {
        }

        public IncompatibleLayoutVersionException(string message) : base(message)
        {
        }

        public IncompatibleLayoutVersionException(string message, Exception innerException) : base(message,
            innerException)
        {
        }

        /// <summary>
        /// Deserialization constructor for the runtime formatter; the attribute demands
        /// serialization-formatter permission from callers.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        protected IncompatibleLayoutVersionException(SerializationInfo info, StreamingContext context) : base(info,
            context)
        {
        }
    }
}
