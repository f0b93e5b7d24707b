/*
 * Treats two product view models as equal when they are the same reference or have equal
 * PackageName, Version and Architecture, and hashes those same three fields.
 */
using System;

namespace NationalInstruments.PackageBuilder.Editor
{
    public class ProductViewModelEqualityComparer : IProductViewModelEqualityComparer
    {
        public bool Equals(ViewModels.IProductViewModel x, ViewModels.IProductViewModel y)
        {
            if (ReferenceEquals(x, y)) return true;
            if (x == null || y == null) return false;
            return x.PackageName == y.PackageName && x.Version == y.Version && x.Architecture == y.Architecture;
        }

        public int GetHashCode(ViewModels.IProductViewModel obj)
        {
            // The 17/23 multiply-add may overflow, and unchecked lets it wrap silently; a null obj
            // makes this throw.
            unchecked
            {
                var hash = 17;
                hash = hash * 23 + obj.PackageName.GetHashCode();
                hash = hash * 23 + obj.Version.GetHashCode();
                hash = hash * 23 + obj.Architecture.GetHashCode();

                return hash;
            }
        }
    }
}
