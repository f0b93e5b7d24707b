using System;
using System.Collections.Generic;
using System.Globalization;
using NationalInstruments.Licensing;
using NationalInstruments.MeasurementStudio.Interfaces90;
using NationalInstruments.MeasurementStudio.VisualStudio.Shell;

namespace NationalInstruments.MeasurementStudio
{
    /// <summary>
    /// Asks the licence server which editions of the product are licensed. Each edition is a
    /// feature of the server; the manager checks out every edition when it is made and, when made
    /// with checkInOnDispose, returns them when it is disposed.
    /// </summary>
    public sealed class LicenseManager : IDisposable
    {
        /// <summary>
        /// The product version the licences are asked for.
        /// </summary>
        public const string LicenseVersion = "19.0";

        private readonly IServiceProvider _serviceProvider;
        private readonly bool _checkInOnDispose;
        private readonly Dictionary<LicensedEdition, DateTime> _granted = new Dictionary<LicensedEdition, DateTime>();
        private bool _fromVolumeServer;
        private bool _disposed;

        public LicenseManager(IServiceProvider serviceProvider, bool checkInOnDispose)
        {
            ParameterCheck.ValidateNotNull(serviceProvider, "serviceProvider");
            _serviceProvider = serviceProvider;
            _checkInOnDispose = checkInOnDispose;

            foreach (LicensedEdition edition in Enum.GetValues(typeof(LicensedEdition)))
            {
                if (edition == LicensedEdition.Unlicensed)
                {
                    continue;
                }
                DateTime expiration;
                bool fromVolumeServer;
                if (LicenseServer.CheckOut(edition.ToString(), LicenseVersion, out expiration, out fromVolumeServer))
                {
                    _granted[edition] = expiration;
                    _fromVolumeServer |= fromVolumeServer;
                }
            }
        }

        /// <summary>
        /// Gets every licensed edition together; Unlicensed when the server granted none.
        /// </summary>
        public LicensedEdition Edition
        {
            get
            {
                LicensedEdition edition = LicensedEdition.Unlicensed;
                foreach (LicensedEdition granted in _granted.Keys)
                {
                    edition |= granted;
                }
                return edition;
            }
        }

        /// <summary>
        /// Gets the licensed editions; a volume licence counts once it is checked out, which the
        /// constructor has done.
        /// </summary>
        public LicensedEdition EditionWithConcurrentCheckout
        {
            get { return Edition; }
        }

        /// <summary>
        /// Gets the edition shown to the user: the highest licensed one, Unlicensed when none.
        /// </summary>
        public LicensedEdition DisplayedEdition
        {
            get
            {
                LicensedEdition displayed = LicensedEdition.Unlicensed;
                foreach (LicensedEdition granted in _granted.Keys)
                {
                    if (granted > displayed)
                    {
                        displayed = granted;
                    }
                }
                return displayed;
            }
        }

        /// <summary>
        /// Gets the name of the displayed edition, or null when no edition is licensed.
        /// </summary>
        public string EditionString
        {
            get
            {
                LicensedEdition displayed = DisplayedEdition;
                return displayed == LicensedEdition.Unlicensed ? null : string.Format(CultureInfo.CurrentCulture, "{0} {1}", PublicResources.MeasurementStudio, displayed);
            }
        }

        /// <summary>
        /// Gets an identifier of the displayed edition (the GUID of its name), empty when no edition
        /// is licensed.
        /// </summary>
        public string EditionGuid
        {
            get
            {
                LicensedEdition displayed = DisplayedEdition;
                if (displayed == LicensedEdition.Unlicensed)
                {
                    return string.Empty;
                }
                using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
                {
                    return new Guid(md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(displayed.ToString()))).ToString("B");
                }
            }
        }

