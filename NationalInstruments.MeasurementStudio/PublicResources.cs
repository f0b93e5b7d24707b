/*
 * Exposes the framework's localized texts: each property reads one named string from the embedded
 * resource set through a single shared ResourceManager, using the Culture property as the lookup
 * culture. The manager is created on first use, and no string is cached, so each read performs a
 * fresh lookup. The texts ending in Format are composite format strings that callers fill with
 * string.Format, for example with a file path or a service type name.
 */
using System.Globalization;
using System.Resources;

namespace NationalInstruments.MeasurementStudio
{
    /// <summary>
    /// The framework's texts that the packages show too.
    /// </summary>
    public static class PublicResources
    {
        /// <summary>
        /// Created lazily by the ResourceManager getter; read it only through that property, since
        /// it stays null until then.
        /// </summary>
        private static ResourceManager _resourceManager;

        public static ResourceManager ResourceManager
        {
            get
            {
                if (_resourceManager == null)
                {
                    // The base name must match the embedded resource's full name in this assembly,
                    // or lookups fail with a missing-resource exception.
                    _resourceManager = new ResourceManager("NationalInstruments.MeasurementStudio.PublicResources", typeof(PublicResources).Assembly);
                }
                return _resourceManager;
            }
        }

        /// <summary>
        /// Null, the default, makes each lookup use the current thread's UI culture; setting a
        /// culture changes every later read at once, because nothing is cached.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        public static string ArgumentEmpty
        {
            // Used by ParameterCheck as the message of the ArgumentException for an empty string
            // or an empty Guid.
            get { return ResourceManager.GetString("ArgumentEmpty", Culture); }
        }

        public static string ArgumentZero
        {
            get { return ResourceManager.GetString("ArgumentZero", Culture); }
        }

        public static string ArgumentOutOfRange
        {
            get { return ResourceManager.GetString("ArgumentOutOfRange", Culture); }
        }

        /// <summary>
        /// Filled by ParameterCheck.ValidateFileExists with the missing path.
        /// </summary>
        public static string FileNotFoundFormat
        {
            get { return ResourceManager.GetString("FileNotFoundFormat", Culture); }
        }

        public static string ServiceNotFoundFormat
        {
            // Filled by ServiceException with the requested type's full name, or with the Unknown
            // text when the type is null.
            get { return ResourceManager.GetString("ServiceNotFoundFormat", Culture); }
        }

        public static string RegistryKeyNotFoundFormat
        {
            get { return ResourceManager.GetString("RegistryKeyNotFoundFormat", Culture); }
        }

        public static string RegistryValueNotFoundFormat
        {
            get { return ResourceManager.GetString("RegistryValueNotFoundFormat", Culture); }
        }

        public static string ContactNationalInstruments
        {
            get { return ResourceManager.GetString("ContactNationalInstruments", Culture); }
        }

        public static string ErrorMessageFormat
        {
            get { return ResourceManager.GetString("ErrorMessageFormat", Culture); }
        }

        public static string MeasurementStudio
        {
            get { return ResourceManager.GetString("MeasurementStudio", Culture); }
        }

        public static string RepairOrReinstallMeasurementStudio
        {
            get { return ResourceManager.GetString("RepairOrReinstallMeasurementStudio", Culture); }
        }

        public static string RepairOrReinstallVisualStudio
        {
            get { return ResourceManager.GetString("RepairOrReinstallVisualStudio", Culture); }
        }

        public static string UnExpectedError
        {
            get { return ResourceManager.GetString("UnExpectedError", Culture); }
        }

        public static string Unknown
        {
            get { return ResourceManager.GetString("Unknown", Culture); }
        }

        public static string UnknownExceptionName
        {
            get { return ResourceManager.GetString("UnknownExceptionName", Culture); }
        }

        public static string LicenseRequiredFormat
        {
            get { return ResourceManager.GetString("LicenseRequiredFormat", Culture); }
        }

        public static string ActivationFailed
        {
            get { return ResourceManager.GetString("ActivationFailed", Culture); }
        }

        public static string EvaluationStartup
        {
            get { return ResourceManager.GetString("EvaluationStartup", Culture); }
        }

        public static string BetaStartup
        {
            get { return ResourceManager.GetString("BetaStartup", Culture); }
        }

        public static string NextReleaseStartup
        {
            get { return ResourceManager.GetString("NextReleaseStartup", Culture); }
        }

        public static string TaskRuntimeNotInstalled
        {
            get { return ResourceManager.GetString("TaskRuntimeNotInstalled", Culture); }
        }
    }
}
