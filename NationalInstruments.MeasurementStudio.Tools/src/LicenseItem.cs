/*
 * Builds the list of name and status pairs for the licensed Measurement Studio .NET class
 * libraries. GetLicenseItems creates a new list and fills it from GetDotNETLicenseItems. That
 * method resolves the class library loader service, loads it, opens a LicenseManager, reads the
 * current edition and its license type once, and turns each library licensed for that edition into
 * one item whose status text depends on the license type and expiration date. A missing loader
 * service gives an empty list, and a failure for one library is reported and recorded as no
 * license while the loop goes on to the rest.
 */
using System;
using System.Collections.Generic;
using NationalInstruments.MeasurementStudio.Interfaces80;
using NationalInstruments.MeasurementStudio.Interfaces86;
using NationalInstruments.MeasurementStudio.Interfaces90;
using System.Reflection;

namespace NationalInstruments.MeasurementStudio.Tools
{
    /// <summary>
    /// Represents a license item.
    /// </summary>
    internal class LicenseItem
    {
        /// <summary>
        /// A DateTime of zero ticks, used to recognize an expiration date that carries no real
        /// date; the permanent branch compares it exactly, the evaluation-type branch compares only
        /// the date part.
        /// </summary>
        private static readonly DateTime NoExpireDate = new DateTime(0);

        /// <summary>
        /// Both fields are set once in the constructor and only read afterwards.
        /// </summary>
        private string _name;
        private string _status;

        #region Constructors/Destructors

