using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Reflection;
using NationalInstruments.MeasurementStudio.Interfaces80;
using Xunit;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET.Tests
{
    /// <summary>
    /// The package's handling of an item added to the active project: only assistant (.mxb) files
    /// go on to the assistant framework, which needs the product service.
    /// </summary>
    public class PackageTests
    {
        private static void AddItem(string itemPath)
        {
            Package package = new Package();
            IMsShell shell = Fake<IMsShell>.With(new Dictionary<string, object> { { "ActiveProject", Fake<EnvDTE.Project>.With(new Dictionary<string, object>()) } });
            ((IServiceContainer)package).AddService(typeof(IMsShell), shell);
            try
            {
                typeof(Package).GetMethod("AddDotNETMxbFile", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(package, new object[] { itemPath });
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        [Fact]
        public void AssistantFileGoesOnToTheAssistantFramework()
        {
            ServiceException e = Assert.Throws<ServiceException>(() => AddItem(@"C:\Project\Task.mxb"));
            Assert.Contains(typeof(IMsProduct).Name, e.Message);
        }

        [Fact]
        public void OtherFilesAreLeftAlone()
        {
            AddItem(@"C:\Project\Form1.cs");
        }
    }
}
