using NationalInstruments.PackageBuilder.Editor.ViewModels;

namespace NationalInstruments.PackageBuilder.Editor
{
    /// <summary>
    ///     Module manager for distribution editors.
    /// </summary>
    public interface IDistributionEditorPaneManager
    {
        /// <summary>
        ///     Create the distribution editor module and inject it into the pane.
        /// </summary>
        /// <param name="distributionViewModel"></param>
        void CreateOrShowDistributionEditor(IDistributionViewModel distributionViewModel);

        /// <summary>
        ///     Close any views with a target distribution.
        /// </summary>
        /// <param name="distributionViewModel"></param>
        void RemoveDistributionEditor(IDistributionViewModel distributionViewModel);

        /// <summary>
        ///     Close all View modules and delete modulemanager.
        /// </summary>
        void ClearDistributionEditors();
    }
}
