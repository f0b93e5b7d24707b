/*
 * Records one serialization validation outcome: a message, the object at fault and an error flag.
 * Setting Message to a different value calls OnMessageChanged, which raises the flag, so callers
 * only need to set a message to mark an error.
 */
using NationalInstruments.InstallerBuilder.Internal;

namespace NationalInstruments.InstallerBuilder
{
    internal class SerializationValidator
    {
        public SerializationValidator() { }
        private bool _isContainsError = false;
        private object _errorObject;

        public bool IsContainsError
        {
            get { return _isContainsError; }
            set { _isContainsError = value; }
        }

        private string _message;
        public string Message
        {
            get { return _message; }
            set
            {
                // Assigning the same message again skips OnMessageChanged, so IsContainsError is
                // left as it is, even if it was cleared by hand.
                if (_message != value)
                {
                    _message = value;
                    OnMessageChanged();
                }
            }
        }

        protected virtual void OnMessageChanged()
        {
            IsContainsError = true;
        }

        public object ErrorObject
        {
            get { return _errorObject; }
            set { _errorObject = value; }
        }
        private SeverityLevel myVar;

        public SeverityLevel MyProperty
        {
            get { return myVar; }
            set { myVar = value; }
        }
    }
}
