/*
 * An IFailure that carries one attribute name and formats it into the duplicate-attribute resource
 * message.
 */
using System.Globalization;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard
{
    class DuplicateAttributeFailure : IFailure
    {
        private string _name;

        public DuplicateAttributeFailure(string name)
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
                return string.Format(CultureInfo.InvariantCulture, Resources.DuplicateAttributeFailureMessageFormat, _name);
            }
        }

        #endregion
    }
}
