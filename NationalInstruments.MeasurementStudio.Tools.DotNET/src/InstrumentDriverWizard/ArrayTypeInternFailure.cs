/*
 * Describes one soft failure reported for an array type. The constructor checks and stores a
 * ushort id and the array and data type names. Description formats all three into a resource
 * message with the invariant culture, so the text does not change with the user's locale.
 */
using System;
using System.Globalization;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard
{
    internal class ArrayTypeInternFailure : IFailure
    {
        private ushort _id;
        private string _arrayName;
        private string _datatypeName;

        public ArrayTypeInternFailure(ushort id, string arrayName, string datatypeName)
        {
            ParameterCheck.ValidateRange<ushort>(id, 0, ushort.MaxValue, "id");
            ParameterCheck.ValidateNotEmpty(arrayName, "arrayName");
            ParameterCheck.ValidateNotEmpty(datatypeName, "datatypeName");

            _id = id;
            _arrayName = arrayName;
            _datatypeName = datatypeName;
        }

        string IFailure.SeverityLevel
        {
            get { return Resources.TODO; }
        }

        string IFailure.Description
        {
            // String.Format receives the arguments in the order id, array name, data type name,
            // which fill indexes 0, 1 and 2 of the format.
            get { return String.Format(CultureInfo.InvariantCulture, Resources.ArrayTypeInternFailureMessageFormat, _id, _arrayName, _datatypeName); }
        }
    }
}
