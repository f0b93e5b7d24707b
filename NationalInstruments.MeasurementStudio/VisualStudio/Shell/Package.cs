using System;
using System.ComponentModel.Design;

namespace NationalInstruments.MeasurementStudio.VisualStudio.Shell
{
    /// <summary>
    /// Base of the product's packages: opens the host package's service lookup and disposal to the
    /// package's own commands and services, and shares its services with the sibling packages.
    /// </summary>
    public abstract class Package : Microsoft.VisualStudio.Shell.Package
    {
        /// <summary>
        /// Gets a service of the package or of the host.
        /// </summary>
        public new object GetService(Type serviceType)
        {
            return base.GetService(serviceType);
        }

        /// <summary>
        /// Adds a service that the callback creates on its first request; the service is promoted
        /// to the host, so the other packages get it too.
        /// </summary>
        public void AddService(Type serviceType, ServiceCreatorCallback callback)
        {
            ParameterCheck.ValidateNotNull(serviceType, "serviceType");
            ParameterCheck.ValidateNotNull(callback, "callback");
            ((IServiceContainer)this).AddService(serviceType, callback, true);
        }

        /// <summary>
        /// Releases the package.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
