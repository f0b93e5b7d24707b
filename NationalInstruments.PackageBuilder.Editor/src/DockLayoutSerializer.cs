/*
 * Saves, restores and resets the docking layout through a workspace manager, and does nothing
 * while the save-layout feature toggle is off. Initialize must run first: it keeps the manager and
 * captures the layout shown at that moment as the default workspace, which later serves as the
 * fallback. RestoreLayout loads the layout file into a named workspace at most once and applies
 * it. A missing file is only logged; any other failure is logged, turned into HandledException and
 * answered by reapplying the default, with a message box only if that also fails.
 */
using System;
using System.Linq;
using DevExpress.Mvvm;
using DevExpress.Xpf.Core;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.Restricted;
using NationalInstruments.Restricted.FeatureToggles;

namespace NationalInstruments.PackageBuilder.Editor
{
    public class DockLayoutSerializer : IDockLayoutSerializer
    {
        /// <summary>
        /// Name the layout file is loaded under. The file is read only while no workspace has this
        /// name, so later restores reapply the copy already loaded.
        /// </summary>
        private const string LoadedWorkspaceName = "RestoredWorkspace";
        /// <summary>
        /// Separate name for the capture that SaveLayout writes, so saving does not overwrite the
        /// loaded or default workspaces.
        /// </summary>
        private const string WorkspaceToSaveName = "SavedWorkspace";

        private readonly ILogger _logger;
        private readonly IMessageBoxService _messageBoxService;
        private readonly IFileSystemAccessor _fileSystemAccessor;

        /// <summary>
        /// Assigned only by Initialize with the toggle on; every public method returns early when
        /// the toggle is off, before using it.
        /// </summary>
        private IWorkspaceManagerWithDockLayout _workspaceManager;

        public DockLayoutSerializer(ILogger logger, IMessageBoxService messageBoxService, IFileSystemAccessor fileSystemAccessor)
        {
            _logger = logger;
            _messageBoxService = messageBoxService;
            _fileSystemAccessor = fileSystemAccessor;
        }

        public static string DefaultWorkspaceName => "DefaultWorkspace";

        public void Initialize(IWorkspaceManagerWithDockLayout workspaceManager)
        {
            if (!PackageBuilderFeatureToggles.IsSaveLayoutEnabled)
            {
                return;
            }

            _workspaceManager = workspaceManager;
            // The default workspace is captured from whatever layout is shown when Initialize
            // runs, so TryResetDefaultLayout returns to that state.
            CacheInitialLayout();
        }

        public void SaveLayout()
        {
            if (!PackageBuilderFeatureToggles.IsSaveLayoutEnabled)
            {
                return;
            }

            try
            {
                // Capturing right before writing makes the file match the panes as they are now.
                _workspaceManager.CaptureWorkspace(WorkspaceToSaveName);
                _workspaceManager.SaveWorkspace(WorkspaceToSaveName, LayoutFilePath);
                _logger.Internal($"Saved application layout to {LayoutFilePath}.");
            }
            catch (Exception e)
            {
                // A failure is logged and swallowed, so a failed save does not propagate to the
                // caller.
                _logger.Info("The application layout failed to save.", Operation.Metrics, exception: e);
            }
        }

        public void RestoreLayout()
        {
            if (!PackageBuilderFeatureToggles.IsSaveLayoutEnabled)
            {
                return;
            }

            try
            {
                RestoreUserLayout();
            }
            catch (System.IO.FileNotFoundException fileNotFoundException)
            {
                // A missing file is only logged: no layout is applied and nothing is shown to the
                // user, so the current layout stays.
                _logger.LogExceptionInternally(fileNotFoundException.Message, fileNotFoundException);
            }
            catch (HandledException)
            {
                // HandledException covers the other failures from RestoreUserLayout, which were
                // already logged there. The default is reapplied, and the message box appears only
                // if that fails too.
                if (TryResetDefaultLayout())
                {
                    return;
                }
                _messageBoxService.Show(
                    $"An unexpected error occurred loading the application layout. Close the application, delete the file at '{LayoutFilePath}', then relaunch the application.",
                    "Error Restoring Layout", MessageButton.OK, MessageIcon.Error, MessageResult.OK);
            }
        }

