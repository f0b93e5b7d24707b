using System.Runtime.InteropServices;
using System;

namespace NationalInstruments.MeasurementStudio.Interfaces80
{
    /// <summary>
    /// Reports errors to the user or to the event log.
    /// </summary>
    [Guid("9E409429-1553-47EE-ACD2-6DFD245680A6")]
    public interface IMsError
    {
        void HandleException(Exception exception, string suggestion, ErrorType errorType);
    }
}
