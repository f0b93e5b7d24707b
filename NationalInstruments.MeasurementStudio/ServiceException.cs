/*
 * Builds a ServiceException whose message names the service type that a provider failed to return,
 * passing the suggestion and ErrorType on to MStudioException.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;
using NationalInstruments.MeasurementStudio.Interfaces80;

namespace NationalInstruments.MeasurementStudio
{
    /// <summary>
    /// Thrown when a service cannot be obtained from a service provider.
    /// </summary>
    [Serializable]
    public class ServiceException : MStudioException
    {
        public ServiceException(Type serviceType, string suggestion)
            : this(serviceType, suggestion, ErrorType.Error)
        {
        }

        public ServiceException(Type serviceType, string suggestion, ErrorType errorType)
            : base(string.Format(CultureInfo.CurrentCulture, PublicResources.ServiceNotFoundFormat, serviceType == null ? PublicResources.Unknown : serviceType.FullName), suggestion, errorType)
        {
        }

        /// <summary>
        /// Needs no state of its own: the base constructor restores the message, suggestion and
        /// ErrorType.
        /// </summary>
        protected ServiceException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
