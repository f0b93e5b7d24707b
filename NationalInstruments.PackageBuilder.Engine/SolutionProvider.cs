using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// Holds the open solution: a new one, one loaded from its solution file, or none once closed.
    /// A solution is named after its file.
    /// </summary>
    internal class SolutionProvider : ISolutionProvider
    {
        private readonly Func<Solution> _solutionFactory;
        private readonly SolutionFile _solutionFile;
        private readonly ILogger _logger;
        private Solution _solution;

        public SolutionProvider(Func<Solution> solutionFactory, SolutionFile solutionFile, ILogger logger)
        {
            _solutionFactory = solutionFactory;
            _solutionFile = solutionFile;
            _logger = logger;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public ISolution Solution => _solution;

        public bool HasSaveLocation => !string.IsNullOrEmpty(_solution?.SaveLocation);

        /// <summary>
        /// Unless skipClose is set, the open solution is closed first.
        /// </summary>
        public void NewSolution(bool skipClose)
        {
            if (!skipClose)
            {
                CloseSolution();
            }
            SetSolution(_solutionFactory());
        }

        /// <summary>
        /// The open solution stays when the load fails; otherwise, unless skipClose is set, it is
        /// closed before the loaded one takes its place.
        /// </summary>
        public async Task<SolutionLoadResult> TryLoadSolutionAsync(string solutionPath, bool skipClose)
        {
            var solution = _solutionFactory();
            solution.SaveLocation = solutionPath;
            solution.Name = Path.GetFileNameWithoutExtension(solutionPath);
            var result = await _solutionFile.ReadAsync(solutionPath, solution, CancellationToken.None);
            if (!result.ToBoolean())
            {
                _logger.Error(result.FailureMessage, Operation.Loading, Duration.Instantaneous);
                return result;
            }
            if (!skipClose)
            {
                CloseSolution();
            }
            SetSolution(solution);
            _logger.Info($"Loaded solution {solutionPath}.", Operation.Loading, Duration.Instantaneous);
            if (result.WarningMessage != null)
            {
                _logger.Warn(result.WarningMessage, Operation.Loading);
            }
            return result;
        }

        /// <summary>
        /// The solution takes the file's location and name once it is written.
        /// </summary>
        public bool TrySaveSolution(string solutionSaveLocation, out string errorMessage)
        {
            try
            {
                _solutionFile.Write(_solution, solutionSaveLocation);
            }
            catch (Exception exception) when (exception is IOException || exception is UnauthorizedAccessException || exception is ArgumentException || exception is NotSupportedException)
            {
                errorMessage = MessageMetadata.SolutionFileNotSaved.Message.FormatUserText(solutionSaveLocation, exception.Message);
                _logger.LogExceptionInternally(errorMessage, exception, typeof(SolutionProvider));
                return false;
            }
            _solution.SaveLocation = solutionSaveLocation;
            _solution.Name = Path.GetFileNameWithoutExtension(solutionSaveLocation);
            RaisePropertyChanged(nameof(HasSaveLocation));
            errorMessage = null;
            return true;
        }

        /// <summary>
        /// The solution is dropped without a change notice: the editor's views read Solution on
        /// each notice, and the editor opens a new solution right after (NewSolution announces it).
        /// </summary>
        public void CloseSolution()
        {
            _solution = null;
        }

        private void SetSolution(Solution solution)
        {
            _solution = solution;
            RaisePropertyChanged(nameof(Solution));
            RaisePropertyChanged(nameof(HasSaveLocation));
        }

        private void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
