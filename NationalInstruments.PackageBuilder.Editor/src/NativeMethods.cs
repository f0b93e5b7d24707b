using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace NationalInstruments.PackageBuilder.Editor
{
    /// <summary>
    /// Shell calls that give the icon Windows shows for a file.
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>
        /// The system image list to take the icon from.
        /// </summary>
        public enum IconSize
        {
            /// <summary> 256 by 256 pixels (SHIL_JUMBO). </summary>
            JumboIconSize = 4
        }

        private const uint SHGFI_SYSICONINDEX = 0x4000;
        private const int ILD_TRANSPARENT = 0x1;
        private static readonly Guid IID_IImageList = new Guid("46EB5926-582E-4017-9FDF-E8998DAA0950");

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct SHFILEINFO
        {
            public IntPtr hIcon;
            public int iIcon;
            public uint dwAttributes;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        }

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbFileInfo, uint uFlags);

        [DllImport("shell32.dll")]
        private static extern int SHGetImageList(int iImageList, ref Guid riid, out IntPtr ppv);

        [DllImport("comctl32.dll")]
        private static extern IntPtr ImageList_GetIcon(IntPtr himl, int i, int flags);

        [DllImport("user32.dll")]
        private static extern bool DestroyIcon(IntPtr hIcon);

        /// <summary>
        /// Gets the file's icon in the given size, or null when the shell has none for it.
        /// </summary>
        public static Icon LoadIconFromFile(string path, IconSize size)
        {
            var fileInfo = new SHFILEINFO();
            if (SHGetFileInfo(path, 0, ref fileInfo, (uint)Marshal.SizeOf(fileInfo), SHGFI_SYSICONINDEX) == IntPtr.Zero)
            {
                return null;
            }

            // The image list pointer doubles as the list's handle.
            var iid = IID_IImageList;
            if (SHGetImageList((int)size, ref iid, out var imageList) != 0)
            {
                return null;
            }

            var iconHandle = ImageList_GetIcon(imageList, fileInfo.iIcon, ILD_TRANSPARENT);
            if (iconHandle == IntPtr.Zero)
            {
                return null;
            }

            // The copy owns its own handle, so the shell's one is freed here.
            var icon = (Icon)Icon.FromHandle(iconHandle).Clone();
            DestroyIcon(iconHandle);
            return icon;
        }
    }
}
