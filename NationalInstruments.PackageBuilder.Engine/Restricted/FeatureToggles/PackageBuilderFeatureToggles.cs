using NationalInstruments.PackageBuilder.Engine;

namespace NationalInstruments.Restricted.FeatureToggles
{
    /// <summary>
    /// The editor's feature toggles, each known by its unique name.
    /// </summary>
    public static class PackageBuilderFeatureToggles
    {
        public const string SaveLayout = "PelneLix.FeatureToggles.SaveLayout";

        /// <summary>
        /// Saving and restoring the window layout; a released feature.
        /// </summary>
        public static bool IsSaveLayoutEnabled => EnabledFeatures.IsFeatureEnabled(SaveLayout, null);
    }
}
