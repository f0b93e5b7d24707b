using System;

namespace NationalInstruments.MeasurementStudio.Interfaces80
{
    /// <summary>
    /// Reports errors to the user or to the event log.
    /// </summary>
    public interface IMsError
    {
        void HandleException(Exception exception, string suggestion, ErrorType errorType);
    }
}
