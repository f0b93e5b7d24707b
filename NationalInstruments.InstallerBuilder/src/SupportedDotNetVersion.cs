/*
 * Models each supported .NET Framework release as a fixed singleton with a display name, a runtime
 * version string and an integer that orders the releases. Lookups by display name map project text
 * back to a singleton. For any release other than None, the launch-condition helpers list the
 * detection property of every known release at or above it. Comparisons use the integer, and None
 * is recognized by reference identity.
 */
using System;
using System.Collections.Generic;

namespace NationalInstruments.InstallerBuilder
{
    /// <summary>
    /// Indicates a version of the .NET Framework.
    /// </summary>
    /// <remarks>
    /// This class cannot be inherited.
    /// </remarks>
    public abstract class SupportedDotNetVersion : EnumObject
    {
        /// <summary>
        /// None has version 0 and an empty runtime string, and the condition helpers return empty
        /// results for it.
        /// </summary>
        private readonly static SupportedDotNetVersion _none = new DotNetVersionImplementation(0, "None", "");

        /// <summary>
        /// The version integer is the major number shifted left 16 bits plus the minor number, so
        /// 1.1 is 65536 + 1 = 65537. Every later release then compares greater with a plain integer
        /// comparison.
        /// </summary>
        private readonly static SupportedDotNetVersion _fx11 = new DotNetVersionImplementation(1 + (1 << 16), ".NET Framework 1.1", "v1.1.4322");

        private readonly static SupportedDotNetVersion _fx20 = new DotNetVersionImplementation(2 << 16, ".NET Framework 2.0", "v2.0.50727");
        
        /// <summary>
        /// 3.0 and 3.5 report the same runtime string as 2.0, and 4.5 reports the same as 4.0, so
        /// ImageRuntimeVersion alone cannot tell them apart.
        /// </summary>
        private readonly static SupportedDotNetVersion _fx30 = new DotNetVersionImplementation((3 << 16), ".NET Framework 3.0", "v2.0.50727");
        
        private readonly static SupportedDotNetVersion _fx35 = new DotNetVersionImplementation((3 << 16) + 5, ".NET Framework 3.5", "v2.0.50727");
        
        private readonly static SupportedDotNetVersion _fx40 = new DotNetVersionImplementation(4 << 16, ".NET Framework 4.0", "v4.0.30319");
        
        private readonly static SupportedDotNetVersion _fx45 = new DotNetVersionImplementation((4 << 16) + 5, ".NET Framework 4.5", "v4.0.30319");

        /// <summary>
        /// Detection property name pattern, filled with the release's version integer, for example
        /// DOTNET131072DETECTED for 2.0.
        /// </summary>
        private const string DotNetDetected = "DOTNET{0}DETECTED";

        private string _imageRuntimeVersion;
        private int _version;
        private const string DotNetString =  ".NET Framework ";

        /// <summary>
        /// Being private, this constructor can only be called from nested types, so the singletons
        /// created in this class are the only instances.
        /// </summary>
        private SupportedDotNetVersion(int version)
        {
            _version = version;
        }

        internal int Version
        {
            get
            {
                return _version;     
            }
        }
    
        /// <summary>
        /// This property is part of the EnumObject contract.
        /// It is for internal use only and is subject to change.
        /// </summary>
        public override Type UnderlyingType
        {
            get { return typeof(SupportedDotNetVersion); }
        }

        /// <summary>
        /// Gets the runtime version string of this .NET Framework version.
        /// </summary>
        public string ImageRuntimeVersion
        {
            get
            {
                return _imageRuntimeVersion;
            }
        }

        /// <summary>
        /// Gets a value that indicates no version of the .NET Framework.
        /// </summary>
        public static SupportedDotNetVersion None 
        { 
            get 
            {
                return _none; 
            }
        }

        /// <summary>
        /// Gets a value that indicates this is the .NET Framework version 1.1.
        /// </summary>
        public static SupportedDotNetVersion DotNetVersion11
        {
            get
            {
                return _fx11;
            }
        }

        /// <summary>
        /// Gets a value that indicates this is the .NET Framework version 2.0.
        /// </summary>
        public static SupportedDotNetVersion DotNetVersion20
        {
            get
            {
                return _fx20;
            }
        }

        /// <summary>
        /// Gets a value that indicates this is the .NET Framework version 3.0.
        /// </summary>
        public static SupportedDotNetVersion DotNetVersion30
        {
            get
            {
                return _fx30;
            }
        }

        /// <summary>
        /// Gets a value that indicates this is the .NET Framework version 3.5.
        /// </summary>
        public static SupportedDotNetVersion DotNetVersion35
        {
            get
            {
                return _fx35;
            }
        }

        /// <summary>
        /// Gets a value that indicates this is the .NET Framework version 4.0.
        /// </summary>
        public static SupportedDotNetVersion DotNetVersion40
        {
            get
            {
                return _fx40;
            }
        }

        /// <summary>
        /// Gets a value that indicates this is the .NET Framework version 4.5.
        /// </summary>
        public static SupportedDotNetVersion DotNetVersion45
        {
            get
            {
                return _fx45;
            }
        }

