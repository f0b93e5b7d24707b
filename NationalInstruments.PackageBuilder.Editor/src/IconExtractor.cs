/*
 * Loads the icon for a source item's file from its absolute path at the jumbo size through the
 * native icon loader; GetIcon is virtual, so a subclass can supply icons another way.
 */
using System.Drawing;
using NationalInstruments.PackageBuilder.Engine.Models;
using static NationalInstruments.PackageBuilder.Editor.NativeMethods;

namespace NationalInstruments.PackageBuilder.Editor
{
    public class IconExtractor
    {
        /// <summary>
        /// Primary function to retrieve the file icon
        /// </summary>
        public virtual Icon GetIcon(ISourceItem sourceItem)
        {
            return LoadIconFromFile(sourceItem.AbsolutePath, IconSize.JumboIconSize);
        }
    }
}
