using System.Windows.Media.Imaging;

namespace NationalInstruments.PackageBuilder.Editor
{
    /// <summary>
    /// Represents an object (VM or Image loader) that when provided
    /// with a node type returns the corresponding Image. Note that this
    /// interface is intentionally very small.
    /// </summary>
    public interface ITreeImageSelector
    {
        /// <summary>
        /// Given the node type it returns the corresponding image.
        /// </summary>
        BitmapImage GetImageByNodeType(NodeType nodeType);
    }
}
