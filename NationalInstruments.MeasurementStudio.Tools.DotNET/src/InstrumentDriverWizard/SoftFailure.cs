/*
 * Carries non-fatal problems from parsing code to whoever listens. Handlers join or leave one
 * static event shared by all callers. OnFailure calls every subscribed handler synchronously, in
 * subscription order, and drops the failure when none is subscribed.
 */
namespace NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard
{
    internal static class SoftFailure
    {
        public delegate void Failure(IFailure failureObject); 
        private static event Failure _failureEvent;

        public static void AddHandler(Failure f)
        {
            ParameterCheck.ValidateNotNull(f, "f");

            _failureEvent += f;
        }

        public static void RemoveHandler(Failure f)
        {
            ParameterCheck.ValidateNotNull(f, "f");

            _failureEvent -= f;
        }

        public static void OnFailure(IFailure failureObject)
        {
            ParameterCheck.ValidateNotNull(failureObject, "failureObject");

            if (_failureEvent != null)
            {
                _failureEvent(failureObject);
            }
        }
    }
}
