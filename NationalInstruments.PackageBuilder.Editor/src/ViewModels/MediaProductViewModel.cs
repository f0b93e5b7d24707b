/*
 * Exposes one product from an installer suite as a selectable list item. Its name, description and
 * package fields pass straight through from the wrapped definition, while the installer path and
 * the selection state are kept on the item itself.
 */
using DevExpress.Mvvm.DataAnnotations;
using NationalInstruments.PackageManagement.Deployment;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    [POCOViewModel]
    public class MediaProductViewModel : IMediaProductViewModel
    {
        /// <summary>
        /// Virtual so the DevExpress POCO proxy raises change notifications when a suite or the
        /// dialog changes the check box. It starts selected until a caller overrides it.
        /// </summary>
        public virtual bool Selected { get; set; } = true;
        public bool IsSelectable { get; set; } = true;

        public MediaProductViewModel(string path, MediaProductDefinition mediaProductDefinition)
        {
            Path = path;
            MediaProductDefinition = mediaProductDefinition;
        }

        public MediaProductDefinition MediaProductDefinition { get; }
        public virtual string Path { get; protected set; }
        public string Name => MediaProductDefinition.Name;
        public string ShortDescription => MediaProductDefinition.ShortDescription;
        public string MajorVersion => MediaProductDefinition.MajorVersion;
        public string PackageName => MediaProductDefinition.PackageName;
        public string PackageVersion => MediaProductDefinition.PackageVersion;
        public string Architecture => MediaProductDefinition.Architecture;
        public string Section => MediaProductDefinition.Section;        
    }
}
