/*
 * Declares the holder of the open solution, which reports its property changes and can create,
 * asynchronously load, save to a given location, and close that solution.
 */
using System.ComponentModel;
using System.Threading.Tasks;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// Holds the open solution: creates, loads, saves and closes it.
    /// </summary>
    public interface ISolutionProvider : INotifyPropertyChanged
    {
        ISolution Solution { get; }

        bool HasSaveLocation { get; }

        void NewSolution(bool skipClose);

        Task<SolutionLoadResult> TryLoadSolutionAsync(string solutionPath, bool skipClose);

        /// <summary>
        /// The outcome comes back as a bool, with errorMessage as an out parameter for the text.
        /// </summary>
        bool TrySaveSolution(string solutionSaveLocation, out string errorMessage);

        void CloseSolution();
    }
}
