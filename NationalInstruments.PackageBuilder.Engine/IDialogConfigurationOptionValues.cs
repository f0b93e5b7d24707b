namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// The option values set in the solution's Configuration Options dialog.
    /// </summary>
    public interface IDialogConfigurationOptionValues
    {
    }
}
