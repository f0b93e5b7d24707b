using System.ComponentModel.DataAnnotations;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// Represents the different ways a package can be installed depending on its role.
    /// </summary>
    public enum InstallationBehavior
    {
        /// <summary>
        /// The Display names are the text the user sees. Only the two optional behaviours offer a
        /// checkbox to the person installing.
        /// </summary>
        [Display(Name = "Always Install")]
        AlwaysInstall,

        [Display(Name = "Optionally Install (checked by default)")]
        CheckedByDefault,

        [Display(Name = "Optionally Install (unchecked by default)")]
        UncheckedByDefault
    }
}
