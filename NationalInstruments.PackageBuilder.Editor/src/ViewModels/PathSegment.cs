/*
 * Immutable pair of one segment's name and the path accumulated from the first segment through
 * this one.
 */
using NationalInstruments.PackageBuilder.Engine;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    public class PathSegment
    {
        public PathSegment(string name, string path)
        {
            Name = name;
            Path = path;

        }

        public string Name { get; }

        public string Path { get; }
    }
}
