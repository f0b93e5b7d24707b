/*
 * Exposes the open solution, its file name and a least-recently-used list of recent solutions. It
 * has methods to load a solution, optionally skipping the close step, to save, to save as, and to
 * prompt to save first.
 */
namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    using System.ComponentModel;
    using System.Threading.Tasks;
    using Engine.Models;

    public interface ISolutionViewModel : INotifyPropertyChanged
    {
        ISolution Solution { get; }

        string SolutionFileName { get; }

        ObservableLeastRecentlyUsedList<string> RecentSolutions { get; }
        bool PromptToSaveBeforeClosingSolution();
        bool CheckAndPromptForSaveSolution(string savePromptMessage, string savePromptTitle);
        Task<bool> LoadSolutionAsync(string solutionPath, bool skipClose = false);
        bool ShowSaveAsDialog();
        bool Save();
    }
}
