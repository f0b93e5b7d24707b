namespace NationalInstruments.PackageBuilder.Editor.Views
{
    /// <summary>
    /// Identifies the panes of the editor shell.
    /// </summary>
    public enum Pane
    {
        /// <summary>
        /// Pane identity for IPaneViewModelBase.PaneType. The logical and physical views have
        /// entries of their own, separate from SourcePane.
        /// </summary>
        Shell,
        SourcePane,
        SourcePaneLogicalView,
        SourcePanePhysicalView,
        DistributionEditorPane,
        DistributionsManagerPane,
        FeedsPane,
        LogPane,
        ErrorsPane,
        PropertiesPane
    }
}
