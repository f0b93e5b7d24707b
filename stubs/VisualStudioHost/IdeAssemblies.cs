// Stand-in for the parts of the IDE's own assemblies that the shell's package framework uses and
// that no package serves: PresentationFramework's application object (Mono has no WPF) and the
// IDE's internal interop assembly. The host hands its own assembly to the runtime when one of them
// is asked for (see Host), so that the types below answer for them.
namespace System.Windows
{
    /// <summary>
    /// The IDE's application object. The IDE is a WPF application, and the shell's helpers ask its
    /// application object for the dispatcher of the IDE's user interface thread; it is made on the
    /// thread that first asks for it, the host's user interface thread.
    /// </summary>
    public class Application : Threading.DispatcherObject
    {
        /// <summary>
        /// Gets the IDE's application object.
        /// </summary>
        public static Application Current { get; } = new Application();
    }

    public enum ResourceDictionaryLocation
    {
        None,
        SourceAssembly,
        ExternalAssembly,
    }

    /// <summary>
    /// Where an assembly keeps its WPF themes; the framework's assemblies carry it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class ThemeInfoAttribute : Attribute
    {
        public ThemeInfoAttribute(ResourceDictionaryLocation themeDictionaryLocation, ResourceDictionaryLocation genericDictionaryLocation)
        {
        }
    }
}

namespace Microsoft.Internal.VisualStudio.Shell.Interop
{
    using Microsoft.VisualStudio.Shell.Interop;

    /// <summary>
    /// The service type of the IDE's unified settings, which the host does not offer.
    /// </summary>
    public interface SVsUnifiedSettingsManager
    {
    }

    /// <summary>
    /// The private side of the IDE's UI context manager, which the host does not offer.
    /// </summary>
    public interface IVsUIContextManagerPrivate
    {
        void InvokeCallbackUnderLock(System.Guid[] contexts, UnderLockCallback callback);
    }

    public delegate void UnderLockCallback(ContextStateInfo[] contexts);

    public struct ContextStateInfo
    {
        public UIContextState State;
    }

    /// <summary>
    /// The IDE's control of the settings it imports lazily, which the host does not offer.
    /// </summary>
    public interface IVsProfileLazyImportControl
    {
        void CompletePendingLazyImportsForLoadedPackages();
    }
}
