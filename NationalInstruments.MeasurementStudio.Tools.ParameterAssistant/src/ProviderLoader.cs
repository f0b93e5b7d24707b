using System;
using System.Collections.Generic;
using Microsoft.Win32;
using NationalInstruments.MeasurementStudio.Interfaces80;

namespace NationalInstruments.MeasurementStudio.Tools.ParameterAssistant
{
    /// <summary>
    /// Loads the parameter assistant providers that are registered under the product's registry
    /// key (one string value per provider, holding its assembly-qualified type name) and announces
    /// them through <see cref="ProvidersLoaded"/>.
    /// </summary>
    internal static class ProviderLoader
    {
        private const string ProvidersKey = @"ParameterAssistant\Providers";

        /// <summary>
        /// Carries the providers of one load.
        /// </summary>
        public class ProvidersLoadedEventArgs : EventArgs
        {
            private readonly List<IMsParameterAssistantProvider> _providers;

            public ProvidersLoadedEventArgs(List<IMsParameterAssistantProvider> providers)
            {
                ParameterCheck.ValidateNotNull(providers, "providers");
                _providers = providers;
            }

            public List<IMsParameterAssistantProvider> Providers
            {
                get { return _providers; }
            }
        }

        /// <summary>Raised after each load with the providers found.</summary>
        public static event EventHandler<ProvidersLoadedEventArgs> ProvidersLoaded;

        /// <summary>
        /// Creates one instance of every registered provider, then raises ProvidersLoaded. With no
        /// providers key the list is empty.
        /// </summary>
        public static void LoadProviders(IServiceProvider serviceProvider)
        {
            ParameterCheck.ValidateNotNull(serviceProvider, "serviceProvider");

            IMsRegistryKeys registryKeys = ServiceProvider.GetService<IMsRegistryKeys>(serviceProvider, PublicResources.RepairOrReinstallMeasurementStudio);
            List<IMsParameterAssistantProvider> providers = new List<IMsParameterAssistantProvider>();

            using (RegistryKey key = registryKeys.RegistryKey.OpenSubKey(ProvidersKey))
            {
                if (key != null)
                {
                    foreach (string valueName in key.GetValueNames())
                    {
                        Type type = Type.GetType(Convert.ToString(key.GetValue(valueName)), true);
                        providers.Add((IMsParameterAssistantProvider)Activator.CreateInstance(type));
                    }
                }
            }

            EventHandler<ProvidersLoadedEventArgs> handler = ProvidersLoaded;
            if (handler != null)
            {
                handler(null, new ProvidersLoadedEventArgs(providers));
            }
        }
    }
}
