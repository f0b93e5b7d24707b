using System;

using NationalInstruments.InstallerBuilder.Internal;

namespace NationalInstruments.InstallerBuilder
{
    /// <summary> 
    /// Provides data for the NewMessageGenerated event.
    /// </summary>
    public class NewMessageEventArgs : EventArgs
    {
        #region Private data members

        /// <summary>
        /// Values are fixed at construction and never checked, so Summary and Details may be null.
        /// </summary>
        private String _details;
        private String _summary;
        private NationalInstruments.InstallerBuilder.Internal.MessageSeverity _severity;
        /// <summary>
        /// The error code is stored as given; no meaning is assigned to it here.
        /// </summary>
        private int _errorCode;

        #endregion
        /// <summary>
        /// Initializes a new instance of the NewMessageEventArgs class.
        /// </summary>
        /// <param name="summary">The summary of the message.</param>
        /// <param name="details">The detailed description of the message.</param>
        /// <param name="errorCode"> The error code that corresponds to the message.</param>
        /// <param name="severity">The severity of the message.</param>
        public NewMessageEventArgs(string summary, 
                                    string details, 
                                    int errorCode,
                                    NationalInstruments.InstallerBuilder.Internal.MessageSeverity severity)
        {
            _summary = summary;
            _details = details;
            _severity = severity;
            _errorCode = errorCode;
        }

        #region Public members
        /// <summary>
        /// The details of the message.
        /// </summary>
        public String Details
        {
            get
            {
                return _details;
            }
        }

        /// <summary>
        /// The summary of the message.
        /// </summary>
        public String Summary
        {
            get
            {
                return _summary;
            }
        }

        /// <summary>
        /// The error code of the message.
        /// </summary>
        public int ErrorCode
        {
            get
            {
                return _errorCode;
            }
        }

        /// <summary>
        /// The severity of the message.
        /// </summary>
        public MessageSeverity Severity
        {
            get
            {
                return _severity;
            }
        }
        #endregion 
    }
}
