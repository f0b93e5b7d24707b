using System;
using System.Text;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard
{
	/// <summary>
	/// Represents a Driver Function parameter.
	/// </summary>
	internal class Parameter
	{
		private readonly string _name = string.Empty;
		private readonly string _help = string.Empty;
		private Type _type = typeof(int);
		private readonly ParameterDirection _direction;

		#region Internal Constructors
		
		internal Parameter(ControlInfo info, TransformString makeUnique)
        {
			ParameterCheck.ValidateNotNull(info, "info");
        	ParameterCheck.ValidateNotNull(makeUnique, "makeUnique");

			// The cleaned-up name is passed through makeUnique so that no two parameters clash,
			// and none clashes with the function name.
			_name = makeUnique(SafeName.Parameter(info.Label));
            _direction = info.ControlType == ControlType.Output ? ParameterDirection.Out : ParameterDirection.In;
            _type = info.Type;
            _help = info.Help;

			// Output string parameters are turned into StringBuilder inputs, so the callee can
			// fill a buffer that the caller allocates.
			if (_direction == ParameterDirection.Out && _type == typeof(String))
			{
				_direction = ParameterDirection.In;
				_type = typeof(StringBuilder);
			}
        }

		#endregion

		#region Properties

		/// <summary> 
		/// Returns the display name of the <see cref="NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard.Parameter"/>. 
		/// </summary>
		/// <value> Name of the Parameter. </value>
		public string Name
		{
			get
			{
				return _name;
			}
		}

		/// <summary> Returns the help context of the <see cref="NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard.Parameter"/>. 
		/// </summary>
		/// <value> Help context of the Parameter. </value>
		public string Help
		{
			get
			{
				return _help;
			}
		}

		/// <summary>
		/// Gets the <see cref="System.Type"/> of the <see cref="NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard.Parameter"/>. 
		/// </summary>
		/// <value><see cref="System.Type"/>  of the <see cref="NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard.Parameter"/>. 
		/// </value>
		public Type Type
		{
			get
			{
				return _type;
			}
			set
			{
				_type = value;
			}
		}

		/// <summary>
		/// Gets the direction of the <see cref="NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard.Parameter"/> 
		/// using the <see cref="ParameterDirection"/> specifier.
		/// </summary>
		/// <value><see cref="ParameterDirection"/> of the <see cref=
		/// "NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard.Parameter"/>. 
		/// </value>
		public ParameterDirection Direction
		{
			get
			{
				return _direction;
			}
		}

		/// <summary>
		/// Returns a <see cref="System.Boolean"/> indicating that the <see cref="NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard.Parameter"/> 
		/// is a bool.
		/// </summary>
		/// <value><see cref="System.Boolean"/>  specifying whether the <see cref="NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard.Parameter"/> 
		///  is a bool.
		/// </value>
		public bool IsBool
		{
			get
			{
				return Type == typeof(bool);
			}
		}

		#endregion
	}
}
