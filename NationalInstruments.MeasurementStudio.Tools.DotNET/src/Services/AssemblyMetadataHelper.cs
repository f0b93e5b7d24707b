/*
 * Reads metadata from class library assemblies by loading them inside a temporary AppDomain, then
 * copies the results back onto each library object. The public entry point creates one domain for
 * the whole batch. For each library, the private overload writes four named data slots, runs a
 * callback in that domain, and reads two slots back. Inside the domain, the callback loads the
 * assembly only when needed, derives a missing framework version and collects the names of
 * license-restricted types. The slots are the only state the two domains share, so every write
 * must come before DoCallBack and every read after it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.Versioning;
using System.Security.Policy;
using Microsoft.Win32;
using EventLog = NationalInstruments.MeasurementStudio.Win32.EventLog;
using System.Runtime.CompilerServices;
using NationalInstruments.MeasurementStudio.Interfaces80;
using NationalInstruments.MeasurementStudio.Interfaces90;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET.Services
{
    internal static class AssemblyMetadataHelper
    {
        #region AppDomain Infortmation

        /// <summary>
        /// Keys of the AppDomain data slots that carry values between domains; the target-platform
        /// slot is both input and output, and the licensed-types slot is replaced by the callback.
        /// </summary>
        private const string CrossAppDomainVariableNameClassLibrary = "classLibrary";
        private const string CrossAppDomainVariableNameTargetPlatformVersion = "targetPlatform";
        private const string CrossAppDomainVariableNameLicensedTypes = "licensedTypes";
        private const string CrossAppDomainVariableNameIsClassLibraryLicensed = "isClassLibraryLicensed";
        private const string DomainName = "_MStudioVSIntegrationTemporaryAppDomain_";
        private const string AppDomainName = "DotNETAssemblyLoader";

        #endregion

        #region License Provider Information

        private const string LicenseFormat = "{0}, {1}";
        private const string WpfEnterpriseLicenseProviderAttributeType = "NationalInstruments.Controls.Internal.WpfEnterpriseLicenseProvider";
        private const string WpfProfessionalLicenseProviderAttributeType = "NationalInstruments.Controls.Internal.WpfProfessionalLicenseProvider";
        private const string WpfStandardLicenseProviderAttributeType = "NationalInstruments.Controls.Internal.WpfStandardLicenseProvider";
        private const string WpfAssemblyNameToken = "NationalInstruments.Controls";
        /// <summary>
        /// Used by FindLicensedTypes: a type is listed when OR-ing the current edition into the set
        /// leaves the set unchanged, meaning all of the edition's flags lie inside it. Example:
        /// Trial against the professional set (Trial|Paid) still gives Trial|Paid, so the type is
        /// listed; Evaluation against the enterprise set (Paid) gives Evaluation|Paid, which
        /// differs, so it is not.
        /// </summary>
        private static readonly LicensedEdition EditionsSupportedForTypesWithStandardLicenseProviderAttributeAssigned = LicensedEdition.Evaluation | LicensedEdition.Trial | LicensedEdition.Paid;
        private static readonly LicensedEdition EditionsSupportedForTypesWithProfessionalLicenseProviderAttributeAssigned = LicensedEdition.Trial | LicensedEdition.Paid;
        private static readonly LicensedEdition EditionsSupportedForTypesWithEnterpriseLicenseProviderAttributeAssigned = LicensedEdition.Paid;

        #endregion

        /// <summary>
        /// Does nothing for a null or empty list. One domain serves every library in turn, so each
        /// library's slot values overwrite the previous ones before its callback runs.
        /// </summary>
        internal static void ProcessAssemblyMetadata(ClassLibraryLoader loader, IList<IMsDotNETClassLibrary> classLibraries)
        {
            if (classLibraries != null && classLibraries.Count > 0)
            {
                try
                {
                    AppDomainSetup appDomainSetup = new AppDomainSetup();
                    // Uses the folder of this assembly as the application base, so the temporary
                    // domain can resolve the assembly that declares the static callback it is
                    // asked to run.
                    appDomainSetup.ApplicationBase = new System.IO.FileInfo(Assembly.GetExecutingAssembly().Location).Directory.FullName;

                    Evidence adevidence = AppDomain.CurrentDomain.Evidence;
                    AppDomain domain = AppDomain.CreateDomain(DomainName, adevidence, appDomainSetup);

                    // Each element is cast to ClassLibrary; an element of any other implementation
                    // throws, and the catch below reports it.
                    foreach (ClassLibrary library in classLibraries)
                    {
                        ProcessAssemblyMetadata(loader, library, domain);
                    }

                    // release resource
                    AppDomain.Unload(domain);
                    domain = null;
                }
                catch (Exception e)
                {
                    EventLog.Write("Creating temporary app domain failed.");
                    ExceptionHandler.HandleException(loader, e, PublicResources.ContactNationalInstruments, ErrorType.UnexpectedOrFatal);
                }
            }
        }

        private static void ProcessAssemblyMetadata(ClassLibraryLoader loader, ClassLibrary library, AppDomain appDomain)
        {
            try
            {
                appDomain.SetData(CrossAppDomainVariableNameClassLibrary, library.Path);
                appDomain.SetData(CrossAppDomainVariableNameTargetPlatformVersion, library.TargetFrameworkVersion);
                // Resetting this slot matters when the callback throws before it writes its own
                // list: AddRange then adds nothing, rather than the previous library's types.
                appDomain.SetData(CrossAppDomainVariableNameLicensedTypes, new List<string>());
                appDomain.SetData(CrossAppDomainVariableNameIsClassLibraryLicensed, library.Licensed);
                appDomain.DoCallBack(OnAppDomainCallback);

                // Get the result
                var version = (Version)appDomain.GetData(CrossAppDomainVariableNameTargetPlatformVersion);
                // The slot holds either the version the callback derived or the unchanged input.
                // It replaces the library's value only when that value is null or 0.x. Example: a
                // library already at 4.5 keeps 4.5.
                if (version != null)
                {
                    if (library.TargetFrameworkVersion == null || library.TargetFrameworkVersion.Major == 0)
                    {
                        library.TargetFrameworkVersion = version;
                    }
                }
                // Appends to the library's existing LicensedTypes rather than replacing them.
                library.LicensedTypes.AddRange((List<string>)appDomain.GetData(CrossAppDomainVariableNameLicensedTypes));
            }
            catch (Exception e)
            {
                EventLog.Write("Error occurred while getting assembly information.");
                ExceptionHandler.HandleException(loader, e, PublicResources.ContactNationalInstruments, ErrorType.UnexpectedOrFatal);
            }
        }

        /// <summary>
        /// Runs inside the temporary domain and reads its inputs from that domain's own data slots;
        /// any failure is only written to the event log, leaving the slots as they were set.
        /// </summary>
        private static void OnAppDomainCallback()
        {
            // This is executed in the separate app domain
            try
            {
                var classLibrary = (string)AppDomain.CurrentDomain.GetData(CrossAppDomainVariableNameClassLibrary);
                var isClassLibraryLicensed = (bool)AppDomain.CurrentDomain.GetData(CrossAppDomainVariableNameIsClassLibraryLicensed);
                var targetPlatformVersion = (Version)AppDomain.CurrentDomain.GetData(CrossAppDomainVariableNameTargetPlatformVersion);

                Assembly assembly = null;
                AssemblyName assemblyName = null;
                // The assembly is loaded only when the code needs it: to scan for licensed types,
                // or to read a missing or 0.x framework version. Otherwise assembly and
                // assemblyName stay null and both helpers below do minimal work.
                if (isClassLibraryLicensed || targetPlatformVersion == null || targetPlatformVersion.Major == 0)
                {
                    assemblyName = AssemblyName.GetAssemblyName(classLibrary);
                    assembly = Assembly.Load(assemblyName);
                }

                SetTargetPlatform(targetPlatformVersion, assemblyName, assembly);
                SetLicensedType(isClassLibraryLicensed, assembly);
            }
            catch (Exception e)
            {
                EventLog.Write(PublicResources.MeasurementStudio, e.ToString(), EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Always writes a new list to the slot; it stays empty unless the library is licensed and
        /// the assembly was loaded.
        /// </summary>
        private static void SetLicensedType(bool isClassLibraryLicensed, Assembly assembly)
        {
            List<string> licensedTypes = new List<string>();
            if (isClassLibraryLicensed && assembly != null)
            {
                licensedTypes.AddRange(FindLicensedTypes(assembly));
            }

            AppDomain.CurrentDomain.SetData(CrossAppDomainVariableNameLicensedTypes, licensedTypes);
        }

        /// <summary>
        /// Acts only on a missing or 0.x version, the ones the assembly was loaded for.
        /// </summary>
        private static void SetTargetPlatform(Version version, AssemblyName assemblyName, Assembly assembly)
        {
            // When the version is already known, or no assembly was loaded, the slot keeps the
            // input value that ProcessAssemblyMetadata set. A non-null assembly implies
            // assemblyName was also set, so the strong-name fallback below never gets a null name.
            if ((version == null || version.Major == 0) && assembly != null)
            {
                var tpv = string.Empty;

                // For MSIL assemblies we return the target framework as found in the TargetFrameworkAttribute.
                // For native assemblies no such attribute will be present.
                if (assemblyName != null && assemblyName.ProcessorArchitecture == ProcessorArchitecture.MSIL)
                {
                    var targetFrameworkAttribute = assembly.GetCustomAttribute<TargetFrameworkAttribute>();
                    if (targetFrameworkAttribute != null)
                    {
                        tpv = targetFrameworkAttribute.FrameworkName;
                    }
                }
                
                //// Else return the target framework as found from the inspecting the strong name (of 4.0 or 4.5).
                //// We only have to inspect 4.0 and 4.5, because these are the only versions our components target and so the only ones we need to protect.
                if (string.IsNullOrWhiteSpace(tpv))
                {
                    tpv = GetTargetFrameworkFromAssemblyStrongName(assemblyName);
                }

                // The string, possibly empty, is converted by VersionHelper.GetFrameworkVersion,
                // and that result is what ProcessAssemblyMetadata reads back.
                AppDomain.CurrentDomain.SetData(CrossAppDomainVariableNameTargetPlatformVersion, VersionHelper.GetFrameworkVersion(tpv));
            }
        }

        private static string GetTargetFrameworkFromAssemblyStrongName(AssemblyName assemblyName)
        {
            if (assemblyName.Name.Contains(".Fx40"))
            {
                return "4.0";
            }
            else if (assemblyName.Name.Contains(".Fx45"))
            {
                return "4.5";
            }
            else if (assemblyName.Version.Build == 40)
            {
                return "4.0";
            }
            else if (assemblyName.Version.Build == 45)
            {
                return "4.5";
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns assembly-qualified type names. The list is empty for a null assembly or one that
        /// Package.IsNIReference rejects.
        /// </summary>
        private static List<string> FindLicensedTypes(Assembly assembly)
        {
            List<string> restrictedTypesInAssembly = new List<string>();

            if (assembly == null || !Package.IsNIReference(assembly.FullName))
            {
                return restrictedTypesInAssembly;
            }

            try
            {
                // If GetTypes throws, the catch below logs the error and an empty list is
                // returned. A failure later in the loops returns the names collected so far.
                Type[] types = assembly.GetTypes();

                // For this version of Measurement Studio, restrictions are achieved differently for Win Forms and WPF.
                // For WPF, all types in a particular assembly required to have the same license provider, which is the same for each type in the .dll
                if (assembly.FullName.Contains(WpfAssemblyNameToken))
                {
                    // Supplies the current Edition for the comparisons below and is disposed once
                    // the scan ends.
                    using (LicenseManager licenseManager = new LicenseManager(new ServiceProvider(), true))
                    {
                        foreach (Type type in types)
                        {
                            // Generic types are skipped in this branch only; the other branch
                            // includes them.
                            if (type.IsGenericType)
                            {
                                continue;
                            }

                            // Get the Attribute array from the Type
                            var attributes = type.GetCustomAttributes(false);
                            // Only attributes declared directly on the type are examined here,
                            // because inherit is false.
                            if (attributes.Length > 0)
                            {
                                // Identify any LicenseProvider attributes
                                foreach (var attr in attributes)
                                {
                                    LicenseProviderAttribute licenseAttr = attr as LicenseProviderAttribute;
                                    if (licenseAttr != null)
                                    {
                                        // Each match breaks out of the attribute loop, so a type
                                        // is added at most once even if it carries several
                                        // provider attributes.
                                        if (licenseAttr.LicenseProvider.FullName == WpfEnterpriseLicenseProviderAttributeType
                                            && (licenseManager.Edition | EditionsSupportedForTypesWithEnterpriseLicenseProviderAttributeAssigned) == EditionsSupportedForTypesWithEnterpriseLicenseProviderAttributeAssigned)
                                        {
                                            restrictedTypesInAssembly.Add(type.AssemblyQualifiedName);
                                            break;
                                        }

                                        if (licenseAttr.LicenseProvider.FullName == WpfProfessionalLicenseProviderAttributeType
                                            && (licenseManager.Edition | EditionsSupportedForTypesWithProfessionalLicenseProviderAttributeAssigned) == EditionsSupportedForTypesWithProfessionalLicenseProviderAttributeAssigned)
                                        {
                                            restrictedTypesInAssembly.Add(type.AssemblyQualifiedName);
                                            break;
                                        }

                                        if (licenseAttr.LicenseProvider.FullName == WpfStandardLicenseProviderAttributeType
                                            && (licenseManager.Edition | EditionsSupportedForTypesWithStandardLicenseProviderAttributeAssigned) == EditionsSupportedForTypesWithStandardLicenseProviderAttributeAssigned)
                                        {
                                            restrictedTypesInAssembly.Add(type.AssemblyQualifiedName);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    foreach (Type type in types)
                    {
                        // Outside the WPF assemblies, any LicenseProviderAttribute, including an
                        // inherited one, puts the type on the list regardless of edition.
                        object[] attributes = type.GetCustomAttributes(typeof(LicenseProviderAttribute), true);
                        if (attributes.Length > 0)
                        {
                            restrictedTypesInAssembly.Add(type.AssemblyQualifiedName);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The assembly is known to be non-null at this point, because the null case
                // returned before the try.
                EventLog.Write(string.Format("Error occurred while getting licensed types information from file {0}.", assembly.FullName));
                EventLog.Write(PublicResources.MeasurementStudio, e.ToString(), EventLogEntryType.Error);
            }

            return restrictedTypesInAssembly;
        }
    }
}
