namespace NationalInstruments.MeasurementStudio.Interfaces80
{
    /// <summary>
    /// What is active in the host: project, document and the item selected in the solution.
    /// </summary>
    public interface IMsShell
    {
        EnvDTE.Project ActiveProject { get; }
        EnvDTE.Document ActiveDocument { get; }
        EnvDTE.UIHierarchyItem CurrentlySelectedItem { get; }
    }
}
