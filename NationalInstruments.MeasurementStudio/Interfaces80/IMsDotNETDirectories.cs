using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace NationalInstruments.MeasurementStudio.Interfaces80
{
    /// <summary>
    /// The directories and licence strings of the .NET tools.
    /// </summary>
    [Guid("61878FAE-9148-4386-982C-EC93DF74DDB7")]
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
