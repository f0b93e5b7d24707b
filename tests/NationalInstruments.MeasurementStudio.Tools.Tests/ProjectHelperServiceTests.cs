/*
 * Checks that the project helper service works out a project's type and whether it supports the
 * project from the project's kind string alone. The helper starts as UnknownProject, Initialize
 * hands it a project, and the test then reads ProjectType, SupportsProject, SpecificProjectHelper
 * and LanguageService back from the same helper.
 */
using System;
using EnvDTE;
using NationalInstruments.MeasurementStudio.Interfaces80;
using NationalInstruments.MeasurementStudio.Tools.Services;
using Xunit;

namespace NationalInstruments.MeasurementStudio.Tools.Tests
{
    public class ProjectHelperServiceTests
    {
        /// <summary>
        /// A project that gives only its kind.
        /// </summary>
        private sealed class KindProject : Project
        {
            public KindProject(string kind) { Kind = kind; }
            public string Kind { get; }
            /// <summary>
            /// Every member but Kind throws NotSupportedException, so the test fails if the helper
            /// reads anything else from the project and lets that exception through.
            /// </summary>
            public string Name { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
            public string FileName { get { throw new NotSupportedException(); } }
            public bool IsDirty { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
            public Projects Collection { get { throw new NotSupportedException(); } }
            public void SaveAs(string NewFileName) { throw new NotSupportedException(); }
            public DTE DTE { get { throw new NotSupportedException(); } }
            public ProjectItems ProjectItems { get { throw new NotSupportedException(); } }
            public Properties Properties { get { throw new NotSupportedException(); } }
            public string UniqueName { get { throw new NotSupportedException(); } }
            public object Object { get { throw new NotSupportedException(); } }
            public object get_Extender(string ExtenderName) { throw new NotSupportedException(); }
            public object ExtenderNames { get { throw new NotSupportedException(); } }
            public string ExtenderCATID { get { throw new NotSupportedException(); } }
            public string FullName { get { throw new NotSupportedException(); } }
            public bool Saved { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
            public ConfigurationManager ConfigurationManager { get { throw new NotSupportedException(); } }
            public Globals Globals { get { throw new NotSupportedException(); } }
            public void Save(string FileName) { throw new NotSupportedException(); }
            public ProjectItem ParentProjectItem { get { throw new NotSupportedException(); } }
            public CodeModel CodeModel { get { throw new NotSupportedException(); } }
            public void Delete() { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Each row pairs a kind string with the type and support flag the helper is expected to
        /// give; the last row is a kind the helper maps to UnknownProject and does not support.
        /// </summary>
        [Theory]
        [InlineData("{fae04ec0-301f-11d3-bf4b-00c04f79efbc}", ProjectType.CSharp, true)]
        [InlineData("{F184B08F-C81C-45F6-A57F-5ABD9991F28F}", ProjectType.VisualBasic, true)]
        [InlineData("{E24C65DC-7377-472B-9ABA-BC803B73C61A}", ProjectType.ASPDotNET, true)]
        [InlineData("{8BC9CEB8-8B4A-11D0-8D11-00A0C91BC942}", ProjectType.UnknownProject, false)]
        public void TheKindOfAProjectGivesItsTypeAndWhetherItIsSupported(string kind, ProjectType type, bool supported)
        {
            // The helper is built over an empty ServiceContainer, so there is no other service for
            // it to find.
            IMsProjectHelper helper = new ProjectHelperService(new System.ComponentModel.Design.ServiceContainer());
            // Checking UnknownProject before Initialize shows that the later type comes from the
            // project's kind.
            Assert.Equal(ProjectType.UnknownProject, helper.ProjectType);

            Project project = new KindProject(kind);
            helper.Initialize(project);

            Assert.Equal(type, helper.ProjectType);
            // SupportsProject is asked about the same project that was passed to Initialize.
            Assert.Equal(supported, helper.SupportsProject(project));
            // No helper of the project's kind is registered, so this one answers for it.
            Assert.Same(helper, helper.SpecificProjectHelper);
            // The empty container holds no language service, and the test expects null here.
            Assert.Null(helper.LanguageService);
        }
    }
}
