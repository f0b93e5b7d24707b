/*
 * Drives DotNETLicxUpdater against a licenses.licx in a fresh temporary folder. The faked
 * project's file sits beside the Properties folder that holds the licx, and its ProjectItems
 * enumerates nothing. One library is selected and updated, then deselected and updated again, and
 * the file is read back after each step.
 */
using System;
using System.Collections.Generic;
using System.IO;
using EnvDTE;
using NationalInstruments.MeasurementStudio.Interfaces80;
using Xunit;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET.Tests
{
    /// <summary>
    /// The project's licenses.licx lists the licensed types of the selected class libraries
    /// between its marker comments, and leaves other lines alone.
    /// </summary>
    public class LicxUpdaterTests : IDisposable
    {
        private const string Type = "NationalInstruments.Gadgets.Knob, NationalInstruments.Gadgets, Version={0}, Culture=neutral, PublicKeyToken=0123456789abcdef";
        private const string OtherType = "Others.Dial, Others, Version=1.0.0.0, Culture=neutral, PublicKeyToken=fedcba9876543210";
        /// <summary>
        /// Each test instance gets its own folder, so runs never share a licx; Dispose deletes it
        /// recursively.
        /// </summary>
        private readonly string _directory = Path.Combine(Path.GetTempPath(), "vs006-licx-" + Guid.NewGuid().ToString("N"));

        public LicxUpdaterTests()
        {
            Directory.CreateDirectory(Path.Combine(_directory, "Properties"));
        }

        public void Dispose()
        {
            Directory.Delete(_directory, true);
        }

        [Fact]
        public void SelectedLibrariesAddTheirTypesAndDeselectedOnesRemoveEveryVersion()
        {
            string licx = Path.Combine(_directory, "Properties", "licenses.licx");
            File.WriteAllLines(licx, new[] { OtherType, string.Format(Type, "18.0.45.1") });
            // An empty array's enumerator makes the project look itemless, and AddFromFile returns
            // null through the fake.
            ProjectItems items = Fake<ProjectItems>.With(new Dictionary<string, object> { { "GetEnumerator", new ProjectItem[0].GetEnumerator() }, { "AddFromFile", null } });
            Project project = Fake<Project>.With(new Dictionary<string, object> { { "FileName", Path.Combine(_directory, "Gadgets.csproj") }, { "ProjectItems", items } });
            ClassLibrary library = new ClassLibrary { Licensed = true };
            library.LicensedTypes.Add(string.Format(Type, "19.0.45.1"));
            DotNETLicxUpdater updater = new DotNETLicxUpdater(new Services(), project);

            library.Selected = true;
            updater.Update(library);

            Assert.Equal(new[] { OtherType, string.Format(Type, "18.0.45.1"), Resources.LicxFile_Comments1, Resources.LicxFile_Comments2, Resources.LicxFile_Comments3, string.Format(Type, "19.0.45.1"), Resources.LicxFile_Comments4 }, File.ReadAllLines(licx));
            Assert.True(updater.IsOutOfDate(new List<IMsDotNETClassLibrary> { library }));

            library.Selected = false;
            updater.Update(library);

            Assert.Equal(new[] { OtherType }, File.ReadAllLines(licx));
        }
    }
}