        /// <summary>
        /// Creates a new <see cref="NationalInstruments.MeasurementStudio.Tools.LicenseItem"/> instance.
        /// </summary>
        /// <param name="name"> The name of the library.</param>
        /// <param name="status">The status of the lib.</param>
        public LicenseItem(string name, string status)
        {
            // Both arguments must be non-empty; status is display text such as Resources.Licensed
            // or Resources.Expires followed by a short date.
            ParameterCheck.ValidateNotEmpty(name, "name");
            ParameterCheck.ValidateNotEmpty(status, "expirationDate");

            _name = name;
            _status = status;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the name of the library.
        /// </summary>
        public string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// Gets the license status of the library.
        /// </summary>
        public string Status
        {
            get { return _status; }
        }

        #endregion

        #region Static methods

        /// <summary>
        /// Calls the <see cref="GetDotNETLicenseItems"/> method.
        /// </summary>
        /// <param name="serviceProvider">The service provider.</param>
        /// <returns>The license items.</returns>
        public static List<LicenseItem> GetLicenseItems(IServiceProvider serviceProvider)
        {
            ParameterCheck.ValidateNotNull(serviceProvider, "serviceProvider");

            // A new list is returned on each call, so the caller owns it.
            List<LicenseItem> licenseItems = new List<LicenseItem>();
            licenseItems.AddRange(GetDotNETLicenseItems(serviceProvider));
            
            return licenseItems;
        }

        private static List<LicenseItem> GetDotNETLicenseItems(IServiceProvider serviceProvider)
        {
            ParameterCheck.ValidateNotNull(serviceProvider, "serviceProvider");

            List<LicenseItem> licenseItems = new List<LicenseItem>();

            // Without this service nothing can be enumerated, so the method returns an empty list
            // instead of throwing.
            IMsDotNETClassLibraryLoader2008 classLibraryLoader = serviceProvider.GetService(typeof(IMsDotNETClassLibraryLoader2008)) as IMsDotNETClassLibraryLoader2008;
            if (null == classLibraryLoader)
            {
                return licenseItems;
            }

            // Load is called before MStudioClassLibraries is enumerated below.
            classLibraryLoader.Load();

            //
            // Now get the license info for each library
            //
            using (LicenseManager licenseManager = new LicenseManager(serviceProvider, true))
            {
                // Edition and license type are read once, outside the loop, so every library in
                // one call is judged by the same type and expiration and the items differ only in
                // name.
                LicensedEdition edition = licenseManager.Edition;
                LicenseType vlmLicenseType = licenseManager.GetLicenseType(edition);
                foreach (IMsDotNETClassLibrary2 library in classLibraryLoader.MStudioClassLibraries)
                {
                    // Libraries that are not licensed, or not licensed for the current edition,
                    // produce no item at all, so the result can be shorter than
                    // MStudioClassLibraries.
                    if (library.Licensed && library.IsLicensedEdition(edition))
                    {
                        try
                        {
                            // For a permanent license a zero-tick expiration means the license
                            // does not end and shows Resources.Licensed; any other date shows
                            // Resources.Expires plus dt.ToShortDateString() in the current
                            // culture.
                            if (vlmLicenseType == LicenseType.Permanent)
                            {
                                DateTime dt = licenseManager.GetExpiration(edition);
                                if (dt == NoExpireDate)
                                {
                                    licenseItems.Add(new LicenseItem(library.Name, Resources.Licensed));
                                }
                                else
                                {
                                    licenseItems.Add(new LicenseItem(library.Name, Resources.Expires + dt.ToShortDateString()));
                                }
                            }
                            else if (vlmLicenseType == LicenseType.Evaluation ||
                                     vlmLicenseType == LicenseType.Beta ||
                                     vlmLicenseType == LicenseType.NextRelease)
                            {
                                // For evaluation, beta and next-release licenses the same zero
                                // date is read the opposite way, as already expired, while a real
                                // date again shows Resources.Expires plus the short date.
                                DateTime dt = licenseManager.GetExpiration(edition);
                                string libraryName = library.Name;
                                if (dt.Date == NoExpireDate.Date)		// value of NoExpireDate is DateTime(0) which in .NET 2.0 is also equal to DateTime.MinValue
                                {
                                    licenseItems.Add(new LicenseItem(libraryName, Resources.Expired));
                                }
                                else
                                {
                                    licenseItems.Add(new LicenseItem(libraryName, Resources.Expires + dt.ToShortDateString()));
                                }
                            }
                            else
                            {
                                // Any other license type falls through to the no-license status.
                                licenseItems.Add(new LicenseItem(library.Name, Resources.NoLicense));
                            }
                        }
                        catch
                        {
                            // Exceptions from GetExpiration or from the LicenseItem constructor,
                            // such as an empty library name, land here; the library still appears
                            // as no license and the error is reported with its name formatted into
                            // LicenseErrorFormat, after which the loop continues with the next
                            // library.
                            licenseItems.Add(new LicenseItem(library.Name, Resources.NoLicense));
                            ExceptionHandler.HandleException(
                                serviceProvider,
                                new MStudioException(string.Format(
                                    Resources.LicenseErrorFormat, library.Name), 
                                    PublicResources.RepairOrReinstallMeasurementStudio,
                                    ErrorType.VisualStudio),
                                PublicResources.RepairOrReinstallMeasurementStudio,
                                ErrorType.UserError);
                        }
                    }
                }     
            }          

            return licenseItems;
        }

        private const string MStudioAssemblyInfoTypeName = "NationalInstruments.Internal.MStudioAssemblyInfo";
        private const string IsBetaExpiredMethodName = "IsBetaExpired";
        private const string ExpireDateFieldName = "ExpireDate";

        private static bool IsBetaExpired(Assembly assembly)
        {
            ParameterCheck.ValidateNotNull(assembly, "assembly");

            Type mstudioAssemblyInfoType = assembly.GetType(MStudioAssemblyInfoTypeName);
            if (mstudioAssemblyInfoType == null)
            {
                throw new MStudioException(Resources.CannotGetMStudioAssemblyInfoClass, PublicResources.RepairOrReinstallMeasurementStudio, ErrorType.VisualStudio);
            }

            MethodInfo method = mstudioAssemblyInfoType.GetMethod(IsBetaExpiredMethodName);
            if (null == method)
            {
                throw new MStudioException(Resources.CannotGetIsBetaExpiredMethod, PublicResources.RepairOrReinstallMeasurementStudio, ErrorType.VisualStudio);
            }

            object result = method.Invoke(null, new Object[0]);
            if (result == null)
            {
                throw new MStudioException(Resources.CannotCallIsBetaExpiredMethod, PublicResources.RepairOrReinstallMeasurementStudio, ErrorType.VisualStudio);
            }

            return (bool)result;
        }

        private static DateTime BetaExpireDate(Assembly assembly)
        {
            ParameterCheck.ValidateNotNull(assembly, "assembly");

            Type mstudioAssemblyInfoType = assembly.GetType(MStudioAssemblyInfoTypeName);
            if (mstudioAssemblyInfoType == null)
            {
                throw new MStudioException(Resources.CannotGetMStudioAssemblyInfoClass, PublicResources.RepairOrReinstallMeasurementStudio, ErrorType.VisualStudio);
            }

            FieldInfo field = mstudioAssemblyInfoType.GetField(ExpireDateFieldName, BindingFlags.Static | BindingFlags.NonPublic);
            if (null == field)
            {
                throw new MStudioException(Resources.CannotGetExpireDateField, PublicResources.RepairOrReinstallMeasurementStudio, ErrorType.VisualStudio);
            }

            object result = field.GetValue(null);
            if (result == null)
            {
                throw new MStudioException(Resources.CannotGetExpireDateValue, PublicResources.RepairOrReinstallMeasurementStudio, ErrorType.VisualStudio);
            }

            return (DateTime)result;
        }
        #endregion
    }
}
