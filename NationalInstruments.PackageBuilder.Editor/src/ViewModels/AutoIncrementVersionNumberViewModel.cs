using System.ComponentModel.DataAnnotations;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// Which field of the version number is incremented automatically.
    /// </summary>
    public enum AutoIncrementVersionNumberViewModel
    {
        /// <summary>
        /// Increment the patch field.
        /// </summary>
        [Display(Name = "Patch (3rd field)")]
        Update,

        /// <summary>
        /// Increment the build field.
        /// </summary>
        [Display(Name = "Build (4th field)")]
        Build,

        /// <summary>
        /// Do not increment the version number.
        /// </summary>
        [Display(Name = "None")]
        None
    }
}