        public void ResetDefaultLayout()
        {
            if (!PackageBuilderFeatureToggles.IsSaveLayoutEnabled)
            {
                return;
            }

            if (TryResetDefaultLayout())
            {
                _logger.Info("Default application layout restored.", Operation.Metrics);
                return;
            }
            
            _messageBoxService.Show(
                $"An unexpected error occurred resetting the default application layout. Close the application, delete the file at '{LayoutFilePath}', then relaunch the application.",
                "Error Restoring Layout", MessageButton.OK, MessageIcon.Error, MessageResult.OK);
        }

        /// <summary>
        /// Returns null with the toggle off. Version.Parse needs two to four dot-separated numbers,
        /// so "3" or "abc" throws IncompatibleLayoutVersionException carrying the parse error. With
        /// an application version of 2.0, "1.5" is returned and "2.1" throws.
        /// </summary>
        public Version CheckLayoutVersion(string layoutFileVersion)
        {
            if (!PackageBuilderFeatureToggles.IsSaveLayoutEnabled)
            {
                return null;
            }

            Version loadedVersion;
            try
            {
                loadedVersion = Version.Parse(layoutFileVersion);
            }
            catch (Exception e)
            {
                throw new IncompatibleLayoutVersionException("Could not parse layout file version.", e);
            }

            if (loadedVersion > App.Version)
            {
                throw new IncompatibleLayoutVersionException("Layout file version higher than current application version.");
            }

            return loadedVersion;
        }

        private static string LayoutFilePath => NiLongPath.Combine(ObnenoPaths.ConfigurationDirectory, "Layout.xml");

        private void CacheInitialLayout()
        {
            if (_workspaceManager.Workspaces.All(x => x.Name != DefaultWorkspaceName))
            {
                _workspaceManager.CaptureWorkspace(DefaultWorkspaceName);
            }
        }

        private void RestoreUserLayout()
        {
            try
            {
                if (_workspaceManager.Workspaces.All(x => x.Name != LoadedWorkspaceName))
                {
                    if (!_fileSystemAccessor.FileExists(LayoutFilePath))
                    {
                        throw new System.IO.FileNotFoundException("The application layout file was not found.", LayoutFilePath);
                    }

                    // A false result from LoadWorkspace becomes HandledException, which the catch
                    // below rethrows unchanged.
                    if (!_workspaceManager.LoadWorkspace(LoadedWorkspaceName, LayoutFilePath))
                    {
                        var message = $"The application layout at {LayoutFilePath} failed to load. The default layout will be restored.";
                        _logger.Info(message, Operation.Metrics);
                        throw new HandledException(message);
                    }
                }
                _workspaceManager.ApplyWorkspace(LoadedWorkspaceName);
                _logger.Internal($"Restored application layout from {LayoutFilePath}.");
            }
            catch (HandledException)
            {
                // These two are rethrown as they are, so the general handler below does not log
                // and wrap them again, and RestoreLayout can tell a missing file from a failed
                // load.
                throw;
            }
            catch (System.IO.FileNotFoundException)
            {
                throw;
            }
            catch (Exception e)
            {
                // The version exception is looked for both directly and one level down in
                // InnerException; either way its message goes into the log details.
                if (e is IncompatibleLayoutVersionException || e.InnerException is IncompatibleLayoutVersionException)
                {
                    var incompatibleVersionException = e is IncompatibleLayoutVersionException ? e : e.InnerException;
                    _logger.Info("The loaded application layout is incompatible with this version of Package Builder. The default layout will be restored.",
                        Operation.Metrics, details: LogDetails.CreateString(null, incompatibleVersionException.Message));
                }
                else
                {
                    _logger.Info($"The application layout at {LayoutFilePath} failed to load. The default layout will be restored.", Operation.Metrics,
                        details: LogDetails.CreateString(null, e.Message));
                }

                var exceptionMessage = $"Exception while restoring layout from {LayoutFilePath}.";
                _logger.LogExceptionInternally(exceptionMessage, e);
                // Every other failure leaves as HandledException, so RestoreLayout falls back to
                // the default layout.
                throw new HandledException(exceptionMessage, e);
            }
        }

        /// <summary>
        /// Reports failure as false instead of throwing, leaving the caller to decide whether to
        /// show the error.
        /// </summary>
        private bool TryResetDefaultLayout()
        {
            try
            {
                _workspaceManager.ApplyWorkspace(DefaultWorkspaceName);
                return true;
            }
            catch (Exception e)
            {
                _logger.LogExceptionInternally("Exception while restoring default layout.", e);
                return false;
            }
        }
    }
}
