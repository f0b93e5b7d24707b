/*
 * Opens help, either the default help or a given module's topic.
 */
namespace NationalInstruments.PackageBuilder.Editor
{
    public interface IHelpViewerService
    {
        void LaunchHelp();
        void LaunchHelp(string helpModule, string topic);
    }
}
