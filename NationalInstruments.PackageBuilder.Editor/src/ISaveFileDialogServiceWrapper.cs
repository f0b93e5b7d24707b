using DevExpress.Mvvm;

namespace NationalInstruments.PackageBuilder.Editor
{
    /// <summary>
    /// Save file dialog service that reports a dialog that fails to open instead of throwing.
    /// </summary>
    public interface ISaveFileDialogServiceWrapper : ISaveFileDialogService
    {
    }
}
