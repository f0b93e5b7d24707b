namespace NationalInstruments.Core
{
    /// <summary>
    /// What PlatformScreen.ScreenFromPoint returns for a point on no screen.
    /// </summary>
    public enum PlatformMonitorDefaultBehavior
    {
        DefaultToNull
    }
}
