/*
 * Keeps the last copied selection in memory, tagged with its format string; the array reference
 * itself is stored, not a copy.
 */
using NationalInstruments.PackageBuilder.Editor.ViewModels;

namespace NationalInstruments.PackageBuilder.Editor
{
    /// <inheritdoc cref="IViewModelClipboardService"/>
    public class ViewModelClipboardService : IViewModelClipboardService
    {
        private string _format;
        private ISelectableObject[] _copiedData;

        /// <inheritdoc cref="IViewModelClipboardService.CopyToClipboard"/>
        public void CopyToClipboard(string dataFormat, ISelectableObject[] data)
        {
            _format = dataFormat;
            _copiedData = data;
        }

        /// <inheritdoc cref="IViewModelClipboardService.GetData"/>
        public ISelectableObject[] GetData(string dataFormat)
        {
            // Exact, case-sensitive string match; a different format, or any lookup before a copy
            // or after Clear, yields null.
            if (_format != dataFormat)
                return null;

            return _copiedData;
        }

        /// <inheritdoc cref="IViewModelClipboardService.Clear"/>
        public void Clear()
        {
            _copiedData = null;
            _format = null;
        }
    }
}
