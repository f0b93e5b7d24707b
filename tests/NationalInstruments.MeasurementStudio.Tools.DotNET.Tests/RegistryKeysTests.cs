/*
 * Checks how Directories reads licence strings, using a scratch key under the current user that
 * the faked IMsRegistryKeys returns as its RegistryKey. CreateDirectories fills one Services table
 * in order. It adds that fake, then an empty faked IMsDirectories, then a real RegistryKeys built
 * on the same table, and hands the table to Directories.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using NationalInstruments.MeasurementStudio.Interfaces80;
using NationalInstruments.MeasurementStudio.Tools.DotNET.Services;
using Xunit;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET.Tests
{
    /// <summary>
    /// The licence strings come from the Licenses key under the product's registry key.
    /// </summary>
    public class RegistryKeysTests : IDisposable
    {
        private const string ProductKeyPath = @"Software\vs006-tests\Product";
        private readonly RegistryKey _productKey;

        public RegistryKeysTests()
        {
            // Deleting first, with throwOnMissingSubKey false, clears a tree left by any earlier
            // run that did not reach Dispose.
            Registry.CurrentUser.DeleteSubKeyTree(ProductKeyPath, false);
            _productKey = Registry.CurrentUser.CreateSubKey(ProductKeyPath);
        }

        public void Dispose()
        {
            _productKey.Dispose();
            Registry.CurrentUser.DeleteSubKeyTree(ProductKeyPath, false);
        }

        private Directories CreateDirectories()
        {
            Services services = new Services();
            services[typeof(IMsRegistryKeys)] = Fake<IMsRegistryKeys>.With(new Dictionary<string, object> { { "RegistryKey", _productKey } });
            // With an empty table, any IMsDirectories member reached here throws
            // NotSupportedException.
            services[typeof(IMsDirectories)] = Fake<IMsDirectories>.With(new Dictionary<string, object>());
            // RegistryKeys gets the same table, so it finds the IMsRegistryKeys fake registered
            // just above.
            services[typeof(IMsDotNETRegistryKeys)] = new RegistryKeys(services);
            return new Directories(services);
        }

        [Fact]
        public void LicensesAreReadFromTheProductsLicensesKey()
        {
            using (RegistryKey licenses = _productKey.CreateSubKey("Licenses"))
            {
                using (RegistryKey first = licenses.CreateSubKey("First"))
                {
                    first.SetValue(string.Empty, "licence-one");
                }
                using (RegistryKey empty = licenses.CreateSubKey("Empty"))
                {
                    // An entry whose default value is empty is expected to be left out.
                    empty.SetValue(string.Empty, string.Empty);
                }
            }

            // Only the non-empty default value, licence-one, remains.
            Assert.Equal(new[] { "licence-one" }, CreateDirectories().Licenses);
        }

        [Fact]
        public void MissingLicensesKeyIsReportedAsAnInstallationError()
        {
            // With no Licenses subkey, reading Licenses is expected to throw MStudioException.
            Assert.Throws<MStudioException>(() => CreateDirectories().Licenses);
        }
    }
}
