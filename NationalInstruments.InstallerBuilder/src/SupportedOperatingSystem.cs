using System;
using System.Diagnostics.CodeAnalysis;

namespace NationalInstruments.InstallerBuilder
{
    /// <summary>
    /// Represents an operating system.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
    public abstract class SupportedOperatingSystem : EnumObject
    {
        /// <summary>
        /// Each OS exists as one shared instance. The static properties and GetOSFromString hand
        /// out these same objects.
        /// </summary>
        private static readonly SupportedOperatingSystem _none = new DefaultOS();
        private static readonly SupportedOperatingSystem _windowsXP = new WinXP();
        private static readonly SupportedOperatingSystem _windowsXPSP2 = new WinXPSP2();
        private static readonly SupportedOperatingSystem _windowsXPSP3 = new WinXPSP3();
        private static readonly SupportedOperatingSystem _windowsServer2003 = new WinServer2003();
        private static readonly SupportedOperatingSystem _windowsServer2003SP1 = new WinServer2003SP1();
        private static readonly SupportedOperatingSystem _windowsServer2003SP2 = new WinServer2003SP2();
        private static readonly SupportedOperatingSystem _windowsVista = new WinVista();
        private static readonly SupportedOperatingSystem _windowsVistaSP1 = new WinVistaSP1();
        private static readonly SupportedOperatingSystem _windowsVistaSP2 = new WinVistaSP2();
        private static readonly SupportedOperatingSystem _windowsServer2008 = new WinServer2008();
        private static readonly SupportedOperatingSystem _windowsServer2008SP2 = new WinServer2008SP2();
        private static readonly SupportedOperatingSystem _windowsServer2008R2 = new WinServer2008R2();
        private static readonly SupportedOperatingSystem _windows7 = new Win7();
        private static readonly SupportedOperatingSystem _windows7SP1 = new Win7SP1();
        private static readonly SupportedOperatingSystem _windows8 = new Win8();
        private static readonly SupportedOperatingSystem _windowsServer2012 = new WinServer2012();

        #region Class DefaultOS

        // To represent when the OS condition is not set
        private class DefaultOS : SupportedOperatingSystem
        {
            public override string Name
            {
                get { return "None"; }
            }

            /// <summary>
            /// VersionNT and WindowsBuild of 0 place None below every other OS in the ordering
            /// methods.
            /// </summary>
            protected override int VersionNT
            {
                get { return 0; }
            }

            protected override int WindowsBuild
            {
                get { return 0; }
            }

            internal override string MinOSCondition
            {
                // Overridden to produce no condition at all, where the base form would emit a
                // VersionNT>=0 test. The same applies to the maximum below.
                get { return ""; }
            }

            internal override string MaxOSCondition
            {
                get { return ""; }
            }
        }

        #endregion

        #region Class WinXP

        private class WinXP : SupportedOperatingSystem
        {
            public override string Name
            {
                get { return "Windows XP"; }
            }

            protected override int VersionNT
            {
                get { return 501; }
            }

            protected override int WindowsBuild
            {
                get { return 2600; }
            }
        }

        #endregion

        #region Class WinXPSP2

        /// <summary>
        /// The service pack classes inherit VersionNT and WindowsBuild from the base release and
        /// only add ServicePackLevel, so ordering separates them by service pack alone.
        /// </summary>
        private class WinXPSP2 : WinXP
        {
            public override string Name
            {
                get { return "Windows XP with Service Pack 2 (SP2)"; }
            }

            protected override int ServicePackLevel
            {
                get { return 2; }
            }
        }

        #endregion

        #region Class WinXPSP3

        private class WinXPSP3 : WinXP
        {
            public override string Name
            {
                get { return "Windows XP with Service Pack 3 (SP3)"; }
            }

            protected override int ServicePackLevel
            {
                get { return 3; }
            }
        }

        #endregion

        #region Class WinServer2003

        private class WinServer2003 : SupportedOperatingSystem
        {
            public override string Name
            {
                get { return "Windows Server 2003"; }
            }

            protected override int VersionNT
            {
                get { return 502; }
            }

            protected override int WindowsBuild
            {
                get { return 3790; }
            }
        }

        #endregion

        #region Class WinServer2003SP1

        private class WinServer2003SP1 : WinServer2003
        {
            public override string Name
            {
                get { return "Windows Server 2003 with Service Pack 1 (SP1)"; }
            }

            protected override int ServicePackLevel
            {
                get { return 1; }
            }
        }

        #endregion

        #region Class WinServer2003SP2

