using System.Collections.Generic;
using System.Linq;

namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// Maps physical paths to logical ones. A logical path is a root directory's
    /// logical name followed by the path below that root.
    /// </summary>
    public abstract class RootDirectoryMapper<T> where T : RootDirectory
    {
        private static readonly char[] Separators = { NiLongPath.DirectorySeparatorChar, NiLongPath.AltDirectorySeparatorChar };

        public abstract IEnumerable<T> RootDirectories { get; }

        /// <summary>
        /// The root directory holding physicalPath, other than those to ignore; the deepest when
        /// several do, the first listed when they are equally deep. Null if none.
        /// </summary>
        public T GetRootDirectoryOfPhysicalPath(string physicalPath, T[] directoriesToIgnore)
        {
            return RootDirectories
                .Where(root => !string.IsNullOrEmpty(root.PhysicalPath) && !directoriesToIgnore.Contains(root) && physicalPath.PathStartsWith(root.PhysicalPath))
                .OrderByDescending(root => root.PhysicalPath.TrimEnd(Separators).Length)
                .FirstOrDefault();
        }

        /// <summary>
        /// The logical path of physicalPath; a path under no root directory stays as it is.
        /// </summary>
        public string ConvertPhysicalPathToLogicalName(string physicalPath)
        {
            var root = GetRootDirectoryOfPhysicalPath(physicalPath, new T[0]);
            return root == null ? physicalPath : Rebase(physicalPath, root.PhysicalPath, root.LogicalName);
        }

        private static string Rebase(string path, string oldBase, string newBase)
        {
            var relativePath = path.Substring(oldBase.TrimEnd(Separators).Length).TrimStart(Separators);
            return relativePath.Length == 0 ? newBase : NiLongPath.Combine(newBase, relativePath);
        }
    }
}
