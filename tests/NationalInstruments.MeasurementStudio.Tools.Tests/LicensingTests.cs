/*
 * Two checks that licensing grants nothing. The first uses a LicenseManager over an empty
 * ServiceContainer and walks every LicensedEdition value. The second uses the host's IMsProduct2
 * service: it writes the product's Version and a User Info key under 19.0, then expects the user
 * details to be read while no edition is reported.
 */
using System;
using System.ComponentModel.Design;
using NationalInstruments.MeasurementStudio.Interfaces80;
using NationalInstruments.MeasurementStudio.Interfaces85;
using NationalInstruments.MeasurementStudio.Interfaces90;
using Xunit;

namespace NationalInstruments.MeasurementStudio.Tools.Tests
{
    /// <summary>
    /// The licence server's stand-in grants nothing: every check the packages make stays closed.
    /// </summary>
    public class LicensingTests
    {
        [Fact]
        public void NoEditionIsLicensedAndNothingPassesTheChecks()
        {
            using (LicenseManager manager = new LicenseManager(new ServiceContainer(), true))
            {
                Assert.Equal(LicensedEdition.Unlicensed, manager.Edition);
                Assert.Null(manager.EditionString);
                Assert.False(manager.Activate());
                // Enum.GetValues yields every edition, Unlicensed included, and each must fail the
                // check and report NotActivatedLicense.
                foreach (LicensedEdition edition in Enum.GetValues(typeof(LicensedEdition)))
                {
                    Assert.False(manager.CheckLicense(edition));
                    Assert.Equal(LicenseType.NotActivatedLicense, manager.GetLicenseType(edition));
                }
            }
        }

        [Fact]
        public void TheProductReportsNoEditionButReadsItsUserInfoUnderItsVersion()
        {
            using (Ide ide = new Ide(false))
            {
                using (Microsoft.Win32.RegistryKey productKey = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"SOFTWARE\National Instruments\Measurement Studio"))
                using (Microsoft.Win32.RegistryKey userInfo = productKey.CreateSubKey(@"19.0\User Info"))
                {
                    // The test expects a Version of 19.0.1 to lead to the 19.0\User Info key
                    // written above.
                    productKey.SetValue("Version", "19.0.1");
                    userInfo.SetValue("UserName", "Ada");
                    userInfo.SetValue("SerialNumber", "S-1");
                }

                IMsProduct2 product = ide.Host.GetService<IMsProduct2>();

                Assert.Equal("Ada", product.UserName);
                Assert.Equal("S-1", product.SerialNumber);
                // Edition is expected null while EditionInstalled is expected to be an empty
                // string, so the two report no edition differently.
                Assert.Null(product.Edition);
                Assert.Equal(string.Empty, product.EditionInstalled);
            }
        }
    }
}
