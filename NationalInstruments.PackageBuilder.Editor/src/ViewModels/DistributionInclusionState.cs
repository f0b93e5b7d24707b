namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// Whether an item is included in a distribution.
    /// </summary>
    public enum DistributionInclusionState
    {
        /// <summary>
        /// Inclusion does not apply to the item.
        /// </summary>
        NotApplicable,

        /// <summary>
        /// The item is not included.
        /// </summary>
        NotIncluded,

        /// <summary>
        /// The item is included.
        /// </summary>
        Included
    }
}