        private class WinServer2003SP2 : WinServer2003
        {
            public override string Name
            {
                get { return "Windows Server 2003 with Service Pack 2 (SP2)"; }
            }

            protected override int ServicePackLevel
            {
                get { return 2; }
            }
        }

        #endregion

        #region Class WinVista

        private class WinVista : SupportedOperatingSystem
        {
            public override string Name
            {
                get { return "Windows Vista"; }
            }

            protected override int VersionNT
            {
                get { return 600; }
            }

            protected override int WindowsBuild
            {
                get { return 6000; }
            }
        }

        #endregion

        #region Class WinVistaSP1

        /// <summary>
        /// The Vista service pack classes also raise WindowsBuild. That orders them above Vista on
        /// the build before the service pack is compared.
        /// </summary>
        private class WinVistaSP1 : WinVista
        {
            public override string Name
            {
                get { return "Windows Vista with Service Pack 1 (SP1)"; }
            }

            protected override int WindowsBuild
            {
                get { return 6001; }
            }

            protected override int ServicePackLevel
            {
                get { return 1; }
            }
        }

        #endregion

        #region Class WinVistaSP2

        private class WinVistaSP2 : WinVista
        {
            public override string Name
            {
                get { return "Windows Vista with Service Pack 2 (SP2) "; }
            }

            protected override int WindowsBuild
            {
                get { return 6002; }
            }

            protected override int ServicePackLevel
            {
                get { return 2; }
            }
        }

        #endregion

        #region Class WinServer2008

        private class WinServer2008 : SupportedOperatingSystem
        {
            public override string Name
            {
                get { return "Windows Server 2008"; }
            }

            protected override int VersionNT
            {
                get { return 600; }
            }

            protected override int WindowsBuild
            {
                get { return 6001; }
            }
        }

        #endregion

        #region Class WinServer2008SP2

        private class WinServer2008SP2 : WinServer2008
        {
            public override string Name
            {
                get { return "Windows Server 2008 with Service Pack 2 (SP2)"; }
            }

            protected override int WindowsBuild
            {
                get { return 6002; }
            }

            protected override int ServicePackLevel
            {
                get { return 2; }
            }
        }

        #endregion

        #region Class WinServer2008R2

        /// <summary>
        /// Derives from WinServer2008 but overrides both VersionNT and WindowsBuild, so none of its
        /// numbers come from the base. They match Windows7's, so the two compare as equal and
        /// produce the same conditions.
        /// </summary>
        private class WinServer2008R2 : WinServer2008
        {
            public override string Name
            {
                get { return "Windows Server 2008 R2"; }
            }

            protected override int VersionNT
            {
                get { return 601; }
            }

            protected override int WindowsBuild
            {
                get { return 7100; }
            }
        }

        #endregion

        #region Class Win7

        private class Win7 : SupportedOperatingSystem
        {
            public override string Name
            {
                get { return "Windows 7"; }
            }

            protected override int VersionNT
            {
                get { return 601; }
            }

            protected override int WindowsBuild
            {
                get { return 7100; }
            }
        }

        #endregion

        #region Class Win7SP1

        private class Win7SP1 : Win7
        {
            public override string Name
            {
                get { return "Windows 7 with Service Pack 1 (SP1)"; }
            }

            protected override int ServicePackLevel
            {
                get { return 1; }
            }
        }

        #endregion

        #region Class Win8

        private class Win8 : SupportedOperatingSystem
        {
            public override string Name
            {
                get { return "Windows 8"; }
            }

            protected override int VersionNT
            {
                get { return 602; }
            }

            protected override int WindowsBuild
            {
                get { return 9200; }
            }
        }

        #endregion

        #region Class WinServer2012

        /// <summary>
        /// Has the same numbers as Win8, so the two compare as equal and produce identical
        /// conditions. Only Name tells them apart.
        /// </summary>
        private class WinServer2012 : SupportedOperatingSystem
        {
            public override string Name
            {
                get { return "Windows Server 2012"; }
            }

            protected override int VersionNT
            {
                get { return 602; }
            }

            protected override int WindowsBuild
            {
                get { return 9200; }
            }
        }

        #endregion

        /// <summary>
        /// Represents the OS that are default are there is no OS condition set.
        /// </summary>
        public static SupportedOperatingSystem None
        {
            get
            {
                return _none;
            }
        }

        /// <summary>
        /// Represents Windows XP.
        /// </summary>
        public static SupportedOperatingSystem WindowsXP
        {
            get { return _windowsXP; }
        }

        /// <summary>
        /// Represents Windows XP Service Pack 2.
        /// </summary>
        public static SupportedOperatingSystem WindowsXPSP2
        {
            get { return _windowsXPSP2; }
        }

