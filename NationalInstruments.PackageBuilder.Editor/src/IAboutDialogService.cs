/*
 * Abstraction for showing the application's About dialog from calling code.
 */
namespace NationalInstruments.PackageBuilder.Editor
{
    public interface IAboutDialogService
    {
        void ShowDialog();
    }
}
