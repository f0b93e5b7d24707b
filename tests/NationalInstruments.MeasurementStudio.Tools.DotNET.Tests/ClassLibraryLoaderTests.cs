using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using NationalInstruments.MeasurementStudio.Interfaces80;
using NationalInstruments.MeasurementStudio.Tools.DotNET.Services;
using Xunit;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET.Tests
{
    /// <summary>
    /// The loader reads the installed class libraries and links each to the libraries it needs,
    /// directly or through others, and to those that need it.
    /// </summary>
    public class ClassLibraryLoaderTests : IDisposable
    {
        private const string ProductKeyPath = @"Software\vs006-tests\Loader";
        private readonly RegistryKey _productKey;
        private readonly InstalledClassLibraries _libraries;

        public ClassLibraryLoaderTests()
        {
            Registry.CurrentUser.DeleteSubKeyTree(ProductKeyPath, false);
            _productKey = Registry.CurrentUser.CreateSubKey(ProductKeyPath);
            _libraries = new InstalledClassLibraries(_productKey);
        }

        public void Dispose()
        {
            _libraries.Dispose();
            _productKey.Dispose();
            Registry.CurrentUser.DeleteSubKeyTree(ProductKeyPath, false);
        }

        [Fact]
        public void LibrariesAreLinkedToTheirWholeDependencyChainWithinTheirFolder()
        {
            _libraries.Add("NationalInstruments.Gadgets", "19.0.45.1", false);
            _libraries.Add("NationalInstruments.Gadgets.UI", "19.0.45.1", false, "NationalInstruments.Gadgets");
            string formsPath = _libraries.Add("NationalInstruments.Gadgets.Forms", "19.0.45.1", true, "NationalInstruments.Gadgets.UI");
            string oldFormsPath = _libraries.Add("NationalInstruments.Gadgets.Forms", "18.0.45.1", true, "NationalInstruments.Gadgets.UI");
            Services services = new Services();
            services[typeof(IMsRegistryKeys)] = Fake<IMsRegistryKeys>.With(new Dictionary<string, object> { { "RegistryKey", _productKey } });
            services[typeof(IMsDotNETRegistryKeys)] = new RegistryKeys(services);
            ClassLibraryLoader loader = new ClassLibraryLoader(services);

            loader.Load();

            Func<string, IMsDotNETClassLibrary> library = path => loader.MStudioClassLibraries.Single(l => l.Path == path);
            IMsDotNETClassLibrary forms = library(formsPath);
            IMsDotNETClassLibrary gadgets = loader.MStudioClassLibraries.Single(l => l.Name == "NationalInstruments.Gadgets");
            Assert.Equal(new[] { "NationalInstruments.Gadgets.UI", "NationalInstruments.Gadgets" }, forms.DependencyClassLibraryList.Select(l => l.Name));
            Assert.Equal(new[] { "NationalInstruments.Gadgets.UI", "NationalInstruments.Gadgets" }, forms.Dependencies.Select(d => d.Name));
            Assert.Equal(new[] { "NationalInstruments.Gadgets.UI", "NationalInstruments.Gadgets.Forms" }, gadgets.DependentClassLibraryList.Select(l => l.Name));
            Assert.DoesNotContain(library(oldFormsPath), gadgets.DependentClassLibraryList);
            Assert.Equal(new[] { "NationalInstruments.Gadgets.Forms.Control, NationalInstruments.Gadgets.Forms, Version=19.0.45.1" }, ((ClassLibrary)forms).LicensedTypes.Select(t => t.Substring(0, t.IndexOf(", Culture"))));
        }
    }
}