        /// <summary>
        /// Represents Windows XP Service Pack 3.
        /// </summary>
        public static SupportedOperatingSystem WindowsXPSP3
        {
            get { return _windowsXPSP3; }
        }

        /// <summary>
        /// Represents Windows 2003 Server
        /// </summary>
        public static SupportedOperatingSystem WindowsServer2003
        {
            get { return _windowsServer2003; }
        }

        /// <summary>
        /// Represents Windows 2003 Server with Service Pack 1.
        /// </summary>
        public static SupportedOperatingSystem WindowsServer2003SP1
        {
            get { return _windowsServer2003SP1; }
        }

        /// <summary>
        /// Represents Windows 2003 Server with Service Pack 2.
        /// </summary>
        public static SupportedOperatingSystem WindowsServer2003SP2
        {
            get { return _windowsServer2003SP2; }
        }

        /// <summary>
        /// Represents Windows Vista.
        /// </summary>
        public static SupportedOperatingSystem WindowsVista
        {
            get { return _windowsVista; }
        }

        /// <summary>
        /// Represents Windows Vista Service Pack 1.
        /// </summary>
        public static SupportedOperatingSystem WindowsVistaSP1
        {
            get { return _windowsVistaSP1; }
        }

        /// <summary>
        /// Represents Windows Vista Service Pack 2.
        /// </summary>
        public static SupportedOperatingSystem WindowsVistaSP2
        {
            get { return _windowsVistaSP2; }
        }

        /// <summary>
        /// Represents Windows 2008 Server
        /// </summary>
        public static SupportedOperatingSystem WindowsServer2008
        {
            get { return _windowsServer2008; }
        }

        /// <summary>
        /// Represents Windows 2008 Server with Service Pack 2.
        /// </summary>
        public static SupportedOperatingSystem WindowsServer2008SP2
        {
            get { return _windowsServer2008SP2; }
        }

        /// <summary>
        /// Represents Windows Server 2008 R2
        /// </summary>
        public static SupportedOperatingSystem WindowsServer2008R2
        {
            get { return _windowsServer2008R2; }
        }

        /// <summary>
        /// Represents Windows 7
        /// </summary>
        public static SupportedOperatingSystem Windows7
        {
            get { return _windows7; }
        }

        /// <summary>
        /// Represents Windows 7 SP1
        /// </summary>
        public static SupportedOperatingSystem Windows7SP1
        { 
            get { return _windows7SP1; }
        }

        /// <summary>
        /// Represents Windows 8
        /// </summary>
        public static SupportedOperatingSystem Windows8
        {
            get { return _windows8; }
        }

        /// <summary>
        /// Represents Windows Server 2012
        /// </summary>
        public static SupportedOperatingSystem WindowsServer2012
        {
            get { return _windowsServer2012; }
        }

        /// <summary>
        /// Gets the underlying type of the serialized object.
        /// </summary>
        /// <value>
        /// <see cref="System.Type"/>
        /// </value>
        public override Type UnderlyingType
        {
            get
            {
                return typeof(SupportedOperatingSystem);
            }
        }

        /// <summary>
        /// Gets the Minimum OS condition string based on the instance version.
        /// </summary>
        internal virtual string MinOSCondition
        {
            get
            {
                // Wraps the version test so the minimum passes where VersionNT is not defined, and
                // never passes on Windows 9x. For WindowsXPSP2 the result is " (NOT Version9X AND
                // ((VersionNT=501 AND WindowsBuild>=2600 AND ServicePackLevel>=2) OR
                // (VersionNT>501 AND WindowsBuild>=2600) OR NOT VersionNT)) ".
                return (string.Format(" ({0} AND ({1} OR {2})) ", 
                    "NOT Version9X", 
                    GetMinOSConditionString(), 
                    "NOT VersionNT"));
            }
        }

        /// <summary>
        /// Gets the minimum versioning descriptive string for the error condition
        /// </summary>
        internal string MinOSConditionFailDescription
        {
            // Uses Name verbatim, for example "Minimum operating system required: Windows 7".
            get { return "Minimum operating system required: " + Name; }
        }