        /// <summary>
        /// Gets the kind of licence granted for the edition.
        /// </summary>
        public LicenseType GetLicenseType(LicensedEdition edition)
        {
            ThrowIfDisposed();
            if (!CheckLicense(edition))
            {
                return LicenseType.NotActivatedLicense;
            }
            if ((edition & LicensedEdition.Beta) != 0)
            {
                return LicenseType.Beta;
            }
            if ((edition & LicensedEdition.NextRelease) != 0)
            {
                return LicenseType.NextRelease;
            }
            if ((edition & (LicensedEdition.Evaluation | LicensedEdition.Trial)) != 0)
            {
                return LicenseType.Evaluation;
            }
            return LicenseType.Permanent;
        }

        /// <summary>
        /// Gets the end of the edition's licence: the earliest end among its flags, DateTime.MinValue
        /// when it has none or is not licensed.
        /// </summary>
        public DateTime GetExpiration(LicensedEdition edition)
        {
            ThrowIfDisposed();
            DateTime expiration = DateTime.MinValue;
            foreach (KeyValuePair<LicensedEdition, DateTime> granted in _granted)
            {
                if ((edition & granted.Key) != 0 && granted.Value != DateTime.MinValue && (expiration == DateTime.MinValue || granted.Value < expiration))
                {
                    expiration = granted.Value;
                }
            }
            return expiration;
        }

        /// <summary>
        /// Gets whether every flag of the edition is licensed; Unlicensed is never licensed.
        /// </summary>
        public bool CheckLicense(LicensedEdition edition)
        {
            ThrowIfDisposed();
            return edition != LicensedEdition.Unlicensed && (Edition & edition) == edition;
        }

        /// <summary>
        /// Gets whether the edition is licensed; tells the user when it is not.
        /// </summary>
        public bool CheckLicenseAndShowDialog(LicensedEdition edition)
        {
            if (CheckLicense(edition))
            {
                return true;
            }
            VsMessageBox.Show(_serviceProvider, string.Format(CultureInfo.CurrentCulture, PublicResources.LicenseRequiredFormat, edition));
            return false;
        }

        /// <summary>
        /// Gets whether a licence came from a volume licence server.
        /// </summary>
        public bool IsLicenseFromVLM()
        {
            ThrowIfDisposed();
            return _fromVolumeServer;
        }

        /// <summary>
        /// Returns the licences taken from a volume licence server.
        /// </summary>
        public void CheckInVLMLicenses()
        {
            ThrowIfDisposed();
            if (_fromVolumeServer)
            {
                CheckInAllLicenses();
            }
        }

        /// <summary>
        /// Returns every licence this manager checked out.
        /// </summary>
        public void CheckInAllLicenses()
        {
            ThrowIfDisposed();
            foreach (LicensedEdition edition in _granted.Keys)
            {
                LicenseServer.CheckIn(edition.ToString());
            }
            _granted.Clear();
            _fromVolumeServer = false;
        }

        /// <summary>
        /// Asks the licence server to activate the product; true when it did.
        /// </summary>
        public bool Activate()
        {
            ThrowIfDisposed();
            return LicenseServer.Activate(PublicResources.MeasurementStudio, LicenseVersion);
        }

        /// <summary>
        /// Tells the user at start-up that the edition's licence is missing; says nothing when the
        /// edition is licensed.
        /// </summary>
        public void ShowStartupDialog(LicensedEdition edition)
        {
            if (CheckLicense(edition))
            {
                return;
            }
            string message;
            switch (edition)
            {
                case LicensedEdition.Beta:
                    message = PublicResources.BetaStartup;
                    break;
                case LicensedEdition.NextRelease:
                    message = PublicResources.NextReleaseStartup;
                    break;
                default:
                    message = PublicResources.EvaluationStartup;
                    break;
            }
            VsMessageBox.Show(_serviceProvider, message);
        }

        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }
            if (_checkInOnDispose)
            {
                CheckInAllLicenses();
            }
            _disposed = true;
        }

        private void ThrowIfDisposed()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(GetType().Name);
            }
        }
    }
}
