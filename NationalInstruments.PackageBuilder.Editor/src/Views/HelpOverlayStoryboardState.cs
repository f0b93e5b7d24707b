namespace NationalInstruments.PackageBuilder.Editor.Views
{
    /// <summary>
    /// The stages of the help overlay storyboard.
    /// </summary>
    public enum HelpOverlayStoryboardState
    {
        /// <summary>
        /// The stages run in declaration order from Initial to Done.
        /// </summary>
        Initial,
        EntireShell,
        AddInputOnly,
        AddDistributionOnly,
        Done
    }
}
