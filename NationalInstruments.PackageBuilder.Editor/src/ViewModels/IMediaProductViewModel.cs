using NationalInstruments.PackageManagement.Deployment;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// View model of a product on installer media.
    /// </summary>
    public interface IMediaProductViewModel
    {
        /// <summary>
        /// Whether the product is selected.
        /// </summary>
        bool Selected { get; set; }

        /// <summary>
        /// Whether the product can be selected.
        /// </summary>
        bool IsSelectable { get; set; }

        /// <summary>
        /// Definition of the product on the media.
        /// </summary>
        MediaProductDefinition MediaProductDefinition { get; }

        /// <summary>
        /// Path of the product.
        /// </summary>
        string Path { get; }

        /// <summary>
        /// Name of the product.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Short description of the product.
        /// </summary>
        string ShortDescription { get; }

        /// <summary>
        /// Major version of the product.
        /// </summary>
        string MajorVersion { get; }

        /// <summary>
        /// Name of the package of the product.
        /// </summary>
        string PackageName { get; }

        /// <summary>
        /// Version of the package of the product.
        /// </summary>
        string PackageVersion { get; }

        /// <summary>
        /// Architecture of the product.
        /// </summary>
        string Architecture { get; }

        /// <summary>
        /// Section of the product.
        /// </summary>
        string Section { get; }
    }
}
