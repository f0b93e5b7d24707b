using System;

namespace NationalInstruments.InstallerBuilder
{
    /// <summary>
    /// <see cref="EventArgs"/> to monitor the progress of a build and to monitor errors that occur during the build.
    /// </summary>
    /// <remarks>
    /// This class provides a message of the current progress, the total progress of the build, and an estimated maximum of progress that can be made.
    /// </remarks>
    public class BuildProgressEventArgs : EventArgs
    {
        #region Constructors
        /// <summary>
        /// Initializes an instance of the <see cref="BuildProgressEventArgs"/> class.
        /// </summary>
        /// <param name="currentTicks">The number of ticks toward completion that currently have been made.</param>
        /// <param name="totalTicks">The maximum number of ticks.</param>
        /// <param name="message">The message with which to notify you. This will most likely be the name of the step in the build process.</param>
        internal BuildProgressEventArgs(uint currentTicks, uint totalTicks, string message, BuildProgressStatusType statusType)
        {
            // The constructor is internal, so only the library creates these arguments. No
            // relation between currentTicks and totalTicks is enforced here. Both are unsigned, so
            // neither can be negative.
            _currentTicks = currentTicks;
            _totalTicks = totalTicks;
            _message = message;
            _statusType = statusType;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// The number of ticks toward completion that currently have been made.
        /// </summary>
        public uint CurrentTicks
        {
            get { return _currentTicks; }
        }

        /// <summary>
        /// The maximum number of ticks.
        /// </summary>
        public uint TotalTicks
        {
            get { return _totalTicks; }
        }

        /// <summary>
        /// The message of the current progress. This will most likely be the name of the step in the build process.
        /// </summary>
        public string Message
        {
            get { return _message; }
        }

        /// <summary>
        /// Get the status of the current progress.
        /// </summary>
        public BuildProgressStatusType StatusType
        {
            get { return _statusType; }
        }
        #endregion

        #region Private Members
        /// <summary>
        /// These are set only in the constructor and no member changes them afterwards, so an
        /// instance stays fixed once raised.
        /// </summary>
        private uint _currentTicks;
        private uint _totalTicks;
        private string _message;
        private BuildProgressStatusType _statusType;
        #endregion
    }
}
