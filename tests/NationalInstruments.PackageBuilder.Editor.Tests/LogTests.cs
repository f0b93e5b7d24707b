/*
 * Writes a warning through the engine's logger and turns the logger's entries into the editor's
 * entry view models, checking the one-line text, the error code and the details tree.
 */
using System;
using System.Linq;
using Autofac;
using NationalInstruments.PackageBuilder.Editor.ViewModels;
using NationalInstruments.PackageBuilder.Engine;
using Xunit;

namespace NationalInstruments.PackageBuilder.Editor.Tests
{
    /// <summary>
    /// The log and errors panes show the engine logger's entries through the editor's entry view
    /// models.
    /// </summary>
    public class LogTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets a fresh container, and
        /// Dispose releases it.
        /// </summary>
        private readonly IContainer _container = EditorContainer.Build();

        public void Dispose() => _container.Dispose();

        [Fact]
        public void TheLogAndErrorsPanesShowTheLoggersWarningWithItsDetails()
        {
            var logger = _container.Resolve<ILogger>();
            // The warning carries message code 42 and a details list with one file name.
            logger.Warn("Package pump has no files.", Operation.Staging, Duration.Transient, messageCode: 42, logDetails: LogDetails.CreateList(new[] { "pump.nipkg" }, false));
            var entryViewModelFactory = _container.Resolve<Func<ILogEntry, ILogEntryViewModel>>();

            // ToString(true, false) includes the details, while ToString(false, false) below
            // leaves them out.
            var logLine = entryViewModelFactory(logger.LogEntries.Last()).ToString(true, false);
            // The warning also appears in logger.Errors, and it is the only entry there.
            var error = entryViewModelFactory(Assert.Single(logger.Errors));

            Assert.Contains("Package pump has no files.", logLine);
            Assert.Contains("pump.nipkg", logLine);
            Assert.DoesNotContain("pump.nipkg", entryViewModelFactory(logger.LogEntries.Last()).ToString(false, false));
            Assert.Equal("42", error.Code);
            Assert.Single(error.AdditionalDetails.Roots);
        }
    }
}
