/*
 * Writes component keys under the product's Components key and reads them back through the host's
 * IMsInstall service. Each key holds a GUID as its default value plus Version, InstallDate, Path
 * and Description. A nested path and an empty version exercise folder walking and skipping. The
 * Ide starts without installed programs, and the keys are written before the service is fetched.
 */
using System;
using System.Linq;
using Microsoft.Win32;
using NationalInstruments.MeasurementStudio.Interfaces80;
using Xunit;

namespace NationalInstruments.MeasurementStudio.Tools.Tests
{
    public class InstallServiceTests
    {
        /// <summary>
        /// A name with a backslash, such as ClassLibraries\UI, makes CreateSubKey create the
        /// intermediate key as well.
        /// </summary>
        private static void WriteComponent(RegistryKey components, string name, string guid, string version)
        {
            using (RegistryKey key = components.CreateSubKey(name))
            {
                key.SetValue(string.Empty, guid);
                key.SetValue("Version", version);
                key.SetValue("InstallDate", "2019-05-01");
                key.SetValue("Path", @"C:\Components\" + name);
                key.SetValue("Description", "component " + name);
            }
        }

        [Fact]
        public void ComponentsAreReadFromNestedKeysAndABrokenOneIsSkipped()
        {
            Guid common = Guid.NewGuid();
            Guid ui = Guid.NewGuid();
            // false skips Machine.InstallPrograms, so the Ide only resets the machine, writes its
            // solution and starts the host.
            using (Ide ide = new Ide(false))
            {
                using (RegistryKey components = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\National Instruments\Measurement Studio\Components"))
                {
                    WriteComponent(components, "Common", common.ToString(), "19.0.1.49152");
                    // A key without a GUID is a folder: its subkeys are searched.
                    WriteComponent(components, @"ClassLibraries\UI", ui.ToString(), "19.0");
                    // A component with an empty version fails to load and is left out.
                    WriteComponent(components, "Broken", Guid.NewGuid().ToString(), string.Empty);
                }

                IMsInstall install = ide.Host.GetService<IMsInstall>();

                // Mono's registry keeps key names in lower case, so names compare ignoring case.
                Assert.Equal(new[] { "ClassLibraries\\UI", "Common" }, install.Components.Select(c => c.Name).OrderBy(n => n), StringComparer.OrdinalIgnoreCase);
                IMsComponent component = install.GetComponent(ui);
                Assert.Equal("ClassLibraries\\UI", component.Name, ignoreCase: true);
                // The two-part version 19.0 comes back in short form as 19.0.0.
                Assert.Equal("19.0.0", component.Version.ShortVersionString);
                Assert.Equal(@"C:\Components\ClassLibraries\UI", component.Path);
                // A four-part version keeps all four parts in dotted-quartet form.
                Assert.Equal("19.0.1.49152", install.GetComponent(common).Version.DottedQuartetVersionString);
                // An unknown GUID gives null instead of throwing.
                Assert.Null(install.GetComponent(Guid.NewGuid()));
            }
        }
    }
}
