using DevExpress.Mvvm;

namespace NationalInstruments.PackageBuilder.Editor
{
    /// <summary>
    ///     Wrapper interface that mocks the IOpenFileDialogService that is used to access the file dialog locally in the
    ///     viewmodels.
    /// </summary>
    public interface IOpenFileDialogServiceWrapper : IOpenFileDialogService
    {
        /// <summary>
        /// These settings extend IOpenFileDialogService; ShowDialog takes an optional
        /// initialDirectory that defaults to null and honors them for open or save.
        /// </summary>
        bool Multiselect { get; set; }
        bool RestorePreviouslySelectedDirectory { get; set; }
        string InitialDirectory { get; set; }
        string DefaultFileName { get; set; }
        bool ValidateNames { get; set; }
        bool AddExtension { get; set; }
        bool ShowHelp { get; set; }
        bool SupportMultiDottedExtensions { get; set; }
        bool DereferenceLinks { get; set; }

        /// <summary>
        ///     Show a dialog and respect settings for Open or Save file.
        /// </summary>
        /// <param name="initialDirectory">Initial directory.</param>
        bool ShowDialog(string initialDirectory = null);
    }
}
