/*
 * Describes a soft failure for a type id alone. The constructor stores the checked id, and
 * Description formats it as argument 0 of a resource message using the invariant culture.
 */
using System;
using System.Globalization;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard
{
    internal class TypeLookupFailure : IFailure
    {
        private ushort _id;

        public TypeLookupFailure(ushort id)
        {
            ParameterCheck.ValidateRange<ushort>(id, 0, ushort.MaxValue, "id");

            _id = id;
        }

        string IFailure.SeverityLevel
        {
            get { return Resources.TODO; }
        }

        string IFailure.Description
        {
            get { return String.Format(CultureInfo.InvariantCulture, Resources.TypeLookupFailureMessageFormat, _id); }
        }
    }
}
