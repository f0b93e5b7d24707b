/*
 * Holds one named value of a value set in a layout the native parser fills. The two strings are
 * marshalled as fixed 256-character inline buffers in declaration order, so each keeps at most 255
 * characters. The value stays text in ActualValue. Equality compares both strings ordinally, and
 * == and != are built on it.
 */
using System;
using System.Runtime.InteropServices;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard
{
    [StructLayout(LayoutKind.Sequential, CharSet=CharSet.Auto)]  
    internal struct ValueDescription
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        private string _name;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst =256)]
        private string _actualValue;

        #region Equals

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            ParameterCheck.ValidateNotNull(obj, "obj");

            // Only a boxed ValueDescription can compare equal; any other object gives false after
            // obj passes ParameterCheck.ValidateNotNull.
            if (obj is ValueDescription)
            {
                ValueDescription description = (ValueDescription)obj;
                return (Equals(description));
            }
            return false;
        }

        public bool Equals(ValueDescription description)
        {
            ParameterCheck.NoValidation(description, "description");

            return (description.Name == this.Name &&
                    description.ActualValue == this.ActualValue);
        }

        public static bool operator ==(ValueDescription description1, ValueDescription description2)
        {
            ParameterCheck.NoValidation(description1, "description1");
            ParameterCheck.NoValidation(description2, "description2");

            return (description1.Equals(description2));
        }

        /// <summary>
        /// Defined through ==, so the two operators always give opposite answers.
        /// </summary>
        public static bool operator !=(ValueDescription description1, ValueDescription description2)
        {
            ParameterCheck.NoValidation(description1, "description1");
            ParameterCheck.NoValidation(description2, "description2");

            return (!(description1 == description2));
        }

        #endregion Equals

            /// <summary>
            /// Records read from a sub file are written into the fields by the marshaller,
            /// bypassing these setters and their checks.
            /// </summary>
            public string Name
        {
            get { return this._name;}
            set
            {
                ParameterCheck.ValidateNotEmpty(value, "value");

                this._name = value;
            }
        }

        public string ActualValue
        {
            get { return this._actualValue; }
            set
            {
                ParameterCheck.ValidateNotEmpty(value, "value");

                this._actualValue = value;
            }
        }
    }
}
