namespace NationalInstruments.PackageBuilder.Editor.Views
{
    /// <summary>
    /// This class defines the names of the panes.
    /// </summary>
    public static class Panes
    {
        /// <summary> The source pane. </summary>
        public static string SourcePane => "SourcePane";

        /// <summary> Name of the source pane logical view. </summary>
        public static string SourcePaneLogicalView => "SourcePaneLogicalView";

        /// <summary> Name of the source pane physical view. </summary>
        public static string SourcePanePhysicalView => "SourcePanePhysicalView";

        /// <summary> The distribution editor pane. </summary>
        public static string DistributionEditorPane => "DistributionEditorPane";

        /// <summary> Manager for distributions pane. </summary>
        public static string DistributionsManagerPane => "DistributionManagerPane";

        /// <summary> The feeds pane. </summary>
        public static string FeedsPane => "FeedsPane";

        /// <summary> The log pane. </summary>
        public static string LogPane => "LogPane";

        /// <summary> The errors pane. </summary>
        public static string ErrorsPane => "ErrorsPane";
    }

    /// <summary>
    /// Names of shared components that are not panes.
    /// </summary>
    public static class Components
    {
        /// <summary> The shell module. </summary>
        public static string ShellModule => "ShellModule";

        /// <summary> The properties pane. </summary>
        public static string PropertiesPane => "PropertiesPane";
    }

    /// <summary>
    /// Names of the layout regions. Each value is the name itself, so changing a string changes the
    /// name the region is known by.
    /// </summary>
    public static class Regions
    {
        /// <summary> The shell region. </summary>
        public static string Shell => "EditorShell";

        /// <summary> The sub views region. </summary>
        public static string Editors => "Editors";

        /// <summary> The global panes region. </summary>
        public static string Panes => "Panes";

        /// <summary> The left side rail region. </summary>
        public static string LeftRail => "LeftRail";

        /// <summary>
        /// The right rail region.
        /// </summary>
        public static string RightRail => "RightRail";

        /// <summary>
        /// The top part of the right rail region.
        /// </summary>
        public static string RightRailTop => "RightRailTop";

        /// <summary>
        /// The bottom part of the right rail region.
        /// </summary>
        public static string RightRailBottom => "RightRailBottom";

        /// <summary> The bottom rail region. </summary>
        public static string BottomRail => "BottomRail";

        /// <summary>
        /// The region holding the source pane's sub views.
        /// </summary>
        public static string SourcePaneSubViews => "SourcePaneSubViews";
    }
}
