/*
 * Holds a System.Drawing icon together with its WPF bitmap so callers can use either; only the
 * icon can be replaced after construction.
 */
namespace NationalInstruments.PackageBuilder.Editor
{
    using System.Drawing;
    using System.Windows.Media.Imaging;

    public class IconInfo
    {
        public Icon Icon { get; set; }

        public BitmapSource ImageSource { get; }

        public IconInfo(Icon icon, BitmapSource imageSource)
        {
            Icon = icon;
            ImageSource = imageSource;
        }
    }
}
