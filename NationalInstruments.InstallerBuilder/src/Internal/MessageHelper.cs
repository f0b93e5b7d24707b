/*
 * Shows modal message boxes and, when the command line enabled logging, writes lines to a log file
 * opened at construction. The writer lives from construction until Close; LogMessage silently does
 * nothing when no file was opened.
 */
using System.IO;
using System.Windows;

namespace NationalInstruments.InstallerBuilder.Internal
{
    internal class MessageHelper
    {
        #region Fields
        private StreamWriter _writer;
        private string _logFile;
        #endregion

        #region const fields

        internal const string DialogTitle = "MeasurementStudio Installer Builder";

        #endregion

        #region Constructors

        private MessageHelper() { }
        internal MessageHelper(string logFilePath)
        {
            Initialize(logFilePath);
        }
        #endregion

        #region Functions

        private void Initialize(string logFilePath)
        {
            _logFile = logFilePath;

            // ConsoleArgumentsHelper must have parsed the log switch before construction, or no
            // file is opened and all logging is dropped.
            if (ConsoleArgumentsHelper.IsLogKeyUsed)
            {
                Close();
                FileStream fs;
                if (File.Exists(logFilePath))
                {
                    // An existing log is emptied rather than appended to.
                    fs = File.Open(logFilePath, FileMode.Truncate, FileAccess.Write);
                }
                else
                {
                    fs = File.Open(logFilePath, FileMode.OpenOrCreate, FileAccess.Write);
                }
                _writer = new StreamWriter(fs);
            }
        }

        public static MessageBoxResult ShowMessage(string message, string caption = DialogTitle, MessageBoxButton button = MessageBoxButton.OK, MessageBoxImage icon = MessageBoxImage.None, MessageBoxResult defaultResult = MessageBoxResult.None)
        {
            return MessageBox.Show(message, caption, button, icon, defaultResult);
        }

        public void LogMessage(string message)
        {
            if (_writer != null)
            {
                _writer.WriteLine(message);
            }
        }

        public void Close()
        {
            if (_writer != null)
            {
                _writer.Flush();
                _writer.Close();
                // Nulling the writer makes repeated Close calls and later LogMessage calls no-ops.
                _writer = null;
            }
        }
        #endregion
    }
}
