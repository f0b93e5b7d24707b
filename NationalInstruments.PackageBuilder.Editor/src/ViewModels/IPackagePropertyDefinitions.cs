using System.Collections.Generic;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// Properties pane definitions of a package, added to those of its distribution.
    /// </summary>
    public interface IPackagePropertyDefinitions : IList<PropertyDefinition>
    {
    }
}