        /// <summary>
        /// Matches the exact display name, such as ".NET Framework 4.0", against each known
        /// release. Any other string, including null or "None", yields None.
        /// </summary>
        internal static SupportedDotNetVersion GetDotNetVersionFromString(string dotNetVersion)
        {
            SupportedDotNetVersion versionFound = SupportedDotNetVersion.None;

            if (dotNetVersion == DotNetVersion11.Name)
            {
                versionFound = DotNetVersion11;
            }

            if (dotNetVersion == DotNetVersion20.Name)
            {
                versionFound = DotNetVersion20;
            }

            // The names are all different, so at most one branch in the whole sequence assigns a
            // value, even though the first two checks stand alone.
            if (dotNetVersion == DotNetVersion30.Name)
            {
                versionFound = DotNetVersion30;
            }
            else if (dotNetVersion == DotNetVersion35.Name)
            {
                versionFound = DotNetVersion35;
            }
            else if (dotNetVersion == DotNetVersion40.Name)
            {
                versionFound = DotNetVersion40;
            }
            else if (dotNetVersion == DotNetVersion45.Name)
            {
                versionFound = DotNetVersion45;
            }

            return versionFound;
        }

        /// <summary>
        /// Builds an OR expression that is true when this release or any newer known release is
        /// detected. None returns an empty string.
        /// </summary>
        internal string GetDotNetLaunchCondition()
        {
            string condition = "";

            if ((object)this == (object)SupportedDotNetVersion.None)
            {
                return condition;
            }

            // For DotNetVersion40 (262144), the calls for 1.1 through 3.5 return empty strings,
            // and 4.0 and 4.5 qualify. The result is DOTNET262144DETECTED="YES" OR
            // DOTNET262149DETECTED="YES".
            condition = AddORIfRequired(condition, BuildDotNetConditionString(DotNetVersion11));
            condition = AddORIfRequired(condition, BuildDotNetConditionString(DotNetVersion20));
            condition = AddORIfRequired(condition, BuildDotNetConditionString(DotNetVersion30));
            condition = AddORIfRequired(condition, BuildDotNetConditionString(DotNetVersion35));
            condition = AddORIfRequired(condition, BuildDotNetConditionString(DotNetVersion40));
            condition = AddORIfRequired(condition, BuildDotNetConditionString(DotNetVersion45));

            return condition;
        }

        /// <summary>
        /// Returns the same property names as GetDotNetLaunchCondition, without the ="YES" test, in
        /// ascending order. The list is empty for None.
        /// </summary>
        internal IList<string> GetDotNetLaunchConditionList()
        {
            IList<string> list = new List<string>();

            AddDotNetString(DotNetVersion11, list);
            AddDotNetString(DotNetVersion20, list);
            AddDotNetString(DotNetVersion30, list);
            AddDotNetString(DotNetVersion35, list);
            AddDotNetString(DotNetVersion40, list);
            AddDotNetString(DotNetVersion45, list);

            return list;
        }

        #region Private Methods
        /// <summary>
        /// Inserts " OR " only when both parts are non-empty, so skipped releases leave no dangling
        /// operator. For example, "" and "A" give "A", and "A" and "B" give "A OR B".
        /// </summary>
        private string AddORIfRequired(string firstCondition, string secondCondition)
        {
            return firstCondition + ((string.IsNullOrEmpty(firstCondition) || string.IsNullOrEmpty(secondCondition)) ? "" : " OR ") + secondCondition;
        }

        internal string GetDotNetLaunchConditionDescription()
        {
            return string.Format("{0} is not found.", Name);
        }

        /// <summary>
        /// Returns the detection test for the given release only if it is at least as new as this
        /// one. Otherwise, or when this is None, it returns an empty string.
        /// </summary>
        private string BuildDotNetConditionString(SupportedDotNetVersion version)
        {
            string condition = "";
            if ((object)this != (object)SupportedDotNetVersion.None)
            {
                if (version.Version >= Version)
                {
                    condition += string.Format("DOTNET{0}DETECTED=\"YES\"", version.Version);
                }
            }

            return condition;
        }

        private void AddDotNetString(SupportedDotNetVersion version, IList<string> list)
        {
            if ((object)this != (object)SupportedDotNetVersion.None)
            {
                // Uses the same rule as BuildDotNetConditionString, which keeps the list and the
                // OR expression consistent.
                if (version.Version >= Version)
                {
                    list.Add(string.Format(DotNetDetected, version.Version));
                }
            }
        }
        #endregion

        /// <summary>
        /// Supplies the abstract Name and, as a nested type, sets the outer class's private runtime
        /// string. This is the only concrete type behind the singletons.
        /// </summary>
        internal class DotNetVersionImplementation : SupportedDotNetVersion
        {
            private string _name;
            internal DotNetVersionImplementation(int version, string name, string imageRuntimeVersion)
                : base(version)
            {
                _name = name;
                _imageRuntimeVersion = imageRuntimeVersion;
            }
        
            public override string Name
            {
                get { return _name; }
            }
        }
    }
}
