using NationalInstruments.PackageBuilder.Editor.ViewModels;

namespace NationalInstruments.PackageBuilder.Editor
{
    /// <summary>
    /// Holds view model arrays keyed by a data format string. GetData reads only what was stored
    /// under the same format that CopyToClipboard used.
    /// </summary>
    public interface IViewModelClipboardService
    {
        /// <summary>
        /// Takes an array of view models, and copies them to the clipboard with the given data format.
        /// </summary>
        void CopyToClipboard(string dataFormat, ISelectableObject[] data);

        /// <summary>
        /// Gets an array of view model's from the clipboard for a given data format
        /// </summary>
        ISelectableObject[] GetData(string dataFormat);

        /// <summary>
        /// Clears the view model clipboard.
        /// </summary>
        void Clear();
    }
}
