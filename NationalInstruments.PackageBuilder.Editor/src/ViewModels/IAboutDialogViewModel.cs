namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// View model of the about dialog.
    /// </summary>
    public interface IAboutDialogViewModel
    {
        /// <summary>
        /// Closes the dialog.
        /// </summary>
        void Close();
    }
}
