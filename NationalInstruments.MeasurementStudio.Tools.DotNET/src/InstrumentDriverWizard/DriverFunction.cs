using System;
using System.Globalization;
using System.Collections.Generic;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard
{
	/// <summary>
	/// Represents a driver function from a function panel "fp" file.
	/// </summary>
	internal class DriverFunction
	{
		private Parameter _sessionParameter = null;
		private string _fullName;
		private List<Parameter> _parameters;
		private Type _returnType = typeof(void);
		private string _name = string.Empty;
		private string _qualifier = string.Empty;
		private string _help = string.Empty;
		private string _returnHelp = string.Empty;

		#region Private Constructors

		private DriverFunction()
		{
			_parameters = new List<Parameter>();
		}
		
		internal DriverFunction(Reader reader, Driver driver)
			: this()
		{
			ParameterCheck.ValidateNotNull(reader, "reader");
			ParameterCheck.ValidateNotNull(driver, "driver");

			// Versions 5 and 9 share one layout; every other version is read with the version 4
			// layout.
			if (driver.MajorVersion == 5 || driver.MajorVersion == 9)
                ReadFromVersion5Or9(reader, driver);
            else
                ReadFromVersion4(reader, driver);
		}
		
		#endregion

		#region Properties

		/// <summary>
		/// Gets the full name.
		/// </summary>
		/// <value><see cref="System.String"/> specifying the full name of a Driver Function.</value>
		public string FullName
		{
			get
			{
				return _fullName;
			}
		}

		/// <summary>
		/// Gets a <see cref="System.Collections.Generic.List{T}"/> of 
		/// <see cref="NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard.Parameter"/>.
		/// </summary>
		/// <value><see cref="System.Collections.Generic.List{T}"/> of 
		/// <see cref="NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard.Parameter"/>.
		/// </value>
		public List<Parameter> Parameters
		{
			get
			{
				return _parameters;
			}
		}

		/// <summary>
		/// Gets the name of the <see cref="NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard.DriverFunction"/>.
		/// </summary>
		/// <value><see cref="System.String"/>  specifying the name of a Driver Function.</value>
		public string Name
		{
			get
			{
				return _name;
			}
		}

		/// <summary>
		/// Gets the <see cref="System.Type"/> the <see cref="NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard.DriverFunction"/> returns. 
		/// </summary>
		/// <value>
		/// <see cref="System.Type"/>  the <see cref="NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard.DriverFunction"/>
		/// returns.
		/// </value>
		public Type ReturnType
		{
			get
			{
				return _returnType;
			}
		}

		/// <summary>
		/// Gets the qualifier.
		/// </summary>
		/// <value><see cref="System.String"/> specifying the qualifer for a Driver Function.</value>
		public string Qualifier
		{
			get
			{
				return _qualifier;
			}
		}

		/// <summary>
		/// Gets the help context for the <see cref="NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard.DriverFunction"/>.
		/// </summary>
		/// <value><see cref="System.String"/> specifying the help context of a Driver Function.</value>
		public string Help
		{
			get
			{
				return _help;
			}
		}

		/// <summary>
		/// Gets the <see cref="System.String"/> the <see cref="NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard.DriverFunction"/> returns. 
		/// </summary>
		/// <value><see cref="System.String"/>  the <see cref="NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard.DriverFunction"/>
		/// returns.
		/// </value>
		public string ReturnHelp
		{
			get
			{
				return _returnHelp;
			}
		}

		#endregion

		#region Instance Members

		/// <summary>
		/// An internal method which reads the function data from a version 4 driver file.
		/// </summary>
		private void ReadFromVersion4(Reader reader, Driver driver)
        {
            ParameterCheck.ValidateNotNull(reader, "reader");
            ParameterCheck.ValidateNotNull(driver, "driver");

			// FunctionData
			_help = reader.ReadHelpStringFromNextOffset();
            int controlOffset = reader.ReadInt32();
            int controlCount = reader.ReadInt16();
            reader.SkipBytes(14); // Header5
			string fn = reader.ReadFixedSizeString(32);
            // FullName keeps the raw name joined to the prefix, e.g. prefix "ab" and "init" give
            // "ab_init". Name is the cleaned-up form.
            _fullName = driver.Prefix + "_" + fn;
        	_name = SafeName.Function(fn);

			ReadControls(reader, driver, controlOffset, controlCount);
        }

		/// <summary>
		/// An internal method which calls various "Read" methods based on 
		/// the newer driver file's version (v 5.x, v 9.x).
		/// </summary>
		private void ReadFromVersion5Or9(Reader reader, Driver driver)
		{
			ParameterCheck.ValidateNotNull(reader, "reader");
			ParameterCheck.ValidateNotNull(driver, "driver");

			// FunctionData5
            _help = reader.ReadHelpStringFromNextOffset();
            int controlOffset = reader.ReadInt32();
            // Unlike version 4, 8 bytes sit between the control offset and the control count, and
            // the name field is 80 bytes followed by a 56-byte qualifier.
            reader.SkipBytes(8);
            int controlCount = reader.ReadInt16();
            reader.SkipBytes(18); // Header9
            string fn = reader.ReadFixedSizeString(80);
            _fullName = driver.Prefix + "_" + fn;
            _name = SafeName.Function(fn);
            _qualifier = reader.ReadFixedSizeString(56);

			ReadControls(reader, driver, controlOffset, controlCount);
        }

		/// <summary>
		/// An internal method which calls type of control 
		/// method (<see cref="ReadControlData"/>) based on a 
		/// <see cref="NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard.Offsetter"/> and a count of <see cref="NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard.ControlInfo"/>.
		/// </summary>
		private void ReadControls(Reader reader, Driver driver, long offset, int count)
		{
			ParameterCheck.ValidateNotNull(reader, "reader");
			ParameterCheck.ValidateNotNull(driver, "driver");
			ParameterCheck.ValidateRange(offset, long.MinValue, long.MaxValue, "offset");
			ParameterCheck.ValidateRange(count, int.MinValue, int.MaxValue, "count");
			
			// A control offset of -1 means the function has no controls, and its parameter list
			// stays empty.
			if(offset == -1)
                return;

            using(new Offsetter(reader, offset))
            {
                // All control headers are read first and their variable data afterwards, in the
                // same order, because in the file the data follows the whole header array.
                ControlInfo[] controls = new ControlInfo[count];
				
				for(int i = 0; i < count; i++)
				{
				    ControlInfo info = new ControlInfo(reader, driver);
				    controls[i] = info;
				    if(info.IsParameter)
				        AddParameter(info);
				}

				foreach(ControlInfo control in controls)
				    ReadControlData(reader, driver, control);
            }
        }

		/// <summary>
		/// An internal method which calls the appropriate type of control 
		/// method (<see cref="NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard.ControlInfo"/>) based 
		/// on the <see cref="ControlType"/>.
		/// </summary>
		/// <seealso cref="ControlType"/>
		private void ReadControlData(Reader reader, Driver driver, ControlInfo info)
        {
            ParameterCheck.ValidateNotNull(reader, "reader");
            ParameterCheck.ValidateNotNull(driver, "driver");
            ParameterCheck.ValidateNotNull(info, "info");

            // Every control type has to use up exactly its bytes, even when nothing is kept, or
            // the next control's data is read from the wrong position. Ring types not listed
            // consume nothing.
            switch (info.ControlType)
            {
                case ControlType.Input:
                    reader.ReadVariableSizeString();
                    break;
                case ControlType.Ring:
                    switch (info.RingType)
                    {
                        case RingType.Assoc:
                            AddAssocConstants(reader, driver, info);
                            break;
                        case RingType.Int:
                            reader.SkipBytes(24);
                            break;
                        case RingType.Real:
                            reader.SkipBytes(44);
                            break;
                    }
                    break;
                case ControlType.Binary:
                    AddBinaryConstants(reader, driver, info);
                    break;
                case ControlType.Slide:
                    AddAssocConstants(reader, driver, info);
                    break;
                case ControlType.Output:
                    // Output and Global data begin with a 32-bit length that is skipped over in
                    // full.
                    reader.SkipBytes(reader.ReadInt32());
                    break;
                case ControlType.ReturnValue:
                    reader.SkipBytes(13);
                    _returnType = info.Type;
                    _returnHelp = info.Help;
                    break;
                case ControlType.Global:
                    reader.SkipBytes(reader.ReadInt32());
                    break;
                case ControlType.Message:
                    reader.ReadVariableSizeString();
                    break;
            }
        }

		/// <summary>
		/// An internal method which adds "Binary" constants using the 
		/// driver file's data via the <see cref="NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard.Driver"/> 
		/// and <see cref="NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard.ControlInfo"/>.
		/// </summary>
		private static void AddBinaryConstants(Reader reader, Driver driver, ControlInfo info)
        {
            ParameterCheck.ValidateNotNull(reader, "reader");
            ParameterCheck.ValidateNotNull(driver, "driver");
            ParameterCheck.ValidateNotNull(info, "info");

            short byteCount = reader.ReadInt16();
            reader.SkipBytes(2);
            string[] tokens = reader.ReadStringArray(byteCount);

            // The token layout is name/value alternating; only tokens 1 and 3 are added as
            // constants, and fewer than four tokens adds none.
            if (tokens.Length >= 4)
            {
                driver.AddConstant(new ConstantValue(tokens[1], info.Type));
                driver.AddConstant(new ConstantValue(tokens[3], info.Type));
            }
        }

		/// <summary>
		/// An internal method which adds "Assoc" constants using the 
		/// driver file's data via the <see cref="NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard.Driver"/> 
		/// and <see cref="NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard.ControlInfo"/>.
		/// </summary>
		private static void AddAssocConstants(Reader reader, Driver driver, ControlInfo info)
        {
            ParameterCheck.ValidateNotNull(reader, "reader");
            ParameterCheck.ValidateNotNull(driver, "driver");
            ParameterCheck.ValidateNotNull(info, "info");

            reader.SkipBytes(8);
            int expectedEntryCount = reader.ReadInt32();
            int byteCount = reader.ReadInt32();

            string[] tokens = reader.ReadStringArray(byteCount);
            // Tokens come in pairs, and constants are added only if the pair count matches the
            // stored count; a trailing empty token from the final null is dropped by the integer
            // division.
            int actualEntryCount = tokens.Length / 2;

            if (actualEntryCount == expectedEntryCount)
            {
                // Odd indexes hold the constant names: for tokens a,X,b,Y the constants added are
                // X and Y.
                for (int i = 1; i < tokens.Length; i += 2)
                {
                    driver.AddConstant(new ConstantValue(tokens[i], info.Type));
                }
            }
        }

		private bool ParameterNameIsDuplicate(string name)
		{
			ParameterCheck.ValidateNotEmpty(name, "name");

			// Comparisons ignore case, so "Value" clashes with "value".
			CultureInfo culture = new CultureInfo(String.Empty);
			
			// parameter should not be named the same as the function
    		if(String.Compare(name, _name, true, culture) == 0)
				return true;

			foreach(Parameter p in Parameters)
				if(String.Compare(name, p.Name, true, culture) == 0)
					return true;

			return false;
		}

		private string MakeUniqueParameterName(string name)
		{
			ParameterCheck.ValidateNotEmpty(name, "name");
			
			// Numbering starts at 2: "range" becomes "range_2", then "range_3", and so on.
			int i = 2;
			string newName = name;
			while(ParameterNameIsDuplicate(newName))
			{
				newName = name + "_" + i;
				i++;
			}

			return newName;
		}

		/// <summary>
		/// Gets the <see cref="NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard.Parameter"/> with the 
		/// <see cref="NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard.ParameterInfoFlags"/> Session.
		/// </summary>
		/// <value><see cref="NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard.Parameter"/> with 
		/// <see cref="NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard.ParameterInfoFlags"/> Session.
		/// </value>
		public Parameter SessionParameter
		{
			get
			{
				return _sessionParameter;
			}
		}

		private void AddParameter(ControlInfo info)
		{
			ParameterCheck.ValidateNotNull(info, "info");

			int paramNum = info.ParameterNumber;
			Parameter parameter = new Parameter(info, new TransformString(MakeUniqueParameterName));
			if(_sessionParameter == null && info.IsSession)
				_sessionParameter = parameter;

			// If the slot is past the end, the list is padded with this same parameter up to
			// paramNum; e.g. count 1 and paramNum 3 adds it three times, at 1, 2 and 3. Later
			// parameters overwrite the padding.
			int temp = paramNum - Parameters.Count + 1;
			if(temp > 0)
			{
				for(int i = 0; i < temp; i++)
					Parameters.Add(parameter);
			}
			else
				Parameters[paramNum] = parameter;
		}

		#endregion
	}
}
