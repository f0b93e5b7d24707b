using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Windows;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Editor.Properties;

namespace NationalInstruments.PackageBuilder.Editor
{
    /// <summary>
    /// Static helpers that recover from a corrupt per-user settings file by deleting it, so the
    /// defaults can be loaded or saved again.
    /// </summary>
    internal static class UserApplicationSettingsManager
    {
        /// <summary>
        /// Checks that the user settings can be read without throwing a configuration error. If not a 
        /// attempt is made to delete the corrupt file and reload the user settings.
        /// </summary>
        /// <param name="filePath">The full path to the user settings file.</param>
        /// <param name="loadErrorMessage">The error message reported when unable to read the settings.</param>
        /// <returns>True if the settings can be read successfully, otherwise False.</returns>
        public static bool CheckLoad(out string filePath, out string loadErrorMessage)
        {
            // Both out values stay null when the settings open without error. They are set only on
            // the failure path.
            loadErrorMessage = null;
            filePath = null;
            try
            {
                // Opening the per-user configuration parses the user settings file, so a corrupt
                // file surfaces here as ConfigurationErrorsException. The returned object itself
                // is not needed.
                ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal);
            }
            catch (ConfigurationErrorsException ex)
            {
                // This error occurred because the user settings file has invalid contents.
                loadErrorMessage = ex.Message;
                // This is empty when neither the exception nor its inner exception names a file,
                // and the delete below then reports failure.
                filePath = GetUserSettingsFileNameFromException(ex);

                // Delete and recreate the user settings file
                if (!DeleteUserSettingsFile(filePath))
                {
                    MessageBox.Show(("Package Builder is unable to load your user settings file. This may be due to a prior crash or improper " +
                        "exit of the application. The user settings could not be reset to their defaults because the existing file could not be " +
                        "deleted. The application must now close.\n\n" +
                        "Settings file path:\n" +
                        "{0}\n\nError details:\n" +
                        "{1}").FormatUserText(filePath, ex.Message),
                        "Error Loading User Settings",
                        MessageBoxButton.OK,
                        MessageBoxImage.Error,
                        MessageBoxResult.OK);

                    // The process is terminated rather than closed normally, so nothing reads the
                    // corrupt file afterwards.
                    var myProcess = Process.GetCurrentProcess();
                    myProcess.Kill();

                    return false;
                }

                // Reload reloads the user settings from disk. In this case if the user settings file is
                // corrupted, then it will restore the values from the applicationSettings in app.config.
                Settings.Default.Reload();
                // False still means the stored settings were discarded, even though the defaults
                // are now loaded.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Saves the settings. On a configuration error the file is deleted and one more save is
        /// tried before the user is told.
        /// </summary>
        public static void Save()
        {
            try
            {
                Settings.Default.Save();
            }
            catch (ConfigurationErrorsException ex)
            {
                // This is an error type that typically occurs when the user settings file gets corrupted
                // for whatever reason. This has happened if the application crashes during the 
                // saving process or if multiple instances of the application are trying to save the user settings.

                var exceptionDescription = $"{ex.Message}";
                // There is only one retry. A second failure falls through to the message instead
                // of looping.
                if (DeleteUserSettingsFile(GetUserSettingsFileNameFromException(ex)))
                {
                    // Recover from the error by deleting the user settings file and try to save the settings again.
                    try
                    {
                        Settings.Default.Save();
                        return;
                    }
                    catch (ConfigurationErrorsException)
                    {
                    }
                }
                // Reached when the file could not be deleted or the retry failed. The user is
                // told, and the application keeps running.
                MessageBox.Show(("Package Builder is unable to save your user settings file. This may be due to a prior crash or improper " +
                    "exit of the application.\n\n" +
                    "Error details:\n{0}").FormatUserText(exceptionDescription),
                    "Error Saving User Settings",
                    MessageBoxButton.OK,
                    MessageBoxImage.Error,
                    MessageBoxResult.OK);
            }
        }

        /// <summary>
        /// Prefers the outer exception's filename and looks only one level into InnerException.
        /// Returns an empty string, never null, when neither names a file.
        /// </summary>
        private static string GetUserSettingsFileNameFromException(ConfigurationErrorsException ex)
        {
            // Search the inner exceptions for the filename of the failed configuration.
            var userSettingsFileName = string.Empty;
            if (!string.IsNullOrEmpty(ex.Filename))
            {
                userSettingsFileName = ex.Filename;
            }
            else if ((ex.InnerException is ConfigurationErrorsException innerException) && !string.IsNullOrEmpty(innerException.Filename))
            {
                userSettingsFileName = innerException.Filename;
            }
            return userSettingsFileName;
        }

        private static bool DeleteUserSettingsFile(string filename)
        {
            try
            {
                // An empty path or a missing file counts as failure, so callers never treat an
                // unknown file as reset.
                if (string.IsNullOrEmpty(filename) || File.Exists(filename) == false)
                {
                    return false;
                }

                var fileInfo = new FileInfo(filename);
                // The watcher is created before the delete, so a deletion that completes while
                // waiting is not missed.
                var fileSystemWatcher = new FileSystemWatcher(fileInfo.Directory.FullName, fileInfo.Name);

                File.Delete(filename);

                // File.Delete can return while the file is still pending deletion, for example
                // when another handle is open. The wait for the Deleted notification is limited to
                // 5000 ms.
                if (File.Exists(filename))
                {
                    fileSystemWatcher.WaitForChanged(WatcherChangeTypes.Deleted, 5000);
                }

                // Success is decided by checking the disk again, not by the watcher result,
                // because the wait can also end on timeout.
                if (File.Exists(filename) == false)
                {
                    return true;
                }
            }
            catch (Exception)
            {
                // Do nothing
            }
            // Any exception during the attempt also ends here as false.
            return false;
        }
    }
}
