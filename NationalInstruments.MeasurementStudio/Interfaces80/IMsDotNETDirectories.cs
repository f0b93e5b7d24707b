using System.Collections.Generic;

namespace NationalInstruments.MeasurementStudio.Interfaces80
{
    /// <summary>
    /// The directories and licence strings of the .NET tools.
    /// </summary>
    public interface IMsDotNETDirectories
    {
        /// <summary>Gets the class library directories.</summary>
        List<string> ClassLibraries { get; }

        /// <summary>Gets the licence strings.</summary>
        List<string> Licenses { get; }

        /// <summary>Gets the project templates cache directory.</summary>
        string VisualStudioProjectTemplatesCache { get; }

        /// <summary>Gets the item templates cache directory.</summary>
        string VisualStudioItemTemplatesCache { get; }
    }
}
