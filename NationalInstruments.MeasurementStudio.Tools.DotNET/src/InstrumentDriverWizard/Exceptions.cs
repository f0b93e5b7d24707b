/*
 * Defines two serializable exceptions for function panel files: one for a file that is not a valid
 * function panel, and one for an unsupported file version. Each has the standard set of
 * constructors, including the protected one that rebuilds the exception from serialized data.
 * Every constructor except the parameterless ones passes its arguments through ParameterCheck.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard
{
    [Serializable]
    internal class InvalidFunctionPanelException : Exception
    {
        /// <summary>
        /// Falls back to the FileNotAValidFunctionPanel resource text when no message is given.
        /// </summary>
        public InvalidFunctionPanelException()
            : this(Resources.FileNotAValidFunctionPanel)
        { }

        public InvalidFunctionPanelException(string message)
            : base(message)
        {
            ParameterCheck.ValidateNotEmpty(message, "message");
        }

        public InvalidFunctionPanelException(string message, Exception exception)
            : base(message, exception)
        {
            ParameterCheck.ValidateNotEmpty(message, "message");
            ParameterCheck.ValidateNotNull(exception, "exception");
        }

        /// <summary>
        /// Serialization constructor that the runtime uses to rebuild the exception, for example
        /// when it crosses an application domain boundary.
        /// </summary>
        protected InvalidFunctionPanelException(SerializationInfo info, StreamingContext context)
            : base(info,context)
        {
            ParameterCheck.ValidateNotNull(info, "info");
            ParameterCheck.NoValidation(context, "context");
        }
    }

    [Serializable]
    internal class InvalidFunctionPanelVersionException : Exception
    {
        /// <summary>
        /// Builds the message by formatting FunctionPanelFileVersionNotSupported with the version
        /// under the invariant culture. The chained constructor runs first, so the range check on
        /// majorVersion happens only after the message already exists.
        /// </summary>
        public InvalidFunctionPanelVersionException(int majorVersion)
            : this(String.Format(CultureInfo.InvariantCulture, Resources.FunctionPanelFileVersionNotSupported, majorVersion))
        { 
            ParameterCheck.ValidateRange(majorVersion, 0, int.MaxValue, "majorVersion");
        }

        /// <summary>
        /// Unlike InvalidFunctionPanelException, this passes no resource text and keeps the base
        /// Exception default message.
        /// </summary>
        public InvalidFunctionPanelVersionException()
        { }

        public InvalidFunctionPanelVersionException(string message)
            : base(message)
        { 
            ParameterCheck.ValidateNotEmpty(message, "message");
        }

        public InvalidFunctionPanelVersionException(string message, Exception exception)
            : base(message, exception)
        { 
            ParameterCheck.ValidateNotEmpty(message, "message");
            ParameterCheck.ValidateNotNull(exception, "exception");
        }

        protected InvalidFunctionPanelVersionException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { 
            ParameterCheck.ValidateNotNull(info, "info");
            ParameterCheck.NoValidation(context, "context");
        }
    }
}
