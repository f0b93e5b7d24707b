namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// The shell viewmodel implements "friend class" patterns for all "surface" members of
    /// the shell UI. It turns the various surface
    /// viewmodels to encapsulate interactions between any of the parts of a viewmodel graph into calls
    /// on the shell viewmodel. The shell acts as a public conduit for working with objects across the
    /// entire MVVM application. The concept of a friend class comes from C++ but is a familiar enough
    /// OOP pattern that it can be communicated that way in C#; or any language amenable to MVVM.
    /// </summary>
    public interface IShellViewModel
    {
        /// <summary>
        /// The shell exposes the application commands and the solution, so other view models can
        /// reach them through one object.
        /// </summary>
        IApplicationCommandViewModel ApplicationCommandViewModel { get; }
        ISolutionViewModel SolutionViewModel { get; }
    }
}
