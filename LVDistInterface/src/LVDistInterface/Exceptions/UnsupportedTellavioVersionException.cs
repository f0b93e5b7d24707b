using System;

namespace LVDistInterface.Exceptions
{
    public class UnsupportedTellavioVersionException : Exception
    {
        /// <summary>
        /// Takes the version as a year number; 2019 gives "Unsupported TellaVio version 2019."
        /// </summary>
        public UnsupportedTellavioVersionException(int tellavioVersionYear) : 
            base($"Unsupported TellaVio version {tellavioVersionYear}.")
        {
            TellavioVersionYear = tellavioVersionYear;
        }

        public int TellavioVersionYear { get; }
    }
}