        /// <summary>
        /// Gets the actual MSI logical condition checking for the version part of the minimum OS condition.
        /// </summary>
        internal virtual string GetMinOSConditionString()
        {
            // From the table on http://msdn.microsoft.com/en-us/library/aa370556(VS.85).aspx
            // With XP and earlier, the initial installation of a new operating system does not change the ProductVersion property.
            // Instead, the update changes the ProductVersion (updates to the OS are actually referred to as "Major minor upgrade").
            // This occurs with SP1 for XP, for example.
            if (ServicePackLevel == 0)
            {
                // A base release needs no service pack test. For Windows 7 this gives
                // "(VersionNT>=601 AND WindowsBuild>=7100)".
                return string.Format("(VersionNT>={0} AND WindowsBuild>={1})",
                    VersionNT, WindowsBuild);
            }
            // With a service pack, the pack level only matters on the same VersionNT, and any
            // later VersionNT passes on the build alone. For WindowsServer2003SP1 this gives
            // "(VersionNT=502 AND WindowsBuild>=3790 AND ServicePackLevel>=1) OR (VersionNT>502
            // AND WindowsBuild>=3790)". The result has a top-level OR, so it must be placed inside
            // parentheses, as MinOSCondition does.
            return string.Format("(VersionNT={0} AND WindowsBuild>={1} AND ServicePackLevel>={2}) OR (VersionNT>{0} AND WindowsBuild>={1})",
                VersionNT, WindowsBuild, ServicePackLevel);
        }

        /// <summary>
        /// Gets the MSI logical condition for the maximum condition string based on the instance version.
        /// </summary>
        internal virtual string MaxOSCondition
        {
            get
            {
                // The maximum passes on Windows 9x, and elsewhere when the version part holds. For
                // WindowsXPSP3 the result is "Version9X OR (VersionNT<501) OR (VersionNT=501 AND
                // ServicePackLevel<=3)". There are no outer parentheses, so anything joining it
                // with AND must add them.
                return (string.Format("{0} OR {1}", 
                    "Version9X", 
                    GetMaxOSConditionString()));
            }
        }

        /// <summary>
        /// Gets the maximum versioning descriptive string for the error condition
        /// </summary>
        internal string MaxOSConditionFailDescription
        {
            get { return "Maximum operating system required: " + Name; }
        }

        /// <summary>
        /// Gets the actual MSI logical condition checking for the version part of the maximum OS condition.
        /// </summary>
        internal virtual string GetMaxOSConditionString()
        {
            // From the table on http://msdn.microsoft.com/en-us/library/aa370556(VS.85).aspx
            // With XP and earlier, the initial installation of a new operating system does not change the ProductVersion property.
            if (ServicePackLevel == 0) 
            {
                // Without a service pack, any build and pack of the same VersionNT passes. For
                // Windows Vista this gives "(VersionNT<=600)".
                return string.Format("(VersionNT<={0})",
                    VersionNT);
            }
            // The build number plays no part in the maximum. Only VersionNT is tested, plus the
            // service pack level when VersionNT is the same. For WindowsVistaSP1 this gives
            // "(VersionNT<600) OR (VersionNT=600 AND ServicePackLevel<=1)".
            return string.Format("(VersionNT<{0}) OR (VersionNT={0} AND ServicePackLevel<={2})",
                VersionNT, WindowsBuild, ServicePackLevel);
        }

        /// <summary>
        /// Creates the right instance for the supported operating system based on string. If you add a new OS you need to update this.
        /// </summary>
        /// <param name="osName">The string that represents the OS you want an instance for.</param>
        /// <returns>Returns a <see cref="SupportedOperatingSystem"/>. If the string is invalid it returns none.</returns>
        internal static SupportedOperatingSystem GetOSFromString(string osName)
        {
            // Any name with no exact match, including null, gives None rather than throwing.
            // Matching is ordinal and case-sensitive against Name, so a changed Name string no
            // longer matches names already saved.
            SupportedOperatingSystem os = None;

            if (osName == WindowsXP.Name)
            {
                os = WindowsXP;
            }
            else if (osName == WindowsXPSP2.Name)
            {
                os = WindowsXPSP2;
            }
            else if (osName == WindowsXPSP3.Name)
            {
                os = WindowsXPSP3;
            }
            else if (osName == WindowsServer2003.Name)
            {
                os = WindowsServer2003;
            }
            else if (osName == WindowsServer2003SP1.Name)
            {
                os = WindowsServer2003SP1;
            }
            else if (osName == WindowsServer2003SP2.Name)
            {
                os = WindowsServer2003SP2;
            }
            else if (osName == WindowsVista.Name)
            {
                os = WindowsVista;
            }
            else if (osName == WindowsVistaSP1.Name)
            {
                os = WindowsVistaSP1;
            }
            else if (osName == WindowsVistaSP2.Name)
            {
                os = WindowsVistaSP2;
            }
            else if (osName == WindowsServer2008.Name)
            {
                os = WindowsServer2008;
            }
            else if (osName == WindowsServer2008SP2.Name)
            {
                os = WindowsServer2008SP2;
            }
            else if (osName == WindowsServer2008R2.Name)
            {
                os = WindowsServer2008R2;
            }
            else if (osName == Windows7.Name)
            {
                os = Windows7;
            }
            else if (osName == Windows7SP1.Name)
            {
                os = Windows7SP1;
            }
            else if (osName == Windows8.Name)
            {
                os = Windows8;
            }
            else if (osName == WindowsServer2012.Name)
            {
                os = WindowsServer2012;
            }
            return os;
        }

