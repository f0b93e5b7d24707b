/*
 * Produces icons for source and distribution items as an Icon paired with a WPF bitmap. A lookup
 * first tries a per-instance cache keyed by file extension. On a miss, it extracts the icon from
 * the file through IconExtractor and stores it under that extension unless the extension is
 * excluded. Items that are disconnected, have no source or have a missing source get the system
 * warning icon instead and never touch the cache.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Editor
{
    public class IconHelper
    {
        /// <summary>
        /// Keys use the dictionary's default comparer, so extensions that differ only in case are
        /// cached separately.
        /// </summary>
        private readonly Dictionary<string, IconInfo> _fileExtensionImageCache;
        private readonly IconExtractor _iconExtractor;
        /// <summary>
        /// Files with no extension, executables and installers are never cached, so each such file
        /// is extracted from its own path on every request.
        /// </summary>
        private static readonly string[] FileExtensionCacheExclusionList = { string.Empty, ".exe", ".msi" };

        public IconHelper(IconExtractor iconExtractor)
        {
            _fileExtensionImageCache = new Dictionary<string, IconInfo>();
            _iconExtractor = iconExtractor;
        }

        public IconHelper() : this(new IconExtractor())
        {
        }

        public IconInfo GetIconForDocument(IDistributionItem distributionItem)
        {
            if (!distributionItem.Connected || distributionItem.SourceItem == null || distributionItem.SourceItem.IsMissing)
            {
                return GetIconInfo(SystemIcons.Warning);
            }
            // The cache is consulted first and extraction runs only on a miss, which keeps
            // CacheIcon's Add from meeting an existing key.
            return GetIconFromCache(distributionItem.SourceItem) ?? GetIconFromFile(distributionItem.SourceItem);
        }

        public IconInfo GetIconForDocument(ISourceItem sourceItem)
        {
            return GetIconFromCache(sourceItem) ?? GetIconFromFile(sourceItem);
        }

        private IconInfo GetIconFromCache(ISourceItem sourceItem)
        {
            IconInfo icon = null;
            // A null extension becomes the empty string, which is on the exclusion list, so such
            // files never hit the cache.
            var fileExtension = NiLongPath.GetExtension(sourceItem.AbsolutePath) ?? string.Empty;
            if (_fileExtensionImageCache.ContainsKey(fileExtension))
            {
                icon = _fileExtensionImageCache[fileExtension];
            }
            return icon;
        }

        private IconInfo GetIconFromFile(ISourceItem sourceItem)
        {
            var icon = _iconExtractor.GetIcon(sourceItem);
            // A null icon is neither converted nor cached, so the next request for the same
            // extension tries the file again.
            if (icon == null) 
                return null;
            var iconInfo = GetIconInfo(icon);
            CacheIcon(sourceItem, iconInfo);
            return iconInfo;
        }

        private static IconInfo GetIconInfo(Icon icon)
        {
            var bitmapSource = Imaging.CreateBitmapSourceFromHIcon(icon.Handle, System.Windows.Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            return new IconInfo(icon, bitmapSource);
        }

        private void CacheIcon(ISourceItem sourceItem, IconInfo iconInfo)
        {
            var fileExtension = NiLongPath.GetExtension(sourceItem.AbsolutePath) ?? string.Empty;
            if (FileExtensionCacheExclusionList.Contains(fileExtension)) return;
            _fileExtensionImageCache.Add(fileExtension, iconInfo);
        }
    }
}
