namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// The outcome of loading a solution: success, or the reason it failed; a load that succeeded
    /// may still carry warnings.
    /// </summary>
    public class SolutionLoadResult
    {
        private readonly bool _succeeded;

        public SolutionLoadResult(bool succeeded, string failureMessage = null, string warningMessage = null)
        {
            _succeeded = succeeded;
            FailureMessage = failureMessage;
            WarningMessage = warningMessage;
        }

        public string FailureMessage { get; }

        public string WarningMessage { get; }

        public bool ToBoolean() => _succeeded;
    }
}
