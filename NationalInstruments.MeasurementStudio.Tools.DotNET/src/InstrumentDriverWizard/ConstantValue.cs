/*
 * Holds a named constant with its declared type and a value converted to that type. A null value,
 * or one that Convert.ChangeType cannot convert, is stored as null instead of throwing.
 */
using System;
using System.Globalization;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard
{
    class ConstantValue
    {
        private string _name;
        private Type _type;
        private object _value;

        /// <summary>
        /// Chains to the three-argument constructor with a null value; that constructor's checks
        /// run before the ones in this body.
        /// </summary>
        public ConstantValue(string name, Type valueType)
            : this(name, valueType, null)
        {
            ParameterCheck.ValidateNotEmpty(name, "name");
            ParameterCheck.ValidateNotNull(valueType, "valueType");
        }

        public ConstantValue(string name, Type valueType, object val)
        {
            ParameterCheck.ValidateNotEmpty(name, "name");
            ParameterCheck.ValidateNotNull(valueType, "valueType");
            ParameterCheck.NoValidation(val, "val");
            _name = name;
            _type = valueType;
            if (val == null)
            {
                _value = null;
                return;
            }
            try
            {
                // Converts with the invariant culture, so "1.5" becomes 1.5 for typeof(double) on
                // any locale. "abc" for typeof(int) throws, which leaves Value null.
                _value = Convert.ChangeType(val, valueType, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                _value = null;
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
        }
        public Type ValueType
        {
            get
            {
                return _type;
            }
        }
        public object Value
        {
            get
            {
                return _value;
            }
        }
    }
}
