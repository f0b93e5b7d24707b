/*
 * Carries an error message together with a suggestion for the user and an ErrorType that says how
 * the error is reported, and keeps both extra values through serialization.
 */
using System;
using System.Runtime.Serialization;
using NationalInstruments.MeasurementStudio.Interfaces80;

namespace NationalInstruments.MeasurementStudio
{
    /// <summary>
    /// The framework's exception: a message, what the user can do about it, and how it is reported.
    /// </summary>
    [Serializable]
    public class MStudioException : Exception, IMsException
    {
        private readonly string _suggestion;
        private readonly ErrorType _errorType;

        /// <summary>
        /// Errors made without an explicit kind are reported as ErrorType.Error.
        /// </summary>
        public MStudioException(string message, string suggestion)
            : this(message, suggestion, ErrorType.Error)
        {
        }

        public MStudioException(string message, string suggestion, ErrorType errorType)
            : base(message)
        {
            _suggestion = suggestion;
            _errorType = errorType;
        }

        protected MStudioException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Reads back the two values GetObjectData stored; the key names used here and there
            // must stay identical, and the ErrorType travels as its int value.
            _suggestion = info.GetString("Suggestion");
            _errorType = (ErrorType)info.GetInt32("ErrorType");
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("Suggestion", _suggestion);
            info.AddValue("ErrorType", (int)_errorType);
        }

        public string Suggestion
        {
            get { return _suggestion; }
        }

        public ErrorType ErrorType
        {
            get { return _errorType; }
        }
    }
}
