using System.Runtime.InteropServices;

namespace NationalInstruments.MeasurementStudio.Interfaces80
{
    /// <summary>
    /// What is active in the host: project, document and the item selected in the solution.
    /// </summary>
    [Guid("5CA6D309-E336-48C4-B22E-868EC0F1D35E")]
    public interface IMsShell
    {
        EnvDTE.Project ActiveProject { get; }
        EnvDTE.Document ActiveDocument { get; }
        EnvDTE.UIHierarchyItem CurrentlySelectedItem { get; }
    }
}
