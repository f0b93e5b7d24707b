/*
 * Declares the loader of the product's installed class libraries. The Load overloads fill the
 * AllClassLibraries and MStudioClassLibraries lists, with no filter, for a project-type flag, or
 * for a given .NET or web project helper.
 */
using System.Runtime.InteropServices;
using System.Collections.Generic;
using NationalInstruments.MeasurementStudio.Interfaces80;

namespace NationalInstruments.MeasurementStudio.Interfaces86
{
    /// <summary>
    /// Finds the product's installed class libraries.
    /// </summary>
    [Guid("7714D378-BA68-42AB-8BA1-5199B5C445B5")]
    public interface IMsDotNETClassLibraryLoader2008
    {
        List<IMsDotNETClassLibrary> AllClassLibraries { get; }
        List<IMsDotNETClassLibrary> MStudioClassLibraries { get; }
        void Load();
        void Load(SupportedProjectType projectType);
        void Load(IMsDotNETProjectHelper projectHelper);
        void Load(IMsAspProjectHelper projectHelper);
        void Reset();
        /// <summary>
        /// This returns one library built from a named file, apart from the two lists.
        /// </summary>
        IMsDotNETClassLibrary LoadClassLibraryFromFile(string fileName);
    }
}
