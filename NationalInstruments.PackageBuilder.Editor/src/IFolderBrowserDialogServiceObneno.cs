/*
 * Extends the DevExpress folder browser dialog service with a settable dialog title.
 */
using DevExpress.Mvvm;

namespace NationalInstruments.PackageBuilder.Editor
{
    public interface IFolderBrowserDialogServiceObneno : IFolderBrowserDialogService
    {
        string Title { get; set; }
    }
}
