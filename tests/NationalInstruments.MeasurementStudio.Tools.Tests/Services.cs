using System;
using System.Collections.Generic;
using Microsoft.Win32;
using NationalInstruments.MeasurementStudio.Interfaces80;

namespace NationalInstruments.MeasurementStudio.Tools.Tests
{
    /// <summary>
    /// A service provider holding the services a test hands it.
    /// </summary>
    internal sealed class TestServices : IServiceProvider
    {
        private readonly Dictionary<Type, object> _services = new Dictionary<Type, object>();

        public TestServices Add<T>(T service)
        {
            _services[typeof(T)] = service;
            return this;
        }

        public object GetService(Type serviceType)
        {
            object service;
            return _services.TryGetValue(serviceType, out service) ? service : null;
        }
    }

    /// <summary>
    /// The product's registry key, made afresh under the current user (Mono keeps it in a per-user
    /// folder) and deleted when the test ends.
    /// </summary>
    internal sealed class ProductKey : IMsRegistryKeys, IDisposable
    {
        private readonly string _path = @"Software\MeasurementStudioTests\" + Guid.NewGuid().ToString("N");

        public ProductKey()
        {
            Registry.CurrentUser.CreateSubKey(_path).Dispose();
        }

        public RegistryKey RegistryKey
        {
            get { return Registry.CurrentUser.OpenSubKey(_path, true); }
        }

        public void Dispose()
        {
            Registry.CurrentUser.DeleteSubKeyTree(_path, false);
        }
    }
}
