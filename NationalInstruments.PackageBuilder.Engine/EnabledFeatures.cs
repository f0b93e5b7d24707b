using System.Collections.Generic;

namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// Features enabled or disabled by name for the life of this process (from the command line).
    /// An explicit disable wins; otherwise a feature is on when enabled by name, released, or
    /// allowed by the code readiness level.
    /// </summary>
    public class EnabledFeatures
    {
        private static readonly HashSet<string> Enabled = new HashSet<string>();
        private static readonly HashSet<string> Disabled = new HashSet<string>();

        public void TemporarilyEnableFeature(string featureName)
        {
            Disabled.Remove(featureName);
            Enabled.Add(featureName);
        }

        public void TemporarilyDisableFeature(string featureName)
        {
            Enabled.Remove(featureName);
            Disabled.Add(featureName);
        }

        /// <summary>
        /// readiness is null for a released feature.
        /// </summary>
        public static bool IsFeatureEnabled(string featureName, CodeReadiness? readiness)
        {
            return !Disabled.Contains(featureName)
                && (Enabled.Contains(featureName) || !readiness.HasValue || CodeReadinessSupport.Allows(readiness.Value));
        }
    }
}