        /// <summary>
        /// Compares the instance with another object. 
        /// </summary>
        protected override int CompareParameters(EnumObject other)
        {
            // The cast throws InvalidCastException if other is not a SupportedOperatingSystem.
            // Ordering comes only from the version numbers, and Name plays no part.
            if (IsVersionEqual((SupportedOperatingSystem)other))
            {
                return 0;
            }
            else if (IsHigherVersionThan((SupportedOperatingSystem)other))
            {
                return 1;
            }
            return -1;
        }

        /// <summary>
        /// Gets an integer representing constant for this instance of the operating system.
        /// </summary>
        protected abstract int VersionNT { get; }

        /// <summary>
        /// Gets an integer representing the constant for the build part of the OS version.
        /// </summary>
        /// <remarks>
        /// For newer version of OS, this constant is the third digit of the reported OS version.  For instance
        /// Windows 7's OS version is 6.1.XXXX, so the WindowsBuild constant would be XXXX.
        /// 
        /// For older versions, this constant is slightly more complicated.
        /// </remarks>
        protected abstract int WindowsBuild { get; }

        /// <summary>
        /// Gets the integer repesenting the constant for the service pack build of the OS version.
        /// </summary>
        protected virtual int ServicePackLevel
        {
            // Zero means the base release, and both condition builders switch to the simpler form
            // on this value.
            get { return 0; }
        }

        /// <summary>
        /// Compares VersionNT first, then WindowsBuild, then ServicePackLevel, and equal versions
        /// return false. For example, WindowsVistaSP1 (600, 6001, 1) is higher than
        /// WindowsServer2008 (600, 6001, 0) on the service pack alone.
        /// </summary>
        internal bool IsHigherVersionThan(SupportedOperatingSystem os)
        {
            bool higherVersion = false;

            if (VersionNT > os.VersionNT)
            {
                higherVersion = true;
            }
            else if (VersionNT < os.VersionNT)
            {
                higherVersion = false;
            }
            else if (WindowsBuild > os.WindowsBuild)
            {
                higherVersion = true;
            }
            else if (WindowsBuild < os.WindowsBuild)
            {
                higherVersion = false;
            }
            else if (ServicePackLevel > os.ServicePackLevel)
            {
                higherVersion = true;
            }
            else if (ServicePackLevel <= os.ServicePackLevel)
            {
                higherVersion = false;
            }
            return higherVersion;
        }

        /// <summary>
        /// Mirrors IsHigherVersionThan, and equal versions also return false. For any pair, exactly
        /// one of IsHigherVersionThan, IsLowerVersionThan and IsVersionEqual is true.
        /// </summary>
        internal bool IsLowerVersionThan(SupportedOperatingSystem os)
        {
            bool lowerVersion = false;

            if (VersionNT < os.VersionNT)
            {
                lowerVersion = true;
            }
            else if (VersionNT > os.VersionNT)
            {
                lowerVersion = false;
            }
            else if (WindowsBuild < os.WindowsBuild)
            {
                lowerVersion = true;
            }
            else if (WindowsBuild > os.WindowsBuild)
            {
                lowerVersion = false;
            }
            else if (ServicePackLevel < os.ServicePackLevel)
            {
                lowerVersion = true;
            }
            else if (ServicePackLevel >= os.ServicePackLevel)
            {
                lowerVersion = false;
            }
            return lowerVersion;
        }

        /// <summary>
        /// Only the three numbers are compared. Distinct objects such as Windows7 and
        /// WindowsServer2008R2 therefore count as equal.
        /// </summary>
        internal bool IsVersionEqual(SupportedOperatingSystem os)
        {
            bool versionEqual = false;

            if (VersionNT == os.VersionNT && 
                WindowsBuild == os.WindowsBuild && 
                ServicePackLevel == os.ServicePackLevel)
            {
                versionEqual = true;
            }
            else
            {
                versionEqual = false;
            }
            return versionEqual;
        }
    }
}
