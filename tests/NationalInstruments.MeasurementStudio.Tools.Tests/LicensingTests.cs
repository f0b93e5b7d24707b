using System;
using System.ComponentModel.Design;
using Microsoft.VisualStudio.Shell;
using NationalInstruments.MeasurementStudio.Interfaces80;
using NationalInstruments.MeasurementStudio.Interfaces90;
using NationalInstruments.MeasurementStudio.Tools.MenuItems;
using NationalInstruments.MeasurementStudio.Tools.Services;
using Xunit;

namespace NationalInstruments.MeasurementStudio.Tools.Tests
{
    /// <summary>
    /// The licence server's stand-in grants nothing: every check the packages make stays closed.
    /// </summary>
    public class LicensingTests
    {
        [Fact]
        public void WithNoLicenceThePurchaseAndActivateCommandsShow()
        {
            OleMenuCommand command = new OleMenuCommand((s, e) => { }, new CommandID(Guid.NewGuid(), 1537)) { Visible = false };

            MenuHelper.SetCommandVisibilityIfNotActivated(new TestServices(), command);

            Assert.True(command.Visible);
        }

        [Fact]
        public void NoEditionIsLicensedAndNothingPassesTheChecks()
        {
            using (LicenseManager manager = new LicenseManager(new TestServices(), true))
            {
                Assert.Equal(LicensedEdition.Unlicensed, manager.Edition);
                Assert.Null(manager.EditionString);
                Assert.False(manager.Activate());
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
            using (ProductKey productKey = new ProductKey())
            {
                productKey.RegistryKey.SetValue("Version", "19.0.1");
                using (Microsoft.Win32.RegistryKey userInfo = productKey.RegistryKey.CreateSubKey(@"19.0\User Info"))
                {
                    userInfo.SetValue("UserName", "Ada");
                    userInfo.SetValue("SerialNumber", "S-1");
                }

                ProductService product = new ProductService(new TestServices().Add<IMsRegistryKeys>(productKey));

                Assert.Equal("Ada", product.UserName);
                Assert.Equal("S-1", product.SerialNumber);
                Assert.Null(product.Edition);
                Assert.Equal(string.Empty, product.EditionInstalled);
            }
        }
    }
}
