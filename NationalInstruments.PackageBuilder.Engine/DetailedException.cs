using System;

namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// An exception that carries a known message for the user and optional details.
    /// </summary>
    public class DetailedException : Exception
    {
        public DetailedException(MessageMetadata messageMetadata, LogDetails logDetails = null, Exception innerException = null)
            : base(messageMetadata.Message, innerException)
        {
            MessageMetadata = messageMetadata;
            LogDetails = logDetails;
        }

        public MessageMetadata MessageMetadata { get; }

        public LogDetails LogDetails { get; }
    }
}
