// Stand-in for Visual Studio's web site project automation model (VsWebSite), which no package
// serves: the members the web project helpers call.
using System.Collections;

namespace VsWebSite
{
    /// <summary>The automation object of a web site project (EnvDTE.Project.Object).</summary>
    public interface VSWebSite
    {
        EnvDTE.Project Project { get; }
        AssemblyReferences References { get; }
        VSWebSiteEvents VSWebSiteEvents { get; }
    }

    /// <summary>The event sources of a web site.</summary>
    public interface VSWebSiteEvents
    {
        AssemblyReferencesEvents AssemblyReferencesEvents { get; }
    }

    /// <summary>The assembly references of a web site.</summary>
    public interface AssemblyReferences : IEnumerable
    {
        int Count { get; }
        AssemblyReference Item(object index);
        AssemblyReference AddFromGAC(string assemblyName);
        AssemblyReference AddFromFile(string path);
    }

    /// <summary>One assembly reference of a web site.</summary>
    public interface AssemblyReference
    {
        string Name { get; }
        string StrongName { get; }
        string FullPath { get; }
        void Remove();
    }

    public delegate void _dispAssemblyReferencesEvents_AssemblyReferenceAddedEventHandler(AssemblyReference AssemblyRef);
    public delegate void _dispAssemblyReferencesEvents_AssemblyReferenceRemovedEventHandler(AssemblyReference AssemblyRef);

    /// <summary>Raised when a web site's assembly references change.</summary>
    public interface AssemblyReferencesEvents
    {
        event _dispAssemblyReferencesEvents_AssemblyReferenceAddedEventHandler AssemblyReferenceAdded;
        event _dispAssemblyReferencesEvents_AssemblyReferenceRemovedEventHandler AssemblyReferenceRemoved;
    }
}
