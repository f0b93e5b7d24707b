using System;

namespace NationalInstruments.PackageBuilder.Editor
{
    /// <summary>
    ///     Interface for serialization of the application dock layout.
    /// </summary>
    public interface IDockLayoutSerializer
    {
        /// <summary>
        /// Supplies the workspace manager whose dock layout SaveLayout, RestoreLayout and
        /// ResetDefaultLayout act on; CheckLayoutVersion turns a layout file version string into a
        /// Version.
        /// </summary>
        void Initialize(IWorkspaceManagerWithDockLayout workspaceManager);

        /// <summary>
        ///     Method to serialize the complete layout of the document window and tool window groups.
        /// </summary>
        void SaveLayout();

        /// <summary>
        ///     Method to attempt a load of the relative dock layout file and deserialize it.
        /// </summary>
        void RestoreLayout();

        /// <summary>
        ///     Method to apply the default layout.
        /// </summary>
        void ResetDefaultLayout();

        /// <param name="layoutFileVersion"></param>
        /// <returns></returns>
        Version CheckLayoutVersion(string layoutFileVersion);
    }
}
