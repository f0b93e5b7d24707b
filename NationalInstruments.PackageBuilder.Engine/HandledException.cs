using System;

namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// An exception already reported to the user; callers stop without reporting it again.
    /// </summary>
    public class HandledException : Exception
    {
        public HandledException(string message) : base(message)
        {
        }

        public HandledException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
