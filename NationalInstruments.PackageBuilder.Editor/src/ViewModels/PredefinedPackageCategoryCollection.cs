/*
 * Lists the fixed package categories that the editor offers for a package's section, as eight
 * shared static instances. Each enumeration yields the same objects in the same numbered order.
 * Package definitions build the Section combobox from this collection, and PackageViewModel
 * matches a section against it in both directions, ignoring case.
 */
using System.Collections;
using System.Collections.Generic;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    public class PredefinedPackageCategoryCollection : IPredefinedPackageCategoryCollection
    {
        /// <summary>
        /// Yields the shared static instances in a fixed order, so every enumeration returns the
        /// same objects in the same sequence.
        /// </summary>
        public IEnumerator<PackageCategory> GetEnumerator()
        {
            yield return ProgrammingEnvironments;           // 1. Programming environments
            yield return ApplicationSoftware;               // 2. Application software
            yield return AddOns;                            // 3. Add-ons
            yield return Drivers;                           // 4. Drivers
            yield return Runtime;                           // 5. Runtime
            yield return Utilities;                         // 6. Utilities
            yield return Documentation;                     // 7. Documentation
            yield return Infrastructure;                    // 8. Infrastructure (hidden)
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Seven of the eight categories pass the same string twice. Only Infrastructure uses two
        /// different strings, one of which ends with "(hidden)".
        /// </summary>
        public static readonly PackageCategory ProgrammingEnvironments = new("Programming Environments", "Programming Environments");
        public static readonly PackageCategory ApplicationSoftware = new("Application Software", "Application Software");
        public static readonly PackageCategory AddOns = new("Add-Ons", "Add-Ons");
        public static readonly PackageCategory Drivers = new("Drivers", "Drivers");
        public static readonly PackageCategory Runtime = new("Runtime", "Runtime");
        public static readonly PackageCategory Utilities = new("Utilities", "Utilities");
        public static readonly PackageCategory Documentation = new("Documentation", "Documentation");
        public static readonly PackageCategory Infrastructure = new("Infrastructure", "Infrastructure (hidden)");
    }
}
