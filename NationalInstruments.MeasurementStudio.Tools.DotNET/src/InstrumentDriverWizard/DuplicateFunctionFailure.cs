/*
 * An IFailure that carries one function name and formats it into the duplicate-function resource
 * message.
 */
using System.Globalization;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard
{
    class DuplicateFunctionFailure : IFailure
    {
        private string _name;

        public DuplicateFunctionFailure(string name)
        {
            ParameterCheck.ValidateNotEmpty(name, "name");
            _name = name;
        }
        #region IFailure Members

        string IFailure.SeverityLevel
        {
            get
            {
                return Resources.TODO;
            }
        }

        string IFailure.Description
        {
            get
            {
                // Formatted with the invariant culture on every read; nothing is cached.
                return string.Format(CultureInfo.InvariantCulture, Resources.DuplicateFunctionFailureMessageFormat, _name);
            }
        }

        #endregion
    }
}
