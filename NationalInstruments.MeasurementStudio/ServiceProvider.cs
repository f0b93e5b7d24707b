using System;
using NationalInstruments.MeasurementStudio.Interfaces80;

namespace NationalInstruments.MeasurementStudio
{
    /// <summary>
    /// Base of the services: answers service requests through the provider it was made with, so a
    /// service can reach every other service of the host.
    /// </summary>
    public class ServiceProvider : IServiceProvider
    {
        private readonly IServiceProvider _serviceProvider;

        /// <summary>
        /// Uses the host's global service provider.
        /// </summary>
        public ServiceProvider()
            : this(Microsoft.VisualStudio.Shell.ServiceProvider.GlobalProvider)
        {
        }

        public ServiceProvider(IServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider;
        }

        public virtual object GetService(Type serviceType)
        {
            ParameterCheck.ValidateNotNull(serviceType, "serviceType");
            return _serviceProvider == null ? null : _serviceProvider.GetService(serviceType);
        }

        /// <summary>
        /// Returns the service of type T, or null when the provider has none.
        /// </summary>
        protected T GetService<T>() where T : class
        {
            return GetService(typeof(T)) as T;
        }

        /// <summary>
        /// Returns the service of type T from the provider; throws a ServiceException that tells the
        /// user to repair the installation when there is none.
        /// </summary>
        public static T GetService<T>(IServiceProvider serviceProvider) where T : class
        {
            return GetService<T>(serviceProvider, PublicResources.RepairOrReinstallMeasurementStudio);
        }

        /// <summary>
        /// Returns the service of type T from the provider, or null when there is none.
        /// </summary>
        public static T TryGetService<T>(IServiceProvider serviceProvider) where T : class
        {
            ParameterCheck.ValidateNotNull(serviceProvider, "serviceProvider");
            return serviceProvider.GetService(typeof(T)) as T;
        }

        /// <summary>
        /// Returns the service of type T from the provider; throws a ServiceException with the given
        /// suggestion when there is none.
        /// </summary>
        public static T GetService<T>(IServiceProvider serviceProvider, string suggestion) where T : class
        {
            ParameterCheck.ValidateNotNull(serviceProvider, "serviceProvider");
            T service = serviceProvider.GetService(typeof(T)) as T;
            if (service == null)
            {
                throw new ServiceException(typeof(T), suggestion, ErrorType.Error);
            }
            return service;
        }
    }
}
