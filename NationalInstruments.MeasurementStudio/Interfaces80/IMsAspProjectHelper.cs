/*
 * Declares the project helper for web site and web application projects. On top of
 * IMsProjectHelper, it reads a project's licensed class libraries, offers a library dialog and
 * applies a chosen library list.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace NationalInstruments.MeasurementStudio.Interfaces80
{
    /// <summary>
    /// The project helper of web site and web application projects.
    /// </summary>
    [Guid("2A32BEB2-74BD-469E-85C0-245AC4D1EC91")]
    public interface IMsAspProjectHelper : IMsProjectHelper
    {
        List<IMsDotNETClassLibrary> GetLicensedClassLibraryReferences(EnvDTE.Project project);
        /// <summary>
        /// The two flags choose whether project references and the .licx file are updated.
        /// </summary>
        void Update(List<IMsDotNETClassLibrary> classLibraries, bool updateReferences, bool updateLicxFile);
        EnvDTE.wizardResult ShowClassLibrariesDialog(string wizardTitle, bool projectExists, List<IMsDotNETClassLibrary> classLibraries);
    }
}
