using System.Collections.Generic;

namespace NationalInstruments.MeasurementStudio.Interfaces80
{
    /// <summary>
    /// A provider of the parameter assistant: a set of properties shown in the assistant's grid,
    /// grouped in a filter category and tied to the assemblies it supports.
    /// </summary>
    public interface IMsParameterAssistantProvider
    {
        /// <summary>Gets the filter category of the provider.</summary>
        string Category { get; }

        /// <summary>Gets or sets whether the grid shows the provider's properties.</summary>
        bool Visible { get; set; }

        /// <summary>Gets the names of the assemblies whose reference turns the provider's category on.</summary>
        List<string> SupportedAssemblies { get; }
    }
}
