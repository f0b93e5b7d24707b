/*
 * Describes one control of a driver function, read from a binary record through a Reader. The
 * constructor consumes the record's fields in layout order and uses the Driver to turn the raw
 * type code into a managed Type and a session flag. Each property setter runs a ParameterCheck on
 * its value. IsParameter is true for only five control types.
 */
using System;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard
{
    class ControlInfo
    {
        /// <summary>
        /// Length in bytes of the fixed label field at the end of each record.
        /// </summary>
        private const int ControlLabeBufferSize = 32;

        private bool _isSession;
        private string _help;
        private Type _type;
        private short _parameterNumber;
        private ControlType _controlType;
        private RingType _ringType;
        private string _label;

        /// <summary>
        /// Reads must keep this exact order and size: a help string from an offset, 4 skipped
        /// bytes, the Int16 parameter number, the UInt16 type code, one byte each for control type
        /// and ring type, 6 skipped bytes, then the 32-byte label. Changing any step shifts every
        /// later field. The type code is read once and passed to both FindType and TypeIsSession.
        /// </summary>
        public ControlInfo(Reader reader, Driver driver)
        {
            ParameterCheck.ValidateNotNull(reader, "reader");
            ParameterCheck.ValidateNotNull(driver, "driver");
            Help = reader.ReadHelpStringFromNextOffset();
            reader.SkipBytes(4);
            ParameterNumber = reader.ReadInt16();
            ushort typeCode = reader.ReadUInt16();
            Type = driver.FindType(typeCode);
            IsSession = driver.TypeIsSession(typeCode);
            // The raw byte is cast without a check; the ControlType setter's ValidateEnum does the
            // checking. RingType gets no such validation.
            ControlType = (ControlType)reader.ReadByte();
            RingType = (RingType)reader.ReadByte();
            reader.SkipBytes(6);
            Label = reader.ReadFixedSizeString(ControlLabeBufferSize);
        }

        /// <summary>
        /// True for Binary, Input, Output, Ring and Slide controls; every other ControlType value
        /// gives false.
        /// </summary>
        public bool IsParameter
        {
            get
            {
                return (ControlType == ControlType.Binary
                    || ControlType == ControlType.Input
                    || ControlType == ControlType.Output
                    || ControlType == ControlType.Ring
                    || ControlType == ControlType.Slide);
            }
        }

        public bool IsSession
        {
            get { return _isSession; }
            set
            {
                ParameterCheck.ValidateBool(value, "value");
                _isSession = value;
            }
        }

        public string Help
        {
            get { return _help; }
            set
            {
                ParameterCheck.ValidateNotNull(value, "value");
                _help = value;
            }
        }

        public Type Type
        {
            get { return _type; }
            set
            {
                ParameterCheck.ValidateNotNull(value, "value");
                _type = value;
            }
        }

        public short ParameterNumber
        {
            get { return _parameterNumber; }
            set
            {
                ParameterCheck.ValidateRange(value, short.MinValue, short.MaxValue, "value");
                _parameterNumber = value;
            }
        }

        public ControlType ControlType
        {
            get { return _controlType; }
            set
            {
                ParameterCheck.ValidateEnum(value, "value");
                _controlType = value;
            }
        }

        public RingType RingType
        {
            get { return _ringType; }
            set
            {
                ParameterCheck.NoValidation(value, "value");
                _ringType = value;
            }
        }

        public string Label
        {
            get { return _label; }
            set
            {
                ParameterCheck.ValidateNotNull(value, "value");
                _label = value;
            }
        }
    }
}
