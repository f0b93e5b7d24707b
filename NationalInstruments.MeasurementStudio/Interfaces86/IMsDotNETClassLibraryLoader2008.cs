using System.Collections.Generic;
using NationalInstruments.MeasurementStudio.Interfaces80;

namespace NationalInstruments.MeasurementStudio.Interfaces86
{
    /// <summary>
    /// Finds the product's installed class libraries.
    /// </summary>
    public interface IMsDotNETClassLibraryLoader2008
    {
        List<IMsDotNETClassLibrary> AllClassLibraries { get; }
        List<IMsDotNETClassLibrary> MStudioClassLibraries { get; }
        void Load();
        void Load(SupportedProjectType projectType);
        void Reset();
        IMsDotNETClassLibrary LoadClassLibraryFromFile(string fileName);
    }
}
