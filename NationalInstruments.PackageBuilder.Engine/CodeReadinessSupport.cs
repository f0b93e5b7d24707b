namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// The process-wide code readiness level: features at or above it may be enabled. Unset, only
    /// released features are.
    /// </summary>
    public static class CodeReadinessSupport
    {
        public static CodeReadiness? ReadinessLevel { get; set; }

        /// <summary>
        /// True when a feature of the given readiness is allowed at the current level. A lower
        /// level allows the more ready features too: Prototype allows Incomplete and NextRelease.
        /// </summary>
        public static bool Allows(CodeReadiness readiness)
        {
            return ReadinessLevel.HasValue && readiness <= ReadinessLevel.Value;
        }
    }
}
