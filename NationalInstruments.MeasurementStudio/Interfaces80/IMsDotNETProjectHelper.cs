/*
 * Declares the project helper for C# and Visual Basic projects. It adds a default namespace,
 * reading of licensed library references, a library dialog and an update from a library list.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace NationalInstruments.MeasurementStudio.Interfaces80
{
    /// <summary>
    /// The project helper of C# and Visual Basic projects.
    /// </summary>
    [Guid("970B823A-06D2-479D-82A0-8D5ED272525D")]
    public interface IMsDotNETProjectHelper : IMsProjectHelper
    {
        string DefaultNamespace { get; }
        List<IMsDotNETClassLibrary> GetLicensedClassLibraryReferences(EnvDTE.Project project);
        /// <summary>
        /// This takes only the list, with no flags for references or the .licx file as in the web
        /// helper.
        /// </summary>
        void Update(List<IMsDotNETClassLibrary> classLibraries);
        EnvDTE.wizardResult ShowClassLibrariesDialog(string wizardTitle, bool projectExists, List<IMsDotNETClassLibrary> classLibraries);
    }
}
