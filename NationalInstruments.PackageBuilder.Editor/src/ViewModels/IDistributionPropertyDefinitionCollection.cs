using System.Collections.Generic;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// Properties pane definitions of a distribution.
    /// </summary>
    public interface IDistributionPropertyDefinitionCollection : IList<PropertyDefinition>
    {
    }
}
