using System;
using NationalInstruments.MeasurementStudio.Interfaces80;

namespace NationalInstruments.MeasurementStudio
{
    /// <summary>
    /// Reports an exception through the host's error service, or to the event log when there is
    /// none.
    /// </summary>
    public static class ExceptionHandler
    {
        public static void HandleException(IServiceProvider serviceProvider, Exception exception, string suggestion)
        {
            HandleException(serviceProvider, exception, suggestion, ErrorType.Error);
        }

        public static void HandleException(IServiceProvider serviceProvider, Exception exception, string suggestion, ErrorType errorType)
        {
            IMsError errorService = null;
            try
            {
                errorService = serviceProvider == null ? null : serviceProvider.GetService(typeof(IMsError)) as IMsError;
            }
            catch (Exception)
            {
                // A provider that fails to answer is treated as one with no error service.
            }

            if (errorService != null)
            {
                errorService.HandleException(exception, suggestion, errorType);
            }
            else
            {
                Win32.EventLog.Write(string.Format(System.Globalization.CultureInfo.CurrentCulture, PublicResources.ErrorMessageFormat,
                    exception == null ? PublicResources.UnExpectedError : exception.Message,
                    exception == null ? PublicResources.Unknown : exception.GetType().Name,
                    suggestion,
                    exception == null ? string.Empty : exception.StackTrace));
            }
        }
    }
}
