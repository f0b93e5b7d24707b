/*
 * Describes a soft failure for one type id and name. The constructor checks and stores both.
 * Description formats id, then name, into a resource message with the invariant culture, so the
 * text does not depend on the user's locale.
 */
using System;
using System.Globalization;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard
{
    internal class TypeInternFailure : IFailure
    {
        private ushort _id;
        private string _name;

        public TypeInternFailure(ushort id, string name)
        {
            ParameterCheck.ValidateRange<ushort>(id, 0, ushort.MaxValue, "id");
            ParameterCheck.ValidateNotEmpty(name, "name");

            _id = id;
            _name = name;
        }

        string IFailure.SeverityLevel
        {
            get { return Resources.TODO; }
        }

        string IFailure.Description
        {
            get { return String.Format(CultureInfo.InvariantCulture, Resources.TypeInternFailureMessageFormat, _id, _name); }
        }
    }
}
