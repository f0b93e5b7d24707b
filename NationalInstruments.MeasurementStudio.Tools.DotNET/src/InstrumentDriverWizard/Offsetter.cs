using System;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard
{
	/// <summary>
	/// Creates an IDisposable <see cref="System.IDisposable"/> object which automatically resets a 
	/// <see cref="NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard.Reader"/> to its original 
	/// position. 
	/// </summary>
	internal class Offsetter : IDisposable
	{
		private Reader _reader;
		private long _oldPosition;

		public Offsetter(Reader reader, long offset)
		{
			ParameterCheck.ValidateNotNull(reader, "reader");
			ParameterCheck.ValidateRange(offset, long.MinValue, long.MaxValue, "offset");
			
			_reader = reader;
			_oldPosition = _reader.Position;
			// The position is changed at once on construction. It is put back only when the
			// Offsetter is disposed, so it has to be used in a using block.
			_reader.Position = offset;
		}

        void IDisposable.Dispose()
        {
            _reader.Position = _oldPosition;
        }
	}
}
