/*
 * Splits a path on the directory separator into non-empty segments and records, for each one, the
 * path combined up to it. Enumeration yields every segment except the last. The last is exposed
 * separately as LeafSegment, so callers can walk the parent folders and then handle the leaf.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NationalInstruments.PackageBuilder.Engine;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    public class PathSegmentCollection : IEnumerable<PathSegment>
    {
        private readonly IList<PathSegment> _pathSegments;

        public PathSegmentCollection(string pathToSegment)
        {
            _pathSegments = new List<PathSegment>();
            var currentPath = string.Empty;
            foreach (var segment in GetPathAsListOfSegments(pathToSegment))
            {
                // For the pieces dir and sub, the stored paths are dir and then dir combined with
                // sub.
                currentPath = Combine(currentPath, segment);
                _pathSegments.Add(new PathSegment(segment, currentPath));
            }
        }

        /// <summary>
        /// Null when the path contains no non-empty segments.
        /// </summary>
        public PathSegment LeafSegment => _pathSegments.LastOrDefault();

        public IEnumerator<PathSegment> GetEnumerator()
        {
            var copyOfPathSegments = _pathSegments.ToList();
            // Works on a copy and stops while one item remains, so the leaf is never yielded; a
            // path with zero or one segment enumerates nothing.
            while (copyOfPathSegments.Count > 1)
            {
                var pathSegment = copyOfPathSegments[0];
                copyOfPathSegments.RemoveAt(0);
                yield return pathSegment;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public int Count()
        {
            return _pathSegments.Count;
        }

        /// <summary>
        /// When joining paths together, if <paramref name="directoryOrFile"/> is absolute unexpected behavior can occur. This method handles this case robustly.
        /// </summary>
        private static string Combine(string path, string directoryOrFile)
        {
            if (!NiLongPath.IsPathRooted(directoryOrFile))
            {
                return NiLongPath.Combine(path, directoryOrFile);
            }
            // A rooted segment restarts the accumulated path and gets a trailing separator.
            return directoryOrFile + NiLongPath.DirectorySeparatorChar;
        }

        private static IEnumerable<string> GetPathAsListOfSegments(string path)
        {
            // Empty pieces from leading, doubled or trailing separators are dropped. A null path
            // throws.
            return path.Split(NiLongPath.DirectorySeparatorChar).Where(x => !string.IsNullOrEmpty(x)).ToList();
        }
    }
}
