/*
 * Compares packages by package name and architecture without regard to case, for use in sets,
 * dictionaries and Distinct; GetHashCode hashes upper-cased text so that case alone does not
 * change the hash.
 */
using System.Collections.Generic;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// Packages are the same when their package names and architectures match, ignoring case.
    /// </summary>
    public class PackageNameAndArchitectureComparer : IEqualityComparer<IPackage>
    {
        public bool Equals(IPackage x, IPackage y)
        {
            if (ReferenceEquals(x, y))
            {
                return true;
            }
            if (x == null || y == null)
            {
                return false;
            }
            return x.PackageName.OrdinalEquals(y.PackageName, true) && x.Architecture.OrdinalEquals(y.Architecture, true);
        }

        public int GetHashCode(IPackage obj)
        {
            unchecked
            {
                // The name's hash is multiplied before the XOR so that swapping name and
                // architecture gives a different result; a null part counts as 0, and unchecked
                // lets the product wrap instead of overflowing.
                return ((obj.PackageName?.ToUpperInvariant().GetHashCode() ?? 0) * 16777619) ^ (obj.Architecture?.ToUpperInvariant().GetHashCode() ?? 0);
            }
        }
    }
}
